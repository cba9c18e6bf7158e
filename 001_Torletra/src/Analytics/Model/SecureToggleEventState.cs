namespace Torletra.Analytics.Model
{
    public enum SecureToggleEventState
    {
        /// <summary>
        /// ON is 0, so default(SecureToggleEventState) is ON, not OFF.
        /// </summary>
        ON,
        OFF,

        // The add-in's names: new events, and other names for the values above.
        On = ON,
        Enabled
    }
}
