using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using GoogleCustom.Apis.Http;
using GoogleCustom.Apis.Requests;
using Torletra.Json.Outlook;

namespace Torletra.Services
{
    /// <summary>
    /// Tells the services who is calling: the app id and user id of each account the request is
    /// made for, the request's own accounts (SetUserSettingsForRequest) or else the default ones.
    /// The accounts used are left in the request properties for the response handlers.
    /// </summary>
    public class AuthenticationInterceptor : IHttpExecuteInterceptor
    {
        public const string UserSettingsParameterName = "Torletra.UserSettings";
        public const string AppIdHeader = "X-appId";
        public const string UserIdHeader = "X-userId";

        private readonly string _serviceName;

        public AuthenticationInterceptor(IEnumerable<UserSettingsOutlook> defaultUserSettings, string serviceName)
        {
            DefaultUserSettings = defaultUserSettings ?? Enumerable.Empty<UserSettingsOutlook>();
            _serviceName = serviceName;
        }

        public IEnumerable<UserSettingsOutlook> DefaultUserSettings { get; set; }

        public void Intercept(HttpRequestMessage request)
        {
            if (!(request.Properties.TryGetValue(UserSettingsParameterName, out var value) && value is IEnumerable<UserSettingsOutlook> userSettings))
            {
                userSettings = DefaultUserSettings.ToArray();
                request.Properties[UserSettingsParameterName] = userSettings;
            }

            var accounts = userSettings.Where(u => !string.IsNullOrEmpty(u?.AppId)).ToList();
            request.Headers.Remove(AppIdHeader);
            request.Headers.Remove(UserIdHeader);
            if (accounts.Count == 0)
            {
                ApplicationContext.Logger.Debug("AuthenticationInterceptor({0}): no account with an app id for {1}", _serviceName, request.RequestUri);
                return;
            }
            request.Headers.Add(AppIdHeader, accounts.Select(u => u.AppId));
            request.Headers.Add(UserIdHeader, accounts.Select(u => u.UserId));
        }
    }

    public static class AuthenticationInterceptorExtensions
    {
        /// <summary>Makes the request on behalf of this account instead of the service's default ones.</summary>
        public static TRequest SetUserSettingsForRequest<TRequest>(this TRequest request, UserSettingsOutlook userSettings) where TRequest : IClientServiceRequest
        {
            request.ModifyRequest = message => message.Properties[AuthenticationInterceptor.UserSettingsParameterName] = new[] { userSettings };
            return request;
        }
    }
}
