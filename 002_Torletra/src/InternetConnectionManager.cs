/*
 * Probes network reachability with HTTP requests and ICMP pings, and keeps each probe's outcome
 * and UTC start time in a shared InternetCheckResults. Initialize must run first: it builds the
 * static Instance with a cache-bypassing WebClient, a logger, empty results and the application
 * proxy if one is configured. CheckForInternetConnection runs the probes selected by an
 * InternetCheckOptions flag set one after another and writes each into Results. ToString and
 * ToCompactString format that same state for logs. Dispose releases the WebClient, after which
 * CanConnectToUrl reports false without trying.
 */
using GoogleCustom.Apis.Logging;
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Cache;
using System.Net.NetworkInformation;
using System.Text;
using Torletra.Extensions;

namespace Torletra
{
    /// <summary>
    /// Internet Connection Manager is to keep reachability status. It can also verify
    /// specific websites and public addresses.
    /// </summary>
    public class InternetConnectionManager : IDisposable
    {
        /// <summary>
        /// Null until Initialize runs; each Initialize call replaces it with a newly built manager.
        /// </summary>
        public static InternetConnectionManager Instance { get; private set; }
        /// <summary>
        /// Shared by every check; only the entries selected by a call's options are overwritten, so
        /// the others keep earlier values.
        /// </summary>
        public InternetCheckResults Results { get; private set; }

        /// <summary>
        /// Holds the proxy address resolved for the ACM service URI; it is static and left
        /// untouched when no proxy is configured.
        /// </summary>
        private static string MostRecentProxyUrlForAcm = string.Empty;
        private ILogger _log;
        private WebClient _client;

        /// <summary>
        /// Initializes the internet connection manager.
        /// </summary>
        public static void Initialize()
        {
            Instance = CreateInternetConnectionManager();
        }

        /// <summary>
        /// Creates the internet connection manager.
        /// </summary>
        /// <returns></returns>
        private static InternetConnectionManager CreateInternetConnectionManager()
        {
            // BypassCache makes each WebClient request go to the server instead of being answered
            // from a local cache, which a reachability test needs.
            var normalManager = new InternetConnectionManager
                                {
                                    _log = ApplicationContext.Logger.ForType<InternetConnectionManager>(),
                                    _client = new WebClient()
                                              {
                                                  CachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache)
                                              },
                                    Results = new InternetCheckResults(InternetCheckOptions.NONE),
            };

            // The proxy is read once here for the WebClient, while CanConnectToUrlViaWebRequest
            // reads it again on every call, so later proxy changes reach only that path.
            var webProxy = ApplicationContext.Proxy.ToIWebProxy();
            if (webProxy != null)
            {
                MostRecentProxyUrlForAcm = webProxy.GetProxy(new Uri(TorletraServiceUris.AcmUri)).ToString();
                normalManager._client.Proxy = webProxy;
            }
            return normalManager;
        }

        /// <summary>
        /// Determines whether the supplied url can be reached by opening it with the web client.
        /// </summary>
        /// <returns></returns>
        public bool CanConnectToUrl(string url)
        {
            bool isConnected = false;
            // _client is null after Dispose; the check then only logs and returns false.
            if (_client != null)
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                try
                {
                    // Opening the response stream is enough to count as connected, and the stream
                    // is disposed at once without reading the body. Any exception, including an
                    // HTTP error status, is logged and gives false.
                    using (_client.OpenRead(url))
                    {
                        isConnected = true;
                        stopwatch.Stop();
                        _log.Info("CanConnectToUrl - OpenRead success to {0} Elapsed:{1}ms", url, stopwatch.ElapsedMilliseconds);
                    }
                }
                catch (Exception e)
                {
                    stopwatch.Stop();
                    _log.Info("CanConnectToUrl", e, "OpenRead failed to {0} Elapsed:{1}ms", url, stopwatch.ElapsedMilliseconds);
                }
            }
            else
            {
                _log.Info("CanConnectToUrl - WebClient null, unable to check website {0}", url);
            }
            return isConnected;
        }

        /// <summary>
        /// Determines whether the supplied url can be reached by sending a GET web request.
        /// </summary>
        /// <returns></returns>
        public bool CanConnectToUrlViaWebRequest(string url)
        {
            var isConnected = false;
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // A new request per call, limited to 5000 ms by Timeout. For a URL that doesn't
                // yield an HttpWebRequest, the cast throws and the catch below treats it as a
                // failure.
                var webRequest = (HttpWebRequest)WebRequest.Create(url);
                webRequest.Method = "GET";
                webRequest.Timeout = 5000;
                var webProxy = ApplicationContext.Proxy.ToIWebProxy();
                if (webProxy != null)
                {
                    webRequest.Proxy = webProxy;
                }
                if (webRequest != null)
                {
                    // GetResponse throws WebException for error status codes, so only a returned
                    // response counts; e.g. 200 gives true, while 404 is caught and gives false.
                    // Disposing the response releases the connection.
                    using (var response = (HttpWebResponse)webRequest.GetResponse())
                    {
                        isConnected = true;
                        stopwatch.Stop();
                        _log.Info($"CanConnectToUrl - HttpWebResponse success - {response.StatusCode} to {url} Elapsed:{stopwatch.ElapsedMilliseconds}ms Proxy: {(webRequest.Proxy != null ? "Was Set" : "Was Not Set")}");
                    }
                }
                else
                {
                    _log.Info($"CanConnectToUrl - HttpWebRequest null, unable to check website {0} Proxy: {(webRequest.Proxy != null ? "Was Set" : "Was Not Set")}", url);
                }
            }
            catch (Exception e)
            {
                // Timeouts, name resolution failures, proxy errors and error status codes all
                // arrive here and are logged at Info level, not as errors.
                stopwatch.Stop();
                _log.Info("CanConnectToUrl", e, "GetResponse failed to {0} Elapsed:{1}ms", url, stopwatch.ElapsedMilliseconds);
            }
            return isConnected;
        }

        /// <summary>
        /// Tests if the ipaddress exists and responds
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        public bool CanPingIp(string ipAddress)
        {
            bool isConnected = false;
            try
            {
                using (var ping = new Ping())
                {
                    // The default ping timeout is used. IPAddress.Parse throws on malformed input, and
                    // that exception is caught below and logged as failure.
                    var reply = ping.Send(IPAddress.Parse(ipAddress));
                    // Only IPStatus.Success counts; other statuses such as TimedOut are logged and
                    // give false.
                    if (reply != null)
                    {
                        if (reply.Status == IPStatus.Success)
                        {
                            isConnected = true;
                            _log.Info("CanPingIp - Ping success to {0} RTT:{1}ms", ipAddress, reply.RoundtripTime);
                        }
                        else
                        {
                            _log.Info("CanPingIp - Ping non-success to {0} Status:{1}", ipAddress, reply.Status);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Info("CanPingIp", e, "Ping exception to {0}", ipAddress);
            }
            return isConnected;
        }

        /// <summary>
        /// Determines whether there is Internet connection using the supplied options. Updates the InternetCheck Results property
        /// with specific reachability status and datetimes. This result is updated even if the connect attempt fails.
        /// </summary>
        /// <param name="options">The detailed internet check options.</param>
        /// <returns></returns>
        public bool CheckForInternetConnection(InternetCheckOptions options = InternetCheckOptions.WWWGOOGLE | InternetCheckOptions.ACM)
        {
            // Probes run one after another on the calling thread, so the total time is the sum of
            // the selected checks, and each web check can wait up to its 5000 ms timeout.
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // With the default options only the WWWGOOGLE and ACM probes run; the ping results
            // keep whatever earlier calls stored.
            if ((options & InternetCheckOptions.WWWGOOGLE) != 0)
            {
                // The UTC time is recorded before the probe, so it marks when the attempt started
                // and is set even if the probe fails.
                Results.DateTimes.WWWGOOGLE = DateTime.UtcNow;
                Results.WWWGOOGLE = CanConnectToUrlViaWebRequest("http://www.google.com");
            }
            if ((options & InternetCheckOptions.WWWVIRTRU) != 0)
            {
                Results.DateTimes.WWWVIRTRU = DateTime.UtcNow;
                Results.WWWVIRTRU = CanConnectToUrlViaWebRequest(TorletraServiceUris.WwwUri);
            }
            if ((options & InternetCheckOptions.ACM) != 0)
            {
                Results.DateTimes.ACM = DateTime.UtcNow;
                Results.ACM = CanConnectToUrlViaWebRequest(TorletraServiceUris.AcmUri);
            }
            if ((options & InternetCheckOptions.ACCOUNTS) != 0)
            {
                Results.DateTimes.ACCOUNTS = DateTime.UtcNow;
                // The accounts check targets the accounts service URI with "api" appended by plain
                // string concatenation.
                Results.ACCOUNTS = CanConnectToUrlViaWebRequest(TorletraServiceUris.AccountsUri + "api");
            }
            if ((options & InternetCheckOptions.PING8888) != 0)
            {
                Results.DateTimes.PING8888 = DateTime.UtcNow;
                // The ping checks pass fixed literal addresses, so IPAddress.Parse can't fail for
                // them.
                Results.PING8888 = CanPingIp("8.8.8.8");
            }
            if ((options & InternetCheckOptions.PING8844) != 0)
            {
                Results.DateTimes.PING8844 = DateTime.UtcNow;
                Results.PING8844 = CanPingIp("8.8.4.4");
            }

            // The stopwatch is stopped and logged only when a logger exists; the result is
            // returned either way.
            if (_log != null)
            {
                stopwatch.Stop();
                _log.Info("CheckForInternetConnection - Total elapsed time for all checks: {0}ms", stopwatch.ElapsedMilliseconds);
            }

            // The overall answer is delegated to Results.IsAnySiteReachable, which is given the
            // same options as this call.
            return Results.IsAnySiteReachable(options);
        }

        /// <summary>
        /// Returns a string with prettified internet check results.
        /// </summary>
        /// <returns>Formatted String</returns>
        public override string ToString()
        {
            // In the date format "T" and "Z" are literal characters; the recorded times come from
            // DateTime.UtcNow, so the trailing Z matches them.
            var sb = new StringBuilder();
            sb.AppendLine("\r\n************************************* INTERNET CONNECTION MANAGER LOG *************************************");
            sb.AppendFormat("          WWWGOOGLE: {0}, at {1}\r\n", Results.WWWGOOGLE, Results.DateTimes.WWWGOOGLE.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            sb.AppendFormat("          WWWVIRTRU: {0}, at {1}\r\n", Results.WWWVIRTRU, Results.DateTimes.WWWVIRTRU.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            sb.AppendFormat("          ACM:       {0}, at {1}\r\n", Results.ACM, Results.DateTimes.ACM.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            sb.AppendFormat("          ACCOUNTS:  {0}, at {1}\r\n", Results.ACCOUNTS, Results.DateTimes.ACCOUNTS.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            sb.AppendFormat("          PING8888:  {0}, at {1}\r\n", Results.PING8888, Results.DateTimes.PING8888.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            sb.AppendFormat("          PING8844:  {0}, at {1}\r\n", Results.PING8844, Results.DateTimes.PING8844.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            sb.AppendLine("*************************************************************************************************************");
            return sb.ToString();
        }

        /// <summary>
        /// Returns a compact string with detailed internet check results.
        /// </summary>
        /// <returns>Formatted String</returns>
        public string ToCompactString()
        {
            // Same values as ToString but on a single line, each entry followed by a space, for
            // compact log messages.
            var sb = new StringBuilder();
            sb.AppendFormat("WWWGOOGLE:{0}, at {1} ", Results.WWWGOOGLE, Results.DateTimes.WWWGOOGLE.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            sb.AppendFormat("WWWVIRTRU:{0}, at {1} ", Results.WWWVIRTRU, Results.DateTimes.WWWVIRTRU.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            sb.AppendFormat("ACM:{0}, at {1} ", Results.ACM, Results.DateTimes.ACM.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            sb.AppendFormat("ACCOUNTS:{0}, at {1} ", Results.ACCOUNTS, Results.DateTimes.ACCOUNTS.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            sb.AppendFormat("PING8888:{0}, at {1} ", Results.PING8888, Results.DateTimes.PING8888.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            sb.AppendFormat("PING8844:{0}, at {1} ", Results.PING8844, Results.DateTimes.PING8844.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            return sb.ToString();
        }

        /// <summary>
        /// Cleans up the references used to connect to the website
        /// </summary>
        public void Dispose()
        {
            // Setting _client to null makes a second Dispose a no-op and makes CanConnectToUrl
            // report false; the web request and ping checks don't use _client and keep working.
            if (_client != null)
            {
                _client.Dispose();
                _client = null;
            }
        }
    }

    /// <summary>
    /// Per-check timestamps; DateTime.MinValue marks a check that has never started.
    /// </summary>
    public class InternetCheckDateTimes
    {
        public DateTime WWWGOOGLE = DateTime.MinValue;
        public DateTime WWWVIRTRU = DateTime.MinValue;
        public DateTime ACM = DateTime.MinValue;
        public DateTime ACCOUNTS = DateTime.MinValue;
        public DateTime EVENTS = DateTime.MinValue;
        public DateTime PING8888 = DateTime.MinValue;
        public DateTime PING8844 = DateTime.MinValue;
    }
}
