using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Torletra
{
    /// <summary>
    /// Tells connection problems, which go away on their own, from errors worth a report:
    /// timeouts, refused or dropped connections, name lookups and the server's 5xx and 429.
    /// </summary>
    public class TorletraTransientErrorDetectionStrategy
    {
        public bool IsTransient(Exception ex)
        {
            switch (ex)
            {
                case null:
                    return false;
                case SocketException _:
                case TimeoutException _:
                case TaskCanceledException _:
                case HttpRequestException _:
                    return true;
                case WebException web:
                    return web.Status != WebExceptionStatus.ProtocolError ||
                           web.Response is HttpWebResponse response && isTransientStatus(response.StatusCode);
                case GoogleCustom.TorletraHttpRequestException http:
                    return isTransientStatus(http.StatusCode);
                default:
                    return false;
            }
        }

        private static bool isTransientStatus(HttpStatusCode status) =>
            (int)status >= 500 || status == (HttpStatusCode)429 || status == HttpStatusCode.RequestTimeout;
    }
}
