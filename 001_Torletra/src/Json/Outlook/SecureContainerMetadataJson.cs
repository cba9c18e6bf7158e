using Newtonsoft.Json;

namespace Torletra.Json.Outlook
{
    /// <summary>The "Torletra Metadata" line of a secure container, as base64 JSON.</summary>
    public class SecureContainerMetadataJson
    {
        [JsonProperty("remoteContentLink")]
        public string RemoteContentLink { get; set; }
    }
}
