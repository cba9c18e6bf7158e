namespace Torletra.Models
{
    /// <summary>An attachment of a received mail that is not protected.</summary>
    public class UnencryptedAttachmentMetadata
    {
        public string FileName { get; set; }
        public string Identifier { get; set; }
        public long Size { get; set; }
        public int Position { get; set; }
    }
}
