using System.Collections.Generic;
using Newtonsoft.Json;

namespace Torletra.Json.Services
{
    /// <summary>The encrypted metadata of a remote-content message: headers, the TDF 2.0 manifest, attachments and chain.</summary>
    public class TDF_V2_Metadata
    {
        [JsonProperty("senderEmail")]
        public string SenderEmail { get; set; }

        [JsonProperty("sentDateTime")]
        public string SentDateTime { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("recipients")]
        public List<string> Recipients { get; set; }

        [JsonProperty("contractUri")]
        public string ContractUri { get; set; }

        /// <summary>The TDF 2.0 manifest XML of the message body.</summary>
        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>The TDF manifest XML of each attachment.</summary>
        [JsonProperty("attachments")]
        public List<string> Attachments { get; set; }

        /// <summary>The remote content links of the earlier messages of the thread.</summary>
        [JsonProperty("emailChain")]
        public List<string> EmailChain { get; set; }
    }
}
