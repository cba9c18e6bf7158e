// Stand-in for the GoogleCustom API client runtime (a renamed fork of Google's .NET API client that
// is not served): client services and their REST requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GoogleCustom.Apis.Discovery;
using GoogleCustom.Apis.Http;
using GoogleCustom.Apis.Json;
using GoogleCustom.Apis.Services;
using GoogleCustom.Apis.Util;

namespace GoogleCustom.Apis.Services
{
    /// <summary>
    /// Provides a service and a request type that together send one REST call. A service wraps its
    /// HttpClientHandler in a RetryDelegatingHandler, with gzip decompression and a user agent
    /// taken from the application name. A request builds its URI by putting path parameters into
    /// RestPath and appending query parameters, reading both by reflection from properties marked
    /// with RequestParameterAttribute, then sends it through the service's client. On a failed
    /// status it throws TorletraHttpRequestException carrying the service's error; otherwise it
    /// returns the raw text for string replies, default for an empty body, or the deserialized
    /// JSON.
    /// </summary>
    public interface IClientService
    {
        string Name { get; }
        string BaseUri { get; }
        string BasePath { get; }
        ConfigurableHttpClient HttpClient { get; }
        ISerializer Serializer { get; }
        Task<Requests.RequestError> DeserializeError(HttpResponseMessage response);
    }

    public abstract class BaseClientService : IClientService, IDisposable
    {
        public class Initializer
        {
            public bool GZipEnabled { get; set; } = true;
            public string ApplicationName { get; set; }
            /// <summary>The innermost handler; a plain HttpClientHandler when null.</summary>
            public HttpClientHandler HttpClientHandler { get; set; }
        }

        protected BaseClientService(Initializer initializer)
        {
            var inner = initializer.HttpClientHandler ?? new HttpClientHandler();
            if (initializer.GZipEnabled && inner.SupportsAutomaticDecompression)
                inner.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            ApplicationName = initializer.ApplicationName;
            HttpClient = new ConfigurableHttpClient(new RetryDelegatingHandler(inner));
            if (!string.IsNullOrEmpty(ApplicationName))
                HttpClient.DefaultRequestHeaders.UserAgent.ParseAdd(ApplicationName.Replace(' ', '_'));
        }

        public string ApplicationName { get; }
        public abstract IList<string> Features { get; }
        public abstract string Name { get; }
        public abstract string BaseUri { get; }
        public abstract string BasePath { get; }
        public ConfigurableHttpClient HttpClient { get; }
        public ISerializer Serializer { get; } = new NewtonsoftJsonSerializer();

        /// <summary>
        /// Message holds the raw body text, and Reason, Errors and ErrorResponse stay unset,
        /// whereas Google's .NET API client parses the JSON error object in the body into these
        /// fields.
        /// </summary>
        public virtual async Task<Requests.RequestError> DeserializeError(HttpResponseMessage response)
        {
            var content = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return new Requests.RequestError { Code = (int)response.StatusCode, Message = content };
        }

        public void Dispose() => HttpClient.Dispose();
    }
}

namespace GoogleCustom.Apis.Requests
{
    public class SingleError
    {
        public string Domain { get; set; }
        public string Message { get; set; }
        public string Name { get; set; }
        public string Reason { get; set; }
    }

    public class RequestError
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public string Reason { get; set; }
        /// <summary>The service's own error object, as its DeserializeError read it.</summary>
        public object ErrorResponse { get; set; }
        public IList<SingleError> Errors { get; set; }
    }

    public interface IClientServiceRequest
    {
        string MethodName { get; }
        string RestPath { get; }
        string HttpMethod { get; }
        IDictionary<string, IParameter> RequestParameters { get; }
        IClientService Service { get; }
        /// <summary>Runs on the HTTP request once it is built, before it is sent.</summary>
        Action<HttpRequestMessage> ModifyRequest { get; set; }
    }

    /// <summary>A REST call: BaseUri + BasePath + RestPath with its parameters, a JSON body, a typed reply.</summary>
    public abstract class ClientServiceRequest<TResponse> : IClientServiceRequest
    {
        protected ClientServiceRequest(IClientService service)
        {
            Service = service;
        }

        public IClientService Service { get; }
        public abstract string MethodName { get; }
        public abstract string HttpMethod { get; }
        public abstract string RestPath { get; }
        public IDictionary<string, IParameter> RequestParameters { get; private set; }
        public Action<HttpRequestMessage> ModifyRequest { get; set; }

        protected virtual object GetBody() => null;

        protected virtual void InitParameters()
        {
            RequestParameters = new Dictionary<string, IParameter>();
        }

        public Task<TResponse> ExecuteAsync() => ExecuteAsync(CancellationToken.None);

        public async Task<TResponse> ExecuteAsync(CancellationToken cancellationToken)
        {
            using (var request = CreateRequest())
            using (var response = await Service.HttpClient.SendAsync(request, cancellationToken).ConfigureAwait(false))
            {
                var content = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    var error = await Service.DeserializeError(response).ConfigureAwait(false);
                    throw new TorletraHttpRequestException(Service.Name, error?.Message ?? response.ReasonPhrase, response.StatusCode)
                    {
                        HttpResponse = response,
                        HttpResponseContent = content,
                        RequestError = error
                    };
                }
                if (typeof(TResponse) == typeof(string)) return (TResponse)(object)content;
                return string.IsNullOrWhiteSpace(content) ? default(TResponse) : Service.Serializer.Deserialize<TResponse>(content);
            }
        }

        /// <summary>Builds the request URI and body from the parameter properties and GetBody.</summary>
        public HttpRequestMessage CreateRequest()
        {
            var path = RestPath;
            var query = new List<string>();
            foreach (var property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var attribute = property.GetCustomAttribute<RequestParameterAttribute>();
                if (attribute == null) continue;
                var value = property.GetValue(this)?.ToString();
                if (attribute.Type == RequestParameterType.Path)
                    path = path.Replace("{" + attribute.Name + "}", Uri.EscapeDataString(value ?? string.Empty));
                else if (value != null)
                    query.Add(Uri.EscapeDataString(attribute.Name) + "=" + Uri.EscapeDataString(value));
            }
            var missing = RequestParameters?.Values.FirstOrDefault(p => p.IsRequired && p.ParameterType == "query"
                && !query.Any(q => q.StartsWith(Uri.EscapeDataString(p.Name) + "=")));
            if (missing != null) throw new ArgumentException("Required parameter is missing: " + missing.Name);

            var uri = Service.BaseUri + Service.BasePath + path + (query.Count > 0 ? "?" + string.Join("&", query) : string.Empty);
            var request = new HttpRequestMessage(new HttpMethod(HttpMethod), uri);
            var body = GetBody();
            if (body != null)
                request.Content = new StringContent(Service.Serializer.Serialize(body), Encoding.UTF8, "application/json");
            ModifyRequest?.Invoke(request);
            return request;
        }
    }
}
