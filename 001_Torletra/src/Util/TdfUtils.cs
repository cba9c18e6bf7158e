/*
 * Creates and opens TDF v2 containers. The two CreateTdfVersion2 overloads resolve the sender's
 * settings and pick a media type from the file extension. They then run a
 * CreateTdfVersion2AndRegister pipeline under an unmanaged policy limited to the given email
 * addresses. Reading goes from ParseRemoteManifestUri (link to key, IV and metadata address) to
 * FetchMetadata (download, decrypt, JSON) to DecryptTdf, which calls FetchContract for the policy
 * contract before unwrapping the payload key and decrypting the payload. The
 * GetUuidFromRemoteKeyUri overloads extract the policy id that FetchContract uses as its lookup
 * key, and shared state comes from ApplicationContext, CachedData and the RetryHttpClient.Instance
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

using Newtonsoft.Json;
using Torletra.GeneratedClasses.v1;
using Torletra.GeneratedClasses.v1_1;
using Torletra.Json.Outlook;
using Torletra.Json.Services;
using Torletra.Logging;
using Torletra.Pipelines;
using Torletra.Pipelines.Messages;
using Torletra.Services;
using MiteRen.v2.Data;

namespace Torletra.Util
{
    public static class TdfUtils
    {
        /// <summary>
        /// Matches five hyphen-separated groups of 8, 4, 4, 4 and 12 ASCII letters or digits
        /// anywhere in the input, because the pattern is not anchored. Only the first match is
        /// used, so a uri ending in "/policies/abcd1234-ab12-cd34-ef56-0123456789ab/key" yields
        /// just that id.
        /// </summary>
        private static readonly Regex policyUuidRegex =
            new Regex(@"([a-zA-Z0-9]{8}[-][a-zA-Z0-9]{4}[-][a-zA-Z0-9]{4}[-][a-zA-Z0-9]{4}[-][a-zA-Z0-9]{12})",
                RegexOptions.Compiled);

        /// <summary>
        /// Builds a container from a file on disk. It differs from the byte-array overload only in
        /// handing the pipeline FullPathToFile instead of Payload, and it returns whatever the
        /// pipeline leaves in Msg.TrustedDataFormat.
        /// </summary>
        public static async Task<TDFv2> CreateTdfVersion2(string fullPathToFile, string fileName, string userId,
            List<string> authorizedSmtpAddresses, UserSettingsOutlook userSettingOverride = null)
        {
            fullPathToFile.ThrowIfNullOrEmpty("fullPath");
            fileName.ThrowIfNullOrEmpty("fileName");
            userId.ThrowIfNullOrEmpty("userId");
            authorizedSmtpAddresses.ThrowIfNullOrEmpty("authorizedSmtpAddresses");
            // An explicit override wins over the stored settings, so callers can encrypt for a
            // user with no registered settings; if both are null the method stops with
            // ApplicationException.
            var userSetting = userSettingOverride ?? ApplicationContext.UserSettingsCollection.GetUserSettings(userId);
            if (userSetting == null)
                throw new ApplicationException($"Could not find settings for userId: {userId}");
            // Lowercasing first makes "Report.PDF" give ".pdf"; Path.GetExtension keeps the dot,
            // which the next step strips, so the lookup key is "pdf". A name with no extension, or
            // one missing from Lookups.MimeTypes, stays application/octet-stream.
            var ext = Path.GetExtension(fileName.ToLower());
            var mediaType = "application/octet-stream";
            if (!string.IsNullOrEmpty(ext))
            {
                if (ext.StartsWith("."))
                    ext = ext.Substring(1, ext.Length - 1);
                if (Lookups.MimeTypes.TryGetValue(ext.ToLower(), out var mimeType))
                    mediaType = mimeType;
            }

            // The nested "Msg = { ... }" initializer sets properties on the Msg instance the
            // constructor already created rather than replacing it, so Msg must be non-null
            // straight after construction.
            var createTdf = new CreateTdfVersion2AndRegister
            {
                Msg =
                {
                    SenderUserSetting = userSetting,
                    FileName = fileName,
                    FullPathToFile = fullPathToFile,
                    MediaType = mediaType
                }
            };
            // Access is granted by email address only, and IsManaged = false marks the policy as
            // unmanaged; DecryptTdf checks that flag to decide on the managed-PDF shortcut.
            createTdf.Msg.Policy.SimplePolicy.EmailUsers = authorizedSmtpAddresses;
            createTdf.Msg.Policy.SimplePolicy.IsManaged = false;
            // ConfigureAwait(false) lets the rest of the method resume off the caller's
            // synchronization context, since nothing after the await touches UI state.
            await createTdf.ExecuteAsync().ConfigureAwait(false);
            return createTdf.Msg.TrustedDataFormat;
        }

        /// <summary>
        /// Same steps as the path overload, but the plaintext bytes go straight into Msg.Payload,
        /// so no file is read here.
        /// </summary>
        public static async Task<TDFv2> CreateTdfVersion2(byte[] plainPayloadBytes, string fileName, string userId,
            List<string> authorizedSmtpAddresses, UserSettingsOutlook userSettingOverride = null)
        {
            plainPayloadBytes.ThrowIfNullOrEmpty("plainPayloadBytes");
            fileName.ThrowIfNullOrEmpty("fileName");
            userId.ThrowIfNullOrEmpty("userId");
            authorizedSmtpAddresses.ThrowIfNullOrEmpty("authorizedSmtpAddresses");
            var userSetting = userSettingOverride ?? ApplicationContext.UserSettingsCollection.GetUserSettings(userId);
            if (userSetting == null)
                throw new ApplicationException($"Could not find settings for userId: {userId}");
            var ext = Path.GetExtension(fileName.ToLower());
            var mediaType = "application/octet-stream";
            if (!string.IsNullOrEmpty(ext))
            {
                if (ext.StartsWith("."))
                    ext = ext.Substring(1, ext.Length - 1);
                if (Lookups.MimeTypes.TryGetValue(ext.ToLower(), out var mimeType))
                    mediaType = mimeType;
            }
            var createTdf = new CreateTdfVersion2AndRegister
            {
                Msg =
                {
                    SenderUserSetting = userSetting,
                    FileName = fileName,
                    Payload = plainPayloadBytes,
                    MediaType = mediaType
                }
            };
            createTdf.Msg.Policy.SimplePolicy.EmailUsers = authorizedSmtpAddresses;
            createTdf.Msg.Policy.SimplePolicy.IsManaged = false;
            await createTdf.ExecuteAsync().ConfigureAwait(false);
            return createTdf.Msg.TrustedDataFormat;
        }

        /// <summary>
        /// Never throws. Any failure in fetching metadata, fetching the contract or decrypting is
        /// logged as an error and gives null. Attachment entries are only parsed into TDFv2 objects
        /// and added to tdf.Attachments; just the parent container is decrypted here. The decrypted
        /// stream returned by the inner call is discarded because it is also stored on
        /// tdf.PayloadPlainStream.
        /// </summary>
        public static async Task<TDFv2> DecryptTdf(RemoteContentArchitectureLinkInfo rcaInfo,
            IList<UserSettingsOutlook> userSettings,
            IDictionary<string, ProcessSecureContainersOutlookReadMsg.Data> processedData)
        {
            TDFv2 tdfFinal = null;
            try
            {
                var tdfV2Metadata = await FetchMetadata(rcaInfo);
                var tdf = new TDFv2(tdfV2Metadata)
                {
                    RcaInfo = rcaInfo
                };
                if (tdfV2Metadata.Attachments != null)
                {
                    foreach (var attachmentTdfXml in tdfV2Metadata.Attachments)
                    {
                        // Each attachment is parsed in its own try, so one malformed attachment
                        // XML is logged at Info level and skipped while the parent and the other
                        // attachments still load.
                        try
                        {
                            var attachmentTdf = new TDFv2(attachmentTdfXml)
                            {
                                RcaInfo = rcaInfo
                            };
                            tdf.Attachments.Add(attachmentTdf);
                        }
                        catch (Exception ex)
                        {
                            ApplicationContext.Logger.Info(
                                "DecryptTdf: Could not load attachment tdf from xml. ErrorMessage: {0} TdfXml: {1}",
                                ex.Message, attachmentTdfXml);
                        }
                    }
                }

                await DecryptTdf(tdf, userSettings, processedData);
                tdfFinal = tdf;
            }
            catch (Exception ex)
            {
                ApplicationContext.Logger.Error("DecryptTdf", ex, string.Empty);
            }

            return tdfFinal;
        }

        /// <summary>
        /// Works in two stages: the key taken from the contract decrypts the wrapped key with
        /// RemoteKeyIV, and that plain wrapped key then decrypts the payload with WrappedKeyIV. If
        /// no key can be taken from the contract, decryption is skipped and the current
        /// PayloadPlainStream, possibly null, is returned as it is.
        /// </summary>
        public static async Task<Stream> DecryptTdf(TDFv2 tdf, IList<UserSettingsOutlook> userSettings,
                                                    IDictionary<string, ProcessSecureContainersOutlookReadMsg.Data>
                                                        processedData)
        {
            tdf.Contract = await FetchContract(tdf, userSettings, processedData);

            var trustedDataObject = tdf.GetReferenceValuePayload();
            trustedDataObject.ThrowIfNull("tdf.GetReferenceValuePayload");

            // Comparing with "== true" turns a null Authorizations list into false; the entry
            // "watermark" is matched ignoring case.
            var isWatermarkEnabled = tdf.Contract.Authorizations?.Contains("watermark", StringComparer.OrdinalIgnoreCase) == true;

            var encryptedMimeTypes = Preferences.EncryptedMimeTypes();

            // For a managed PDF, or a watermark-supported type when watermarking is authorized,
            // the method returns early with whatever stream the container already holds and
            // decrypts nothing.
            var isPdfManaged = tdf.Contract.IsManaged == true && trustedDataObject.IsPdf();
            var isWatermarkSupportedType = isWatermarkEnabled && trustedDataObject.IsExpandedWatermarkSupportedType(encryptedMimeTypes);
            if (isPdfManaged || isWatermarkSupportedType)
                return tdf.PayloadPlainStream;

            // Any exception from key extraction is treated the same as having no key: the whole
            // decryption block below is skipped instead of the error propagating.
            byte[] remoteKeyBytes;
            try
            {
                remoteKeyBytes = Utils.GetKeyFromContract(tdf.Contract, userSettings);
            }
            catch
            {
                remoteKeyBytes = null;
            }

            if (remoteKeyBytes != null)
            {
                var wrappedKeyInfo = tdf.GetWrappedKeyInfo();
                remoteKeyBytes.ThrowIfNullOrEmpty("RemoteKeyBytes");
                var decryptManifestSymmetricForTheCipher = new Decrypt
                {
                    Msg =
                    {
                        Key = remoteKeyBytes,
                        IV = wrappedKeyInfo.RemoteKeyIV,
                        cipherBytes = wrappedKeyInfo.WrappedKey
                    }
                };
                decryptManifestSymmetricForTheCipher.Execute();
                var wrappedKeyPlainbytes = decryptManifestSymmetricForTheCipher.Msg.plainBytes;
                wrappedKeyPlainbytes.ThrowIfNullOrEmpty("WrappedKeyPlainbytes");

                Stream payloadCipherStream = null;
                ProcessSecureContainersOutlookReadMsg.Data processedDataForDownloaded = null;

                // processedData is keyed here by tdf.PolicyUUID. A null dictionary makes the
                // nullable result null, and GetValueOrDefault turns that into false. A cached
                // payload marked as encrypted becomes the cipher stream; otherwise it is used
                // directly as the plaintext and never goes through Decrypt.
                if ((processedData?.TryGetValue(tdf.PolicyUUID, out processedDataForDownloaded)).GetValueOrDefault())
                {
                    var payloadBytes = processedDataForDownloaded?.Tdf?.GetBase64Payload();
                    if (payloadBytes?.Length > 0)
                    {
                        if (processedDataForDownloaded?.Tdf?.IsBase64PayloadEncrypted() == true)
                            payloadCipherStream = new MemoryStream(payloadBytes);
                        else
                            tdf.PayloadPlainStream = new MemoryStream(payloadBytes);
                    }
                    payloadBytes = null;
                }
                // Sources are tried in order: a plaintext stream already set on the container,
                // then cached ciphertext, and only then a download from trustedDataObject.uri. The
                // download uses a file-backed stream type and cannot be cancelled.
                if (tdf.PayloadPlainStream == null || !tdf.PayloadPlainStream.CanRead)
                {
                    if (payloadCipherStream == null || !payloadCipherStream.CanRead)
                    {
                        var attachmentUrl = trustedDataObject.uri;
                        var cipherStream = await RetryHttpClient.Instance.GetStreamAsync(attachmentUrl, StreamType.FILESTREAM, CancellationToken.None).ConfigureAwait(false);
                        payloadCipherStream = cipherStream;
                        attachmentUrl = null;
                    }

                    if (payloadCipherStream == null)
                        throw new ArgumentNullException("payloadCipherStream");

                    var decrypt = new Decrypt
                    {
                        Msg =
                        {
                            Key = wrappedKeyPlainbytes,
                            IV = wrappedKeyInfo.WrappedKeyIV,
                            cipherStream = payloadCipherStream
                        }
                    };
                    decrypt.Execute();
                    tdf.PayloadPlainStream = decrypt.Msg.plainStream;
                }

                // A non-seekable stream passes this check because its length cannot be read; only
                // a null stream, or a seekable stream of zero length, is rejected.
                if (tdf.PayloadPlainStream == null || (tdf.PayloadPlainStream.CanSeek && tdf.PayloadPlainStream.Length == 0))
                    throw new ArgumentNullException("tdf.PayloadPlainStream");

                wrappedKeyInfo = null;
                wrappedKeyPlainbytes = null;
                remoteKeyBytes = null;
                payloadCipherStream = null;
                processedDataForDownloaded = null;
            }

            return tdf.PayloadPlainStream;
        }


        /// <summary>
        /// Reads CachedData.TdfMetadataByMessageId by the container's RootMessageUUID but never
        /// writes to it, so a fetched result is not cached here. Gives null for a null container, a
        /// missing or unparsable link, or an empty root id with no link.
        /// </summary>
        public static async Task<TDF_V2_Metadata> GetCachedOrFetchMetadata(
            SecureMessageContainer secureMessageContainer)
        {
            if (secureMessageContainer == null)
                return null;
            TDF_V2_Metadata cachedMetadata = null;
            var parentSecureContainerId = secureMessageContainer.RootMessageUUID;

            // Use the retrieved cached data.
            if (!string.IsNullOrEmpty(parentSecureContainerId) &&
                CachedData.TdfMetadataByMessageId.TryGetValue(parentSecureContainerId, out cachedMetadata))
            {
                return cachedMetadata;
            }

            // We have a remote link to fetch the data from.
            var remoteContentLink = secureMessageContainer.Metadata?.RemoteContentLink;
            // ParseRemoteManifestUri returns null instead of throwing for bad links, so a
            // malformed link yields null here rather than an exception.
            if (!string.IsNullOrEmpty(remoteContentLink))
            {
                var rcaInfo = ParseRemoteManifestUri(remoteContentLink);
                if (rcaInfo != null)
                    cachedMetadata = await FetchMetadata(rcaInfo);
            }

            return cachedMetadata;
        }

        /// <summary>
        /// Downloads the encrypted manifest, decrypts it with the key and IV parsed from the link,
        /// decodes the bytes as UTF-8 and deserializes the JSON. MetadataIV is null when the link
        /// had no "di" value. Errors propagate to the caller, which DecryptTdf(rcaInfo, ...)
        /// catches and logs.
        /// </summary>
        public static async Task<TDF_V2_Metadata> FetchMetadata(RemoteContentArchitectureLinkInfo rcaInfo)
        {
            rcaInfo.ThrowIfNull("rcaInfo");
            var metadataCipherBytes =
                await RetryHttpClient.Instance.GetByteArrayAsync(rcaInfo.MetadataUri).ConfigureAwait(false);
            if (metadataCipherBytes == null || metadataCipherBytes.Length == 0)
                throw new Exception("The remote manifest data must be more than 0 bytes.");
            var decryptMetadata = new Decrypt
            {
                Msg =
                {
                    Key = rcaInfo.MetadataKey,
                    IV = rcaInfo.MetadataIV,
                    cipherBytes = metadataCipherBytes
                }
            };
            decryptMetadata.Execute();
            var metaDataPlainString = System.Text.Encoding.UTF8.GetString(decryptMetadata.Msg.plainBytes);
            return JsonConvert.DeserializeObject<TDF_V2_Metadata>(metaDataPlainString);
        }

        /// <summary>
        /// The policy id comes from the UUID inside the wrapped key's RemoteKeyUri. It looks up
        /// processedData by that id, while DecryptTdf looks up the cached payload by
        /// tdf.PolicyUUID. A cache entry whose Contract is null still leads to a service call.
        /// </summary>
        public static async Task<Contract> FetchContract(TDFv2 tdf,
            IList<UserSettingsOutlook> userSettings,
            IDictionary<string, ProcessSecureContainersOutlookReadMsg.Data> processedData)
        {
            var wrappedKeyInfo = tdf.GetWrappedKeyInfo();
            wrappedKeyInfo.WrappedKey.ThrowIfNullOrEmpty("WrappedKey");
            wrappedKeyInfo.RemoteKeyUri.ThrowIfNullOrEmpty("RemoteKeyUri");
            var remoteKeyPolicyId = GetUuidFromRemoteKeyUri(wrappedKeyInfo.RemoteKeyUri);
            remoteKeyPolicyId.ThrowIfNullOrEmpty("RemoteKeyPolicyId");

            Contract remoteKeyContract = null;
            ProcessSecureContainersOutlookReadMsg.Data processedDataForPolicy = null;
            // Check to see if the policy has already been downloaded and stored
            if (processedData != null && !string.IsNullOrEmpty(remoteKeyPolicyId))
            {
                if (processedData.TryGetValue(remoteKeyPolicyId, out processedDataForPolicy))
                    remoteKeyContract = processedDataForPolicy.Contract;
            }

            // The policy has not been downloaded and stored so download it.
            if (remoteKeyContract == null)
            {
                // AcmService is built from all supplied user settings on each cache miss; Result
                // is read without checking whether the response reports an error, so a null result
                // is caught by the check that follows.
                var acm = new AcmService(userSettings);
                var serviceResponse = await acm.GetContractAsync(remoteKeyPolicyId);
                remoteKeyContract = serviceResponse.Result;
            }

            remoteKeyContract.ThrowIfNull("RemoteKeyContract");

            // update the tdf contract object with the current contract since attached evaluations could have a newer version of the contract.
            tdf.Contract = remoteKeyContract;
            return remoteKeyContract;
        }

        /// <summary>
        /// Takes the first KeyAccessType in EncryptionInformation, then the first RemoteKeyType
        /// among its Items, and returns the first UUID-shaped run in its uri. Returns an empty
        /// string when any of these is missing or the uri has no match.
        /// </summary>
        public static string GetUuidFromRemoteKeyUri(this Torletra.GeneratedClasses.v1.TrustedDataObject trustedDataObject)
        {
            var keyAccessType = trustedDataObject
                .EncryptionInformation
                .OfType<Torletra.GeneratedClasses.v1.KeyAccessType>()
                .FirstOrDefault();
            if (keyAccessType?.Items?.Length > 0)
            {
                var remoteKeyType = keyAccessType.Items
                    .OfType<Torletra.GeneratedClasses.v1.RemoteKeyType>().FirstOrDefault();
                if (remoteKeyType != null)
                {
                    var remoteKeyTypeMatch = policyUuidRegex.Match(remoteKeyType.uri);
                    if (remoteKeyTypeMatch.Success)
                    {
                        return remoteKeyTypeMatch.Value;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Same as the v1 overload, except that when the key access has no direct RemoteKeyType it
        /// looks one level deeper: inside the first WrappedKeyType's own EncryptionInformation, at
        /// that block's first KeyAccessType.
        /// </summary>
        public static string GetUuidFromRemoteKeyUri(this Torletra.GeneratedClasses.v1_1.TrustedDataObject trustedDataObject)
        {
            var keyAccessType = trustedDataObject
                .EncryptionInformation
                .OfType<Torletra.GeneratedClasses.v1_1.KeyAccessType>()
                .FirstOrDefault();
            if (keyAccessType?.Items?.Length > 0)
            {
                var remoteKeyType = keyAccessType.Items
                    .OfType<Torletra.GeneratedClasses.v1_1.RemoteKeyType>().FirstOrDefault();
                if (remoteKeyType == null)
                {
                    var wrappedKeyType = keyAccessType.Items
                        .OfType<Torletra.GeneratedClasses.v1_1.WrappedKeyType>().FirstOrDefault();
                    if (wrappedKeyType?.EncryptionInformation != null)
                    {
                        var wrappedKeyInfo = wrappedKeyType.EncryptionInformation
                            .OfType<Torletra.GeneratedClasses.v1_1.KeyAccessType>().FirstOrDefault();
                        if (wrappedKeyInfo?.Items != null)
                            remoteKeyType = wrappedKeyInfo.Items
                                .OfType<Torletra.GeneratedClasses.v1_1.RemoteKeyType>().FirstOrDefault();

                    }
                }
                if (remoteKeyType != null)
                {
                    var remoteKeyTypeMatch = policyUuidRegex.Match(remoteKeyType.uri);
                    if (remoteKeyTypeMatch.Success)
                    {
                        return remoteKeyTypeMatch.Value;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// String form used by FetchContract; null or empty input and a uri without a UUID-shaped
        /// run both give an empty string.
        /// </summary>
        public static string GetUuidFromRemoteKeyUri(this string remoteKeyUri)
        {
            if (!string.IsNullOrEmpty(remoteKeyUri))
            {
                var remoteKeyTypeMatch = policyUuidRegex.Match(remoteKeyUri);
                if (remoteKeyTypeMatch.Success)
                {
                    return remoteKeyTypeMatch.Value;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The key material sits in the URI fragment after '#', which is parsed like a query
        /// string. A link without "d" or "dk" counts as no manifest link and returns null quietly.
        /// A malformed address, bad base64 or a wrong key or IV length throws inside the try, is
        /// logged at Info level and also gives null. RemoteManifestUri keeps the original undecoded
        /// string.
        /// </summary>
        public static RemoteContentArchitectureLinkInfo ParseRemoteManifestUri(string remoteManifestUri)
        {
            RemoteContentArchitectureLinkInfo rcaInfo;
            try
            {
                // Links taken from message HTML may carry entities such as &amp;, so HTML decoding
                // runs before URL decoding. Reversing the order could leave the separators between
                // fragment parameters encoded.
                var decodedRemoteManifestUri = WebUtility.UrlDecode(WebUtility.HtmlDecode(remoteManifestUri));
                var url = new Uri(decodedRemoteManifestUri);
                var querystring = HttpUtility.ParseQueryString(url.Fragment.TrimStart('#'));

                var metadataDownloadUri = querystring["d"];
                var metadataKey = querystring["dk"];
                var metadataIV = querystring["di"];
                if (metadataDownloadUri == null || metadataKey == null)
                {
                    // Not a valid remote manifest link, therefore just return null.
                    return null;
                }

                if (!Uri.IsWellFormedUriString(metadataDownloadUri, UriKind.Absolute))
                    throw new Exception(
                        $"The remote manifest download uri must be a well-formed. Invalid value: {metadataDownloadUri ?? "null."}");
                // Query-string parsing turns '+' into a space, so spaces are turned back into '+'
                // before base64 decoding. Otherwise a key such as "ab+c..." would arrive as "ab
                // c..." and fail to decode.
                metadataKey = metadataKey.Replace(' ', '+');
                var metadataKeyBytes = Convert.FromBase64String(metadataKey);
                if (metadataKeyBytes.Length != 32)
                    throw new Exception("The remote manifest key must be 32 bytes in length.");
                // The IV is optional: without "di" the manifest key is still accepted and
                // MetadataIV stays null for FetchMetadata to pass on to Decrypt.
                byte[] metadataIvBytes = null;
                if (metadataIV != null)
                {
                    metadataIV = metadataIV.Replace(' ', '+');
                    metadataIvBytes = Convert.FromBase64String(metadataIV);
                    if (metadataIvBytes.Length != 16)
                        throw new Exception("The remote manifest iv must be 16 bytes in length.");
                }

                rcaInfo = new RemoteContentArchitectureLinkInfo
                {
                    RemoteManifestUri = remoteManifestUri,
                    MetadataUri = metadataDownloadUri,
                    MetadataKey = metadataKeyBytes,
                    MetadataIV = metadataIvBytes
                };
            }
            catch (Exception ex)
            {
                ApplicationContext.Logger.Info(ex.Message, "ParseRemoteManifestUri");
                rcaInfo = null;
            }

            return rcaInfo;
        }
    }
}
