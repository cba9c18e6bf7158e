using System.Net;
using System.Net.Http;
using Torletra.Json.Outlook;

namespace Torletra.Extensions
{
    public static class ProxySettingsExtensions
    {
        /// <summary>A handler that goes through the proxy, or null when there is no proxy.</summary>
        public static HttpClientHandler ToHttpClientHandler(this ProxySettings proxySettings)
        {
            var proxy = proxySettings.ToIWebProxy();
            return proxy == null ? null : new HttpClientHandler { Proxy = proxy, UseProxy = true };
        }

        /// <summary>The proxy, with its credentials when it asks for them; null when there is none.</summary>
        public static IWebProxy ToIWebProxy(this ProxySettings proxySettings)
        {
            if (string.IsNullOrEmpty(proxySettings?.Host)) return null;
            var proxy = new WebProxy(proxySettings.Host, proxySettings.Port);
            if (proxySettings.UseAuthentication)
                proxy.Credentials = new NetworkCredential(proxySettings.Username, proxySettings.Password);
            return proxy;
        }
    }
}
