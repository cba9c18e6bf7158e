using System.Collections.Generic;
using Newtonsoft.Json;

namespace Torletra.DataLossPrevention
{
    /// <summary>The DLP rules of an account, as its user settings bundle carries them.</summary>
    public class DlpBundle
    {
        [JsonProperty("rules")]
        public List<DlpRule> Rules { get; set; }
    }

    public class DlpRule
    {
        public string id { get; set; }
        public DlpRuleDefinition definition { get; set; }
    }

    public class DlpRuleDefinition
    {
        public bool isEnabled { get; set; }
    }

    /// <summary>The settings of a DLP action: content to add, addresses to add, an expiry duration.</summary>
    public class ActionParams
    {
        public string content { get; set; }
        public List<string> addresses { get; set; }
        /// <summary>An ISO 8601 duration such as "P7D".</summary>
        public string autoExpireDuration { get; set; }

        public override string ToString() => JsonConvert.SerializeObject(this);
    }

    /// <summary>A label of the DLP audit record.</summary>
    public class KeyValuePair
    {
        public string key { get; set; }
        public string value { get; set; }
    }
}
