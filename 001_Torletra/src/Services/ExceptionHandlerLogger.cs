/*
 * Logs each exception that reaches the HTTP message handler, together with the request and its
 * text or JSON body, and returns false so the exception is never marked as handled. Canceled tasks
 * are skipped unless logCanceledTasks is true.
 */
namespace Torletra.Services
{
    using GoogleCustom.Apis.Http;
    using GoogleCustom.Apis.Logging;

    using System;
    using System.Net.Http;
    using System.Threading.Tasks;

    public class ExceptionHandlerLogger : IHttpExceptionHandler
    {
        private readonly ILogger _log;
        /// <summary>
        /// When false, TaskCanceledException failures are not logged at all.
        /// </summary>
        private readonly bool _logCanceledTasks;

        public ExceptionHandlerLogger(ILogger log, bool logCanceledTasks)
        {
            _log = log;
            _logCanceledTasks = logCanceledTasks;
        }

        public bool HandleException(HandleExceptionArgs args)
        {
            // Nothing is logged without a logger or args; in both cases false is still returned.
            if ((_log != null) && (args != null) && (_logCanceledTasks || !(args.Exception is TaskCanceledException)))
            {
                // get the exception (if there is one)
                string strRequest = "<null>";
                // Despite its name, this holds the request body, which is logged under "Body".
                string strResponse = "<null>";
                string strException = "<null>";
                if (args.Exception != null)
                    strException = args.Exception.ToString();

                // get the request and the response
                if (args.Request != null)
                {
                    strRequest = args.Request.ToString();
                    HttpContent content = args.Request.Content;
                    if (content != null)
                    {
                        try
                        {
                            // Only media types containing "text" or "json" are read. A missing
                            // Content-Type throws into the catch, and the error message is logged
                            // instead.
                            if ((content.Headers.ContentType.MediaType.IndexOf("text", StringComparison.OrdinalIgnoreCase) >= 0) || 
                                (content.Headers.ContentType.MediaType.IndexOf("json", StringComparison.OrdinalIgnoreCase) >= 0))
                            {
                                strResponse = content.ReadAsStringAsync().Result;
                            }
                            else strResponse = "Body is not text or json, not logging";
                        }
                        catch (Exception ex)
                        {
                            strResponse = $"Could not read request body content: {ex.Message}";
                        }
                    }
                }

                // log it all
                _log.Info("\nExceptionHandlerLogger:\nRequest:\n{0}\nBody:\n{1}\nException:\n{2}\n", strRequest, strResponse, strException);
            }
            // Returns false on every path.
            return false;
        }
    }
}
