/*
 * Builds analytics events and sends them through the shared analytics client. Each Track method
 * either fills in an event or receives one already built, then hands it to the private Track,
 * which is the only place in this class that sends. Track checks the user's and the global
 * usage-data opt-ins, stamps the client environment fields, identifies the user once per process
 * and then tracks the event by name and properties. The static constructor creates the client
 * before any call, and Initialize can be called again to replace it. DefaultUser is the fallback
 * user for several methods, and the client-error methods always use it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Torletra.Analytics.Client;
using Torletra.Analytics.Client.Model;
using Torletra.AutoUpdates;
using Torletra.Analytics.Model;
using Torletra.Util;
using Torletra.Json.Outlook;

namespace Torletra.Analytics
{
    public static class AnalyticsManager
    {
        /// <summary>
        /// User ids already passed to Identify in this process, so Identify runs once per id. The
        /// list gains one entry per distinct id and nothing here removes entries.
        /// </summary>
        private static readonly List<string> IdentifiedEmailIds = new List<string>();
        /// <summary>
        /// Fallback user for methods called without settings, and the only user for client-error
        /// events. While it is null, those events fail Track's opt-in check and are dropped.
        /// </summary>
        public static UserSettingsOutlook DefaultUser = null;
        /// <summary>
        /// Track copies these environment strings, with OutlookSha1Commit and OutlookBitness, into
        /// each event that passes its checks. They stay empty until assigned, so events sent before
        /// then carry empty values.
        /// </summary>
        public static string DotNetVersion = string.Empty;
        public static string OutlookClientVersion = string.Empty;
        public static string OutlookClientCurrentCulture = string.Empty;
        /// <summary>
        /// Read once, when the class is first initialized.
        /// </summary>
        public static string OutlookSha1Commit = Utils.GetAssemblySha1Commit();
        /// <summary>
        /// Bitness of the running process: IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit
        /// one. BaseEvent records the operating system's bitness separately, so a 32-bit process on
        /// a 64-bit OS reports both values.
        /// </summary>
        public static string OutlookBitness = IntPtr.Size == 8 ? "64-bit" : "32-bit";
        public static string InstallerType = string.Empty;
        /// <summary>
        /// Guards Initialize so that disposing the old client and creating the new one are not
        /// interleaved between threads.
        /// </summary>
        private static readonly object Padlock = new object();

        /// <summary>
        /// Key handed to the client on each Initialize.
        /// </summary>
        private static string AnalyticsWriteKey = "YOUR_ANALYTICS_WRITE_KEY";
        /// <summary>
        /// Runs before the first use of any member, so the client exists before any Track call.
        /// </summary>
        static AnalyticsManager()
        {
            Initialize();
        }

        /// <summary>
        /// Public so the client can be rebuilt later. Under the lock, a concurrent call waits until
        /// the first call has both disposed and recreated the client.
        /// </summary>
        public static void Initialize()
        {
            lock (Padlock)
            {
                // Clean up Analytics Client instance, if any
                Client.Analytics.SafelyDisposeClientObject();

                // Create a new client object
                Client.Analytics.Initialize(AnalyticsWriteKey);
            }
        }

        /// <summary>
        /// Builds a wizard event and falls back to DefaultUser when userSettings is null. Each
        /// nullable argument is applied only when supplied, and its key is otherwise absent:
        /// passing only numberOfAccounts = 3 adds "numberOfAccounts" = "3" and no source or
        /// isReactivation keys. Returns the event after tracking it.
        /// </summary>
        public static ActivationWizardEvent TrackActivationWizardEvent(UserSettingsOutlook userSettings, ActivationEventName name, bool? isReactivation = null, ActivationSource? source = null, int? numberOfAccounts = null)
        {
            userSettings = userSettings ?? DefaultUser;

            var wizardEvent = new ActivationWizardEvent(userSettings);
            // Setting EventType also sets the event's Name from the wizard's lookup table.
            wizardEvent.EventType = name;

            //Optional ones
            if(source != null)
                wizardEvent.Source = (ActivationSource) source;

            if (isReactivation != null)
                wizardEvent.IsReactivation = (bool)isReactivation;

            if (numberOfAccounts != null)
                wizardEvent.NumberOfAccountsSelected = (int)numberOfAccounts;

            Track(wizardEvent);
            return wizardEvent;
        }

        /// <summary>
        /// There is no DefaultUser fallback here. A null userSettings gives an event without user
        /// fields, and Track then drops it.
        /// </summary>
        public static ActivationEvent TrackActivationEvent(UserSettingsOutlook userSettings, ActivationEventType type, bool isReactivation)
        {
            ActivationEvent evt = new ActivationEvent(userSettings);
            evt.Type = type;
            evt.IsReactivation = isReactivation;

            Track(evt);
            return evt;
        }

        /// <summary>
        /// Tracks an event the caller has already built and adjusted, for example after renaming it
        /// with SetActivationSuccessful.
        /// </summary>
        public static void TrackActivationEvent(ActivationEvent evt)
        {
            Track(evt);
        }

        /// <summary>
        /// Falls back to DefaultUser, and builds no event when neither is available.
        /// </summary>
        public static void TrackAutoUpdate(UserSettingsOutlook userSettings, Version updatedToVersion)
        {
            userSettings = userSettings ?? DefaultUser;

            if (userSettings != null)
            {
                var evt = new AutoUpdateEvent(userSettings);
                evt.UpdatedToVersion = updatedToVersion;

                Track(evt);
            }
        }

        /// <summary>
        /// Records an application error without an exception, with the error name under the "name"
        /// property.
        /// </summary>
        public static void TrackClientError(string message, string errorName)
        {
            var evt = new ClientErrorEvent(DefaultUser);
            evt.Type = ClientErrorType.Application;
            evt.Message = message;
            evt.Properties.Add("name", errorName);

            Track(evt);
        }

        /// <summary>
        /// An ObjectDisposedException is ignored and nothing is recorded for it.
        /// </summary>
        public static void TrackClientError(Exception exception, string message, string errorName)
        {
            if (exception is ObjectDisposedException)
                return;

            var evt = new ClientErrorEvent(DefaultUser);
            evt.Type = ClientErrorType.Exception;
            evt.Message = message;
            evt.Exception = exception;
            evt.Properties.Add("name", errorName);

            Track(evt);
        }
        /// <summary>
        /// Works like the overload above and also passes on each entry of props as a string.
        /// Strings go as they are, other objects through ToString, and null values as null.
        /// </summary>
        public static void TrackClientError(Exception exception, string message, string errorName, Dictionary<string, object> props)
        {
            if (exception is ObjectDisposedException)
                return;

            var evt = new ClientErrorEvent(DefaultUser);
            evt.Type = ClientErrorType.Exception;
            evt.Message = message;
            evt.Exception = exception;
            evt.Properties.Add("name", errorName);

            if (props != null)
            {
                foreach (var kvp in props)
                {
                    evt.SetStackTraceProperty(kvp.Key, kvp.Value as string ?? kvp.Value?.ToString());
                }
            }

            Track(evt);
        }

        /// <summary>
        /// Fills in DefaultUser when the event was built without settings. Assigning UserSettings
        /// afterwards does not add user.email or user.domain, because BaseEvent adds those only in
        /// its constructor.
        /// </summary>
        public static void TrackIntegrityCompromised(IntegrityCompromisedEvent Event)
        {
            //attempted to send before started up.  Force set and track
            if (Event.UserSettings == null)
            {
                Event.UserSettings = DefaultUser;
            }

            Track(Event);
        }

        public static void TrackPersonalIntroEvent(UserSettingsOutlook userSettings, PersonalIntroEventType type)
        {
            var evt = new PersonalIntroEvent(userSettings);
            evt.Type = type;

            Track(evt);
        }

        public static void TrackSecureToggleEvent(UserSettingsOutlook userSettings, SecureToggleEventType type, SecureToggleEventState state)
        {
            var evt = new SecureToggleEvent(userSettings);
            evt.Type = type;
            evt.State = state;

            Track(evt);
        }

        public static void TrackSmartSendSecureEvent(UserSettingsOutlook userSettings, SmartSendSecureEventType type)
        {
            var evt = new SmartSendSecureEvent(userSettings, type);

            Track(evt);
        }

        public static void TrackSmartSendSecureProcessedEvent(UserSettingsOutlook userSettings, List<string> actions, int numberOfViolations)
        {
            var evt = new SmartSendSecureEvent(userSettings, SmartSendSecureEventType.Processed);
            evt.SetProcessedValues(actions, numberOfViolations);

            Track(evt);
        }

        /// <summary>
        /// DefaultUser is applied before construction here, so the fallback user's email and domain
        /// are added.
        /// </summary>
        public static void TrackLanguageDetectedEvent(UserSettingsOutlook userSettings, string detectedLocation, string locale)
        {
            var evt = new LanguageDetectedEvent(userSettings ?? DefaultUser, detectedLocation, locale);
            Track(evt);
        }

        public static void TrackMangledHtmlEvent(UserSettingsOutlook userSettings, string nodeType)
        {
            var evt = new MangledHtmlEvent(userSettings, nodeType);

            Track(evt);
        }

        /// <summary>
        /// This and the following pass-through methods track events the caller has fully built. No
        /// DefaultUser fallback is applied, so an event without settings is dropped.
        /// </summary>
        public static void TrackViewAccessDenied(ViewAccessDeniedEvent Event)
        {
            Track(Event);
        }

        public static void TrackViewSecureEmail(ViewSecureEmailEvent Event)
        {
            Track(Event);
        }

        public static void TrackEncryptedSearch(EncryptedSearchEvent Event)
        {
            Track(Event);
        }

        public static void TrackSecureAttachmentEvent(SecureAttachmentEvent Event)
        {
            Track(Event);
        }

        public static void TrackAttachmentEvent(AttachmentEvent Event)
        {
            Track(Event);
        }

        public static void TrackCksIndicatorEvent(CksIndicatorEvent Event)
        {
            Track(Event);
        }

        public static void TrackAddressCorrectionUiEvent(AddressCorrectionUiEvent Event)
        {
            Track(Event);
        }
        public static void TrackUseDisabledDomainEvent(UseDisabledDomainEvent Event)
        {
            Track(Event);
        }

        /// <summary>
        /// Sends an event only when it has settings and both the user's and the global
        /// SendUsageData flags are true; otherwise it does nothing. Any exception, including one
        /// from the client, is caught and written with Debug.WriteLine, which is compiled only into
        /// DEBUG builds, so Track itself never throws.
        /// </summary>
        private static void Track(BaseEvent Event)
        {
            try
            {
                if (Event.UserSettings != null && Event.UserSettings.SendUsageData &&
                    ApplicationContext.UpdateSettings.SendUsageData)
                {
                    string userId = Event.UserSettings.UserId;

                    // Set environment properties
                    Event.SetOutlookClientInfo(
                        AnalyticsManager.OutlookClientVersion,
                        AnalyticsManager.OutlookClientCurrentCulture,
                        AnalyticsManager.OutlookSha1Commit,
                        AnalyticsManager.OutlookBitness,
                        AnalyticsManager.InstallerType,
                        AnalyticsManager.DotNetVersion);

                    // An event whose user has a null or empty id gets the environment fields but
                    // is not sent.
                    if (string.IsNullOrEmpty(userId) == false)
                    {
                        // The first event for an id sends Identify with the id as a trait and then
                        // records the id, so later events for it go straight to Track.
                        if (!IdentifiedEmailIds.Contains(userId))
                        {
                            Client.Analytics.Client.Identify(userId, new Traits { { "userId", userId } });
                            IdentifiedEmailIds.Add(userId);
                        }
                        Client.Analytics.Client.Track(userId, Event.Name, Event.Properties);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine($"{nameof(AnalyticsManager)} - ERROR - {e}");
            }
        }
    }
}
