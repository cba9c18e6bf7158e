using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using log4net.Appender;
using log4net.Layout;
using Torletra.Analytics;
using Torletra.AutoUpdates.Models;
using Torletra.Json.Outlook;
using Torletra.Logging;
using Xunit;

namespace Torletra.Tests
{
    public class LoggingTests
    {
        [Fact]
        public async Task FileLoggerWritesItsFileAndReportsErrorsToAnalytics()
        {
            var file = Path.Combine(Path.GetTempPath(), "torletra-test-" + Guid.NewGuid() + ".log");
            var appender = new FileAppender { File = file, Layout = new PatternLayout("%level %message%newline"), ImmediateFlush = true };
            appender.ActivateOptions();
            // Only this test's file: the add-in, when loaded, configures its own log file.
            log4net.LogManager.ResetConfiguration();
            log4net.Config.BasicConfigurator.Configure(appender);
            var logger = new FileLogger();
            if (ApplicationContext.Logger is GoogleCustom.Apis.Logging.NullLogger)
                ApplicationContext.RegisterLogger(logger);

            using (var analytics = new AnalyticsForAlice())
            {
                Assert.IsType<FileLogger>(ApplicationContext.Logger);
                Assert.Equal(file, logger.GetLogFileName());
                var received = ReadOneRequest(analytics.Listener);
                logger.Error("TestError", new InvalidOperationException("boom"));
                // A message that holds braces and has no arguments is written as it is.
                logger.Error("Braces", "response {\"error\":\"busy\"}");
                Analytics.Client.Analytics.Client.Flush();

                var batch = await received;
                Assert.Contains("\"event\":\"Client Error\"", batch);
                Assert.Contains("\"name\":\"TestError\"", batch);
                Assert.Contains("alice@example.com", batch);
                appender.Close();
                Assert.Contains("ERROR TestError - boom", File.ReadAllText(file));
                Assert.Contains("ERROR Braces - response {\"error\":\"busy\"}", File.ReadAllText(file));
            }
        }

        [Fact]
        public void ErrorNoTrackIsNotSentToAnalytics()
        {
            using (var analytics = new AnalyticsForAlice())
            {
                var received = ReadOneRequest(analytics.Listener);
                new FileLogger().ErrorNoTrack("Quiet", new Exception("x"), null);
                Analytics.Client.Analytics.Client.Flush();
                Assert.False(received.Wait(500));
            }
        }

        /// <summary>Analytics posted to a local listener, for alice, with usage data allowed; undone on dispose.</summary>
        private sealed class AnalyticsForAlice : IDisposable
        {
            public AnalyticsForAlice()
            {
                Listener = StartListener(out var host);
                Analytics.Client.Analytics.Host = host;
                AnalyticsManager.Initialize();
                var user = new UserSettingsOutlook();
                user.UserSettingsBundle.AppIdBundle.UserId = "alice@example.com";
                AnalyticsManager.DefaultUser = user;
                ApplicationContext.UpdateSettings = new UpdateSettings { SendUsageData = true };
            }

            public HttpListener Listener { get; }

            public void Dispose()
            {
                AnalyticsManager.DefaultUser = null;
                ApplicationContext.UpdateSettings = null;
                Analytics.Client.Analytics.SafelyDisposeClientObject();
                ((IDisposable)Listener).Dispose();
            }
        }

        internal static HttpListener StartListener(out string host)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            host = $"http://127.0.0.1:{port}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(host);
            listener.Start();
            return listener;
        }

        private static async Task<string> ReadOneRequest(HttpListener listener)
        {
            var context = await listener.GetContextAsync();
            string body;
            using (var reader = new StreamReader(context.Request.InputStream))
                body = reader.ReadToEnd();
            context.Response.StatusCode = 200;
            context.Response.Close();
            return body;
        }
    }
}
