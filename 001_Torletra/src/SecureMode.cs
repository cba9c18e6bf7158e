namespace Torletra
{
    public enum SecureMode
    {
        /// <summary>
        /// The values are explicit: OFF is 0 and is the default, and STICKY is 2, a state separate
        /// from ON.
        /// </summary>
        OFF = 0,
        ON = 1,
        STICKY = 2,

        // The add-in's names for the same modes.
        Always = ON,
        Sometimes = STICKY,
        AutomaticToggle = STICKY
    }
}
