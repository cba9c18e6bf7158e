/*
 * Builds and reads a version 2.0 trusted data object with the 1.1 generated classes, and keeps the
 * key material in a nested wrapped-key structure. SetEncryptionInformation writes that structure
 * and GetWrappedKeyInfo reads it back into a flat WrappedKeyInfo. LoadByManifestXml uses the
 * remote key URI from that result to derive PolicyUUID. Public fields carry attachments, the
 * contract, metadata, a plaintext stream and linked-content details alongside the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Torletra.GeneratedClasses.v1_1;
using Torletra.Json.Services;
using Torletra.Util;
using static Torletra.Util.Lookups;
using MiteRen.v2.Data;

namespace Torletra
{
    public class TDFv2
    {
        protected TrustedDataObject _tdo2_0;

        /// <summary>
        /// A new object gets a random identifier and version "2.0", but it has no encryption
        /// information or payload until the setters run.
        /// </summary>
        public TDFv2()
        {
            _tdo2_0 = new TrustedDataObject
            {
                identifier = Guid.NewGuid().ToString(),
                version = "2.0"
            };
        }

        public TDFv2(TDF_V2_Metadata metadata)
        {
            metadata.ThrowIfNull(nameof (metadata));
            Metadata = metadata;

            // The manifest XML is read from the metadata's Email property.
            LoadByManifestXml(metadata.Email);
        }

        public TDFv2(string tdoManifestXml)
        {
            LoadByManifestXml(tdoManifestXml);
        }

        public IList<TDFv2> Attachments = new List<TDFv2>();
        public Contract Contract;
        public TDF_V2_Metadata Metadata;
        public System.IO.Stream PayloadPlainStream;
        public RemoteContentArchitectureLinkInfo RcaInfo;
        public List<Models.AttachmentChipMetaData> ReattachedPfpAttachments = new List<Models.AttachmentChipMetaData>();
        /// <summary>
        /// Set from the remote key URI when loading and by SetEncryptionInformation; it stays null
        /// on a new object and on a loaded one without a remote key URI.
        /// </summary>
        public string PolicyUUID { get; protected set; }

        public string Identifier
        {
            get
            {
                if (_tdo2_0 != null)
                    return _tdo2_0.identifier;
                return string.Empty;
            }
        }

        public TdoTypeReferenceValuePayload GetReferenceValuePayload()
        {
            if (_tdo2_0 != null && _tdo2_0.ReferenceValuePayload != null)
                return _tdo2_0.ReferenceValuePayload;
            return null;
        }

        /// <summary>
        /// Reads the layout that SetEncryptionInformation writes: a KeyAccessType holding a
        /// WrappedKeyType (key value, an inner EncryptionMethodType and a KeyAccessType with a
        /// RemoteKeyType), then an outer EncryptionMethodType. The inner IV is returned as
        /// RemoteKeyIV and the outer one as WrappedKeyIV. Missing parts leave their fields null,
        /// and a new WrappedKeyInfo is returned even when nothing is found.
        /// </summary>
        public WrappedKeyInfo GetWrappedKeyInfo()
        {
            var keyInfo = new WrappedKeyInfo();
            if (_tdo2_0?.EncryptionInformation != null)
            {
                var keyAccessType =
                    _tdo2_0.EncryptionInformation.OfType<KeyAccessType>().FirstOrDefault();
                var keyType =
                    keyAccessType != null
                        ? keyAccessType.Items.OfType<WrappedKeyType>().FirstOrDefault()
                        : null;
                if (keyType != null)
                {
                    keyInfo.WrappedKey = keyType.KeyValue;
                    if (keyType.EncryptionInformation != null)
                    {
                        var encyptionType =
                            keyType.EncryptionInformation
                                .OfType<EncryptionMethodType>().FirstOrDefault();
                        if (encyptionType != null)
                            keyInfo.RemoteKeyIV = encyptionType.IV;
                        var remoteKeyAccessType =
                            keyType.EncryptionInformation.OfType<KeyAccessType>().FirstOrDefault();
                        var remoteType = remoteKeyAccessType?.Items?.OfType<RemoteKeyType>().FirstOrDefault();
                        if (remoteType != null)
                            keyInfo.RemoteKeyUri = remoteType.uri;
                    }
                }

                var encryptionMethodType = _tdo2_0.EncryptionInformation.OfType<EncryptionMethodType>().FirstOrDefault();
                if (encryptionMethodType != null)
                {
                    keyInfo.WrappedKeyIV = encryptionMethodType.IV;
                    keyInfo.Algorithm = encryptionMethodType.algorithm;
                }
            }

            return keyInfo;
        }

        public string SerializeToString(Formatting formatting = Formatting.None)
        {
            var serializedTdo = string.Empty;
            if (_tdo2_0 != null)
                serializedTdo = _tdo2_0.Serialize(null, formatting);
            return serializedTdo;
        }

        public void SetEncryptionInformation(byte[] wrappedKeyIV, byte[] wrappedKeyValue, byte[] policyIV,
            string policyUUID)
        {
            // Throws argument exception if null or empty
            wrappedKeyValue.ThrowIfNullOrEmpty(
                "Must provide the WrappedKeyValue in bytes. Cannot be null or empty.");
            policyUUID.ThrowIfNullOrEmpty(
                "Must provide the Policy Contract UUID. Cannot be null or empty.");
            var wrappedKeyType =
                new WrappedKeyType
                {
                    EncryptionInformation = new object[2],
                    KeyValue = wrappedKeyValue
                };
            var encryptionAlgorithmUri = string.Empty;
            // With GCM enabled in the client config, the IVs are neither required nor stored; with
            // CBC, both must be non-empty.
            if (!ApplicationContext.ClientConfig.MessageIntegrityAes256Gcm)
            {
                // Throws argument exception if null or empty and update encryption alg from default if message integrity is specified in config.
                wrappedKeyIV.ThrowIfNullOrEmpty(
                    "Must provide the WrappedKey IV in bytes. Cannot be null or empty.");
                policyIV.ThrowIfNullOrEmpty(
                    "Must provide the Policy IV in bytes. Cannot be null or empty.");
                encryptionAlgorithmUri = "http://www.w3.org/2001/04/xmlenc#aes256-cbc";
            }
            else
            {
                encryptionAlgorithmUri = "http://www.w3.org/2009/xmlenc11#aes256-gcm";
                wrappedKeyIV = null;
                policyIV = null;
            }
            wrappedKeyType.EncryptionInformation[0] =
                new EncryptionMethodType
                {
                    algorithm = encryptionAlgorithmUri,
                    IV = policyIV
                };
            // AcmUri is joined directly before "api/policies/", so policy "p1" yields AcmUri +
            // "api/policies/p1/contract". This is the URI that LoadByManifestXml later passes to
            // GetUuidFromRemoteKeyUri.
            var remoteType = new RemoteKeyType
            {
                protocol = "torletra-protocol",
                uri =
                    string.Format(TorletraServiceUris.AcmUri + "api/policies/{0}/contract", policyUUID)
            };
            PolicyUUID = policyUUID;

            wrappedKeyType.EncryptionInformation[1] =
                new KeyAccessType
                {
                    Items = new object[] { remoteType }
                };
            var keyAccessType = new KeyAccessType
            {
                Items = new object[] { wrappedKeyType }
            };
            // Replaces any earlier encryption information. The policy IV sits inside the wrapped
            // key and the wrapped key IV sits in the outer method entry, matching what
            // GetWrappedKeyInfo reads.
            _tdo2_0.EncryptionInformation = new object[]
            {
                keyAccessType,
                new EncryptionMethodType
                {
                    algorithm = encryptionAlgorithmUri,
                    IV = wrappedKeyIV
                }
            };
        }

        public void SetReferenceValuePayload(string fileName, string uriToEncryptedData, string mediaType)
        {
            // Throws argument exception if null or empty
            fileName.ThrowIfNullOrEmpty(
                "Must provide filename or subject for ReferenceValuePayload.");
            uriToEncryptedData.ThrowIfNullOrEmpty(
                "Must provide URI to encrypted data for ReferenceValuePayload.");
            mediaType.ThrowIfNullOrEmpty(
                "Must provide a MIME type of the encrypted data for ReferenceValuePayload.");

            // Only absolute, well-formed URIs are accepted, so a relative path throws
            // UriFormatException.
            if (!Uri.IsWellFormedUriString(uriToEncryptedData, UriKind.Absolute))
                throw new UriFormatException(
                    "The URI is not well formed. Must provide valid wellformed URI for the encrypted data of the ReferenceValuePayload.");

            // The payload is always marked encrypted, and the encoding attribute is marked as not
            // specified.
            _tdo2_0.ReferenceValuePayload = new TdoTypeReferenceValuePayload
            {
                encrypted = true,
                encryptedSpecified = true,
                filename = fileName,
                uri = uriToEncryptedData,
                mediaType = mediaType,
                encodingSpecified = false
            };
        }

        /// <summary>
        /// Deserializes the manifest into _tdo2_0 and then reads the remote key URI through
        /// GetWrappedKeyInfo, so the object must be stored first; PolicyUUID stays unchanged when
        /// no URI is present.
        /// </summary>
        private void LoadByManifestXml(string tdoManifestXml)
        {
            // Throws argument exception if null or empty
            tdoManifestXml.ThrowIfNullOrEmpty("tdoManifestXml");

            _tdo2_0 = tdoManifestXml.Deserialize<TrustedDataObject>();

            var uri = GetWrappedKeyInfo().RemoteKeyUri;
            if (!string.IsNullOrEmpty(uri))
                PolicyUUID = uri.GetUuidFromRemoteKeyUri();
        }
    }

    public class WrappedKeyInfo
    {
        /// <summary>
        /// Algorithm URI of the top-level encryption method, such as the CBC or GCM xmlenc URI.
        /// </summary>
        public string Algorithm;
        /// <summary>
        /// IV of the encryption method nested inside the wrapped key.
        /// </summary>
        public byte[] RemoteKeyIV;
        public string RemoteKeyUri;
        public byte[] WrappedKey;
        /// <summary>
        /// IV of the top-level encryption method.
        /// </summary>
        public byte[] WrappedKeyIV;
    }

    public class RemoteContentArchitectureLinkInfo
    {
        public byte[] MetadataIV;
        public byte[] MetadataKey;
        public string MetadataUri;
        public string RemoteManifestUri;
    }
}
