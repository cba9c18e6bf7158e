namespace Torletra.Analytics.Model
{
    public enum SecureAttachmentType
    {
        /// <summary>
        /// Downloadable is 0, so a value that was never set reads as Downloadable.
        /// </summary>
        Downloadable,
        Watermarked,

        // The add-in's names: new events, and other names for the values above.
        PersistentProtection,
        Regular = Downloadable
    }
}
