namespace Torletra.Analytics.Model
{
    public enum IntegrityCompromisedEventType
    {
        /// <summary>
        /// The upper-case names read like wire values. Keep them unchanged if they are serialized
        /// as strings.
        /// </summary>
        METADATA,
        PAYLOAD,
        WRAPPEDSECUREMESSAGE
    }
}
