namespace Torletra.Analytics.Model
{
    public enum SecureToggleEventType
    {
        /// <summary>
        /// UNKNOWN is 2, not 0, so a value that was never set reads as NEW rather than UNKNOWN.
        /// </summary>
        NEW,
        FORWARD_OR_REPLY,
        UNKNOWN,

        // The add-in's names: new events, and other names for the values above.
        New = NEW,
        Existing,
        Reply = FORWARD_OR_REPLY
    }
}
