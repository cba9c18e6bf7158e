namespace Torletra.Analytics.Model
{
    public enum SecureAttachmentType
    {
        /// <summary>
        /// Downloadable is 0, so a value that was never set reads as Downloadable.
        /// </summary>
        Downloadable,
        Watermarked
    }
}
