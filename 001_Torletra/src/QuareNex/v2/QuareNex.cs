/*
 * Wraps a REST account service in a BaseClientService subclass whose methods each build a typed
 * request object, along with the JSON data classes those requests send and receive. A caller
 * constructs QuareNexService, calls a factory method such as UserSettings or Revoke, and executes
 * the returned request. Each request reports its HTTP verb and a RestPath relative to BaseUri. It
 * declares its query parameters twice, as RequestParameterAttribute properties and as entries
 * added in InitParameters, and the POST requests supply a body from GetBody. BaseUri is not held
 * per instance but read from and written to the static TorletraServiceUris.AccountsUri, so all
 * instances share one address. Error responses go through DeserializeError, which maps the JSON
 * error envelope onto a RequestError, and Register alone also adds a locale cookie to the shared
 * HTTP handler.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using URIAlias = System.Uri;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GoogleCustom;
using GoogleCustom.Apis;
using GoogleCustom.Apis.Requests;
using GoogleCustom.Apis.Services;
using GoogleCustom.Apis.Util;
using GoogleCustom.Apis.Discovery;
using Torletra.Util;
using Torletra;
using Torletra.Archiving;

// ---------------------------------------------------------------------------
// NOTE: This file is generated from Torletra API google discovery services.
//
// Description: Manage your quarenex

namespace QuareNex.v2
{
    /// <summary>The QuareNex Service.</summary>
    public class QuareNexService : BaseClientService
    {
        /// <summary>The API version.</summary>
        public const string Version = "v2";

        /// <summary>The discovery version used to generate this file.</summary>
        public static GoogleCustom.Apis.Discovery.DiscoveryVersion DiscoveryVersionUsed = GoogleCustom.Apis.Discovery.DiscoveryVersion.Version_1_0;

        /// <summary>Constructs a new <see cref="QuareNexService"/>.</summary>
        public QuareNexService(GoogleCustom.Apis.Services.BaseClientService.Initializer initializer) : base(initializer) { }
        /// <summary>
        /// Uses a default Initializer, so the base class builds its HTTP client and serializer from
        /// default settings; the base URI still comes from the shared static value, not from the
        /// initializer.
        /// </summary>
        public QuareNexService() : this(new GoogleCustom.Apis.Services.BaseClientService.Initializer()) { }

        /// <summary>Gets the service supported features.</summary>
        public override System.Collections.Generic.IList<string> Features { get => new string[0]; }

        /// <summary>Gets the service name.</summary>
        public override string Name { get => "QuareNex"; }

        /// <summary>Gets the service base URI.</summary>
        public override string BaseUri { get => BaseUriOverride; }

        /// <summary>
        /// Reads and writes a shared static URI, so setting it on one service instance changes the
        /// base URI for every instance and every other user of TorletraServiceUris.AccountsUri.
        /// </summary>
        public string BaseUriOverride
        {
            // Reads the static value on every access rather than caching it, so an assignment to
            // TorletraServiceUris.AccountsUri made anywhere is seen by BaseUri at once.
            get
            {
                {
                    return TorletraServiceUris.AccountsUri;
                }

            }
            // The string is stored as given with no validation; later code that turns BaseUri into
            // a Uri, such as the cookie setup in RegisterRequest, depends on it being an absolute
            // URI.
            set
            {
                TorletraServiceUris.AccountsUri = value;
            }
        }

        /// <summary>Gets the service base path.</summary>
        public override string BasePath { get => ""; }

        /// <summary>
        /// Exposes this instance through the IClientService interface; every factory method below
        /// passes it to its request, binding that request to this service's HTTP client, serializer
        /// and base URI.
        /// </summary>
        private GoogleCustom.Apis.Services.IClientService Service { get => this; }

        /// <summary>Deserializes an error returned by the service into a request error.</summary>
        public override async Task<RequestError> DeserializeError(HttpResponseMessage response)
        {
            // Stays null when the body parses but carries no error object, so such responses yield
            // a null result rather than a made-up error.
            RequestError requestError = null;
            try
            {
                // The whole body is read as one string and then parsed by the service's Serializer
                // into the ErrorResponse envelope, whose only mapped field is the top-level error
                // object.
                string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                QuareNex.v2.Data.ErrorResponse errorResponse = Serializer.Deserialize<QuareNex.v2.Data.ErrorResponse>(content);
                // If errorResponse itself comes back null, this dereference throws and the catch
                // below turns it into a GoogleApiException, the same outcome as for unreadable
                // content.
                if (errorResponse.Error != null)
                {
                    // Builds a single-entry error list. The HTTP status becomes Code, so a 403
                    // response gives Code 403. The envelope's Message is used both at the top
                    // level and in the entry, and the envelope's Name becomes the entry's Reason.
                    requestError = new RequestError
                    {
                        Code = (int)response.StatusCode,
                        Message = errorResponse.Error.Message,
                        Errors = new List<SingleError>
                        {
                            new SingleError
                            {
                                // Domain is the host of the URI the failed request was sent to, so
                                // errors coming from different base addresses can be told apart.
                                Domain = response.RequestMessage.RequestUri.Host,
                                Message = errorResponse.Error.Message,
                                Reason = errorResponse.Error.Name,
                            }
                        },
                    };
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading or mapping the error body is wrapped with the service
                // Name and the raw HttpResponse, so callers get the response itself alongside the
                // inner exception.
                throw new GoogleApiException(Name, "An Error occurred, but a Torletra Error could not be deserialized", ex)
                {
                    HttpResponse = response,
                };
            }
            // Null here means the body had no structured error object.
            return requestError;
        }

        /// <summary>Returns all AppId bundles for the current user.</summary>
        public virtual BulkAppIdBundlesRequest BulkAppIdBundles()
        {
            // Each call creates a fresh request; the service caches nothing, so no request object
            // is shared between calls.
            return new BulkAppIdBundlesRequest(Service);
        }

        /// <summary>The BulkAppIdBundles</summary>
        public sealed class BulkAppIdBundlesRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<QuareNex.v2.Data.AppIdBundleResponse>
        {
            /// <summary>Constructs a new BulkAppIdBundles request.</summary>
            public BulkAppIdBundlesRequest(GoogleCustom.Apis.Services.IClientService service) : base(service)
            {
                // This class does not override InitParameters, so it registers nothing beyond the
                // base set, and the GET to api/appIdBundle carries no query parameters of its own.
                InitParameters();
            }


            /// <summary>Gets the method name.</summary>
            public override string MethodName { get => "BulkAppIdBundles"; }

            /// <summary>Gets the HTTP method.</summary>
            public override string HttpMethod { get => "GET"; }

            /// <summary>Gets the REST path.</summary>
            public override string RestPath { get => "api/appIdBundle"; }

        }

        /// <summary>Generates a secure URI for you to send your user to an activation page.</summary>
        public virtual EmailActivationRequest EmailActivation(string appId, string linkId)
        {
            // Both identifiers are passed through unchanged; no check for null or empty values
            // happens at this point.
            return new EmailActivationRequest(Service, appId, linkId);
        }

        /// <summary>The EmailActivation</summary>
        public class EmailActivationRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<string>
        {
            /// <summary>Constructs a new EmailActivation request.</summary>
            public EmailActivationRequest(GoogleCustom.Apis.Services.IClientService service, string appId, string linkId) : base(service)
            {
                // The RequestParameterAttribute on these properties marks them as the values for
                // the appId and linkId query keys that InitParameters registers.
                AppId = appId;
                LinkId = linkId;
				InitParameters();
            }

            /// <summary>App Identifier</summary>
            [GoogleCustom.Apis.Util.RequestParameterAttribute("appId", GoogleCustom.Apis.Util.RequestParameterType.Query)]
            public virtual string AppId { get; private set; }

            /// <summary>Link Identifier</summary>
            [GoogleCustom.Apis.Util.RequestParameterAttribute("linkId", GoogleCustom.Apis.Util.RequestParameterType.Query)]
            public virtual string LinkId { get; private set; }

            /// <summary>Gets the method name.</summary>
            public override string MethodName { get => "EmailActivation"; }

            /// <summary>Gets the HTTP method.</summary>
            public override string HttpMethod { get => "GET"; }

            /// <summary>Gets the REST path.</summary>
            public override string RestPath { get => "email-activation"; }

            /// <summary>Initializes EmailActivation parameter list.</summary>
            protected sealed override void InitParameters()
            {
                // The base parameters are kept first, then each required query key is added. The
                // key strings are the same as those in the attributes on AppId and LinkId, which
                // pairs each registered parameter with its property value.
                base.InitParameters();
                RequestParameters.Add("appId", new GoogleCustom.Apis.Discovery.Parameter
                {
                    IsRequired = true,
                    Name = "appId",
                    ParameterType = "query",
                });
                RequestParameters.Add("linkId", new GoogleCustom.Apis.Discovery.Parameter
                {
                    IsRequired = true,
                    Name = "linkId",
                    ParameterType = "query",
                });
            }

        }

        /// <summary>Redirects user to subsequnt client software instructions page.</summary>
        public virtual ActivationSuccessRequest ActivationSuccess()
        {
            // Takes no arguments, so the resulting GET to activation-success carries no query
            // parameters of its own.
            return new ActivationSuccessRequest(Service);
        }
        /// <summary>The ActivationSuccess</summary>
        public class ActivationSuccessRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<string>
        {
            /// <summary>Constructs a new ActivationSuccess request.</summary>
            public ActivationSuccessRequest(GoogleCustom.Apis.Services.IClientService service) : base(service)
            {
                InitParameters();
            }

            /// <summary>Gets the method name.</summary>
            public override string MethodName { get => "ActivationSuccess"; }

            /// <summary>Gets the HTTP method.</summary>
            public override string HttpMethod { get => "GET"; }

            /// <summary>Gets the REST path.</summary>
            public override string RestPath { get => "activation-success"; }

            /// <summary>Initializes ActivationSuccess parameter list.</summary>
            protected sealed override void InitParameters()
            {
                // Only calls the base, so nothing is added beyond the parameters the base class
                // registers.
                base.InitParameters();
            }
        }

        /// <summary>Fetch the saml config for a user</summary>
        public virtual SamlConfigRequest SamlConfig(string userId)
        {
            // The userId becomes the single required query parameter of a GET to
            // api/org/saml-config/active.
            return new SamlConfigRequest(Service, userId);
        }
        /// <summary> Saml Config Request </summary>
        public class SamlConfigRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<string>
        {

            /// <summary>Constructs a new SamlConfigRequest request.</summary>
            public SamlConfigRequest(GoogleCustom.Apis.Services.IClientService service, string userId) : base(service)
            {
                UserId = userId;
                InitParameters();
            }

            /// <summary>
            /// The attribute ties this property to the userId query key that InitParameters
            /// registers below.
            /// </summary>
            [GoogleCustom.Apis.Util.RequestParameterAttribute("userId", GoogleCustom.Apis.Util.RequestParameterType.Query)]
            public virtual string UserId { get; private set; }

            /// <summary>
            /// The reported method name is "SamlConfigRequest" rather than the factory's name
            /// SamlConfig, so any code that matches on method names must use this exact string.
            /// </summary>
            public override string MethodName { get => "SamlConfigRequest"; }

            public override string HttpMethod { get => "GET"; }

            /// <summary>
            /// RestPath is relative to BaseUri, and because BasePath is empty this path is appended
            /// directly after the shared base address.
            /// </summary>
            public override string RestPath { get => "api/org/saml-config/active"; }

            /// <summary>Initializes SamlConfigRequest parameter list.</summary>
            protected sealed override void InitParameters()
            {
                // Registers userId as the only required query key on top of whatever the base
                // adds.
                base.InitParameters();
                RequestParameters.Add("userId", new GoogleCustom.Apis.Discovery.Parameter
                {
                    IsRequired = true,
                    Name = "userId",
                    ParameterType = "query",
                });
            }
        }

        /// <summary>Signs the user in with an external saml provider and redirects the user back to Quarenex</summary>
        public virtual SamlLoginRequest SamlLogin(string userId, string loginPlatform, string loginRedirectUrl)
        {
            // All three strings are passed through unchanged and become required query parameters
            // of a GET to saml-login.
            return new SamlLoginRequest(Service, userId, loginPlatform, loginRedirectUrl);
        }
        /// <summary>The SamlActivation</summary>
        public class SamlLoginRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<string>
        {
            /// <summary>Constructs a new Saml Login request.</summary>
            public SamlLoginRequest(GoogleCustom.Apis.Services.IClientService service, string userId, string loginPlatform, string loginRedirectUrl) : base(service)
            {
                UserId = userId;
                LoginPlatform = loginPlatform;
                LoginRedirectUrl = loginRedirectUrl;
				InitParameters();
            }

            /// <summary>User identifier with saml provider1</summary>
            [GoogleCustom.Apis.Util.RequestParameterAttribute("userId", GoogleCustom.Apis.Util.RequestParameterType.Query)]
            public virtual string UserId { get; private set; }

            [GoogleCustom.Apis.Util.RequestParameterAttribute("loginPlatform", GoogleCustom.Apis.Util.RequestParameterType.Query)]
            public virtual string LoginPlatform { get; private set; }

            /// <summary>
            /// Carried as a query string value, so a full URL given here ends up nested inside the
            /// request URL's query.
            /// </summary>
            [GoogleCustom.Apis.Util.RequestParameterAttribute("loginRedirectUrl", GoogleCustom.Apis.Util.RequestParameterType.Query)]
            public virtual string LoginRedirectUrl { get; private set; }

            /// <summary>Gets the method name.</summary>
            public override string MethodName { get => "SamlActivation"; }

            /// <summary>Gets the HTTP method.</summary>
            public override string HttpMethod { get => "GET"; }

            /// <summary>Gets the REST path.</summary>
            public override string RestPath { get => "saml-login"; }

            /// <summary>Initializes SamlActivation parameter list.</summary>
            protected sealed override void InitParameters()
            {
                // Registers userId, loginPlatform and loginRedirectUrl as required query keys, in
                // the same order as the constructor arguments.
                base.InitParameters();
                RequestParameters.Add("userId", new GoogleCustom.Apis.Discovery.Parameter
                {
                    IsRequired = true,
                    Name = "userId",
                    ParameterType = "query",
                });
                RequestParameters.Add("loginPlatform", new GoogleCustom.Apis.Discovery.Parameter
                {
                    IsRequired = true,
                    Name = "loginPlatform",
                    ParameterType = "query",
                });
                RequestParameters.Add("loginRedirectUrl", new GoogleCustom.Apis.Discovery.Parameter
                {
                    IsRequired = true,
                    Name = "loginRedirectUrl",
                    ParameterType = "query",
                });
            }

        }

        /// <summary>Redirects user to a federated redux-account-service route for SSO.</summary>
        public virtual FederatedActivationRequest FederatedActivation(string appId, string userId, string provider)
        {
            // Builds a GET to federated-activation in which appId, userId and provider all travel
            // as required query parameters.
            return new FederatedActivationRequest(Service, appId, userId, provider);
        }
        /// <summary>The FederatedActivation</summary>
        public class FederatedActivationRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<string>
        {

            /// <summary>Constructs a new FederatedActivation request.</summary>
            public FederatedActivationRequest(GoogleCustom.Apis.Services.IClientService service, string appId, string userId, string provider) : base(service)
            {
                AppId = appId;
                UserId = userId;
                Provider = provider;
				InitParameters();
            }

            /// <summary>Application identifier</summary>
            [GoogleCustom.Apis.Util.RequestParameterAttribute("appId", GoogleCustom.Apis.Util.RequestParameterType.Query)]
            public virtual string AppId { get; private set; }

            /// <summary>User identifier with external provider</summary>
            [GoogleCustom.Apis.Util.RequestParameterAttribute("userId", GoogleCustom.Apis.Util.RequestParameterType.Query)]
            public virtual string UserId { get; private set; }

            /// <summary>Auth provider name</summary>
            [GoogleCustom.Apis.Util.RequestParameterAttribute("provider", GoogleCustom.Apis.Util.RequestParameterType.Query)]
            public virtual string Provider { get; private set; }

            /// <summary>Gets the method name.</summary>
            public override string MethodName { get => "FederatedActivation"; }

            /// <summary>Gets the HTTP method.</summary>
            public override string HttpMethod { get => "GET"; }

            /// <summary>Gets the REST path.</summary>
            public override string RestPath { get => "federated-activation"; }

            /// <summary>Initializes FederatedActivation parameter list.</summary>
            protected sealed override void InitParameters()
            {
                // Three required query keys are added after the base set; their names match the
                // attributes on AppId, UserId and Provider.
                base.InitParameters();
                RequestParameters.Add("appId", new GoogleCustom.Apis.Discovery.Parameter
                {
                    IsRequired = true,
                    Name = "appId",
                    ParameterType = "query",
                });
                RequestParameters.Add("userId", new GoogleCustom.Apis.Discovery.Parameter
                {
                    IsRequired = true,
                    Name = "userId",
                    ParameterType = "query",
                });
                RequestParameters.Add("provider", new GoogleCustom.Apis.Discovery.Parameter
                {
                    IsRequired = true,
                    Name = "provider",
                    ParameterType = "query",
                });
            }

        }

        /// <summary>Register a new Torletra account.</summary>
        public virtual RegisterRequest Register(QuareNex.v2.Data.RegisterRequest body)
        {
            // Wraps the caller's Data.RegisterRequest object as the body of a POST to
            // api/register.
            return new RegisterRequest(Service, body);
        }
            
        /// <summary>The Register</summary>
        public sealed class RegisterRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<QuareNex.v2.Data.RegisterResponse>
        {
            /// <summary>Constructs a new Register request.</summary>
            public RegisterRequest(GoogleCustom.Apis.Services.IClientService service, QuareNex.v2.Data.RegisterRequest body) : base(service)
            {
                Body = body;
				InitParameters();
				// The locale cookie is attempted only when RegistryHelper.Isi18nEnabled returns
				// true; otherwise registration is sent without any culture hint.
				if (RegistryHelper.Isi18nEnabled())
                {
                    // Walks service.HttpClient.MessageHandler.InnerHandler with null-conditional
                    // access and casts the result. If any link is null or the inner handler is not
                    // an HttpClientHandler, clientHandler is null and the cookie step is skipped
                    // without error.
                    HttpClientHandler clientHandler = service?.HttpClient?.MessageHandler?.InnerHandler as HttpClientHandler;
                    if (clientHandler != null)
                    {
                        // Creates a container when none exists so the Add below has somewhere to
                        // store the cookie. The container lives on the shared handler, so the
                        // cookie stays there for later requests made through the same HTTP client.
                        if (clientHandler.CookieContainer == null)
                            clientHandler.CookieContainer = new CookieContainer();
                        // With no UI culture set, no cookie is added; for a culture named fr-FR
                        // the cookie becomes i18next=fr-FR.
                        if (ApplicationContext.UiCulture != null)
                        {
                            // The cookie is scoped to service.BaseUri. The Uri constructor throws
                            // UriFormatException if that shared base address is not a valid
                            // absolute URI.
                            clientHandler?.CookieContainer?.Add(new Uri(service.BaseUri),
                                new Cookie("i18next", ApplicationContext.UiCulture.Name));
                        }
                    }
                }
            }
                
            /// <summary>
            /// The public setter lets the body be swapped after construction, and GetBody returns
            /// whatever instance is here at the time it is called.
            /// </summary>
            public QuareNex.v2.Data.RegisterRequest Body { get; set; }

            /// <summary>Gets the method name.</summary>
            public override string MethodName { get => "Register"; }

            /// <summary>Gets the HTTP method.</summary>
            public override string HttpMethod { get => "POST"; }

            /// <summary>Gets the REST path.</summary>
            public override string RestPath { get => "api/register"; }

            /// <summary>
            /// Returns the Body property as the object the base request sends as the POST payload.
            /// </summary>
            protected override object GetBody() { return Body; }
        }

        /// <summary>Revokes appId bundles for requested appIds.</summary>
        public virtual RevokeRequest Revoke(IEnumerable<string> appIds)
        {
            // Builds the body here so callers pass plain ids; a new data RevokeRequest already
            // owns an empty AppIds list, so AddRange can append without a null check.
            var body = new QuareNex.v2.Data.RevokeRequest();
            // Order and duplicates are kept as given, and an empty sequence leaves an empty list.
            // A null sequence makes List.AddRange throw ArgumentNullException before any request
            // exists. For example, ids a and b produce an appIds list of a then b.
            body.AppIds.AddRange(appIds);
            return new RevokeRequest(Service, body);
        }

        /// <summary>The Revoke</summary>
        public sealed class RevokeRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<QuareNex.v2.Data.RevokeResponse>
        {
            /// <summary>Constructs a new Revoke request.</summary>
            public RevokeRequest(GoogleCustom.Apis.Services.IClientService service, QuareNex.v2.Data.RevokeRequest body) : base(service)
            {
                Body = body;
				InitParameters();
            }

            /// <summary>
            /// Publicly settable, so the list prepared by Revoke can be replaced or edited before
            /// GetBody reads it.
            /// </summary>
            public QuareNex.v2.Data.RevokeRequest Body { get; set; }

            /// <summary>Gets the method name.</summary>
            public override string MethodName { get => "Revoke"; }

            /// <summary>Gets the HTTP method.</summary>
            public override string HttpMethod { get => "POST"; }

            /// <summary>Gets the REST path.</summary>
            public override string RestPath { get => "api/appIdBundle/revoke"; }

            /// <summary>
            /// The whole data RevokeRequest, including its appIds list, is the POST payload for
            /// api/appIdBundle/revoke.
            /// </summary>
            protected override object GetBody() { return Body; }
        }

        /// <summary>Get user settings.</summary>
        public virtual UserSettingsRequest UserSettings()
        {
            // Produces a GET to api/userSettings whose response is parsed as a
            // UserSettingsResponse, a list holding one UserSettingsBundle per element of the
            // returned JSON array.
            return new UserSettingsRequest(Service);
        }

        /// <summary>The UserSettings</summary>
        public sealed class UserSettingsRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<QuareNex.v2.Data.UserSettingsResponse>
        {
            /// <summary>Constructs a new UserSettings request.</summary>
            public UserSettingsRequest(GoogleCustom.Apis.Services.IClientService service) : base(service)
            {
                InitParameters();
            }


            /// <summary>Gets the method name.</summary>
            public override string MethodName { get => "UserSettings"; }

            /// <summary>Gets the HTTP method.</summary>
            public override string HttpMethod { get => "GET"; }

            /// <summary>Gets the REST path.</summary>
            public override string RestPath { get => "api/userSettings"; }

        }

        /// <summary>Get user rules.</summary>
        public virtual RulesRequest Rules()
        {
            // The result type is a raw JObject, so callers read the rules JSON by key, with no
            // typed model and no schema check.
            return new RulesRequest(Service);
        }

        /// <summary>The Rules</summary>
        public sealed class RulesRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<Newtonsoft.Json.Linq.JObject>
        {
            /// <summary>Constructs a new Rules request.</summary>
            public RulesRequest(GoogleCustom.Apis.Services.IClientService service) : base(service)
            {
                InitParameters();
            }

            /// <summary>Gets the method name.</summary>
            public override string MethodName { get => "Rules"; }

            /// <summary>Gets the HTTP method.</summary>
            public override string HttpMethod { get => "GET"; }

            /// <summary>Gets the REST path.</summary>
            public override string RestPath { get => "api/rules"; }
        }

        /// <summary>Register a public key for this user.</summary>
        public virtual PublicKeyRegisterRequest PublicKeyRegister(QuareNex.v2.Data.PublicKeyRegisterRequest body)
        {
            // The body carries a single publicKey string, and the response is left as an untyped
            // JObject.
            return new PublicKeyRegisterRequest(Service, body);
        }

        /// <summary>The PublicKeyRegister</summary>
        public sealed class PublicKeyRegisterRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<Newtonsoft.Json.Linq.JObject>
        {
            /// <summary>Constructs a new PublicKeyRegister request.</summary>
            public PublicKeyRegisterRequest(GoogleCustom.Apis.Services.IClientService service, QuareNex.v2.Data.PublicKeyRegisterRequest body) : base(service)
            {
                Body = body;
				InitParameters();
            }

            /// <summary>
            /// Settable after construction; GetBody hands out whatever instance this holds when it
            /// is called.
            /// </summary>
            public QuareNex.v2.Data.PublicKeyRegisterRequest Body { get; set; }

            /// <summary>Gets the method name.</summary>
            public override string MethodName { get => "PublicKeyRegister"; }

            /// <summary>Gets the HTTP method.</summary>
            public override string HttpMethod { get => "POST"; }

            /// <summary>Gets the REST path.</summary>
            public override string RestPath { get => "api/appIdBundle/public-key"; }

            protected override object GetBody() { return Body; }
        }

        /// <summary>Check if a public key exists for this user.</summary>
        public virtual PublicKeyExistsRequest PublicKeyExists()
        {
            // A GET with no parameters of its own; the answer comes back inside an untyped JObject
            // that callers must inspect themselves.
            return new PublicKeyExistsRequest(Service);
        }

        /// <summary>The PublicKeyExists</summary>
        public sealed class PublicKeyExistsRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<Newtonsoft.Json.Linq.JObject>
        {
            /// <summary>Constructs a new PublicKeyExists request.</summary>
            public PublicKeyExistsRequest(GoogleCustom.Apis.Services.IClientService service) : base(service)
            {
                InitParameters();
            }


            /// <summary>Gets the method name.</summary>
            public override string MethodName { get => "PublicKeyExists"; }

            /// <summary>Gets the HTTP method.</summary>
            public override string HttpMethod { get => "GET"; }

            /// <summary>Gets the REST path.</summary>
            public override string RestPath { get => "api/appIdBundle/public-key/exists"; }

        }

        /// <summary>Get the client configuration.</summary>
        public virtual ClientConfigRequest ClientConfig()
        {
            // Returns the client configuration as a typed ClientConfigResponse, whose Kill,
            // NeedsUpdate and feature flags are plain bools that default to false when the JSON
            // omits them.
            return new ClientConfigRequest(Service);
        }

        /// <summary>The ClientConfig</summary>
        public sealed class ClientConfigRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<QuareNex.v2.Data.ClientConfigResponse>
        {
            /// <summary>Constructs a new ClientConfig request.</summary>
            public ClientConfigRequest(GoogleCustom.Apis.Services.IClientService service) : base(service)
            {
                InitParameters();
            }


            /// <summary>Gets the method name.</summary>
            public override string MethodName { get => "ClientConfig"; }

            /// <summary>Gets the HTTP method.</summary>
            public override string HttpMethod { get => "GET"; }

            /// <summary>Gets the REST path.</summary>
            public override string RestPath { get => "api/client-config"; }

        }
    }
}

namespace QuareNex.v2.Data
{
    /// <summary>
    /// Models a top-level JSON array: each element deserializes into one UserSettingsBundle, and an
    /// empty array gives an empty list. It has the same shape as UserSettingsResponse but is a
    /// separate type, returned by BulkAppIdBundles.
    /// </summary>
    public class AppIdBundleResponse : System.Collections.Generic.List<UserSettingsBundle>
    {
    }

    /// <summary>
    /// Organization defaults carried inside each UserSettingsBundle.
    /// </summary>
    public class OrgSettings
    {
        [JsonProperty("defaultTorletraState")]
        public virtual string DefaultTorletraState { get; set; }
        /// <summary>
        /// A non-nullable bool, so a missing defaultTorletraStateOverride key reads as false rather
        /// than as unknown.
        /// </summary>
        [JsonProperty("defaultTorletraStateOverride")]
        public virtual bool DefaultTorletraStateOverride { get; set; }
    }

    public class EmailActivationLink
    {
        /// <summary>
        /// The expiry is kept as the raw JSON string and is not parsed into a date here, so any
        /// time comparison must parse it first.
        /// </summary>
        [JsonProperty("expirationDateTime")]
        public virtual string ExpirationDateTime { get; set; }

        [JsonProperty("firstHalfLinkId")]
        public virtual string FirstHalfLinkId { get; set; }
    }

    /// <summary>
    /// The envelope read by DeserializeError. Only the top-level error key is mapped; when it is
    /// absent, Error stays null and no RequestError is produced.
    /// </summary>
    public class ErrorResponse
    {
        [JsonProperty("error")]
        public virtual Error Error { get; set; }
    }

    /// <summary>
    /// Every flag is a nullable bool with no JsonProperty attribute, so each binds by its own
    /// camelCase property name. A flag missing from the JSON stays null, which callers can tell
    /// apart from an explicit false.
    /// </summary>
    public class Permissions
    {
        public virtual bool? canReadDrivePolicies { get; set; }
        public virtual bool? canCreateDrivePolicies { get; set; }
        public virtual bool? canUseGoogleDrive { get; set; }
        public virtual bool? canUseDriveSecureFolder { get; set; }
        public virtual bool? canCreateNoAuthPolicies { get; set; }
        public virtual bool? canToggleNoAuth { get; set; }
        public virtual bool? enforceFips { get; set; }
        public virtual bool? canUseOUAdminPermissions { get; set; }
        public virtual bool? canUseVault { get; set; }
        public virtual bool? hasTorletraGateway { get; set; }
        public virtual bool? messageIntegrityShowMetadataValidationUI { get; set; }
        public virtual bool? canViewRuleHistory { get; set; }
        public virtual bool? hasGatewayTwoDotOne { get; set; }
        public virtual bool? hasGatewayInbound { get; set; }
        public virtual bool? canUseAudit { get; set; }
        public virtual bool? canUseDashboardBeta { get; set; }
        public virtual bool? canCreateEmailPolicies { get; set; }
        public virtual bool? canIndexEncryptedEmails { get; set; }
        public virtual bool? canSearchEncryptedEmails { get; set; }
        public virtual bool? canUseOuGroups { get; set; }
        public virtual bool? canCreatePolicies { get; set; }
        public virtual bool? canRevokeOwnedPolicies { get; set; }
        public virtual bool? canDisableForwardingOwnedPolicies { get; set; }
        public virtual bool? canExpireOwnedPolicies { get; set; }
        public virtual bool? canViewReadReceipt { get; set; }
        public virtual bool? canCreateManagedPdfs { get; set; }
        public virtual bool? canEnableForwardEnforcement { get; set; }
        public virtual bool? canRevoke { get; set; }
        public virtual bool? canSetExpiration { get; set; }
        public virtual bool? canAccessDashboardEmailsTab { get; set; }
        public virtual bool? canAccessDashboardFilesTab { get; set; }
        public virtual bool? canUseTorletra { get; set; }
        public virtual bool? canUseExpandedWatermarking { get; set; }
        public virtual bool? useAttachmentsV2 { get; set; }
	    public virtual bool? canTogglePfp { get; set; }
    }

    /// <summary>
    /// User preferences inside a UserSettingsBundle; the nullable bools stay null when the server
    /// omits them.
    /// </summary>
    public class Preferences
    {
        [JsonProperty("personalIntro")]
        public virtual string PersonalIntro { get; set; }
        [JsonProperty("sendUsageData")]
        public virtual bool? SendUsageData { get; set; }
        [JsonProperty("secureMode")]
        public virtual string SecureMode { get; set; }
        [JsonProperty("noAuthDefaultValue")]
        public virtual bool? NoAuthDefaultValue { get; set; }
        /// <summary>
        /// JsonIgnore keeps this out of both reading and writing JSON, so it is false on every
        /// freshly deserialized object and changes only when code in this process sets it.
        /// </summary>
        [JsonIgnore]
        public bool WasTorletraLastOn { get; set; }
        [JsonProperty("locale")]
        public virtual string Locale { get; set; }
    }

    /// <summary>
    /// One element of the arrays returned by UserSettings and BulkAppIdBundles, holding the user's
    /// id, org key and settings, permissions, plan, preferences and an optional per-entry error.
    /// </summary>
    public class UserSettingsBundle
    {
        [JsonProperty("orgPublicKey")]
        public virtual OrgPublicKey OrgPublicKey { get; set; }
        [JsonProperty("orgSettings")]
        public virtual OrgSettings OrgSettings { get; set; }
        [JsonProperty("orgType")]
        public virtual string OrgType { get; set; }
        [JsonProperty("hasSearchKey")]
        public virtual bool? HasSearchKey { get; set; }
        [JsonProperty("anonId")]
        public virtual string AnonId { get; set; }
        [JsonProperty("appIdBundle")]
        public virtual AppIdBundle AppIdBundle { get; set; }
        /// <summary>
        /// An error can be reported inside an individual bundle, so an otherwise successful
        /// response may still contain entries whose Error is set; this has to be checked per
        /// bundle.
        /// </summary>
        [JsonProperty("error")]
        public virtual Error Error { get; set; }
        [JsonProperty("permissions")]
        public virtual Permissions Permissions { get; set; }
        [JsonProperty("plan")]
        public virtual Plan Plan { get; set; }
        [JsonProperty("preferences")]
        public virtual Preferences Preferences { get; set; }
        [JsonProperty("userId")]
        public virtual string UserId { get; set; }
        /// <summary>Data Loss Prevention state header.</summary>
        [JsonProperty("dlp")]
        public virtual JObject DLP { get; set; }
        [JsonProperty("attributes")]
        public virtual System.Collections.Generic.List<Attribute> Attributes { get; set; }
        [JsonProperty("configuration")]
        public virtual Configuration Configuration { get; set; }
        /// <summary>Custom app UI compose work flow URI (when applicable)</summary>
        [JsonProperty("templateUri")]
        public virtual string TemplateUri { get; set; }
        /// <summary>
        /// This value is considered only if <see cref="Plan.CanUseSecureReader"/> is <c>true</c> for the <see cref="Plan"/>.
        /// </summary>
        [JsonProperty("secureAppsBaseUrl")]
        public string SecureAppsBaseUrl { get; set; }
    }

    /// <summary>
    /// The same JSON array shape as AppIdBundleResponse, used as the result type of the
    /// UserSettings request.
    /// </summary>
    public class UserSettingsResponse : System.Collections.Generic.List<UserSettingsBundle>
    {
    }

    /// <summary>
    /// The body of PublicKeyRegister: the key is sent as one string under publicKey, in whatever
    /// text form the caller supplies.
    /// </summary>
    public class PublicKeyRegisterRequest
    {
        [JsonProperty("publicKey")]
        public virtual string PublicKey { get; set; }
    }

    /// <summary>
    /// The result of ClientConfig; Kill is a non-nullable bool, so an absent kill key reads as
    /// false.
    /// </summary>
    public class ClientConfigResponse
    {
        [JsonProperty("kill")]
        public virtual bool Kill { get; set; }
        [JsonProperty("versionInfo")]
        public virtual ClientConfigVersionInfo VersionInfo { get; set; }
        [JsonProperty("features")]
        public virtual ClientConfigFeatures Features { get; set; }
        /// <summary>
        /// Stays null rather than empty when the messages key is missing, so iterating it needs a
        /// null check first.
        /// </summary>
        [JsonProperty("messages")]
        public virtual List<ClientConfigMessages> Messages { get; set; }
    }

    /// <summary>
    /// NeedsUpdate defaults to false when absent, and LatestVersion stays a raw string with no
    /// version parsing here.
    /// </summary>
    public class ClientConfigVersionInfo
    {
        [JsonProperty("needsUpdate")]
        public virtual bool NeedsUpdate { get; set; }
        [JsonProperty("latestVersion")]
        public virtual string LatestVersion { get; set; }
    }

    public class ClientConfigFeatures
    {
        [JsonProperty("messageIntegrityAes256Gcm")]
        public virtual bool MessageIntegrityAes256Gcm { get; set; }

        /// <summary>
        /// The JSON key cksInternalIndicator maps to a property with a different name,
        /// CksIndicator, so searches by the JSON name will not find it.
        /// </summary>
        [JsonProperty("cksInternalIndicator")]
        public virtual CKSInternalIndicator CksIndicator { get; set; }
    }

    public class CKSInternalIndicator
    {
        /// <summary>
        /// Binds GA_date to a non-nullable DateTime, so a missing key leaves DateTime.MinValue
        /// rather than null.
        /// </summary>
        [JsonProperty("GA_date")]
        public System.DateTime GADate { get; set; }
    }

    /// <summary>
    /// Revoke reports failure through this optional error object; when the key is absent, Error is
    /// null.
    /// </summary>
    public class RevokeResponse
    {
        [JsonProperty("error")]
        public virtual Error Error { get; set; }
    }

    public class RevokeRequest
    {
        /// <summary>
        /// Initialized to an empty list so Revoke can call AddRange straight away; if no ids are
        /// added, the body still holds an empty appIds list rather than null.
        /// </summary>
        [JsonProperty("appIds")]
        public virtual System.Collections.Generic.List<string> AppIds { get; set; } = new System.Collections.Generic.List<string>();
    }
}
