/*
 * Points the library's service URIs at a test server and builds fixture data for it. The host
 * comes from TORLETRA_SERVER or defaults to localhost:5443. User returns settings for an active
 * account, and Alice, Bob and Dave fill in fixed ids. AnalyticsBatches reads back over HTTPS, from
 * the same host, the batches that server has recorded.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Torletra.Json.Outlook;

namespace Torletra.Tests
{
    /// <summary>Points the core at the backend stand-in (stubs/TorletraServer) that .ci/run starts.</summary>
    internal static class StandIn
    {
        public static readonly string Host = Environment.GetEnvironmentVariable("TORLETRA_SERVER") ?? "localhost:5443";

        public static void Use()
        {
            // Each service gets its own path under one host; with the default host, Acm becomes
            // "localhost:5443/acm".
            TorletraServiceUris.SetCustom(new CustomServerSettings { Www = Host + "/www", Acm = Host + "/acm", Accounts = Host + "/accounts", Events = Host + "/events" });
        }

        /// <summary>The settings of an account of stubs/TorletraServer/accounts.json, as activation leaves them.</summary>
        public static UserSettingsOutlook User(string userId, string appId)
        {
            var user = new UserSettingsOutlook();
            user.UserSettingsBundle.AppIdBundle.UserId = userId;
            user.UserSettingsBundle.AppIdBundle.AppId = appId;
            // Only the user id, app id and "active" state are set; every other setting keeps the
            // default of a new UserSettingsOutlook.
            user.UserSettingsBundle.AppIdBundle.State = "active";
            return user;
        }

        public static UserSettingsOutlook Alice() => User("alice@example.com", "a11ce000-0000-4000-8000-000000000001");
        public static UserSettingsOutlook Bob() => User("bob@example.com", "b0b00000-0000-4000-8000-000000000002");
        public static UserSettingsOutlook Dave() => User("dave@example.com", "da7e0000-0000-4000-8000-000000000004");

        public static JArray AnalyticsBatches()
        {
            // Blocks on Result, so a failed request surfaces as an AggregateException, and
            // JArray.Parse throws unless the body is a JSON array.
            using (var http = new HttpClient())
                return JArray.Parse(http.GetStringAsync("https://" + Host + "/analytics/v1/batches").Result);
        }
    }
}
