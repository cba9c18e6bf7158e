/*
 * Base class for clients of service type T. The constructor normalises the default user settings,
 * calls the subclass's CreateService with a shared initializer, and adds an authentication
 * interceptor built from those settings. CreateService runs from the base constructor, so field
 * initialisers of the subclass have run by then, but the body of its constructor has not.
 */
namespace Torletra.Services
{
    using GoogleCustom.Apis.Http;
    using GoogleCustom.Apis.Logging;
    using GoogleCustom.Apis.Services;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::Torletra.Json.Outlook;
    using global::Torletra.Util;

    public abstract class TorletraService<T> where T : BaseClientService, IServiceReachable
    {
        /// <summary>
        /// Static in a generic class, so each closed type T gets its own logger instance.
        /// </summary>
        public static readonly ILogger Log = ApplicationContext.Logger.ForType<T>();
        protected readonly IEnumerable<UserSettingsOutlook> DefaultUserSettings;
        private AuthenticationInterceptor _authInterceptor;

        protected BaseClientService Service;

        /// <summary>
        /// No HttpClientHandler is set, so no proxy settings are applied through this initializer.
        /// </summary>
        protected readonly BaseClientService.Initializer Init = new BaseClientService.Initializer
        {
            GZipEnabled = false,
            ApplicationName = "Torletra.Net/" + Utils.GetAssemblyVersion()
        };

        protected TorletraService(IEnumerable<UserSettingsOutlook> defaultUserSettings)
        {
            // Null becomes an empty sequence, so the interceptor is still created and added.
            DefaultUserSettings = defaultUserSettings ?? Enumerable.Empty<UserSettingsOutlook>();
            InitializeService();
        }

        protected TorletraService(UserSettingsOutlook defaultUserSetting)
        {
            // A single setting is wrapped in a read-only one-item list.
            DefaultUserSettings = defaultUserSetting == null ? Enumerable.Empty<UserSettingsOutlook>() : new List<UserSettingsOutlook> { defaultUserSetting }.AsReadOnly();
            InitializeService();
        }

        protected abstract BaseClientService CreateService(BaseClientService.Initializer initializer);

        /// <summary>
        /// Failures are logged with the type name and not thrown; Service stays null if
        /// CreateService throws.
        /// </summary>
        private void InitializeService()
        {
            try
            {
                Service = CreateService(Init);
                _authInterceptor = new AuthenticationInterceptor(DefaultUserSettings, typeof(T).Name);
                Service.HttpClient.MessageHandler.ExecuteInterceptors.Add(_authInterceptor);
            }
            catch (Exception ex)
            {
                Log.Error("TorletraService.Initialize", ex, "For type: {0}", typeof(T).Name);
            }
        }
    }
}
