namespace Torletra.Analytics.Model
{
    public enum PersonalIntroEventType
    {
        /// <summary>
        /// NEW is 0, so it is the default when no type has been set.
        /// </summary>
        NEW,
        REPLY,
        FORWARD
    }
}
