/*
 * These types model the JSON of an analytics batch. Each action records its type, its user, a
 * fresh message id and its creation time, and Identify adds traits while Track adds an event name
 * and properties. Batch holds the actions together with the write key, which stays out of the
 * JSON, and a sentAt set when the batch is sent.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Torletra.Analytics.Client.Model
{
    /// <summary>What is known of a user, sent with Identify.</summary>
    public class Traits : Dictionary<string, object>
    {
    }

    /// <summary>One call of the analytics client, as it is sent in a batch.</summary>
    public abstract class BaseAction
    {
        /// <summary>
        /// The subclasses pass "identify" or "track" as the JSON "type" field.
        /// </summary>
        protected BaseAction(string type, string userId)
        {
            Type = type;
            UserId = userId;
        }

        [JsonProperty("type")]
        public string Type { get; }

        [JsonProperty("userId")]
        public string UserId { get; }

        /// <summary>
        /// Set once per object, so each action gets its own id even when the same event is tracked
        /// twice.
        /// </summary>
        [JsonProperty("messageId")]
        public string MessageId { get; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Creation time in UTC, in the round-trip "o" format with a Z suffix.
        /// </summary>
        [JsonProperty("timestamp")]
        public string Timestamp { get; } = DateTime.UtcNow.ToString("o");
    }

    public class Identify : BaseAction
    {
        public Identify(string userId, Traits traits) : base("identify", userId)
        {
            Traits = traits;
        }

        [JsonProperty("traits")]
        public Traits Traits { get; }
    }

    public class Track : BaseAction
    {
        public Track(string userId, string eventName, IDictionary<string, object> properties) : base("track", userId)
        {
            Event = eventName;
            Properties = properties;
        }

        [JsonProperty("event")]
        public string Event { get; }

        [JsonProperty("properties")]
        public IDictionary<string, object> Properties { get; }
    }

    /// <summary>The actions sent in one request.</summary>
    public class Batch
    {
        public Batch(string writeKey, List<BaseAction> actions)
        {
            WriteKey = writeKey;
            // The list is kept as given; BatchingFlushHandler hands over a list it no longer
            // writes to.
            Actions = actions;
        }

        /// <summary>
        /// Kept out of the body; the request handler puts it into the Authorization header instead.
        /// </summary>
        [JsonIgnore]
        public string WriteKey { get; }

        [JsonProperty("batch")]
        public List<BaseAction> Actions { get; }

        /// <summary>
        /// Null until the request handler sets it, just before serialising.
        /// </summary>
        [JsonProperty("sentAt")]
        public string SentAt { get; set; }
    }
}
