/*
 * Holds process-wide static state: UI culture, update settings, client configuration, a
 * per-process session id, an online flag with a change event, the registered logger, and a cache
 * of user settings. The cache is filled on first read by running LoadUserSettingsMany under a
 * lock. Each read returns a copy of the cache. ResetUserSettings empties the cache so that the
 * next read loads again. Proxy reads the user settings, so reading it may also trigger that load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GoogleCustom.Apis.Logging;
using log4net.Appender;
using log4net.Repository;
using Torletra.AutoUpdates.Models;
using Torletra.Json.Outlook;
using Torletra.Pipelines;
using Torletra.Properties;
using Torletra.Util;

namespace Torletra
{
    public class ApplicationContext
    {
        public static int OutlookVersion { get; set; }

        /// <summary>
        /// When the resource culture is null, "en" is used.
        /// </summary>
        public static CultureInfo UiCulture => ResourcesApis.Culture ?? DefaultCultureInfo;

        public static UpdateSettings UpdateSettings;

        private static readonly CultureInfo DefaultCultureInfo = new CultureInfo("en");

        /// <summary>Each read goes through UserSettingsCollection, which may trigger a load.</summary>
        public static ProxySettings Proxy => ProxyOf(UserSettingsCollection);

        /// <summary>The proxy of these accounts, for a caller that holds them (such as the load itself).</summary>
        public static ProxySettings ProxyOf(IEnumerable<UserSettingsOutlook> userSettingsCollection)
        {
            // The first settings entry that has a proxy wins. Without one, the registry
            // default applies.
            var proxy = userSettingsCollection?.FirstOrDefault(u => u.Proxy != null)?.Proxy;
            if (proxy == null)
            {
                proxy = Utils.GetDefaultProxySettingsFromRegistry();
            }

            return proxy;
        }

        public static ClientConfig ClientConfig { get; set; } = new ClientConfig(null);

        /// <summary>
        /// Generated once, when the type is initialized, and shared by everything in the process
        /// after that.
        /// </summary>
        public static string SessionId = Guid.NewGuid().ToString();

        public static bool IsOnline { get; private set; }

        public static UserSettingsCollection UserSettingsCollection
        {
            get
            {
                lock (UserSettingsLock)
                {
                    // If the load yields no entries, the count stays 0, so every later read runs
                    // the load again.
                    if (_userSettingsCollection.Count == 0)
                    {
                        var loadUserSettingsEmailClient = new LoadUserSettingsMany();
                        loadUserSettingsEmailClient.Execute();
                        foreach (var userSettings in loadUserSettingsEmailClient.Msg.UserSettingsCollection)
                            _userSettingsCollection.Add(userSettings);
                    }

                    // Callers get a new collection built from a snapshot list, so adding to or
                    // removing from it never changes the cache.
                    return new UserSettingsCollection(_userSettingsCollection.ToList());
                }
            }
        }

        private static readonly UserSettingsCollection _userSettingsCollection = new UserSettingsCollection();
        private static readonly object UserSettingsLock = new object();

        private static ILogger logger;
        /// <summary>
        /// Until RegisterLogger runs, a NullLogger is created and kept here.
        /// </summary>
        public static ILogger Logger => logger ?? (logger = new NullLogger());

        public static void FlushLog4Net()
        {
            try
            {
                var repository = log4net.LogManager.GetRepository();
                // Only appenders derived from BufferingAppenderSkeleton hold entries that can be
                // flushed; all others are skipped. Any failure is swallowed.
                foreach (var appender in repository.GetAppenders())
                {
                    if (!(appender is BufferingAppenderSkeleton bufferingAppender))
                    {
                        continue;
                    }

                    bufferingAppender.Flush();
                }
            }
            catch
            {
                // ignored
            }
        }

        public static event EventHandler<bool> IsOnlineChanged;

        public static void RegisterLogger(ILogger loggerToRegister)
        {
            // A real logger can be registered only once. Replacing the default NullLogger is
            // allowed. The stored value is the ForType result, not the instance passed in.
            if (logger != null && logger as NullLogger == null)
                throw new InvalidOperationException("A logger was already registered with this context.");

            logger = loggerToRegister.ForType<ApplicationContext>();
        }

        /// <summary>
        /// Resets the current user settings to ensure they are reloaded from their original sources.
        /// </summary>
        public static void ResetUserSettings()
        {
            lock (UserSettingsLock)
            {
                _userSettingsCollection.Clear();
            }
        }

        public static void SetIsOnline(object sender, bool isOnline)
        {
            // The event fires only on a real change. Going from false to true raises it once;
            // setting true again while already true raises nothing.
            var isChanged = IsOnline != isOnline;

            IsOnline = isOnline;
            if (isChanged)
                IsOnlineChanged?.Invoke(sender, isOnline);
        }
    }
}
