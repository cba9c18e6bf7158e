/*
 * Sets the session-id and client headers on each outgoing request, with the client version built
 * once from the assembly file version.
 */
namespace Torletra.Services
{
    using GoogleCustom.Apis.Http;
    using System;
    using System.Net.Http;

    using global::Torletra.Util;

    public class SetCustomRequestHeadersInterceptor : IHttpExecuteInterceptor
    {
        private static readonly string Version;

        static SetCustomRequestHeadersInterceptor()
        {
            var until = Utils.GetAssemblyFileVersion();
            var version = new Version(until);
            Version = $"{version.Major}.{version.Minor}.{version.Build}";
        }

        public void Intercept(HttpRequestMessage request)
        {
            if (request?.Headers != null)
            {
                // Removed first, because Headers.Add appends, and a re-sent request would
                // otherwise carry duplicate values.
                request.Headers.Remove("X-Session-Id");
                request.Headers.Remove("X-Torletra-Client");
                request.Headers.Add("X-Session-Id", ApplicationContext.SessionId);
                request.Headers.Add("X-Torletra-Client", "outlook_desktop:" + Version);
            }
        }
    }
}
