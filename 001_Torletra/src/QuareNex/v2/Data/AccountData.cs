/*
 * Data shapes for the accounts service's JSON, read and written with Json.NET. Every property
 * names its JSON key through JsonProperty, so the C# names can change but the attribute strings
 * must match what the service sends. RegisterRequest is what is sent to register an app id, and
 * RegisterResponse is what comes back: an AppIdBundle and an Error whose details name whom to
 * contact. Attribute and Plan carry facts about the account. All properties are virtual, so
 * derived types can override them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuareNex.v2.Data
{
    /// <summary>The service's error object: {"error":{"message","name","reason","details"}}.</summary>
    public class Error
    {
        [JsonProperty("message")]
        public virtual string Message { get; set; }
        [JsonProperty("name")]
        public virtual string Name { get; set; }
        [JsonProperty("reason")]
        public virtual string Reason { get; set; }
        [JsonProperty("details")]
        public virtual ErrorDetails Details { get; set; }
    }

    /// <summary>Who to contact when an organization's key server refuses.</summary>
    public class ErrorDetails
    {
        [JsonProperty("ownerAdminEmail")]
        public virtual string OwnerAdminEmail { get; set; }
        [JsonProperty("ownerName")]
        public virtual string OwnerName { get; set; }
        [JsonProperty("ownerSupportUrl")]
        public virtual string OwnerSupportUrl { get; set; }
    }

    public class OrgPublicKey
    {
        [JsonProperty("payload")]
        public virtual string Payload { get; set; }
        [JsonProperty("fingerprint")]
        public virtual string Fingerprint { get; set; }
    }

    /// <summary>One activated client: the app id, its user and whether it is active.</summary>
    public class AppIdBundle
    {
        [JsonProperty("appId")]
        public virtual string AppId { get; set; }
        [JsonProperty("userId")]
        public virtual string UserId { get; set; }
        [JsonProperty("state")]
        public virtual string State { get; set; }
        [JsonProperty("platform")]
        public virtual string Platform { get; set; }
        [JsonProperty("emailActivationLink")]
        public virtual EmailActivationLink EmailActivationLink { get; set; }
    }

    public class Plan
    {
        [JsonProperty("canUseSecureReader")]
        public virtual bool CanUseSecureReader { get; set; }
    }

    /// <summary>An account attribute, such as "x:alias" or "x:group" with an address as value.</summary>
    public class Attribute
    {
        [JsonProperty("key")]
        public virtual string Key { get; set; }
        /// <summary>
        /// JValue holds any JSON scalar as it came, so a string, number, boolean or null value
        /// deserializes here without a type error; callers convert it themselves.
        /// </summary>
        [JsonProperty("value")]
        public virtual JValue Value { get; set; }
    }

    public class RegisterRequest
    {
        [JsonProperty("userId")]
        public virtual string UserId { get; set; }
        [JsonProperty("platform")]
        public virtual string Platform { get; set; }
    }

    /// <summary>
    /// AccountService.RequestEmailAuthorizationAsync keeps only AppIdBundle from this response, so
    /// when the service answers with just an Error that call returns null.
    /// </summary>
    public class RegisterResponse
    {
        [JsonProperty("appIdBundle")]
        public virtual AppIdBundle AppIdBundle { get; set; }
        [JsonProperty("error")]
        public virtual Error Error { get; set; }
    }

    public class ClientConfigMessages
    {
        [JsonProperty("message")]
        public virtual string Message { get; set; }
    }

    /// <summary>
    /// No member has an explicit value, so they are numbered 0 to 3 in declared order; reordering
    /// them changes the numbers.
    /// </summary>
    public enum OrgType
    {
        GOOGLE_APPS,
        OFFICE_365,
        AD_HOC,
        UNKNOWN
    }
}
