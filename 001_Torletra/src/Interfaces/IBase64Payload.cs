namespace Torletra.Interfaces
{
    /// <summary>
    /// The same payload as IPayload, but with the content held as a base64 string.
    /// </summary>
    public interface IBase64Payload : IPayload
    {
        /// <summary>
        /// Gets or sets the payload.
        /// </summary>
        /// <value>
        /// The String payload.
        /// </value>
        string Payload { get; set; }
    }
}
