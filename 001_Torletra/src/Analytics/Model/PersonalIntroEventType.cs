namespace Torletra.Analytics.Model
{
    public enum PersonalIntroEventType
    {
        /// <summary>
        /// NEW is 0, so it is the default when no type has been set.
        /// </summary>
        NEW,
        REPLY,
        FORWARD,

        // The add-in's names: new events, and other names for the values above.
        New = NEW,
        Reply = REPLY,
        Forward = FORWARD,
        Compose
    }
}
