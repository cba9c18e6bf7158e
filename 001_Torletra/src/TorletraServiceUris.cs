/*
 * Holds the base URIs for the web, ACM and accounts services, plus an optional events URI. They
 * start with production values from the static constructor. Preset methods replace the three main
 * URIs at once under a lock. SetCustom builds them from host names in custom settings, and falls
 * back to production if building them throws. Setters and presets take the lock, while getters
 * read the fields directly. GetRcaLinksUri prefers a per-account base URL and falls back to
 * WwwUri.
 */
using System;
using Torletra.Json.Outlook;

namespace Torletra
{
    public static class TorletraServiceUris
    {
        private static string _wwwUri;
        private static string _acmUri;
        private static string _accountsUri;

        /// <summary>
        /// Guards writes only. Each preset swaps the three fields together, so two presets running
        /// at once do not mix their values.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Production values apply until a preset or SetCustom runs.
        /// </summary>
        static TorletraServiceUris()
        {
            SetProduction();
        }

        /// <summary>
        /// A null settings object, a null bundle or an empty SecureAppsBaseUrl all give WwwUri.
        /// </summary>
        public static string GetRcaLinksUri(UserSettingsOutlook userSettings)
        {
            var uri = userSettings?.UserSettingsBundle?.SecureAppsBaseUrl;
            return string.IsNullOrEmpty(uri) ? WwwUri : uri;
        }

        public static string WwwUri
        {
            get
            {
                return _wwwUri;
            }
            set
            {
                lock (_lock)
                {
                    _wwwUri = value;
                }
            }
        }

        public static string AcmUri
        {
            get
            {
                return _acmUri;
            }
            set
            {
                lock (_lock)
                {
                    _acmUri = value;
                }
            }
        }

        public static string AccountsUri
        {
            get
            {
                return _accountsUri;
            }
            set
            {
                lock (_lock)
                {
                    _accountsUri = value;
                }
            }
        }

        /// <summary>
        /// Not backed by the lock, and not changed by any preset. Only SetCustom assigns it, and
        /// only when Events is non-empty.
        /// </summary>
        public static string EventsUri { get; set; }

        /// <summary>
        /// A null argument changes nothing.
        /// </summary>
        public static void SetCustom(CustomServerSettings customSettings)
        {
            if (customSettings != null)
            {
                try
                {
                    lock (_lock)
                    {
                        // Each host name is wrapped with an https scheme and a trailing slash.
                        // EventsUri gets no trailing slash.
                        _wwwUri = $"https://{customSettings.Www}/";
                        _acmUri = $"https://{customSettings.Acm}/";
                        _accountsUri = $"https://{customSettings.Accounts}/";
                        if (!string.IsNullOrEmpty(customSettings.Events))
                            EventsUri = $"https://{customSettings.Events}";
                        // Also sets the analytics client's host, which lives outside this class.
                        if (!string.IsNullOrEmpty(customSettings.Analytics))
                            Analytics.Client.Analytics.Host = $"https://{customSettings.Analytics}/";
                    }
                }
                catch (Exception e)
                {
                    // SetProduction resets only the three main URIs. An EventsUri or analytics
                    // host already assigned before the exception stays in place.
                    ApplicationContext.Logger.Error("SetCustomServerSettings", e, "One or more of the custom server settings were invalid. Using production values.", string.Empty);

                    SetProduction();
                }
            }
        }

        /// <summary>
        /// Like the other presets, this leaves EventsUri unchanged.
        /// </summary>
        public static void SetDevelopment()
        {
            lock (_lock)
            {
                _wwwUri = "https://secure-develop01.develop.service.example/";
                _acmUri = "https://api-develop01.develop.service.example/acm/";
                _accountsUri = "https://api-develop01.develop.service.example/accounts/";
            }
        }

        public static void SetDevelopment02()
        {
            lock (_lock)
            {
                _wwwUri = "https://secure-develop02.develop.service.example/";
                _acmUri = "https://api-develop02.develop.service.example/acm/";
                _accountsUri = "https://api-develop02.develop.service.example/accounts/";
            }
        }

        public static void SetDevelopment03()
        {
            lock (_lock)
            {
                _wwwUri = "https://secure-develop03.develop.service.example/";
                _acmUri = "https://api-develop03.develop.service.example/acm/";
                _accountsUri = "https://api-develop03.develop.service.example/accounts/";
            }
        }

        /// <summary>
        /// Also called by the static constructor and by SetCustom on failure.
        /// </summary>
        public static void SetProduction()
        {
            lock (_lock)
            {
                _wwwUri = "https://secure.service.example/";
                _acmUri = "https://api.service.example/acm/";
                _accountsUri = "https://api.service.example/accounts/";
            }
        }

        public static void SetStaging()
        {
            lock (_lock)
            {
                _wwwUri = "https://secure.staging.service.example/";
                _acmUri = "https://api.staging.service.example/acm/";
                _accountsUri = "https://api.staging.service.example/accounts/";
            }
        }
    }
}
