// Stand-in for the GoogleCustom API client runtime (a renamed fork of Google's .NET API client that
// is not served): the HTTP pipeline with interceptors and response/exception handlers.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace GoogleCustom.Apis.Http
{
    /// <summary>
    /// Calls each execute interceptor on the request, sends it once through the inner handler, then
    /// gives an exception to each exception handler before rethrowing it, or a failed response to
    /// each unsuccessful-response handler before returning it.
    /// </summary>
    public interface IHttpExecuteInterceptor
    {
        void Intercept(HttpRequestMessage request);
    }

    public class HandleExceptionArgs
    {
        public HttpRequestMessage Request { get; set; }
        public Exception Exception { get; set; }
    }

    public interface IHttpExceptionHandler
    {
        bool HandleException(HandleExceptionArgs args);
    }

    public class HandleUnsuccessfulResponseArgs
    {
        public HttpRequestMessage Request { get; set; }
        public HttpResponseMessage Response { get; set; }
    }

    public interface IHttpUnsuccessfulResponseHandler
    {
        bool HandleResponse(HandleUnsuccessfulResponseArgs args);
    }

    /// <summary>Runs the interceptors before each send and the handlers after it.</summary>
    public class RetryDelegatingHandler : DelegatingHandler
    {
        public RetryDelegatingHandler() : this(new HttpClientHandler()) { }

        public RetryDelegatingHandler(HttpMessageHandler innerHandler) : base(innerHandler) { }

        public IList<IHttpExecuteInterceptor> ExecuteInterceptors { get; } = new List<IHttpExecuteInterceptor>();
        public IList<IHttpExceptionHandler> ExceptionHandlers { get; } = new List<IHttpExceptionHandler>();
        public IList<IHttpUnsuccessfulResponseHandler> UnsuccessfulResponseHandlers { get; } = new List<IHttpUnsuccessfulResponseHandler>();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            foreach (var interceptor in ExecuteInterceptors)
                interceptor.Intercept(request);

            HttpResponseMessage response;
            try
            {
                response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                foreach (var handler in ExceptionHandlers)
                    handler.HandleException(new HandleExceptionArgs { Request = request, Exception = ex });
                throw;
            }

            if (!response.IsSuccessStatusCode)
            {
                // The handlers' results are ignored and nothing is resent, unlike Google's .NET
                // API client, which sends the request again when a handler returns true.
                foreach (var handler in UnsuccessfulResponseHandlers)
                    handler.HandleResponse(new HandleUnsuccessfulResponseArgs { Request = request, Response = response });
            }
            return response;
        }
    }

    /// <summary>The handler of the shared download/upload client.</summary>
    public class TorletraDomainMappingHandler : RetryDelegatingHandler
    {
        public TorletraDomainMappingHandler(HttpMessageHandler innerHandler) : base(innerHandler) { }
    }

    /// <summary>An HttpClient that exposes its message handler.</summary>
    public class ConfigurableHttpClient : HttpClient
    {
        public ConfigurableHttpClient(RetryDelegatingHandler handler) : base(handler)
        {
            MessageHandler = handler;
        }

        public RetryDelegatingHandler MessageHandler { get; }
    }
}
