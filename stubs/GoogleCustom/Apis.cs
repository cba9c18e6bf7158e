// Stand-in for the GoogleCustom API client runtime (a renamed fork of Google's .NET API client that
// is not served): exceptions, serializer, discovery and request-parameter types.
using System;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;

namespace GoogleCustom
{
    /// <summary>Thrown when a service call fails; carries the response and the deserialized error.</summary>
    public class GoogleApiException : Exception
    {
        public GoogleApiException(string serviceName, string message, Exception inner = null) : base(message, inner)
        {
            ServiceName = serviceName;
        }

        public string ServiceName { get; }
        public HttpResponseMessage HttpResponse { get; set; }
        public string HttpResponseContent { get; set; }
        public Apis.Requests.RequestError RequestError { get; set; }
    }

    /// <summary>The exception the HTTP layer throws for an unsuccessful status code.</summary>
    public class TorletraHttpRequestException : GoogleApiException
    {
        public TorletraHttpRequestException(string serviceName, string message, HttpStatusCode statusCode) : base(serviceName, message)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; }
    }
}

namespace GoogleCustom.Apis
{
    public interface ISerializer
    {
        T Deserialize<T>(string input);
        string Serialize(object obj);
    }
}

namespace GoogleCustom.Apis.Json
{
    /// <summary>The services' default serializer, over Newtonsoft.Json.</summary>
    public class NewtonsoftJsonSerializer : ISerializer
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        public T Deserialize<T>(string input) => JsonConvert.DeserializeObject<T>(input, Settings);

        public string Serialize(object obj) => JsonConvert.SerializeObject(obj, Settings);
    }
}

namespace GoogleCustom.Apis.Util
{
    public enum RequestParameterType
    {
        Path,
        Query
    }

    /// <summary>Marks a request property as a path or query parameter.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RequestParameterAttribute : Attribute
    {
        public RequestParameterAttribute(string name, RequestParameterType type = RequestParameterType.Path)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public RequestParameterType Type { get; }
    }
}

namespace GoogleCustom.Apis.Discovery
{
    public enum DiscoveryVersion
    {
        Version_1_0
    }

    public interface IParameter
    {
        string Name { get; }
        bool IsRequired { get; }
        string ParameterType { get; }
    }

    public class Parameter : IParameter
    {
        public string Name { get; set; }
        public bool IsRequired { get; set; }
        public string ParameterType { get; set; }
    }
}

namespace GoogleCustom.Apis.Logging
{
    public interface ILogger
    {
        bool IsDebugEnabled { get; }
        ILogger ForType(Type type);
        ILogger ForType<T>();
        void Info(string infoName, Exception exception, string message, params object[] formatArgs);
        void Info(string message, params object[] formatArgs);
        void Warning(string message, params object[] formatArgs);
        void Debug(string message, params object[] formatArgs);
        void ErrorNoTrack(string errorName, Exception exception, string message, params object[] formatArgs);
        void Error(string errorName, Exception exception);
        void ErrorNoTrack(string errorName, Exception exception);
        void Error(Exception exception);
        void Error(string errorName, Exception exception, string message, params object[] formatArgs);
        void Error(string errorName, Exception exception, System.Collections.Generic.Dictionary<string, object> debugInfoProps, string message, params object[] formatArgs);
        void Error(string errorName, string message, params object[] formatArgs);
    }

    /// <summary>A logger that drops everything.</summary>
    public class NullLogger : ILogger
    {
        public bool IsDebugEnabled => false;
        public ILogger ForType(Type type) => this;
        public ILogger ForType<T>() => this;
        public void Info(string infoName, Exception exception, string message, params object[] formatArgs) { }
        public void Info(string message, params object[] formatArgs) { }
        public void Warning(string message, params object[] formatArgs) { }
        public void Debug(string message, params object[] formatArgs) { }
        public void ErrorNoTrack(string errorName, Exception exception, string message, params object[] formatArgs) { }
        public void Error(string errorName, Exception exception) { }
        public void ErrorNoTrack(string errorName, Exception exception) { }
        public void Error(Exception exception) { }
        public void Error(string errorName, Exception exception, string message, params object[] formatArgs) { }
        public void Error(string errorName, Exception exception, System.Collections.Generic.Dictionary<string, object> debugInfoProps, string message, params object[] formatArgs) { }
        public void Error(string errorName, string message, params object[] formatArgs) { }
    }
}
