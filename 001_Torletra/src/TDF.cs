/*
 * Wraps a trusted data object manifest that may follow either the 1.0 or the 1.1 generated schema,
 * and gives one API for reading and writing identifiers, payloads, IVs and the policy UUID. A
 * constructor asks the factory for a new or deserialized object. The factory reports the schema
 * through the Version out parameter. Initialize uses that value to store the object in at most one
 * of the two private fields and to derive the policy UUID and Algorithm. Most members then check
 * the 1.0 field first and the 1.1 field second, and act on whichever is set; a few branch on
 * Version instead. GcmPayload groups authentication bytes, cipher bytes and an IV as three arrays.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Torletra.GeneratedClasses.v1_1;
using Torletra.Interfaces;
using Torletra.Util;
using static Torletra.Util.Lookups;

namespace Torletra
{
    public class GcmPayload
    {
        public byte[] AuthenticationBytes;
        public byte[] CipherBytes;
        public byte[] IV;
    }

    public class Tdf
    {
        /// <summary>
        /// Builds new objects, parses manifest XML and produces fresh encryption information for a
        /// policy UUID; both constructors create it with default arguments.
        /// </summary>
        private readonly ITrustedDataObjectFactory _tdoFactory;
        /// <summary>
        /// Returned by PolicyUUID; Initialize replaces it with the lowercased UUID read from the
        /// loaded object's remote key URI, and the setter replaces it after validation.
        /// </summary>
        private string _policyUUID;
        /// <summary>
        /// At most one of these two fields is non-null after construction, chosen by Version in
        /// Initialize; accessors return empty, null or false when neither is set.
        /// </summary>
        private GeneratedClasses.v1.TrustedDataObject _tdo1_0;
        private TrustedDataObject _tdo1_1;

        /// <summary>
        /// Set by SetEncryptionAlgorithm from the first encryption method's algorithm URI, and left
        /// at its default when no such method exists; SetIV writes only when this is Aes256Cbc.
        /// </summary>
        public EncryptionAlgorithm Algorithm;

        /// <summary>
        ///     Creates a new TDF
        /// </summary>
        public Tdf()
        {
            _tdoFactory = new TdoFactory(new TdoFactoryArgs());
            _policyUUID = new Guid().ToString();
            // Version receives its value from the factory here, and it must be assigned before
            // Initialize because Initialize branches on it.
            var createdTrustedDataObject = _tdoFactory.Create(out Version);
            Initialize(createdTrustedDataObject);
        }

        public Tdf(string tdoManifestXml)
        {
            _tdoFactory = new TdoFactory(new TdoFactoryArgs());
            _policyUUID = new Guid().ToString();
            // Throws argument exception  if null or empty
            tdoManifestXml.ThrowIfNullOrEmpty(nameof (tdoManifestXml));
            // The factory tries the 1.1 schema first and falls back to 1.0, reporting which one
            // succeeded through Version; Unknown makes Initialize store nothing.
            var createdTrustedDataObject = _tdoFactory.Create(tdoManifestXml, out Version);
            Initialize(createdTrustedDataObject);
        }

        public TDFVERSION Version;

        public string Identifier
        {
            get
            {
                if (_tdo1_1 != null)
                    return _tdo1_1.identifier;
                return _tdo1_0 != null ? _tdo1_0.identifier : string.Empty;
            }
        }

        public string PolicyUUID
        {
            get { return _policyUUID; }
            set
            {
                // Only the 1.1 object gets its encryption information rebuilt from a UUID, so the
                // setter refuses 1.0 and empty instances.
                if (_tdo1_1 == null)
                    throw new ArgumentNullException(nameof (_tdo1_1),
                        "Cannot set PolicyUUID unless the TDF is version 1.1 or higher.");

                Guid uuid;
                if (!Guid.TryParse(value, out uuid))
                {
                    ApplicationContext.Logger.Error(nameof (Tdf) + "." + nameof (PolicyUUID), "Cannot set the PolicyUUID to non-GUID value, throwing exception. Value: {0}", value ?? "null");
                    throw new ArgumentNullException(nameof (value), "Cannot set the PolicyUUID to a non-GUID value.");
                }

                _policyUUID = value;
                // Rebuilding the encryption information replaces the entry that holds the IV, so
                // the IV is read first and written back afterwards. SetIV restores it only when
                // Algorithm is Aes256Cbc; for other algorithms the rebuilt information keeps
                // whatever the factory supplied.
                var iv = GetIV();
                _tdo1_1.EncryptionInformation = _tdoFactory.EncryptionInformation(value);
                SetIV(iv);
            }
        }

        public byte[] GetBase64Payload()
        {
            byte[] payload = null;
            // The 1.0 payload wins when it exists; the result is null when neither object has a
            // Base64 payload.
            if (_tdo1_0 != null && _tdo1_0.Base64BinaryPayload != null)
                payload = _tdo1_0.Base64BinaryPayload.Value;
            else if (_tdo1_1 != null && _tdo1_1.Base64BinaryPayload != null)
                payload = _tdo1_1.Base64BinaryPayload.Value;
            return payload;
        }

        /// <summary>
        /// Returns the uri of the first RemoteKeyType with a non-empty uri found in any
        /// KeyAccessType entry, searching the 1.0 object before the 1.1 one. Entries that are not
        /// key access or have no items are skipped, and the result is empty when nothing matches.
        /// </summary>
        public string GetContractUri()
        {
            var contractUri = string.Empty;

            // V1.0
            if (_tdo1_0 != null && _tdo1_0.EncryptionInformation != null && _tdo1_0.EncryptionInformation.Length != 0)
                foreach (
                    var remoteKeyType in
                        _tdo1_0.EncryptionInformation.Select(t => t as GeneratedClasses.v1.KeyAccessType)
                            .Where(keyAccess => keyAccess != null && keyAccess.Items != null)
                            .SelectMany(
                                keyAccess =>
                                    keyAccess.Items.OfType<GeneratedClasses.v1.RemoteKeyType>().Where(remoteKey => !string.IsNullOrEmpty(remoteKey.uri))))
                    return remoteKeyType.uri;

            // V1.1
            if (_tdo1_1 != null && _tdo1_1.EncryptionInformation != null && _tdo1_1.EncryptionInformation.Length != 0)
                foreach (
                    var remoteKeyType in
                        _tdo1_1.EncryptionInformation.Select(t => t as KeyAccessType)
                            .Where(keyAccess => keyAccess != null && keyAccess.Items != null)
                            .SelectMany(
                                keyAccess =>
                                    keyAccess.Items.OfType<RemoteKeyType>().Where(remoteKey => !string.IsNullOrEmpty(remoteKey.uri))))
                    return remoteKeyType.uri;

            return contractUri;
        }

        public byte[] GetIV()
        {
            // For a 1.0 object with any encryption information, the result is a new 16-byte array;
            // no IV is read from the 1.0 schema.
            if (_tdo1_0 != null && _tdo1_0.EncryptionInformation != null && _tdo1_0.EncryptionInformation.Length != 0)
                return new byte[16];

            // For 1.1 the IV comes from the first EncryptionMethodType entry; the result is null
            // when there is no such entry or no object.
            if (_tdo1_1 != null && _tdo1_1.EncryptionInformation != null && _tdo1_1.EncryptionInformation.Length != 0)
            {
                var encyptionType =
                    _tdo1_1.EncryptionInformation.OfType<EncryptionMethodType>().FirstOrDefault();
                if (encyptionType != null)
                    return encyptionType.IV;
            }

            return null;
        }

        public bool IsBase64PayloadEncrypted()
        {
            var base64BinaryType = false;
            // Branches on Version rather than on which field is set; Unknown yields false.
            if (Version == TDFVERSION.V1_0)
                base64BinaryType = _tdo1_0.Base64BinaryPayload != null && _tdo1_0.Base64BinaryPayload.encrypted;
            else if (Version == TDFVERSION.V1_1)
                base64BinaryType = _tdo1_1.Base64BinaryPayload != null && _tdo1_1.Base64BinaryPayload.encrypted;
            return base64BinaryType;
        }

        /// <summary>
        /// The formatting argument is passed through to the serializer; an empty string comes back
        /// when neither object is loaded.
        /// </summary>
        public string SerializeToString(Formatting formatting = Formatting.None)
        {
            var serializedTdo = string.Empty;
            if (_tdo1_0 != null)
                serializedTdo = _tdo1_0.Serialize(null, formatting);
            else if (_tdo1_1 != null)
                serializedTdo = _tdo1_1.Serialize(null, formatting);
            return serializedTdo;
        }

        /// <summary>
        ///     Sets the Base64BinaryPayload and all related supporting attributes.
        /// </summary>
        public void SetBase64Payload(byte[] payload, bool encrypted,
            // ReSharper disable once RedundantDefaultParameterValue
            string filename = "No Subject",
            // ReSharper disable once RedundantDefaultParameterValue
            string mediaType = "text/html")
        {
            // An empty media type is treated like an omitted one.
            if (string.IsNullOrEmpty(mediaType)) mediaType = "text/html";

            // The whole payload element is replaced, so earlier filename or media type values are
            // lost. encryptedSpecified mirrors encrypted, so an unencrypted payload is marked as
            // not specifying the attribute.
            if (_tdo1_0 != null)
                _tdo1_0.Base64BinaryPayload = new GeneratedClasses.v1.TdoTypeBase64BinaryPayload
                {
                    filename = filename,
                    mediaType = mediaType,
                    Value = payload,
                    encryptedSpecified = encrypted,
                    encrypted = encrypted
                };
            else if (_tdo1_1 != null)
                _tdo1_1.Base64BinaryPayload = new TdoTypeBase64BinaryPayload
                {
                    filename = filename,
                    mediaType = mediaType,
                    Value = payload,
                    encryptedSpecified = encrypted,
                    encrypted = encrypted
                };
        }

        public void SetIV(byte[] ivBytes)
        {
            // IVs are written only for CBC; under GCM or Unknown the call does nothing, and 1.0
            // objects are never changed.
            if (Algorithm != EncryptionAlgorithm.Aes256Cbc)
                return;

            if (_tdo1_1 != null && _tdo1_1.EncryptionInformation != null && _tdo1_1.EncryptionInformation.Length != 0)
            {
                var encyptionType =
                    _tdo1_1.EncryptionInformation.OfType<EncryptionMethodType>().FirstOrDefault();
                if (encyptionType != null)
                    encyptionType.IV = ivBytes;
            }
        }

        /// <summary>
        ///     Sets the ReferenceValuePayload in the tdo from the specified arguments.
        /// </summary>
        public void SetReferenceValuePayload(byte[] payload, bool encrypted, string fileName,
                                             string mediaType, string uri)
        {
            // The media type is derived only when the caller gave none. For example,
            // "Report.PDF.tdf" lowercases to "report.pdf.tdf", loses its ".tdf" suffix, yields the
            // extension ".pdf", and "pdf" is then looked up in MimeTypes.
            if (string.IsNullOrEmpty(mediaType))
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    var safeLower = fileName.ToLower();
                    try
                    {
                        // Stripping the outer suffix exposes the inner file's extension, which is
                        // what the lookup needs.
                        if (safeLower.EndsWith(".tdf"))
                            safeLower = safeLower.Substring(0, safeLower.Length - 4);

                        var fileExtension = Path.GetExtension(safeLower);
                        if (!string.IsNullOrEmpty(fileExtension))
                        {
                            if (fileExtension.StartsWith("."))
                                fileExtension = fileExtension.Substring(1, fileExtension.Length - 1);

                            string mimeType;
                            if (MimeTypes.TryGetValue(fileExtension.ToLower(), out mimeType))
                                mediaType = mimeType;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while reading the extension is logged, and the method goes on
                        // with the fallback media type below.
                        ApplicationContext.Logger.Error(nameof (SetReferenceValuePayload), ex, string.Empty);
                    }
                }

                // Reached when the name is empty, has no extension, or has an extension that is
                // not in MimeTypes.
                if (string.IsNullOrEmpty(mediaType)) mediaType = "application/octet-stream";
            }

            // An empty URI gets a fixed local file URI.
            if (string.IsNullOrEmpty(uri))
                uri = "file:///0.payload";

            // The 1.0 schema stores the file name in id and the 1.1 schema stores it in filename;
            // the whole element is replaced either way.
            if (_tdo1_0 != null)
                _tdo1_0.ReferenceValuePayload = new GeneratedClasses.v1.TdoTypeReferenceValuePayload
                {
                    mediaType = mediaType,
                    uri = uri,
                    encryptedSpecified = encrypted,
                    encrypted = encrypted,
                    id = fileName
                };
            else if (_tdo1_1 != null)
                _tdo1_1.ReferenceValuePayload = new TdoTypeReferenceValuePayload
                {
                    mediaType = mediaType,
                    uri = uri,
                    encryptedSpecified = encrypted,
                    encrypted = encrypted,
                    filename = fileName
                };
        }

        /// <summary>
        /// Unlike SetBase64Payload, this only changes an existing payload element and keeps its
        /// filename and media type; it does nothing when no payload element exists.
        /// </summary>
        public void UpdateBase64Payload(byte[] payload, bool encrypted)
        {
            if (_tdo1_0 != null && _tdo1_0.Base64BinaryPayload != null)
            {
                _tdo1_0.Base64BinaryPayload.Value = payload;
                _tdo1_0.Base64BinaryPayload.encryptedSpecified = encrypted;
                _tdo1_0.Base64BinaryPayload.encrypted = encrypted;
            }
            else if (_tdo1_1 != null && _tdo1_1.Base64BinaryPayload != null)
            {
                _tdo1_1.Base64BinaryPayload.Value = payload;
                _tdo1_1.Base64BinaryPayload.encryptedSpecified = encrypted;
                _tdo1_1.Base64BinaryPayload.encrypted = encrypted;
            }
        }

        /// <summary>
        /// Stores the object in the field that matches Version. A null object, or one of the other
        /// type, leaves both fields null and leaves _policyUUID and Algorithm untouched.
        /// </summary>
        private void Initialize(object createdTrustedDataObject)
        {
            if (createdTrustedDataObject == null)
                return;

            if (Version == TDFVERSION.V1_1)
            {
                _tdo1_1 = createdTrustedDataObject as TrustedDataObject;
                if (_tdo1_1 != null)
                {
                    _policyUUID = _tdo1_1.GetUuidFromRemoteKeyUri().ToLower();

                    // Set the encoding algorithm
                    var encyptionType =
                        _tdo1_1.EncryptionInformation?.OfType<EncryptionMethodType>().FirstOrDefault();
                    if (encyptionType != null)
                        SetEncryptionAlgorithm(encyptionType.algorithm);
                }
            }
            else if (Version == TDFVERSION.V1_0)
            {
                _tdo1_0 = createdTrustedDataObject as GeneratedClasses.v1.TrustedDataObject;
                if (_tdo1_0 != null)
                {
                    var encyptionType =
                        _tdo1_0.EncryptionInformation?.OfType<GeneratedClasses.v1.EncryptionMethodType>().FirstOrDefault();
                    if (encyptionType != null)
                        SetEncryptionAlgorithm(encyptionType.algorithm);
                    _policyUUID = _tdo1_0.GetUuidFromRemoteKeyUri().ToLower();
                }
            }
        }

        private void SetEncryptionAlgorithm(string encryptionAlgorithm)
        {
            if (string.IsNullOrEmpty(encryptionAlgorithm))
                return;

            if (encryptionAlgorithm.IndexOf("aes256-cbc", StringComparison.OrdinalIgnoreCase) >= 0)
                Algorithm = EncryptionAlgorithm.Aes256Cbc;
            else if (encryptionAlgorithm.IndexOf("aes256-gcm", StringComparison.OrdinalIgnoreCase) >= 0)
                Algorithm = EncryptionAlgorithm.Aes256Gcm;
            else
                Algorithm = EncryptionAlgorithm.Unknown;
        }
    }
}
