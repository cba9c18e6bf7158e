/*
 * Waits for revocation events on a set of ids through FendeTixService. Both constructors fill the
 * user settings list and then call Initialize, which builds the underlying service and attaches an
 * AuthenticationInterceptor, a header interceptor and response handlers to its HTTP pipeline.
 * Listen depends on the fields Initialize sets. It repeats the Listen request until some ids come
 * back as revoked, the server reports an error, 500 requests have been made, or the token is
 * cancelled. Failures in Initialize are logged and swallowed; failures in Listen go to the
 * exception handler, and Listen then returns null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using GoogleCustom.Apis.Http;
using GoogleCustom.Apis.Json;
using GoogleCustom.Apis.Logging;
using GoogleCustom.Apis.Services;
using Torletra.Extensions;
using Torletra.Json.Outlook;
using Torletra.Util;
using FendeTix.v2;
using FendeTix.v2.Data;

namespace Torletra.Services
{
    public class EventsService : IServiceReachable
    {
        private static readonly ILogger Log = ApplicationContext.Logger.ForType<EventsService>();
        /// <summary>
        /// Filled only by the constructors before Initialize runs; when the list is empty, no
        /// AuthenticationInterceptor is attached.
        /// </summary>
        private readonly List<UserSettingsOutlook> _userSettingsList = new List<UserSettingsOutlook>();
        private AuthenticationInterceptor _authInterceptor;
        private FendeTixService _eventsService;
        private ExceptionHandler _exceptionHandler;
        private ExceptionHandlerLogger _exceptionHandlerLogger;
        private SetCustomRequestHeadersInterceptor _setCustomHeaders;
        private UnsuccessfulResponseHandler _unsuccessfulResponseHandler;

        public EventsService(IEnumerable<UserSettingsOutlook> userSettingsList)
        {
            userSettingsList.ThrowIfNull("UserSettingsList");
            _userSettingsList.AddRange(userSettingsList);
            Initialize();
        }

        /// <summary>
        /// A null userSettings is skipped, so the service is built without an
        /// AuthenticationInterceptor.
        /// </summary>
        public EventsService(UserSettingsOutlook userSettings)
        {
            if (userSettings != null)
            {
                _userSettingsList.Add(userSettings);
            }
            Initialize();
        }

        public bool IsOnline { get; set; }

        /// <summary>
        /// The returned list can hold duplicates, because every batch is appended. It is empty when
        /// the 500 tries run out or cancellation is seen between requests, and null when a request
        /// throws.
        /// </summary>
        public async Task<List<string>> Listen(List<string> listenToIds, CancellationToken cancellationToken)
        {
            var retryCount = 0;

            var request = new EventsListenRequest
            {
                ListenToIds = listenToIds
            };

            try
            {
                var revoked = new List<string>();

                // Example: if the first 499 bundles carry no revoked ids and no error, the 500th
                // request is the last; retryCount then equals 500 and an empty list is returned. A
                // null bundle also counts as a try.
                while (revoked.Count == 0 && retryCount < 500 && !cancellationToken.IsCancellationRequested)
                {
                    var eventBundle = await _eventsService.Listen(request)
                        .ExecuteAsync(cancellationToken).ConfigureAwait(false);
                    if (eventBundle != null)
                    {
                        if (eventBundle.Details?.RevokedIds != null)
                            revoked.AddRange(eventBundle.Details.RevokedIds);
                        if (eventBundle.Error != null)
                        {
                            Log.Error("EventsService.Listen",
                                "Events server returned an error. Message: {0}, Name: {1}",
                                eventBundle.Error.Message, eventBundle.Error.Name);
                            // A server-reported error treats every requested id as revoked, which
                            // makes the list non-empty and ends the loop after this pass.
                            revoked.AddRange(listenToIds);
                        }
                    }
                    retryCount++;
                }
                return revoked;
            }
            catch (Exception ex)
            {
                // An exception thrown by ExecuteAsync goes to the handler and is not rethrown, and
                // execution falls through to return null.
                _exceptionHandler.HandleException(new HandleExceptionArgs
                {
                    Exception = ex
                });
            }
            return null;
        }

        private void Initialize()
        {
            try
            {
                // Turns GZip off, sets the application name with the assembly version, and takes
                // the HTTP handler from the ApplicationContext proxy.
                var eventsServiceInitializer = new BaseClientService.Initializer
                {
                    GZipEnabled = false,
                    ApplicationName = "Torletra.Net/" + Utils.GetAssemblyVersion(),
                    HttpClientHandler = ApplicationContext.Proxy.ToHttpClientHandler()
                };

                _eventsService = new FendeTixService(eventsServiceInitializer);

                if (_userSettingsList.Count > 0)
                {
                    _authInterceptor = new AuthenticationInterceptor(_userSettingsList, "EventsService")
                    {
                        DefaultUserSettings = _userSettingsList
                    };

                    ((RetryDelegatingHandler)_eventsService.HttpClient.MessageHandler).ExecuteInterceptors.Add(_authInterceptor);
                }

                // Added for every instance, after the authentication interceptor when one exists.
                _setCustomHeaders = new SetCustomRequestHeadersInterceptor();
                ((RetryDelegatingHandler)_eventsService.HttpClient.MessageHandler).ExecuteInterceptors.Add(_setCustomHeaders);

                // Listen's catch block uses this field; it stays null if an earlier step in this
                // try block throws.
                _exceptionHandler = new ExceptionHandler(this, Log);
                _unsuccessfulResponseHandler = new UnsuccessfulResponseHandler(Log);
                _exceptionHandlerLogger = new ExceptionHandlerLogger(Log, false);

                _eventsService.HttpClient.MessageHandler.ExceptionHandlers.Add(_exceptionHandlerLogger);
                _eventsService.HttpClient.MessageHandler.UnsuccessfulResponseHandlers.Add(_unsuccessfulResponseHandler);
                // Sets no client-side timeout, so a Listen request waits until the server answers
                // or the cancellation token fires.
                _eventsService.HttpClient.Timeout = Timeout.InfiniteTimeSpan;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so construction still completes, and
                // every field assigned after the failing step stays null.
                Log.Error("EventsService.Initialize", ex, string.Empty);
            }
        }
    }
}
