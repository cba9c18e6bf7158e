namespace Torletra.Interfaces
{
    /// <summary>
    /// The common shape for payloads: a file name, a media type, and an Encrypted flag. The flag
    /// tells whether the content is already cipher text, which matters before encrypting it again.
    /// </summary>
    public interface IPayload
    {
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        string FileName { get; set; }

        /// <summary>
        /// Gets or sets the type of the media.
        /// </summary>
        /// <value>
        /// The type of the media.
        /// </value>
        string MediaType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IPayload"/> is encrypted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if encrypted; otherwise, <c>false</c>.
        /// </value>
        bool Encrypted { get; set; }
    }
}
