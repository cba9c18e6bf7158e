/*
 * Exercises the encrypt and decrypt pipelines in AES-256 CBC mode and, when the client config asks
 * for message integrity, GCM mode, then unwraps content keys from contracts. Key and IV come from
 * GenerateRandomKeyAndIVForAES256, run before Encrypt executes, and Decrypt is given the same key.
 * The contract tests wrap a random key to a fresh RSA public key and recover it through
 * GetKeyFromContract, alongside hex-string and plain-key forms and the errors for a wrong
 * fingerprint, a bad PEM and an unknown key type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiteRen.v2.Data;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using ClientConfigFeatures = QuareNex.v2.Data.ClientConfigFeatures;
using ClientConfigResponse = QuareNex.v2.Data.ClientConfigResponse;
using Torletra.Crypto;
using Torletra.Exceptions;
using Torletra.Json.Outlook;
using Torletra.Pipelines;
using Torletra.Pipelines.Filters.Encrypt;
using Torletra.Util;
using Xunit;

namespace Torletra.Tests
{
    public class CryptoTests
    {
        /// <summary>
        /// The 28-byte plaintext that the expected cipher lengths below are worked out from.
        /// </summary>
        private static readonly byte[] Plain = System.Text.Encoding.UTF8.GetBytes("<p>The quarterly numbers</p>");

        [Fact]
        public void Aes256CbcRoundTrip()
        {
            var encrypt = new Encrypt { Msg = { plainBytes = Plain } };
            // Fills Msg.Key and Msg.IV, which Encrypt then uses.
            new GenerateRandomKeyAndIVForAES256().Process(encrypt.Msg);
            encrypt.Execute();

            Assert.Equal(32, encrypt.Msg.Key.Length);
            Assert.Equal(16, encrypt.Msg.IV.Length);
            // The 28 plaintext bytes come out as 32 in CBC mode, rounded up to two 16-byte blocks.
            Assert.Equal(32, encrypt.Msg.cipherBytes.Length);
            var decrypt = new Decrypt { Msg = { Key = encrypt.Msg.Key, IV = encrypt.Msg.IV, cipherStream = new MemoryStream(encrypt.Msg.cipherBytes) } };
            decrypt.Execute();
            // ReadBytes(100) asks for more than is there and returns the 28 bytes available.
            Assert.Equal(Plain, new BinaryReader(decrypt.Msg.plainStream).ReadBytes(100));
        }

        [Fact]
        public void Aes256GcmWhenTheClientConfigAsksForIntegrity()
        {
            // ClientConfig is static, so it is swapped here and restored in finally, with parallel
            // test runs disabled at assembly level.
            var previous = ApplicationContext.ClientConfig;
            ApplicationContext.ClientConfig = new ClientConfig(new ClientConfigResponse { Features = new ClientConfigFeatures { MessageIntegrityAes256Gcm = true } });
            try
            {
                var encrypt = new Encrypt { Msg = { plainBytes = Plain } };
                new GenerateRandomKeyAndIVForAES256().Process(encrypt.Msg);
                encrypt.Execute();
                var cipher = encrypt.Msg.cipherBytes;

                // The GCM output is a 12-byte nonce, the ciphertext the same length as the
                // plaintext, and a 16-byte tag: 12 + 28 + 16 = 56.
                Assert.Equal(12 + Plain.Length + 16, cipher.Length);
                // No IV is passed, so decryption works from the key and the cipher bytes alone.
                var decrypt = new Decrypt { Msg = { Key = encrypt.Msg.Key, cipherBytes = cipher } };
                decrypt.Execute();
                Assert.Equal(Plain, decrypt.Msg.plainBytes);

                // Flipping one bit of the last byte changes the tag, so authentication fails and
                // decryption throws.
                cipher[cipher.Length - 1] ^= 1;
                Assert.Throws<InvalidCipherTextException>(() => new Decrypt { Msg = { Key = encrypt.Msg.Key, cipherBytes = cipher } }.Execute());
            }
            finally
            {
                ApplicationContext.ClientConfig = previous;
            }
        }

        [Fact]
        public void ContractKeyWrappedToTheUsersPublicKeyIsUnwrapped()
        {
            var (publicPem, privatePem) = NewKeyPair();
            var user = new UserSettingsOutlook { PemEncodedPrivateKey = privatePem };
            user.UserSettingsBundle.AppIdBundle.UserId = "bob@example.com";
            var contentKey = CryptoUtils.GetRandomBytes(32);

            // Wrapping one content key to one public key gives a single key entry of type
            // customer_managed, marked with the public key's fingerprint.
            var key = Utils.GeneratePolicyKeysProperty(contentKey, publicPem, null).Single();
            string fingerprint;
            using (var rsa = new RsaCryptoProvider(publicPem))
                fingerprint = rsa.GetPublicKeyFingerprint();
            Assert.Equal("customer_managed", key.Type);
            Assert.Equal(fingerprint, key.Details.PublicKeyFingerprint);

            var contract = new Contract
            {
                AuthorizedUser = "BOB@example.com",
                KeyAccess = new KeyAccess
                {
                    Type = "wrapped",
                    Details = new KeyAccessDetails
                    {
                        EncryptionInformation = new EncryptionInformation
                        {
                            EncryptionMethod = new EncryptionMethod { Algorithm = "RSA" },
                            KeyAccess = new KeyAccess { Type = "client_pki", Details = new KeyAccessDetails { PublicKeyFingerprint = fingerprint } }
                        },
                        Payload = new KeyAccessPayload { Encoding = "base64", Body = key.Details.Payload }
                    }
                }
            };
            Assert.Equal(contentKey, Utils.GetKeyFromContract(contract, new List<UserSettingsOutlook> { user }));

            // A fingerprint that matches no user key throws with ShouldRegisterNewKey set.
            contract.KeyAccess.Details.EncryptionInformation.KeyAccess.Details.PublicKeyFingerprint = "00";
            Assert.True(Assert.Throws<TorletraInvalidPublicKeyException>(() => Utils.GetKeyFromContract(contract, new List<UserSettingsOutlook> { user })).ShouldRegisterNewKey);
            Assert.Throws<TorletraInvalidPublicKeyException>(() => new RsaCryptoProvider("-----BEGIN PUBLIC KEY-----\nnot a key\n-----END PUBLIC KEY-----"));
        }

        [Fact]
        public void ContractKeyAsHexStringOrPlainKey()
        {
            var users = new List<UserSettingsOutlook>();
            // The hex body "0A0B" decodes to the bytes 10 and 11, and the plain key "ff" to 255.
            var hex = new Contract { KeyAccess = new KeyAccess { Type = "string", Details = new KeyAccessDetails { Encoding = "hex", Body = "0A0B" } } };
            Assert.Equal(new byte[] { 10, 11 }, Utils.GetKeyFromContract(hex, users));
            Assert.Equal(new byte[] { 255 }, Utils.GetKeyFromContract(new Contract { Key = "ff" }, users));
            // An unknown key access type throws ArgumentException.
            Assert.Throws<ArgumentException>(() => Utils.GetKeyFromContract(new Contract { KeyAccess = new KeyAccess { Type = "other" } }, users));
        }

        internal static (string publicPem, string privatePem) NewKeyPair()
        {
            // Generates a 2048-bit RSA pair with BouncyCastle and returns both halves in PEM form.
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            var pair = generator.GenerateKeyPair();
            return (ToPem(pair.Public), ToPem(pair.Private));
        }

        private static string ToPem(object key)
        {
            using (var writer = new StringWriter())
            {
                new PemWriter(writer).WriteObject(key);
                return writer.ToString();
            }
        }
    }
}
