/*
 * Reads a PEM key, which may be a key pair, a bare RSA private key or a public key, and keeps its
 * public half plus the private half when present. Encrypt uses the public key and Decrypt the
 * private key, each as a single OAEP block over RsaEngine. The fingerprint hashes the DER
 * SubjectPublicKeyInfo of the public key. Unreadable or non-RSA PEM text raises
 * TorletraInvalidPublicKeyException with ShouldRegisterNewKey false.
 */
using System;
using System.IO;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.X509;
using Torletra.Exceptions;
using Torletra.Util;

namespace Torletra.Crypto
{
    /// <summary>
    /// RSA with OAEP padding over a PEM key: a public key encrypts, a private key decrypts (and
    /// also gives its public key). The fingerprint is the SHA-1 hex of the DER public key.
    /// </summary>
    public class RsaCryptoProvider : IDisposable
    {
        private readonly RsaKeyParameters _publicKey;
        private readonly RsaKeyParameters _privateKey;

        public RsaCryptoProvider(string pem)
        {
            object key;
            try
            {
                // A null PEM is read as empty text.
                using (var reader = new StringReader(pem ?? string.Empty))
                    key = new PemReader(reader).ReadObject();
            }
            catch (Exception ex)
            {
                throw new TorletraInvalidPublicKeyException("The PEM key could not be read: " + ex.Message, false);
            }

            switch (key)
            {
                case AsymmetricCipherKeyPair pair:
                    // `as` leaves a field null for a pair that is not RSA, e.g. an EC pair, and
                    // the check below then throws.
                    _publicKey = pair.Public as RsaKeyParameters;
                    _privateKey = pair.Private as RsaKeyParameters;
                    break;
                case RsaPrivateCrtKeyParameters privateKey:
                    _privateKey = privateKey;
                    // A CRT private key carries the modulus and public exponent, so the public key
                    // is rebuilt from them; false marks it as public.
                    _publicKey = new RsaKeyParameters(false, privateKey.Modulus, privateKey.PublicExponent);
                    break;
                // The guard stops a non-CRT private key from being taken as a public one; such a
                // key sets neither field and fails below.
                case RsaKeyParameters publicKey when !publicKey.IsPrivate:
                    _publicKey = publicKey;
                    break;
            }

            // Only the public key is checked, since each accepted form yields one; _privateKey may
            // still be null.
            if (_publicKey == null)
                throw new TorletraInvalidPublicKeyException("The PEM text holds no RSA key.", false);
        }

        public string GetPublicKeyFingerprint()
        {
            // Hashing the DER SubjectPublicKeyInfo gives the same fingerprint whether the key came
            // as a pair, a private key or a public key.
            var der = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(_publicKey).GetDerEncoded();
            return CryptoUtils.GetSha1HashHexString(der);
        }

        public byte[] Encrypt(byte[] plainBytes)
        {
            return Process(true, _publicKey, plainBytes);
        }

        public byte[] Decrypt(byte[] cipherBytes)
        {
            // A provider built from a public key can only encrypt.
            if (_privateKey == null)
                throw new TorletraInvalidPublicKeyException("Decrypting needs a private key.", false);
            return Process(false, _privateKey, cipherBytes);
        }

        private static byte[] Process(bool forEncryption, ICipherParameters key, byte[] data)
        {
            // OAEP with BouncyCastle's default SHA-1 digest, and a new cipher for each call.
            // Example: a 2048-bit key takes at most 256 − 2·20 − 2 = 214 input bytes, and larger
            // input throws.
            var cipher = new OaepEncoding(new RsaEngine());
            cipher.Init(forEncryption, key);
            return cipher.ProcessBlock(data, 0, data.Length);
        }

        public void Dispose()
        {
        }
    }
}
