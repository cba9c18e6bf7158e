/*
 * Holds JSON settings nested as archive, then local, whose enforcedFor and forwardTo string lists
 * Json.NET binds by the JsonProperty names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Torletra.Archiving
{
    [JsonObject ("configuration")]
    public class Configuration
    {
        [JsonProperty ("archive")]
        public Archive Archive { get; set; }
    }

    [JsonObject ("archive")]
    public class Archive
    {
        [JsonProperty ("local")]
        public Local Local { get; set; }
    }

    [JsonObject ("local")]
    public class Local
    {
        /// <summary>
        /// Public fields, left null when the JSON omits them.
        /// </summary>
        [JsonProperty ("enforcedFor")]
        public List<string> enforcedFor;

        [JsonProperty ("forwardTo")]
        public List<string> forwardTo;
    }
}
