using System.Collections.Generic;
using Newtonsoft.Json;

namespace MiteRen.v2.Data
{
  /// <summary>The ACM's answer to "may this user open this policy", with the key when granted.</summary>
  public class Contract
  {
    [JsonProperty("policyId")]
    public virtual string PolicyId { get; set; }

    [JsonProperty("state")]
    public virtual string State { get; set; }

    [JsonProperty("activeBegin")]
    public virtual string ActiveBegin { get; set; }

    [JsonProperty("activeEnd")]
    public virtual string ActiveEnd { get; set; }

    [JsonProperty("isOwner")]
    public virtual bool IsOwner { get; set; }

    [JsonProperty("isInternal")]
    public virtual bool IsInternal { get; set; }

    [JsonProperty("isManaged")]
    public virtual bool? IsManaged { get; set; }

    [JsonProperty("authorizations")]
    public virtual IList<string> Authorizations { get; set; }

    [JsonProperty("authorizedUser")]
    public virtual string AuthorizedUser { get; set; }

    /// <summary>The policy's display name, which the sender's mail subject gave it.</summary>
    [JsonProperty("displayName")]
    public virtual string DisplayName { get; set; }

    /// <summary>Who created the policy, that is the sender.</summary>
    [JsonProperty("sentFrom")]
    public virtual string SentFrom { get; set; }

    /// <summary>The content key as hex, when the contract carries no KeyAccess.</summary>
    [JsonProperty("key")]
    public virtual string Key { get; set; }

    [JsonProperty("keyAccess")]
    public virtual KeyAccess KeyAccess { get; set; }

    [JsonIgnore]
    public bool IsConnectedToInternet { get; set; }

    [JsonIgnore]
    public GoogleCustom.GoogleApiException GooleApiException { get; set; }
  }

  /// <summary>
  /// How the key is handed over: "string" (Details.Body in Details.Encoding) or "wrapped"
  /// (Details.Payload encrypted as Details.EncryptionInformation says, itself a KeyAccess).
  /// </summary>
  public class KeyAccess
  {
    [JsonProperty("type")]
    public virtual string Type { get; set; }

    [JsonProperty("details")]
    public virtual KeyAccessDetails Details { get; set; }
  }

  public class KeyAccessDetails
  {
    [JsonProperty("encryptionInformation")]
    public virtual EncryptionInformation EncryptionInformation { get; set; }

    [JsonProperty("payload")]
    public virtual KeyAccessPayload Payload { get; set; }

    [JsonProperty("encoding")]
    public virtual string Encoding { get; set; }

    [JsonProperty("body")]
    public virtual string Body { get; set; }

    [JsonProperty("publicKeyFingerprint")]
    public virtual string PublicKeyFingerprint { get; set; }
  }

  public class KeyAccessPayload
  {
    [JsonProperty("encoding")]
    public virtual string Encoding { get; set; }

    [JsonProperty("body")]
    public virtual string Body { get; set; }
  }

  public class Key
  {
    [JsonProperty("type")]
    public virtual string Type { get; set; }

    [JsonProperty("details")]
    public virtual KeyDetails Details { get; set; }
  }

  public class KeyDetails
  {
    [JsonProperty("encoding")]
    public virtual string Encoding { get; set; }

    [JsonProperty("isDefault")]
    public virtual bool IsDefault { get; set; }

    [JsonProperty("publicKeyFingerprint")]
    public virtual string PublicKeyFingerprint { get; set; }

    [JsonProperty("payload")]
    public virtual string Payload { get; set; }
  }

  public class Error
  {
    [JsonProperty("message")]
    public virtual string Message { get; set; }

    [JsonProperty("name")]
    public virtual string Name { get; set; }
  }

  /// <summary>The ids among those asked for whose policies were revoked.</summary>
  public class RevokedPolicies
  {
    [JsonProperty("revokedIds")]
    public virtual IList<string> RevokedIds { get; set; }
  }
}
