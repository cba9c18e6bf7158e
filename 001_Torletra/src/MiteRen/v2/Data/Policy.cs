using System.Collections.Generic;
using Newtonsoft.Json;

namespace MiteRen.v2.Data
{
  /// <summary>An ACM policy: who may open a message or file, until when, and with which key.</summary>
  public class Policy
  {
    [JsonProperty("uuid")]
    public virtual string Uuid { get; set; }

    [JsonProperty("owner")]
    public virtual string Owner { get; set; }

    [JsonProperty("key")]
    public virtual string Key { get; set; }

    [JsonProperty("keys")]
    public virtual IList<Key> Keys { get; set; }

    [JsonProperty("type")]
    public virtual string Type { get; set; }

    [JsonProperty("displayName")]
    public virtual string DisplayName { get; set; }

    [JsonProperty("simplePolicy")]
    public virtual SimplePolicy SimplePolicy { get; set; }

    [JsonProperty("children")]
    public virtual IList<string> Children { get; set; }

    [JsonProperty("dlpAuditRecord")]
    public virtual DlpAuditRecord DlpAuditRecord { get; set; }

    [JsonProperty("clientInfo")]
    public virtual ClientInfo ClientInfo { get; set; }

    /// <summary>Where the payload and metadata are uploaded; set from the create response.</summary>
    [JsonProperty("storageLinks")]
    public virtual CreatePolicyResponse.StorageLinksData StorageLinks { get; set; }

    [JsonIgnore]
    public GoogleCustom.GoogleApiException GooleApiException { get; set; }
  }
}
