using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Torletra.Util
{
    /// <summary>
    /// All protection here is Windows DPAPI in CurrentUser scope with no extra entropy, so only the
    /// same Windows user can reverse it. File and byte-array data carry a marker header; Base64
    /// strings do not.
    /// </summary>
    public static class CryptoUtils
    {
        /// <summary>
        /// This 16-byte marker goes in front of the DPAPI output for files. Its presence is the
        /// only test for "already protected", so changing it makes existing protected files read as
        /// unprotected.
        /// </summary>
        private static readonly byte[] TorletraProtectedDraftHeaderBytes = Guid.Parse("0AFF7B51-D3B6-4DB3-9C32-11FA9F4F05DA").ToByteArray();

        /* Methods */
        /// <summary>
        /// This method is used to generate a SHA1 hash for large byte counts, as needed for the initial value in encryption
        /// </summary>
        /// <param name="numberOfBytes">Amount of cryptographically secure bytes to produce</param>
        /// <returns>Output bytes of requested length</returns>
        public static byte[] GetRandomBytes(int numberOfBytes)
        {
            // Zero or negative counts return null, not an empty array, so callers must check for
            // null.
            if (numberOfBytes <= 0) return null;

            // SHA1 output is a 160 bit value.  so, we want to generate enough of these to cover the number of bytes
            using (var sha1 = new SHA1CryptoServiceProvider())
            {
                // SHA-1 gives 160 bits, so each round yields 20 bytes.
                int shaOutputByteCount = sha1.HashSize/8;
                // This is ceiling division. 50 bytes needs 2 full rounds plus 1 for the 10 left
                // over, so 3 rounds and 60 bytes.
                int rounds = numberOfBytes/shaOutputByteCount + ((numberOfBytes%shaOutputByteCount > 0) ? 1 : 0);

                if (rounds <= 0) return null;
                // The buffer is sized to whole rounds so the last round's 20-byte copy always
                // fits; the excess is trimmed afterwards.
                var output = new byte[rounds*shaOutputByteCount];

                var initA = new byte[shaOutputByteCount];
                var initB = new byte[shaOutputByteCount];

                int workingIndex = 0;
                while (workingIndex < numberOfBytes)
                {
                    var keyGen = new RNGCryptoServiceProvider();
                    keyGen.GetBytes(initA);  // our first input for this run
                    keyGen.GetBytes(initB);  // our second input for this run

                    // Each round hashes two fresh 20-byte random blocks, then hashes their 40-byte
                    // concatenation down to the 20 bytes kept.
                    byte[] keyA = sha1.ComputeHash(initA);
                    byte[] keyB = sha1.ComputeHash(initB);

                    // Need to combine together the outputs derived from initA and initB into a single source.
                    // We can then use the derived AES key and this initial vector for encrypting our data
                    var c = new byte[keyA.Length + keyB.Length];
                    Buffer.BlockCopy(keyA, 0, c, 0, keyA.Length);
                    Buffer.BlockCopy(keyB, 0, c, keyA.Length, keyB.Length);

                    byte[] finalKey = sha1.ComputeHash(c);

                    // Append bytes from this round's output to the main output
                    Buffer.BlockCopy(finalKey, 0, output, workingIndex, finalKey.Length);

                    // Increment our index variable by the size of our round's output, 
                    // which happens to be the same size as finalKey, so we will use it
                    workingIndex += finalKey.Length;
                }

                // Now truncate to only the number of bytes requested
                byte[] finalOutput = null;
                if (output.Length > 0 && !(output.Length < numberOfBytes))
                {
                    if (output.Length == numberOfBytes)
                    {
                        // Our work has been accomplished
                        finalOutput = output;
                    }
                    else
                    {
                        // Array.Resize copies the first numberOfBytes bytes into a new array; for
                        // a 50-byte request the 60-byte buffer keeps bytes 0 to 49.
                        Array.Resize(ref output, numberOfBytes);
                        finalOutput = output;
                    }
                }

                if (finalOutput != null && finalOutput.Length > 0)
                    return finalOutput;
            }

            return null;
        }

        /// <summary>
        /// Get's hex string encoding a SHA1 hash 
        /// </summary>
        /// <param name="dataToHash">byte[] data to be hashed</param>
        /// <returns>Hex string encoding a SHA1 hash</returns>
        public static string GetSha1HashHexString(byte[] dataToHash)
        {
            using (var hashGenerator = new SHA1CryptoServiceProvider())
            {
                return Utils.ByteToHexString(hashGenerator.ComputeHash(dataToHash));
            }
        }

        /// <summary>
        /// Get's hex string encoding a SHA1 hash 
        /// </summary>
        /// <param name="dataToHash">Stream data to be hashed</param>
        /// <returns>Hex string encoding a SHA1 hash</returns>
        public static string GetSha1HashHexString(Stream dataToHash)
        {
            using (var hashGenerator = new SHA1CryptoServiceProvider())
            {
                // This hashes from the stream's current position to its end and leaves the
                // position at the end. Rewind first to hash the whole stream.
                return Utils.ByteToHexString(hashGenerator.ComputeHash(dataToHash));
            }
        }

        /// <summary>
        /// Takes a byte[] payload returned from a decryption call with a GCM algorithm and splits
        /// the payload into separate byte[] components
        /// </summary>
        /// <param name="payloadBytes">Payload bytes from a prior GCM decryption call</param>
        /// <returns>GcmPayload instance describing parsed payload</returns>
        public static GcmPayload ParseGcmPayloadFromPayload(byte[] payloadBytes)
        {
            // The layout is [12-byte IV][ciphertext][16-byte tag], so 28 bytes is the minimum and
            // an empty ciphertext is accepted.
            if (payloadBytes == null || payloadBytes.Length < 28)
                throw new InvalidOperationException(
                    "The payloadBytes must not be null and have a length less than 28 for AES-256GCM algorithm.");

            byte[] iv = new byte[12];
            byte[] authBytes = new byte[16];
            // Example: a 100-byte payload gives IV bytes 0-11, ciphertext bytes 12-83 (72 bytes)
            // and tag bytes 84-99.
            byte[] cipherBytes = new byte[(payloadBytes.Length - iv.Length - authBytes.Length)];

            Array.Copy(payloadBytes, 0, iv, 0, iv.Length);
            Array.Copy(payloadBytes, 12, cipherBytes, 0, cipherBytes.Length);
            Array.Copy(payloadBytes, (payloadBytes.Length - 16), authBytes, 0, authBytes.Length);

            return new GcmPayload
            {
                IV = iv,
                CipherBytes = cipherBytes,
                AuthenticationBytes = authBytes
            };
        }

        /// <summary>
        /// Encypts the provided file using CurrentUser scope and writes out the file to the same file file path.
        /// </summary>
        /// <param name="unprotectedFilePath">File path (absolute or relative) for the file that is currently unprotected</param>
        /// <param name="isAlreadyProtected">Set to true if the file was already protected.</param>
        /// <returns>True if process is successful.</returns>
        public static bool ProtectData(string unprotectedFilePath, out bool isAlreadyProtected)
        {
            // This returns false for an empty path and for a file already carrying the marker;
            // isAlreadyProtected tells the two apart. A missing file throws from FileMode.Open.
            var protectSucceeded = false;
            isAlreadyProtected = false;

            if (!String.IsNullOrEmpty(unprotectedFilePath))
            {
                byte[] protectedData = null;

                // Encrypt the data using DataProtectionScope.CurrentUser.
                using (var file = new FileStream(unprotectedFilePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    var headerBytes = new byte[TorletraProtectedDraftHeaderBytes.Length];

                    file.Read(headerBytes, 0, TorletraProtectedDraftHeaderBytes.Length);

                    // Check if file is already encrypted.
                    var isEqual = headerBytes.SequenceEqual(TorletraProtectedDraftHeaderBytes);

                    if (isEqual)
                    {
                        isAlreadyProtected = true;
                    }
                    else
                    {
                        // Rewind so the bytes just read for the header check are protected too.
                        file.Position = 0;

                        var unprotectedData = new MemoryStream();
                        file.CopyTo(unprotectedData);

                        // The stored form is the marker followed by the DPAPI blob; UnprotectData
                        // strips the marker before calling Unprotect.
                        protectedData = TorletraProtectedDraftHeaderBytes
                            .Concat(ProtectedData.Protect(unprotectedData.ToArray(), null,
                                DataProtectionScope.CurrentUser)).ToArray();
                    }
                }

                // The write waits until the read stream is disposed, because it was opened with
                // FileShare.None. If Protect throws, the file is left as it was.
                if (protectedData != null)
                {
                    // Write the encrypted data to a file.
                    File.WriteAllBytes(unprotectedFilePath, protectedData);

                    protectSucceeded = true;
                }
            }

            return protectSucceeded;
        }

        /// <summary>
        /// Encrypts the supplied string and returns it as a Base64 encoded string
        /// </summary>
        /// <param name="dataToProtect">String data to protect</param>
        /// <returns>Base64 encoded string</returns>
        public static string ProtectDataToBase64String(string dataToProtect)
        {
            string outputString = String.Empty;

            if (!String.IsNullOrEmpty(dataToProtect))
            {
                // Encoding.Unicode is UTF-16LE; UnprotectDataFromBase64String must decode with the
                // same encoding.
                var encodedData = System.Text.Encoding.Unicode.GetBytes(dataToProtect);
                var protectedBytes = ProtectedData.Protect(encodedData, null, DataProtectionScope.CurrentUser);

                // No marker is added here, so the byte-array UnprotectData does not recognise this
                // output; use UnprotectDataFromBase64String instead.
                outputString = Convert.ToBase64String(protectedBytes);
            }

            return outputString;
        }

        /// <summary>
        /// Decypts the provided file using CurrentUser scope and writes out the file to the same file file path.
        /// The logic knows when a file isn't encrypted and refuses to decrypt.
        /// </summary>
        /// <param name="protectedFilePath">File path (absolute or relative) for the file that is currently encrypted</param>
        /// <param name="isAlreadyUnprotected">True or false to denote if the file was already decrypted.</param>
        /// <returns>True if process is successful.</returns>
        public static bool UnprotectData(string protectedFilePath, out bool isAlreadyUnprotected)
        {
            var unprotectSucceeded = false;
            // The flag starts true and is cleared only once the marker is found, so an empty path
            // or a short file reports as already unprotected.
            isAlreadyUnprotected = true;

            if (!String.IsNullOrEmpty(protectedFilePath))
            {
                byte[] unprotectedData = null;

                // Decrypt the data using DataProtectionScope.CurrentUser.
                using (var file = new FileStream(protectedFilePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    // Files no longer than the marker are treated as unprotected and left
                    // untouched.
                    if (file.Length > TorletraProtectedDraftHeaderBytes.Length)
                    {
                        var headerBytes = new byte[TorletraProtectedDraftHeaderBytes.Length];

                        file.Read(headerBytes, 0, TorletraProtectedDraftHeaderBytes.Length);

                        // Check if file is already encrypted.
                        var isEqual = headerBytes.SequenceEqual(TorletraProtectedDraftHeaderBytes);

                        if (isEqual)
                        {
                            isAlreadyUnprotected = false;

                            var protectedData = new MemoryStream();
                            // The header read left the position just past the marker, so only the
                            // DPAPI blob is copied.
                            file.CopyTo(protectedData);

                            unprotectedData = ProtectedData.Unprotect(protectedData.ToArray(), null,
                                DataProtectionScope.CurrentUser);
                        }
                    }
                }

                // As in ProtectData, writing waits until the FileShare.None stream is closed; a
                // failed Unprotect throws before anything is written.
                if (unprotectedData != null)
                {
                    // Write the decrypted data to a file.
                    File.WriteAllBytes(protectedFilePath, unprotectedData);

                    unprotectSucceeded = true;
                }
            }

            return unprotectSucceeded;
        }

        /// <summary>
        /// Decrypts the supplied data if protected and returns it.
        /// </summary>
        /// <param name="protectedData">Encrypted data.</param>
        /// <param name="isAlreadyUnprotected">True or false to denote if the data was already decrypted.</param>
        /// <returns>Decrypted data if decryption is successful, else return the incoming data.</returns>
        public static byte[] UnprotectData(byte[] protectedData, out bool isAlreadyUnprotected)
        {
            // Null or unmarked input comes back as the same array with the flag still true. Only
            // marked input is decrypted, into a new array.
            isAlreadyUnprotected = true;

            if (protectedData != null && protectedData.Length > TorletraProtectedDraftHeaderBytes.Length)
            {
                var headerBytes = new byte[TorletraProtectedDraftHeaderBytes.Length];
                Array.Copy(protectedData, headerBytes, TorletraProtectedDraftHeaderBytes.Length);

                // Check if file is already encrypted.
                var isEqual = headerBytes.SequenceEqual(TorletraProtectedDraftHeaderBytes);

                if (isEqual)
                {
                    isAlreadyUnprotected = false;

                    // Strip the marker, because DPAPI expects exactly the blob that Protect
                    // returned.
                    var protectedDataBytes = new byte[
                        protectedData.Length - TorletraProtectedDraftHeaderBytes.Length
                    ];

                    Array.Copy(protectedData, TorletraProtectedDraftHeaderBytes.Length, protectedDataBytes, 0,
                         protectedDataBytes.Length);

                    return ProtectedData.Unprotect(protectedDataBytes, null,
                        DataProtectionScope.CurrentUser);
                }
            }

            return protectedData;
        }

        /// <summary>
        /// Decrypts the supplied Base64 encoded data string
        /// </summary>
        /// <param name="protectedBase64">Base64 encoded string data to decode</param>
        /// <returns>Decoded Unicode string</returns>
        public static string UnprotectDataFromBase64String(string protectedBase64)
        {
            string outputString = String.Empty;

            if (!String.IsNullOrEmpty(protectedBase64))
            {
                // This throws FormatException for non-Base64 input, and CryptographicException if
                // the blob was protected for another user.
                var encodedData = Convert.FromBase64String(protectedBase64);
                var unprotectedBytes = ProtectedData.Unprotect(encodedData, null, DataProtectionScope.CurrentUser);

                outputString = System.Text.Encoding.Unicode.GetString(unprotectedBytes);
            }

            return outputString;
        }
    }
}
