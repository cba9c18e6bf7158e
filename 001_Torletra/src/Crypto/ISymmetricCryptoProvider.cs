using System.IO;

namespace Torletra.Crypto
{
    /// <summary>
    /// A symmetric cipher that works either on whole byte arrays or on streams. Decrypt expects the
    /// output of Encrypt from a provider using the same algorithm and key. The stream overloads
    /// write into an outStream that the caller supplies. The cipher text can be longer than the
    /// input because of padding, and CalculateCipherTextLength reports that padded length so
    /// callers can size their output first.
    /// </summary>
    public interface ISymmetricCryptoProvider
    {
        /// <summary>
        /// Gets the encryption algorithm.
        /// </summary>
        /// <returns></returns>
        string GetAlgorithm();

        /// <summary>
        /// Encrypt the specified plain bytes.
        /// </summary>
        /// <param name="plainBytes">The plain bytes.</param>
        /// <returns>cipher text bytes</returns>
        byte[] Encrypt(byte[] plainBytes);

        /// <summary>
        /// Encrypt the specified in stream.
        /// </summary>
        /// <param name="inStream">The in stream.</param>
        /// <param name="outStream">The out stream.</param>
        void Encrypt(Stream inStream, Stream outStream);

        /// <summary>
        /// Decrypts the specified cipher bytes.
        /// </summary>
        /// <param name="cipherBytes">The cipher bytes.</param>
        /// <returns>plain text bytes</returns>
        byte[] Decrypt(byte[] cipherBytes);

        /// <summary>
        /// Decrypt the specified in stream.
        /// </summary>
        /// <param name="inStream">The in stream.</param>
        /// <param name="outStream">The out stream.</param>
        void Decrypt(Stream inStream, Stream outStream);

        /// <summary>
        /// Calculates the length of the cipher text.
        /// Due to the encryption algorithm the incoming cryptoText is padded
        /// to a byte alignment that must be calculated.
        /// </summary>
        /// <param name="inStream">The in stream.</param>
        /// <returns>the expected cipher text length</returns>
        long CalculateCipherTextLength(Stream inStream);
    }
} // End Namespace Torletra.Crypto
