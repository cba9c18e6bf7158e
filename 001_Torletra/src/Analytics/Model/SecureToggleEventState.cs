namespace Torletra.Analytics.Model
{
    public enum SecureToggleEventState
    {
        /// <summary>
        /// ON is 0, so default(SecureToggleEventState) is ON, not OFF.
        /// </summary>
        ON,
        OFF
    }
}
