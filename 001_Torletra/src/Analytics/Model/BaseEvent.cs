/*
 * Common base for analytics events: it holds the event Name, the Properties bag sent with it, and
 * the user settings that Track checks for opt-in. The static constructor reads process-wide values
 * once. Each instance constructor then seeds the platform, OS, partner and user fields, and leaves
 * client version and culture as "Not Set" until SetOutlookClientInfo fills them in at send time.
 * Subclasses set Name and add their own keys, using SetProperty wherever a key may already exist.
 */
using System;
using System.Security.Policy;
using Torletra.Analytics.Client.Model;
using Torletra.AutoUpdates;
using Torletra.Json.Outlook;
using Torletra.Util;

namespace Torletra.Analytics.Model
{
    public class BaseEvent
    {
        /// <summary>
        /// Read once per process and copied into every event.
        /// </summary>
        static readonly string Version;
        static readonly string ChannelName;
        static readonly OperatingSystem OSVersion;

        public string Name;
        public Properties Properties;
        public UserSettingsOutlook UserSettings;

        private string _policyId;
        public string PolicyId
        {
            get
            {
                return _policyId;
            }
            set
            {
                // Null or empty values are ignored. Any previous id is kept, and "policy.Id" stays
                // absent if it was never set.
                if (!string.IsNullOrEmpty(value))
                {
                    _policyId = value;
                    SetProperty("policy.Id", value);
                }
            }
        }

        static BaseEvent()
        {
            Version = Utils.GetAssemblyFileVersion();
            // The enum member's name, formatted with "G" and lowercased.
            ChannelName = ReleaseChannel.Name.ToString("G").ToLower();
            // Stays null if reading Environment.OSVersion throws, and instances then record "null"
            // for each OS field.
            OSVersion = null;
            try
            {
                OSVersion = Environment.OSVersion;
            }
            catch
            {
            }
        }

        protected BaseEvent(UserSettingsOutlook userSettings)
        {
            Name = "Base Event";
            Properties = new Properties();
            UserSettings = userSettings;

            Properties.Add("user.platform", "outlook_desktop");
            Properties.Add("user.platform.version", Version);
            Properties.Add("user.platform.channel", ChannelName);
            // Placeholders that SetOutlookClientInfo overwrites when Track sends the event.
            Properties.Add("user.platform.clientVersion", "Not Set");
            Properties.Add("user.platform.clientCulture", "Not Set");
            Properties.Add("event.version", "1.0.0");

            Properties.Add("user.platform.os.platform", OSVersion?.Platform.ToString() ?? "null");
            Properties.Add("user.platform.os.version", OSVersion?.Version?.ToString() ?? "null");
            Properties.Add("user.platform.os.servicePack", OSVersion?.ServicePack ?? "null");
            // Bitness of the operating system, independent of the process bitness that
            // AnalyticsManager reports.
            Properties.Add("user.platform.os.bitness", Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit");
            
            // Default partner value, replaced when RegistryHelper reports the integration as
            // enabled.
            Properties.Add("user.platform.partner", "Torletra");
            if (RegistryHelper.IsTitusIntegrationEnabled())
                Properties["user.platform.partner"] = "TITUS";

            if (UserSettings?.UserId != null)
            {
                Properties.Add("user.email", UserSettings.UserId);
                string[] splitEmail = UserSettings.UserId.Split('@');
                if (splitEmail.Length == 2)
                    Properties.Add("user.domain", splitEmail[1]);
            }
        }

        /// <summary>
        /// Track calls this just before sending. It assigns by indexer because clientVersion and
        /// clientCulture already exist, while the constructor does not add the other four keys.
        /// </summary>
        public void SetOutlookClientInfo(string outlookClientVersion, string outlookClientCultureInfo, string sha1Hash, string clientBitness, string installerType, string dotNetVersion)
        {
            Properties["user.platform.clientVersion"] = outlookClientVersion;
            Properties["user.platform.clientCulture"] = outlookClientCultureInfo;
            Properties["user.platform.clientBitness"] = clientBitness;
            Properties["user.platform.sha1Hash"] = sha1Hash;
            Properties["user.platform.installerType"] = installerType;
            Properties["user.platform.dotNetVersion"] = dotNetVersion;
        }

        /// <summary>
        /// Update-or-add, so subclasses can set a key whether or not the constructor already added
        /// it.
        /// </summary>
        protected void SetProperty(string propName, object propValue)
        {
            if (Properties.ContainsKey(propName))
                Properties[propName] = propValue;
            else
                Properties.Add(propName, propValue);
        }
    }
}
