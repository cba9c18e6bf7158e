/*
 * Runs for each unsuccessful HTTP response. It first logs the request and response with their
 * bodies and checks the response body for a two-factor marker. It then handles 401 responses: when
 * the request carries exactly one user setting and that setting is active, it marks it inactive.
 * The two steps sit in separate try blocks, so a logging failure does not stop the state change.
 * It returns false on every path.
 */
namespace Torletra.Services
{
    using GoogleCustom.Apis.Http;
    using GoogleCustom.Apis.Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;

    using global::Torletra.Json.Outlook;

    public class UnsuccessfulResponseHandler : IHttpUnsuccessfulResponseHandler
    {
        private readonly ILogger _log;
        
        public UnsuccessfulResponseHandler(ILogger logger)
        {
            _log = logger;
        }

        public bool HandleResponse(HandleUnsuccessfulResponseArgs args)
        {
            // Set only inside the logging block, so it stays false when no logger was supplied.
            var bCanceled = false;
            try
            {
                if ((_log != null) && (args != null))
                {
                    // log the request
                    var strRequest = "<null>";
                    var strRequestBody = "<null>";
                    if (args.Request != null)
                    {
                        strRequest = args.Request.ToString();
                        if (args.Request.Content != null)
                            strRequestBody = args.Request.Content.ReadAsStringAsync().Result;
                    }

                    // log the response
                    var strResponse = "<null>";
                    var strResponseBody = "<null>";
                    if (args.Response != null)
                    {
                        strResponse = args.Response.ToString();
                        if (args.Response.Content != null)
                            strResponseBody = args.Response.Content.ReadAsStringAsync().Result;

                        // don't proceed if it's a needed 2factor request
                        bCanceled = (strResponseBody?.IndexOf("TwoFactorRequired", StringComparison.OrdinalIgnoreCase) >= 0);
                    }

                    // log everything
                    _log.Info("\n\nUnsuccessfulRequest:\n\n{0}\nBody:\n{1}\nUnsuccessfulResponse:\n\n{2}\nBody:\n{3}\n\n",
                        strRequest, strRequestBody, strResponse, strResponseBody);
                }
            }
            catch (Exception ex)
            {
                _log?.Info("HandleResponse-Logging", ex);
            }

            // Return true if exception is handled and no need to throw exception  
            try
            {
                // bCanceled is set above if it IS a 401 due to needing 2factor
                if (!bCanceled && (args != null) && (args.Request != null) && (args.Response != null) && (args.Request.Properties != null))
                {
                    if (args.Response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // The settings were attached under
                        // AuthenticationInterceptor.UserSettingsParameterName. Without that entry
                        // nothing changes.
                        if (args.Request.Properties.TryGetValue(AuthenticationInterceptor.UserSettingsParameterName, out var value))
                        {
                            if (value is IEnumerable<UserSettingsOutlook> items)
                            {
                                // Reuses the array when the value already is one, instead of
                                // copying it.
                                var arrItems = value as UserSettingsOutlook[] ?? items.ToArray();
                                // Only a request with exactly one setting is updated; with none or
                                // several, no state changes.
                                if (arrItems.Length == 1)
                                {
                                    var userSetting = arrItems[0];
                                    // Only a state of "active", in any case, is changed; other
                                    // states are left as they are.
                                    if ((userSetting != null) && (String.Compare("active", userSetting.State, StringComparison.OrdinalIgnoreCase) == 0))
                                    {
                                        // no need to do anything else...we just tag it as "inactive" which should be the same thing that's happening on the Server-side
                                        userSetting.State = "inactive";
                                    }
                                }
                            }
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                _log?.Info("HandleResponse-Main", ex);
            }

            // we surface all the exceptions...for now...for debugging
            return false;
        }
    }
}
