namespace Torletra.Interfaces
{
    /// <summary>
    /// Internal. The content is held as bytes in Payload or named by FullPathToFile. This Payload
    /// is a byte array, unlike the string Payload in IBase64Payload.
    /// </summary>
    internal interface IReferencValuePayload : IPayload
    {
        /// <summary>
        /// Gets or sets the payload.
        /// </summary>
        /// <value>
        /// The byte payload.
        /// </value>
        byte[] Payload { get; set; }

        /// <summary>
        /// Gets or sets the file to encrypt.
        /// </summary>
        /// <value>
        /// The file to encrypt.
        /// </value>
        string FullPathToFile { get; set; }
    }
}
