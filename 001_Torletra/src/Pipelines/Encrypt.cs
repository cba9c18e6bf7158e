/*
 * Encrypts Msg.plainBytes with AES-256, with the client config choosing the mode. In GCM mode
 * Msg.IV is neither checked nor used, because a fresh IV is made on each call.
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
    /// AES-256 encryption of Msg.plainBytes into Msg.cipherBytes: CBC with Msg.IV, or, when the
    /// client config asks for message integrity, GCM laid out as [12-byte IV | cipher text | 16-byte tag].
    /// </summary>
    public class Encrypt : Pipeline<EncryptMsg>
    {
        public Encrypt()
        {
            Register(Process);
        }

        private static void Process(EncryptMsg msg)
        {
            msg.Key.ThrowIfNullOrEmpty("Key");
            msg.plainBytes.ThrowIfNull("plainBytes");
            if (ApplicationContext.ClientConfig.MessageIntegrityAes256Gcm)
            {
                msg.cipherBytes = EncryptGcm(msg.Key, msg.plainBytes);
                return;
            }

            // CBC needs the caller's IV. With PKCS7 padding, a 100-byte input gives 112 cipher
            // bytes.
            msg.IV.ThrowIfNullOrEmpty("IV");
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(msg.Key, msg.IV))
            {
                msg.cipherBytes = encryptor.TransformFinalBlock(msg.plainBytes, 0, msg.plainBytes.Length);
            }
        }

        private static byte[] EncryptGcm(byte[] key, byte[] plainBytes)
        {
            // A new random 12-byte nonce is made on every call, which is GCM's standard nonce
            // size.
            var iv = CryptoUtils.GetRandomBytes(12);
            var cipher = new GcmBlockCipher(new AesEngine());
            cipher.Init(true, new AeadParameters(new KeyParameter(key), 128, iv));
            // The buffer has room for the cipher text plus the 16-byte tag that DoFinal appends.
            var output = new byte[cipher.GetOutputSize(plainBytes.Length)];
            var length = cipher.ProcessBytes(plainBytes, 0, plainBytes.Length, output, 0);
            cipher.DoFinal(output, length);
            using (var result = new MemoryStream())
            {
                // The IV is written first so that decryption can recover it. For example, 100
                // plain bytes become 12 + 100 + 16 = 128 bytes.
                result.Write(iv, 0, iv.Length);
                result.Write(output, 0, output.Length);
                return result.ToArray();
            }
        }
    }
}
