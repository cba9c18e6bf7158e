/*
 * Wraps a MiteRenService client for policy, contract, forward and search-key calls. Every
 * constructor fills the user settings list and then calls Initialize. Initialize builds the client
 * from the proxy settings and adds the request interceptors and the logging handlers. Each
 * successful call sets IsOnline to true. Each catch block passes the failure to an
 * ExceptionHandler that holds this service, so it can set IsOnline to false. The methods handle
 * failures in different ways: some always rethrow, some rethrow only when the handler rejects the
 * failure, one swallows it, and GetContractAsync can return error HTML instead.
 */
namespace Torletra.Services
{
    using GoogleCustom;
    using GoogleCustom.Apis.Http;
    using GoogleCustom.Apis.Logging;
    
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    using global::Torletra.Extensions;
    using global::Torletra.Json.Outlook;
    using global::Torletra.Util;

    using MiteRen.v2;
    using MiteRen.v2.Data;

    public class AcmService : IServiceReachable
    {
        /// <summary>
        /// Static, so all instances write to the same logger.
        /// </summary>
        private static readonly ILogger Log = ApplicationContext.Logger.ForType<AcmService>();
        /// <summary>
        /// GetContractAsync reads only the first entry. Initialize adds the authentication
        /// interceptor only when this list is non-empty.
        /// </summary>
        private readonly List<UserSettingsOutlook> _userSettingsList = new List<UserSettingsOutlook>();
        
        private MiteRenService _acm;
        private AuthenticationInterceptor _authInterceptor;
        /// <summary>
        /// Created in Initialize and called directly from the catch blocks; it is not added to the
        /// HTTP message handler. It returns true for server errors and for requests that got no
        /// response.
        /// </summary>
        private ExceptionHandler _exceptionHandler;
        private ExceptionHandlerLogger _exceptionHandlerLogger;
        private SetCustomRequestHeadersInterceptor _setCustomHeaders;
        private UnsuccessfulResponseHandler _unsuccessfulResponseHandler;

        public AcmService(IEnumerable<UserSettingsOutlook> userSettingsList)
        {
            // A null sequence is rejected here; the entries are copied, so later changes to the
            // caller's sequence do not reach this service.
            userSettingsList.ThrowIfNull("UserSettingsList");
            _userSettingsList.AddRange(userSettingsList);
            // The proxy is passed as a delegate, so it is read inside Initialize's try block.
            Initialize(() => ApplicationContext.Proxy);
        }

        public AcmService(UserSettingsOutlook userSettings)
        {
            // A null setting leaves the list empty, so requests are sent without the
            // authentication interceptor.
            if (userSettings != null) _userSettingsList.Add(userSettings);
            Initialize(() => ApplicationContext.Proxy);
        }

        /// <summary>
        /// With the proxy given, for a caller that is loading the accounts: ApplicationContext.Proxy
        /// reads the loaded accounts, so it would wait for that load.
        /// </summary>
        public AcmService(UserSettingsOutlook userSettings, ProxySettings proxy)
        {
            // Uses the proxy the caller supplied, so ApplicationContext.Proxy is not read.
            if (userSettings != null) _userSettingsList.Add(userSettings);
            Initialize(() => proxy);
        }

        /// <summary>
        /// Set to true after each successful call; ExceptionHandler sets it to false on a 5xx
        /// response or when a request got no response.
        /// </summary>
        public bool IsOnline { get; set; }

        /// <summary>
        /// Sends a clone with Uuid cleared, then copies the server's Uuid and StorageLinks back
        /// onto the caller's policy. The caller's policy therefore changes only after the call
        /// succeeds.
        /// </summary>
        public async Task<bool> CreatePolicyAsync(Policy policy, CancellationToken cancelToken)
        {
            try
            {
                var policyCopy = policy.Clone();
                policyCopy.Uuid = null; // make sure it's set to null
                var response = await _acm.CreatePolicy(policyCopy).ExecuteAsync(cancelToken).ConfigureAwait(false);
                policy.Uuid = response.Uuid;
                policy.StorageLinks = response.StorageLinks;
                IsOnline = true;
                return true;
            }
            catch (Exception ex)
            {
                // The handler still runs, so it can set IsOnline to false, but the exception is
                // rethrown whatever the handler returns.
                _exceptionHandler.HandleException(new HandleExceptionArgs { Exception = ex });
                throw;
            }
        }

        /// <summary>
        /// Takes no cancellation token and has no return path other than true; all failures are
        /// rethrown after the handler runs.
        /// </summary>
        public async Task<bool> ForwardPolicies(Forward forward)
        {
            try
            {
                await _acm.ForwardPolicies(forward).ExecuteAsync().ConfigureAwait(false);
                IsOnline = true;
                return true;
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(new HandleExceptionArgs { Exception = ex });
                throw;
            }
        }

        /// <summary>
        /// Returns a response even on handled failures: Result then holds a placeholder contract
        /// with only PolicyId set, and ErrorHtml may carry a key-server error page.
        /// </summary>
        /// <summary>A refused contract is returned with its error rather than thrown.</summary>
        public Task<TorletraServiceResponse<Contract>> GetContractAsync(string policyUuid) => GetContractAsync(policyUuid, CancellationToken.None, false);

        /// <summary>
        /// Fetches the contract. If the server answers 412, or the contract's nested key
        /// fingerprint differs from the first user setting's fingerprint, it registers a new public
        /// key through AccountService and fetches the contract once more. The one-argument overload
        /// passes bThrowExceptions as false.
        /// </summary>
        public async Task<TorletraServiceResponse<Contract>> GetContractAsync(string policyUuid, CancellationToken cancelToken, bool bThrowExceptions = true)
        {
            // A placeholder with only PolicyId set, so the response still carries a Result when
            // the first fetch fails.
            var result = new Contract { PolicyId = policyUuid };
            var response = new TorletraServiceResponse<Contract>();
            try
            {
                policyUuid.ThrowIfNullOrEmpty("policyUUID");

                var forceSessionError = false;
                // Only the first setting is compared and re-registered, even when several were
                // supplied.
                var userSetting = _userSettingsList.FirstOrDefault();

                try
                {
                    var contractJToken = await _acm.GetContract(policyUuid).ExecuteAsync(cancelToken).ConfigureAwait(false);

                    result = contractJToken;
                    if (userSetting != null)
                    {
                        // match the sessionKey that was used to access the cabinet
                        // to the specific sessionKey for the current user
                        // If they DO NOT match, force another attempt after recording
                        // a NEW, valid sessionKey for the account
                        var sessionKeyFingerprint = result?.KeyAccess?.Details?.EncryptionInformation?.KeyAccess?.Details?.PublicKeyFingerprint;
                        if (!String.IsNullOrEmpty(sessionKeyFingerprint))
                        {
                            if (String.Compare(userSetting.PublicKeyFingerprint, sessionKeyFingerprint, StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                forceSessionError = true;
                            }
                        }
                    }
                }
                catch (TorletraHttpRequestException botheredHttpFiftyThree)
                {
                    // Only 412 PreconditionFailed leads to the key re-registration. Any other
                    // status goes to the outer catch.
                    if (botheredHttpFiftyThree.StatusCode == HttpStatusCode.PreconditionFailed)
                        forceSessionError = true;
                    else
                        throw;
                }

                // The retry happens once. If the re-registration or the second fetch throws,
                // result still holds the contract from the first fetch when the outer catch runs.
                if (forceSessionError)
                {
                    var accountService = new AccountService.AccountService(userSetting);
                    await accountService.GenPublicKeyAndRegisterThreadSafe(userSetting).ConfigureAwait(false);
                    var contractJToken = await _acm.GetContract(policyUuid).ExecuteAsync(cancelToken).ConfigureAwait(false);
                    result = contractJToken;
                }
                // Reached only when every step above succeeded.
                IsOnline = true;
            }
            catch (Exception ex)
            {
                if (result != null)
                {
                    // Stores the failure on the returned contract; the value is null when the
                    // exception is not a GoogleApiException.
                    var ex2 = result.GooleApiException = ex as GoogleApiException;

                    // find out what error occured and set the Custom Message Id accordingly
                    var errorResponse = ex2?.RequestError?.ErrorResponse as QuareNex.v2.Data.ErrorResponse;
                    var error = errorResponse?.Error;

                    const string comprimisedError = "ComprimisedKeyError";
                    // A compromised-key error needs both an error name containing the marker,
                    // compared case-insensitively, and an HTTP 501 status; it gets fixed error
                    // HTML.
                    if (error?.Name?.IndexOf(comprimisedError, StringComparison.OrdinalIgnoreCase) > -1 && ex2?.HttpResponse?.StatusCode == HttpStatusCode.NotImplemented)
                    {
                        response.ErrorHtml = TorletraApisResources.GetCksComprimisedErrorHtml();
                    }
                    else if (error?.Details != null)
                    {
                        const string serverKeyError = "CustomerKeyServer";
                        // A customer key-server error is recognised only when Details is present.
                        // The page is rendered with the owner's admin email, name and support URL
                        // from those details.
                        if (error.Name != null && error.Name.IndexOf(serverKeyError, StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            var model = new Dictionary<string, string>
                            {
                                {"OwnerAdminEmail", error.Details.OwnerAdminEmail},
                                {"OwnerName", error.Details.OwnerName},
                                {"OwnerSupportUrl", error.Details.OwnerSupportUrl}
                            };
                            response.ErrorHtml = EmailTemplateManager.Instance.RenderTemplate(model, TorletraApisResources.GetCksErrorHtml());
                        }
                    }
                }
                // If the handler accepts the failure (5xx or no response), the exception is not
                // rethrown. Otherwise it is rethrown only when bThrowExceptions is true. In both
                // of those non-throwing cases the partial response is returned.
                if (!_exceptionHandler.HandleException(new HandleExceptionArgs { Exception = ex }))
                {
                    if (bThrowExceptions) throw;
                }
            }
            
            // result is null only if the service returned null; Result is then left unset.
            if (result != null)
            {
                // Can be false here when the handler has just marked the service offline.
                result.IsConnectedToInternet = IsOnline;
                response.Result = result;
            }

            return response;
        }

        /// <summary>
        /// Returns the fetched policy. If the handler accepts the failure, it returns a placeholder
        /// holding only the given Uuid and the caught exception. Failures the handler rejects are
        /// rethrown.
        /// </summary>
        public async Task<Policy> GetPolicyAsync(string policyUuid)
        {
            var result = new Policy { Uuid = policyUuid };
            try
            {
                policyUuid.ThrowIfNullOrEmpty("policyUUID");
                result = await _acm.GetPolicy(policyUuid).ExecuteAsync().ConfigureAwait(false);
                IsOnline = true;
            }
            catch (Exception ex)
            {
                if (!_exceptionHandler.HandleException(new HandleExceptionArgs { Exception = ex })) throw;
                // Set only on the placeholder, because the assignment above did not complete.
                result.GooleApiException = ex as GoogleApiException;
            }
            return result;
        }

        /// <summary>
        /// Sends the request under the given user setting and reads the "key" property, matched
        /// case-insensitively. A null body, a missing property or any failure gives an empty
        /// string; exceptions are handled and never rethrown.
        /// </summary>
        public async Task<string> GetSearchKey(UserSettingsOutlook userSetting)
        {
            var searchKey = String.Empty;
            try
            {
                var searchKeyJToken = await _acm.GetSearchKey()
                    .SetUserSettingsForRequest(userSetting)
                    .ExecuteAsync()
                    .ConfigureAwait(false);

                if (searchKeyJToken != null)
                {
                    JToken key;
                    if (searchKeyJToken.TryGetValue("key", StringComparison.OrdinalIgnoreCase, out key))
                        searchKey = key.Value<string>();
                }
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(new HandleExceptionArgs { Exception = ex });
            }
            return searchKey;
        }

        /// <summary>
        /// Sends a stripped copy of the policy, with the Uuid passed separately as the target.
        /// Returns false when the handler accepts the failure and rethrows otherwise.
        /// </summary>
        public async Task<bool> UpdatePolicyAsync(Policy policy)
        {
            try
            {
                policy.Uuid.ThrowIfNullOrEmpty("Policy.Uuid");
                var policyCopy = policy.Clone();
                // Cleared on the copy, so the identifier is sent only as the separate argument to
                // UpdatePolicy.
                policyCopy.Uuid = null;

                // need to do all of this because if we leave Owner, it's treated as an "Add Authorized User" API call
                policyCopy.Owner = null;
                policyCopy.Key = null;
                policyCopy.Keys = null;

                if (policyCopy.SimplePolicy != null)
                {
                    // A JSON round trip into SimplePolicyPut. Properties that the Put type lacks
                    // are dropped, because Newtonsoft ignores unknown members by default.
                    var strJson = JsonConvert.SerializeObject(policyCopy.SimplePolicy);
                    var simplePolicyPut = JsonConvert.DeserializeObject<Json.Services.SimplePolicyPut>(strJson);
                    policyCopy.SimplePolicy = simplePolicyPut;
                }

                await _acm.UpdatePolicy(policyCopy, policy.Uuid).ExecuteAsync().ConfigureAwait(false);
                IsOnline = true;
                return true;
            }
            catch (Exception ex)
            {
                if (!_exceptionHandler.HandleException(new HandleExceptionArgs { Exception = ex })) throw;
            }
            return false;
        }

        /// <summary>
        /// Builds the client and wires it up in order: the authentication interceptor runs before
        /// the header interceptor. The logging exception handler and the unsuccessful-response
        /// handler go on the message handler, while _exceptionHandler is kept for the catch blocks.
        /// Any failure is logged and not thrown, so the constructors do not fail here.
        /// </summary>
        private void Initialize(Func<ProxySettings> proxy)
        {
            try
            {
                var init = new GoogleCustom.Apis.Services.BaseClientService.Initializer
                {
                    GZipEnabled = false,
                    ApplicationName = ("Torletra.Net/" + Utils.GetAssemblyVersion()),
                    HttpClientHandler = proxy().ToHttpClientHandler()
                };

                _acm = new MiteRenService(init);
                if (_userSettingsList.Count > 0)
                {
                    _authInterceptor = new AuthenticationInterceptor(_userSettingsList, "AcmService");
                    _acm.HttpClient.MessageHandler.ExecuteInterceptors.Add(_authInterceptor);
                }
                _setCustomHeaders = new SetCustomRequestHeadersInterceptor();
                _acm.HttpClient.MessageHandler.ExecuteInterceptors.Add(_setCustomHeaders);
                _exceptionHandler = new ExceptionHandler(this, Log);
                _unsuccessfulResponseHandler = new UnsuccessfulResponseHandler(Log);
                // true also logs TaskCanceledException failures.
                _exceptionHandlerLogger = new ExceptionHandlerLogger(Log, true);
                _acm.HttpClient.MessageHandler.ExceptionHandlers.Add(_exceptionHandlerLogger);
                _acm.HttpClient.MessageHandler.UnsuccessfulResponseHandlers.Add(_unsuccessfulResponseHandler);
            }
            catch (Exception ex)
            {
                Log.Error("AcmService.Initialize", ex);
            }
        }
    }
}
