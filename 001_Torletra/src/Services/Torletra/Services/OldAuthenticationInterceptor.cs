/*
 * Adds X-userId and X-appId headers taken from the first user setting that has both a settings
 * bundle and an app-id bundle. The ids are picked each time the user settings are assigned, and
 * every intercepted request reuses them.
 */
namespace Torletra.Services.Torletra.Services
{
    using GoogleCustom.Apis.Http;

    using System;
    using System.Collections.Generic;
    using System.Net.Http;

    using global::Torletra.Json.Outlook;

    public class OldAuthenticationInterceptor : IHttpExecuteInterceptor
    {
        private IEnumerable<UserSettingsOutlook> _userSettings;

        public string Xappid { get; private set; } = String.Empty;
        public string Xuserid { get; private set; } = String.Empty;

        public OldAuthenticationInterceptor(IEnumerable<UserSettingsOutlook> userSettingsList)
        {
            userSettings = userSettingsList;
        }

        public IEnumerable<UserSettingsOutlook> userSettings
        {
            get {return _userSettings;}
            set
            {
                _userSettings = value;
                // Entries without a bundle or an app-id bundle are skipped. The first one found
                // sets both ids and stops the loop; when none qualifies, the ids keep their
                // earlier values.
                foreach (var u in _userSettings)
                {
                    var bundle = u.UserSettingsBundle;
                    if (bundle == null) continue;
                    var idBundle = bundle.AppIdBundle;
                    if (idBundle == null) continue;
                    Xappid = idBundle.AppId;
                    Xuserid = idBundle.UserId;
                    break;
                }
            }
        }

        public void Intercept(HttpRequestMessage request)
        {
            // Headers are added only when an app id was found; the user id is sent as it is, even
            // if it is empty.
            if (!String.IsNullOrEmpty(Xappid))
            {
                request.Headers.Add("X-userId", Xuserid);
                request.Headers.Add("X-appId", Xappid);
            }
        }
    }
}
