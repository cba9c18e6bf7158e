using System;
using System.Collections.Generic;

namespace MiteRen.v2
{

  /// <summary>ACM V2 Service</summary>
  public class MiteRenService : GoogleCustom.Apis.Services.BaseClientService
  {
    /// <summary>The API version.</summary>
    public const string Version = "v2";

#pragma warning disable

    public static GoogleCustom.Apis.Discovery.DiscoveryVersion DiscoveryVersionUsed;

#pragma warning restore

    /// <summary>
    /// The value lives in Torletra.TorletraServiceUris.AcmUri rather than in this instance. BaseUri
    /// always returns whatever was last assigned there.
    /// </summary>
    public string BaseUriOverride

    {
      get { return Torletra.TorletraServiceUris.AcmUri; }
      set { Torletra.TorletraServiceUris.AcmUri = value; }
    }

    public override async System.Threading.Tasks.Task<GoogleCustom.Apis.Requests.RequestError> DeserializeError(
      System.Net.Http.HttpResponseMessage response)
    {
      GoogleCustom.Apis.Requests.RequestError error = null;
      // Starts empty so the exception below never carries a null body, even when reading the
      // content fails.
      string jsonErrorContent = string.Empty;
      try
      {
        jsonErrorContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        // The body is read into jsonErrorContent before parsing so that, if parsing or anything
        // after it throws, the raw text can still go into the exception raised below.
        var errResp = this.Serializer.Deserialize<QuareNex.v2.Data.ErrorResponse>(jsonErrorContent);
        // A body that parses but has no Error object yields a null result, not an exception.
        // Callers must handle a null RequestError.
        if (errResp.Error != null)
        {
          error = new GoogleCustom.Apis.Requests.RequestError
          {
            Code = (int)response.StatusCode,
            Message = errResp.Error.Message,
            Reason = errResp.Error.Reason ?? errResp.Error.Name,
            ErrorResponse = errResp,
          };
          error.Errors = new List<GoogleCustom.Apis.Requests.SingleError>();
          error.Errors.Add(
            new GoogleCustom.Apis.Requests.SingleError
            {
              Domain = response.RequestMessage.RequestUri.Host,
              Message = errResp.Error.Message,
              Name = errResp.Error.Name,
              Reason = errResp.Error.Reason,
            });
        }
        
      }
      catch (Exception Exception)
      {
        GoogleCustom.GoogleApiException GoogleEx = new GoogleCustom.GoogleApiException(
          this.Name, "An Error occurred, but a Torletra Error could not be deserialized", Exception)
        {
          HttpResponse = response,
          HttpResponseContent = jsonErrorContent
        };
        throw GoogleEx;
        
      }
      return error;
    }

    /// <summary>Constructs a new service.</summary>
    /// <param name="initializer">The service initializer.</param>
    public MiteRenService(GoogleCustom.Apis.Services.BaseClientService.Initializer initializer)
      : base(initializer)
    {
    }

    /// <summary>Constructs a new service.</summary>
    public MiteRenService()
      : this(new GoogleCustom.Apis.Services.BaseClientService.Initializer())
    {
    }

    /// <summary>Gets the service supported features.</summary>
    public override System.Collections.Generic.IList<string> Features
    {
      // No optional service features are advertised.
      get { return new string[0]; }
    }

    /// <summary>Gets the service name.</summary>
    public override string Name
    {
      get { return "MiteRen"; }
    }

    /// <summary>Gets the service base URI.</summary>
    public override string BaseUri
    {
      get { return BaseUriOverride; }
    }

    /// <summary>Gets the service base path.</summary>
    public override string BasePath
    {
      // Empty, so each RestPath is joined to BaseUri with no extra path segment, for example
      // BaseUri + "api/policies".
      get { return ""; }
    }

    /// <summary>
    /// Requests are built against this service itself, so they use its serializer, base URI and
    /// DeserializeError.
    /// </summary>
    private GoogleCustom.Apis.Services.IClientService Service
    {
      get { return this; }
    }

    /// <summary>Create a new policy</summary>
    /// <param name="body">The body of the request.</param>
    public virtual CreatePolicyRequest CreatePolicy(MiteRen.v2.Data.Policy body)
    {
      return new CreatePolicyRequest(this.Service, body);
    }

    /// <summary>
    /// Serialized as a POST body. The response returns the new policy uuid plus upload and download
    /// links for the metadata and the payload.
    /// </summary>
    public sealed class CreatePolicyRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<MiteRen.v2.Data.CreatePolicyResponse>
    {
      /// <summary>Constructs a new CreatePolicy request.</summary>
      public CreatePolicyRequest(GoogleCustom.Apis.Services.IClientService service,
        MiteRen.v2.Data.Policy body)
        : base(service)

      {
        this.Body = body;
        InitParameters();
      }


      public MiteRen.v2.Data.Policy Body { get; set; }

      /// <summary>Returns the method name.</summary>
      public override string MethodName
      {
        get { return "CreatePolicy"; }
      }

      /// <summary>Returns the HTTP method.</summary>
      public override string HttpMethod
      {
        get { return "POST"; }
      }

      /// <summary>Returns the REST path.</summary>
      public override string RestPath
      {
        get { return "api/policies"; }
      }

      /// <summary>Gets the body of this request.</summary>
      protected override object GetBody()
      {
        return this.Body;
      }
    }

    /// <summary>Update the policies broadcast list through the forward route</summary>
    /// <param name="body">The body of the request.</param>
    public virtual ForwardPoliciesRequest ForwardPolicies(MiteRen.v2.Data.Forward body)
    {
      return new ForwardPoliciesRequest(this.Service, body);
    }

    /// <summary>
    /// PATCH to the forward route adds users to several policies in one call. Body.Uuids names the
    /// policies and Body.AuthorizedUsers names the users.
    /// </summary>
    public sealed class ForwardPoliciesRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<MiteRen.v2.Data.ForwardResponse>
    {
      /// <summary>Constructs a new ForwardPolicies request.</summary>
      public ForwardPoliciesRequest(GoogleCustom.Apis.Services.IClientService service,
        MiteRen.v2.Data.Forward body)
        : base(service)

      {
        this.Body = body;
        InitParameters();
      }


      public MiteRen.v2.Data.Forward Body { get; set; }

      /// <summary>Returns the method name.</summary>
      public override string MethodName
      {
        get { return "ForwardPolicies"; }
      }

      /// <summary>Returns the HTTP method.</summary>
      public override string HttpMethod
      {
        get { return "PATCH"; }
      }

      /// <summary>Returns the REST path.</summary>
      public override string RestPath
      {
        get { return "api/policies/forward"; }
      }

      /// <summary>Gets the body of this request.</summary>
      protected override object GetBody()
      {
        return this.Body;
      }
    }

    /// <summary>
    /// Get the ACM contract used to govern a policy based on it's UUID, returns a contract JSON object
    /// </summary>
    /// <param name="uuid">The policy UUID</param>
    public virtual GetContractRequest GetContract(string uuid)
    {
      return new GetContractRequest(this.Service, uuid);
    }

    /// <summary>
    /// Get the ACM contract used to govern a policy based on it's UUID, returns a contract JSON object
    /// </summary>
    public class GetContractRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<MiteRen.v2.Data.Contract>
    {
      /// <summary>Constructs a new GetContract request.</summary>
      public GetContractRequest(GoogleCustom.Apis.Services.IClientService service, string uuid)
        : base(service)
      {
        this.Uuid = uuid;
        InitParameters();
      }

      /// <summary>
      /// The policy UUID
      /// </summary>
      [GoogleCustom.Apis.Util.RequestParameterAttribute("uuid", GoogleCustom.Apis.Util.RequestParameterType.Path)]
      public virtual string Uuid { get; private set; }

      /// <summary>Returns the method name.</summary>
      public override string MethodName
      {
        get { return "GetContract"; }
      }

      /// <summary>Returns the HTTP method.</summary>
      public override string HttpMethod
      {
        get { return "GET"; }
      }

      /// <summary>Returns the REST path.</summary>
      public override string RestPath
      {
        get { return "api/policies/{uuid}/contract"; }
      }

      /// <summary>Initializes GetContract parameter list.</summary>
      protected override sealed void InitParameters()
      {
        base.InitParameters();
        // Registering uuid as a required path parameter lets the "{uuid}" placeholder in RestPath
        // be filled from the Uuid property. Uuid is assigned before InitParameters runs in the
        // constructor.
        RequestParameters.Add("uuid",
          new GoogleCustom.Apis.Discovery.Parameter
          {
            Name = "uuid",
            IsRequired = true,
            ParameterType = "path",
          });
      }
    }

    /// <summary>Get a Policy by the UUID of the policy.</summary>
    /// <param name="uuid">
    /// Policy UUID. This is the policy UUID, not the file UUID.
    /// </param>
    public virtual GetPolicyRequest GetPolicy(string uuid)
    {
      return new GetPolicyRequest(this.Service, uuid);
    }

    public class GetPolicyRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<MiteRen.v2.Data.Policy>
    {
      /// <summary>Constructs a new GetPolicy request.</summary>
      public GetPolicyRequest(GoogleCustom.Apis.Services.IClientService service, string uuid)
        : base(service)
      {
        this.Uuid = uuid;
        InitParameters();
      }

      /// <summary>The policy UUID.</summary>
      [GoogleCustom.Apis.Util.RequestParameterAttribute("uuid", GoogleCustom.Apis.Util.RequestParameterType.Path)]
      public virtual string Uuid { get; private set; }

      /// <summary>Returns the method name.</summary>
      public override string MethodName
      {
        get { return "GetPolicy"; }
      }

      /// <summary>Returns the HTTP method.</summary>
      public override string HttpMethod
      {
        get { return "GET"; }
      }

      /// <summary>Returns the REST path.</summary>
      public override string RestPath
      {
        get { return "api/policies/{uuid}"; }
      }

      /// <summary>Initializes GetPolicy parameter list.</summary>
      protected override sealed void InitParameters()
      {
        base.InitParameters();
        RequestParameters.Add("uuid",
          new GoogleCustom.Apis.Discovery.Parameter
          {
            Name = "uuid",
            IsRequired = true,
            ParameterType = "path",
          });
      }
    }

    /// <summary>
    /// Get the events for a set of policy UUIDs
    /// </summary>
    /// <param name="uuids">Policy UUIDs to check for events</param>
    public virtual GetPolicyEventsRequest GetPolicyEvents(string uuids)
    {
      return new GetPolicyEventsRequest(this.Service, uuids);
    }

    /// <summary>
    /// All policy ids travel in a single "uuids" query value. This request neither joins nor splits
    /// them, so the caller must supply the string already formatted.
    /// </summary>
    public class GetPolicyEventsRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<MiteRen.v2.Data.RevokedPolicies>
    {
      /// <summary>Constructs a new GetPolicyEvents request.</summary>
      public GetPolicyEventsRequest(GoogleCustom.Apis.Services.IClientService service, string uuids)
        : base(service)
      {
        this.Uuids = uuids;
        InitParameters();
      }

      /// <summary>
      /// Policy UUIDs to check for events
      /// </summary>
      [GoogleCustom.Apis.Util.RequestParameterAttribute("uuids", GoogleCustom.Apis.Util.RequestParameterType.Query)]
      public virtual string Uuids { get; private set; }

      /// <summary>Returns the method name.</summary>
      public override string MethodName
      {
        get { return "GetPolicyEvents"; }
      }

      /// <summary>Returns the HTTP method.</summary>
      public override string HttpMethod
      {
        get { return "GET"; }
      }

      /// <summary>Returns the REST path.</summary>
      public override string RestPath
      {
        get { return "api/policies/events"; }
      }

      /// <summary>Initializes GetPolicyEvents parameter list.</summary>
      protected override sealed void InitParameters()
      {
        base.InitParameters();
        // Marked required, so the request cannot go out without a uuids value.
        RequestParameters.Add("uuids",
          new GoogleCustom.Apis.Discovery.Parameter
          {
            Name = "uuids",
            IsRequired = true,
            ParameterType = "query",
          });
      }
    }

    /// <summary>Get the search key.</summary>
    public virtual GetSearchKeyRequest GetSearchKey()
    {
      return new GetSearchKeyRequest(this.Service);
    }

    /// <summary>
    /// No typed model exists for the search key; the raw JSON object is returned, and callers read
    /// its fields by name.
    /// </summary>
    public sealed class GetSearchKeyRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<Newtonsoft.Json.Linq.JObject>
    {
      /// <summary>Constructs a new GetSearchKey request.</summary>
      public GetSearchKeyRequest(GoogleCustom.Apis.Services.IClientService service)
        : base(service)
      {
        InitParameters();
      }


      /// <summary>Returns the method name.</summary>
      public override string MethodName
      {
        get { return "GetSearchKey"; }
      }

      /// <summary>Returns the HTTP method.</summary>
      public override string HttpMethod
      {
        get { return "GET"; }
      }

      /// <summary>Returns the REST path.</summary>
      public override string RestPath
      {
        get { return "api/search-key"; }
      }
    }

    /// <summary>
    /// Update the values on a policy.
    /// </summary>
    /// <param name="body">The body of the request.</param>
    /// <param name="uuid">
    /// Policy UUID. This is the policy UUID, not the file UUID.
    /// </param>
    public virtual UpdatePolicyRequest UpdatePolicy(MiteRen.v2.Data.Policy body, string uuid)
    {
      return new UpdatePolicyRequest(this.Service, body, uuid);
    }

    /// <summary>
    /// Update the values on a policy.
    /// </summary>
    public sealed class UpdatePolicyRequest : GoogleCustom.Apis.Requests.ClientServiceRequest<string>
    {
      /// <summary>Constructs a new UpdatePolicy request.</summary>
      public UpdatePolicyRequest(GoogleCustom.Apis.Services.IClientService service,
        MiteRen.v2.Data.Policy body,
        string uuid)
        : base(service)

      {
        this.Uuid = uuid;
        this.Body = body;
        InitParameters();
      }

      /// <summary>
      /// Policy UUID. This is the policy UUID, not the file UUID.
      /// </summary>
      [GoogleCustom.Apis.Util.RequestParameterAttribute("uuid", GoogleCustom.Apis.Util.RequestParameterType.Path)]
      public string Uuid { get; private set; }


      public MiteRen.v2.Data.Policy Body { get; set; }

      /// <summary>Returns the method name.</summary>
      public override string MethodName
      {
        get { return "UpdatePolicy"; }
      }

      /// <summary>Returns the HTTP method.</summary>
      public override string HttpMethod
      {
        get { return "PATCH"; }
      }

      /// <summary>Returns the REST path.</summary>
      public override string RestPath
      {
        get { return "api/policies/{uuid}"; }
      }

      /// <summary>Gets the body of this request.</summary>
      protected override object GetBody()
      {
        return this.Body;
      }

      /// <summary>Initializes UpdatePolicy parameter list.</summary>
      protected override void InitParameters()
      {
        base.InitParameters();
        // Same path parameter as GetPolicy. The uuid selects the policy to patch, and the body
        // carries the new values.
        RequestParameters.Add("uuid",
          new GoogleCustom.Apis.Discovery.Parameter
          {
            Name = "uuid",
            IsRequired = true,
            ParameterType = "path",
          });
      }
    }
  }
}
namespace MiteRen.v2.Data
{
  public class EncryptionInformation
  {
    [Newtonsoft.Json.JsonPropertyAttribute("keyAccess")]
    public virtual KeyAccess KeyAccess { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("encryptionMethod")]
    public virtual EncryptionMethod EncryptionMethod { get; set; }
  }

  public class EncryptionMethod
  {
    [Newtonsoft.Json.JsonPropertyAttribute("algorithm")]
    public virtual string Algorithm { get; set; }
  }

  public class CreatePolicyResponse
  {
    [Newtonsoft.Json.JsonPropertyAttribute("storageLinks")]
    public virtual StorageLinksData StorageLinks { get; set; }

    public class StorageLinksData
    {
      [Newtonsoft.Json.JsonPropertyAttribute("metadata")]
      public virtual MetadataData Metadata { get; set; }

      public class MetadataData
      {
        [Newtonsoft.Json.JsonPropertyAttribute("download")]
        public virtual string Download { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("upload")]
        public virtual string Upload { get; set; }
      }

      [Newtonsoft.Json.JsonPropertyAttribute("payload")]
      public virtual PayloadData Payload { get; set; }

      public class PayloadData
      {
        [Newtonsoft.Json.JsonPropertyAttribute("download")]
        public virtual string Download { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("upload")]
        public virtual string Upload { get; set; }
      }
    }

    [Newtonsoft.Json.JsonPropertyAttribute("uuid")]
    public virtual string Uuid { get; set; }
  }

  public class Forward
  {
    [Newtonsoft.Json.JsonPropertyAttribute("authorizedUsers")]
    public virtual System.Collections.Generic.IList<string> AuthorizedUsers { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("uuids")]
    public virtual System.Collections.Generic.IList<string> Uuids { get; set; }
  }

  /// <summary>
  /// Deserializes from a JSON array. Each element carries either added users or an error, so one
  /// response may mix successes and failures.
  /// </summary>
  public class ForwardResponse : System.Collections.Generic.List<ForwardResponseSingle>
  {
  }

  public class ForwardResponseSingle
  {
    [Newtonsoft.Json.JsonPropertyAttribute("addedUsers")]
    public virtual System.Collections.Generic.IList<string> AddedUsers { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("error")]
    public virtual Error Error { get; set; }
  }

  public class DlpAuditRecord
  {
    /// <summary>
    /// The default record version; callers may overwrite it.
    /// </summary>
    public string version { get; set; } = "2.0.0";

    /// <summary>
    /// Set when the record is created, not when it is serialized. Because UtcNow has UTC kind, K
    /// writes "Z", giving output such as "...T13:05:09.123Z".
    /// </summary>
    public string timestamp { get; set; } =
      DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK");

    /// <summary>
    /// Lists start empty, so a record with nothing to report serializes as empty arrays rather than
    /// nulls.
    /// </summary>
    public List<string> appliedActions { get; set; } = new();

    public List<Torletra.DataLossPrevention.KeyValuePair> labels { get; set; } = new();

    public List<Violation> violations { get; set; } = new();

    /// <summary>
    /// Only this property is renamed. The others serialize under their own lower-case names, so
    /// renaming a C# property changes the JSON.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("dlpRuleIds")]
    public List<string> ruleIds { get; set; } = new();
  }

  public class Violation
  {
    public string ruleId { get; set; } = default;

    public string displayName { get; set; } = default;

    public List<string> triggeredActions { get; set; } = new();
  }

  public class PersonalIntro
  {
    [Newtonsoft.Json.JsonPropertyAttribute("isModified")]
    public bool IsModified { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("type")]
    public string Type { get; set; }
  }

  public class ClientInfo
  {
    [Newtonsoft.Json.JsonPropertyAttribute("personalIntro")]
    public PersonalIntro PersonalIntro { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("platform")]
    public string Platform { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("campaignId")]
    public string CampaignId { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("templateId")]
    public string TemplateId { get; set; }
  }

  public class SimplePolicy
  {
    [Newtonsoft.Json.JsonPropertyAttribute("activeBegin")]
    public virtual string ActiveBegin { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("activeEnd")]
    public virtual string ActiveEnd { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("authorizations")]
    public virtual System.Collections.Generic.IList<string> Authorizations { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("emailUsers")]
    public virtual System.Collections.Generic.IList<string> EmailUsers { get; set; }

    /// <summary>
    /// Nullable so that an unset value stays distinct from false.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("isManaged")]
    public virtual System.Nullable<bool> IsManaged { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("state")]
    public virtual string State { get; set; }

    /// <summary>
    /// A flags combination of Forward, Copy and Print. It is not the string list in Authorizations,
    /// and it is excluded from JSON.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore()]
    public static PolicyAuthorizationsFlags DefaultAuthorizations
    {
      get
      {
        return PolicyAuthorizationsFlags.Forward |
               PolicyAuthorizationsFlags.Copy |
               PolicyAuthorizationsFlags.Print;
      }
    }
  }
}
