using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GoogleCustom.Apis.Services;
using Newtonsoft.Json;
using QuareNex.v2;
using QuareNex.v2.Data;
using Torletra.DataLossPrevention;
using Torletra.Extensions;
using Torletra.Json.Outlook;
using Torletra.Pipelines.Messages;
using Torletra.Services;
using Torletra.Util;

namespace Torletra.Pipelines
{
    /// <summary>
    /// Loads the settings of every activated account: each is kept, protected for the current
    /// user, under HKCU\SOFTWARE\TORLETRA\APPIDS with its app id as value name; their bundles
    /// are then refreshed from the accounts service when it answers, and the accounts that may
    /// search get their search key.
    /// </summary>
    public class LoadUserSettingsMany : Pipeline<UserSettingsMsg>
    {
        public LoadUserSettingsMany()
        {
            Register(ReadFromRegistry);
            Register(msg => Task.Run(() => RefreshBundles(msg)).GetAwaiter().GetResult());
        }

        private static void ReadFromRegistry(UserSettingsMsg msg)
        {
            using (var appIds = Utils.CreateOrOpenAppIdsRegistryKey())
            {
                foreach (var name in appIds.GetValueNames())
                {
                    try
                    {
                        var json = CryptoUtils.UnprotectDataFromBase64String(appIds.GetValue(name) as string);
                        var userSettings = JsonConvert.DeserializeObject<UserSettingsOutlook>(json);
                        if (userSettings != null)
                            msg.UserSettingsCollection.Add(userSettings);
                    }
                    catch (Exception ex)
                    {
                        ApplicationContext.Logger.Error(nameof(LoadUserSettingsMany), ex, "The settings under APPIDS value {0} could not be read.", name);
                    }
                }
            }
        }

        private static async Task RefreshBundles(UserSettingsMsg msg)
        {
            if (msg.UserSettingsCollection.Count == 0) return;
            try
            {
                var bundles = await Accounts(msg, nameof(LoadUserSettingsMany)).BulkAppIdBundles().ExecuteAsync().ConfigureAwait(false);
                ApplyBundles(msg, bundles);
                await FetchSearchKeys(msg).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                ApplicationContext.Logger.Info("LoadUserSettingsMany: the accounts service did not answer, the stored bundles are used. {0}", ex.Message);
            }
        }

        /// <summary>
        /// Gives each account that may search or index encrypted mail and has no search key the
        /// key the ACM holds for it, and saves the account.
        /// </summary>
        private static async Task FetchSearchKeys(UserSettingsMsg msg)
        {
            var proxy = ApplicationContext.ProxyOf(msg.UserSettingsCollection);
            foreach (var userSettings in msg.UserSettingsCollection.Where(u => (u.CanSearchEncryptedEmails || u.CanIndexEncryptedEmails) && string.IsNullOrEmpty(u.SearchKey)))
            {
                userSettings.SearchKey = await new AcmService(userSettings, proxy).GetSearchKey(userSettings).ConfigureAwait(false);
                if (!string.IsNullOrEmpty(userSettings.SearchKey))
                    UpdateUserSettingsSingle.Save(userSettings);
            }
        }

        /// <summary>The accounts service, signed in as the message's accounts.</summary>
        internal static QuareNexService Accounts(UserSettingsMsg msg, string caller)
        {
            var accounts = new QuareNexService(new BaseClientService.Initializer
            {
                GZipEnabled = false,
                ApplicationName = "Torletra.Net/" + Utils.GetAssemblyVersion(),
                HttpClientHandler = msg.UserSettingsCollection.FirstOrDefault(u => u.Proxy != null)?.Proxy.ToHttpClientHandler()
                    ?? Utils.GetDefaultProxySettingsFromRegistry().ToHttpClientHandler()
            });
            accounts.HttpClient.MessageHandler.ExecuteInterceptors.Add(new AuthenticationInterceptor(msg.UserSettingsCollection, caller));
            accounts.HttpClient.MessageHandler.ExecuteInterceptors.Add(new SetCustomRequestHeadersInterceptor());
            return accounts;
        }

        /// <summary>Gives each account the bundle the service returned for its app id.</summary>
        internal static void ApplyBundles(UserSettingsMsg msg, IEnumerable<UserSettingsBundle> bundles)
        {
            foreach (var userSettings in msg.UserSettingsCollection)
            {
                var bundle = bundles?.FirstOrDefault(b => b?.AppIdBundle?.AppId != null && string.Equals(b.AppIdBundle.AppId, userSettings.AppId, StringComparison.OrdinalIgnoreCase));
                if (bundle == null) continue;
                userSettings.UserSettingsBundle = bundle;
                userSettings.TemplateUri = bundle.TemplateUri;
                userSettings.Configuration = bundle.Configuration;
                userSettings.Attributes = bundle.Attributes;
                userSettings.DataLossPrevention = bundle.DLP?.ToObject<DlpBundle>();
            }
        }
    }

    /// <summary>
    /// Checks the accounts' settings against the accounts service: each account gets the bundle
    /// the service now holds for its app id, and is saved.
    /// </summary>
    public class ValidateUserSettings : AsyncPipeline<UserSettingsMsg>
    {
        public ValidateUserSettings()
        {
            RegisterAsync(async msg =>
            {
                if (msg.UserSettingsCollection.Count == 0) return;
                var bundles = await LoadUserSettingsMany.Accounts(msg, nameof(ValidateUserSettings)).UserSettings().ExecuteAsync().ConfigureAwait(false);
                LoadUserSettingsMany.ApplyBundles(msg, bundles);
                foreach (var userSettings in msg.UserSettingsCollection)
                    UpdateUserSettingsSingle.Save(userSettings);
            });
        }
    }

    /// <summary>Fetches each account's DLP rules from the accounts service and saves them with its settings.</summary>
    public class RefreshDlpRules : AsyncPipeline<UserSettingsMsg>
    {
        public RefreshDlpRules()
        {
            RegisterAsync(async msg =>
            {
                foreach (var userSettings in msg.UserSettingsCollection)
                {
                    var single = new UserSettingsMsg { UserSettingsCollection = { userSettings } };
                    var rules = await LoadUserSettingsMany.Accounts(single, nameof(RefreshDlpRules)).Rules().ExecuteAsync().ConfigureAwait(false);
                    if (userSettings.UserSettingsBundle != null) userSettings.UserSettingsBundle.DLP = rules;
                    userSettings.DataLossPrevention = rules?.ToObject<DlpBundle>();
                    UpdateUserSettingsSingle.Save(userSettings);
                }
            });
        }
    }

    /// <summary>Saves one account's settings under APPIDS, protected for the current user.</summary>
    public class UpdateUserSettingsSingle : Pipeline<UserSettingsMsg>
    {
        public UpdateUserSettingsSingle()
        {
            Register(msg => Save(msg.SenderUserSetting));
        }

        internal static void Save(UserSettingsOutlook userSettings)
        {
            userSettings.ThrowIfNull(nameof(userSettings));
            var name = string.IsNullOrEmpty(userSettings.AppId) ? userSettings.UserId : userSettings.AppId;
            using (var appIds = Utils.CreateOrOpenAppIdsRegistryKey())
                appIds.SetValue(name, CryptoUtils.ProtectDataToBase64String(JsonConvert.SerializeObject(userSettings)));
        }
    }

    /// <summary>Saves the settings of each account given.</summary>
    public class UpdateUserSettingsMany : Pipeline<UserSettingsMsg>
    {
        public UpdateUserSettingsMany()
        {
            Register(msg =>
            {
                foreach (var userSettings in msg.UserSettingsCollection)
                    UpdateUserSettingsSingle.Save(userSettings);
            });
        }
    }
}
