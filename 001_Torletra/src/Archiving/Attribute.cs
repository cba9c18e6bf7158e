using System;

namespace Torletra.Archiving
{
    /// <summary>
    /// This name hides System.Attribute inside this namespace. Use the full name for the framework
    /// type.
    /// </summary>
    public class Attribute
    {
        /// <summary>Normalized attribute key, such as "email_address"</summary>
        [Newtonsoft.Json.JsonProperty("key")]
        public string Key { get; set; }

        /// <summary>Attribute value, such as "user@example.com".</summary>
        [Newtonsoft.Json.JsonProperty("value")]
        public string Value { get; set; }
    }
}
