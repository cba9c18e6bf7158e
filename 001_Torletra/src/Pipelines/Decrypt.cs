/*
 * Decrypts AES-256 data given either as a byte array or as a stream. It uses CBC when an IV is
 * given and GCM otherwise, and returns the plain text in the same form the input came in. A stream
 * is read whole into memory before decryption.
 */
using System.IO;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Torletra.Pipelines.Messages;
using Torletra.Util;

namespace Torletra.Pipelines
{
    /// <summary>
    /// AES-256 decryption of Msg.cipherBytes (into plainBytes) or Msg.cipherStream (into
    /// plainStream): CBC with Msg.IV, or GCM when there is no IV, the IV and tag being inside the cipher text.
    /// </summary>
    public class Decrypt : Pipeline<DecryptMsg>
    {
        public Decrypt()
        {
            Register(Process);
        }

        private static void Process(DecryptMsg msg)
        {
            msg.Key.ThrowIfNullOrEmpty("Key");
            var cipherBytes = msg.cipherBytes;
            // A byte array takes precedence over a stream. With neither set, the null check below
            // throws.
            if (cipherBytes == null && msg.cipherStream != null)
            {
                using (var buffer = new MemoryStream())
                {
                    msg.cipherStream.CopyTo(buffer);
                    cipherBytes = buffer.ToArray();
                }
            }
            cipherBytes.ThrowIfNull("cipherBytes");

            var plainBytes = msg.IV == null ? DecryptGcm(msg.Key, cipherBytes) : DecryptCbc(msg.Key, msg.IV, cipherBytes);
            // The output form follows the input form: bytes in gives bytes out, and a stream in
            // gives a read-only MemoryStream out.
            if (msg.cipherBytes != null)
                msg.plainBytes = plainBytes;
            else
                msg.plainStream = new MemoryStream(plainBytes, false);
        }

        private static byte[] DecryptCbc(byte[] key, byte[] iv, byte[] cipherBytes)
        {
            // Aes.Create defaults to CBC with PKCS7 padding, which TransformFinalBlock strips. For
            // example, 112 cipher bytes can yield 100 plain bytes.
            using (var aes = Aes.Create())
            using (var decryptor = aes.CreateDecryptor(key, iv))
            {
                return decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
            }
        }

        private static byte[] DecryptGcm(byte[] key, byte[] payloadBytes)
        {
            var gcmPayload = CryptoUtils.ParseGcmPayloadFromPayload(payloadBytes);
            var cipher = new GcmBlockCipher(new AesEngine());
            cipher.Init(false, new AeadParameters(new KeyParameter(key), 128, gcmPayload.IV));
            // BouncyCastle's GCM decryption expects the tag directly after the cipher text, so the
            // parts the parser split apart are joined again.
            var input = new byte[gcmPayload.CipherBytes.Length + gcmPayload.AuthenticationBytes.Length];
            gcmPayload.CipherBytes.CopyTo(input, 0);
            gcmPayload.AuthenticationBytes.CopyTo(input, gcmPayload.CipherBytes.Length);
            var output = new byte[cipher.GetOutputSize(input.Length)];
            var length = cipher.ProcessBytes(input, 0, input.Length, output, 0);
            // DoFinal checks the 128-bit tag and throws when it does not match, so altered data
            // yields no plain text.
            cipher.DoFinal(output, length);
            return output;
        }
    }
}
