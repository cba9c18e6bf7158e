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
        WRAPPEDSECUREMESSAGE,

        // The add-in's names: new events, and other names for the values above.
        EncryptionFailed,
        MetadataMismatch = METADATA,
        MetadataMismatchVisibleText
    }
}
