using Newtonsoft.Json;

namespace Torletra.Json.Outlook
{
    /// <summary>A proxy from the CONFIG registry key or an account's settings.</summary>
    public class ProxySettings
    {
        [JsonProperty("host")]
        public string Host { get; set; }

        [JsonProperty("port")]
        public int Port { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("useAuthentication")]
        public bool UseAuthentication { get; set; }
    }
}
