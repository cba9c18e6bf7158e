/*
 * Logs failed service calls and classifies them. A GoogleApiException with a 5xx response, or an
 * HttpRequestException whose WebException has a 5xx response or no HTTP response at all, marks the
 * service offline and is reported as handled. Everything else is reported as not handled, and the
 * caller decides whether to throw. For Google API failures it also logs the request and response,
 * with their bodies when these are text or JSON.
 */
namespace Torletra.Services
{
    using GoogleCustom;
    using GoogleCustom.Apis.Http;
    using GoogleCustom.Apis.Logging;

    using System;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;

    using global::Torletra.Util;

    public class ExceptionHandler : IHttpExceptionHandler
    {
        private readonly ILogger _log;
        private readonly IServiceReachable _service;

        /// <summary>
        /// Both arguments are required; HandleException writes IsOnline on the service.
        /// </summary>
        public ExceptionHandler(IServiceReachable service, ILogger log)
        {
            service.ThrowIfNull(nameof(service));
            log.ThrowIfNull(nameof(log));
            this._service = service;
            this._log = log;
        }

        /// <summary>
        /// Example: a GoogleApiException with a 503 response sets IsOnline to false and returns
        /// true. With a 404 it logs and goes on to the next check. A null exception returns false
        /// without logging.
        /// </summary>
        public bool HandleException(HandleExceptionArgs args)
        {
            if (args.Exception != null)
            {
                // Canceled tasks get a one-line message instead of the full exception text.
                if (args.Exception is TaskCanceledException)
                    _log.Info("Torletra: A Task was canceled. Not logging entire stacktrace.");
                else
                    _log.Info("HandleException: {0}", args.Exception);

                if (args.Exception is GoogleApiException ex)
                {
                    HttpResponseMessage response = ex.HttpResponse;
                    if (response != null)
                    {
                        if (response.RequestMessage != null)
                            LogRequest(response.RequestMessage);
                        LogResponse(response);
                        // Enum comparison: any status of 500 or above counts.
                        if (response.StatusCode >= HttpStatusCode.InternalServerError)
                        {
                            _service.IsOnline = false;
                            return true;
                        }
                    }
                }

                if (args.Exception is HttpRequestException exception)
                {
                    if (exception.InnerException is WebException webException)
                    {
                        if (webException.Response is HttpWebResponse httpWebResponse)
                        {
                            if (httpWebResponse.StatusCode >= HttpStatusCode.InternalServerError)
                            {
                                _service.IsOnline = false;
                                return true;
                            }
                        }
                        else
                        {
                            // A WebException without an HTTP response means no server answered, so
                            // this also counts as offline.
                            _service.IsOnline = false;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Logs the request line and headers, and the body only when the media type contains "text"
        /// or "json", such as "application/json". A missing Content-Type header throws inside the
        /// try, so the error message is logged instead of the body. The body is read synchronously
        /// through Result.
        /// </summary>
        private void LogRequest(HttpRequestMessage request)
        {
            if (request != null)
            {
                var strRequest = request.ToString();
                var strBody = "<null>";
                var content = request.Content;
                if (content != null)
                {
                    try
                    {
                        if ((content.Headers.ContentType.MediaType.IndexOf("text", StringComparison.OrdinalIgnoreCase) >= 0) ||
                            (content.Headers.ContentType.MediaType.IndexOf("json", StringComparison.OrdinalIgnoreCase) >= 0))
                        {
                            strBody = content.ReadAsStringAsync().Result;
                        }
                        else strBody = "Body is not text or json, not logging";
                    }
                    catch (Exception ex)
                    {
                        strBody = $"Could not read request body content: {ex.Message}";
                    }
                }
                _log.Info("\nRequest:\n{0}\nBody:\n{1}\n", strRequest, strBody);
            }
        }

        /// <summary>
        /// Follows the same rules as LogRequest, but for the response and its body.
        /// </summary>
        private void LogResponse(HttpResponseMessage response)
        {
            if (response != null)
            {
                var strResponse = response.ToString();
                var strBody = "<null>";
                var content = response.Content;
                if (content != null)
                {
                    try
                    {
                        if ((content.Headers.ContentType.MediaType.IndexOf("text", StringComparison.OrdinalIgnoreCase) >= 0) ||
                            (content.Headers.ContentType.MediaType.IndexOf("json", StringComparison.OrdinalIgnoreCase) >= 0))
                        {
                            strBody = content.ReadAsStringAsync().Result;
                        }
                        else strBody = "Body is not text or json, not logging";
                    }
                    catch (Exception ex)
                    {
                        strBody = $"Could not read response body content: {ex.Message}";
                    }
                }
                _log.Info("\nResponse:\n{0}\nBody:\n{1}\n", strResponse, strBody);
            }
        }
    }
}
