using System.IO;

namespace Torletra.Pipelines.Messages
{
    /// <summary>AES-256 input and output: key, IV (none under GCM) and the bytes.</summary>
    public class EncryptMsg
    {
        public byte[] Key { get; set; }
        public byte[] IV { get; set; }
        public byte[] plainBytes { get; set; }
        public byte[] cipherBytes { get; set; }
    }

    public class DecryptMsg
    {
        public byte[] Key { get; set; }
        /// <summary>The CBC IV; null means AES-256-GCM with the IV inside the cipher text.</summary>
        public byte[] IV { get; set; }
        public byte[] cipherBytes { get; set; }
        public Stream cipherStream { get; set; }
        public byte[] plainBytes { get; set; }
        public Stream plainStream { get; set; }
    }
}
