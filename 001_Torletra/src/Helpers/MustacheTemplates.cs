/*
 * Holds a fixed XML template for an encrypted payload stored by reference. The payload's content
 * key is wrapped, and the key needed to unwrap it is fetched from a remote store. Callers fill in
 * the double-brace placeholders elsewhere.
 */
namespace Torletra.Helpers
{
    public static class MustacheTemplates
    {

        /// <summary>
        /// The placeholders are identifier, remoteStoredKeyUri, wrappedKeyValue, and the reference
        /// payload's uri, filename and media type. The version attribute is fixed at 2.0 and both
        /// encryption method entries are fixed at AES-256-GCM.
        /// </summary>
        public static string TDFv2WrappedKeyRemotePayloadTemplate = "<?xml version=\"1.0\" encoding=\"utf-8\"?><tdf:TrustedDataObject xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xsi:schemaLocation=\"https://api.torletra.com/acm/tdf-core.xsd\" tdf:version=\"2.0\" tdf:identifier=\"{{identifier}}\" xmlns:tdf=\"urn:torletra:tdf\"><tdf:EncryptionInformation><tdf:KeyAccess><tdf:WrappedKey><tdf:EncryptionInformation><tdf:EncryptionMethod tdf:algorithm=\"http://www.w3.org/2009/xmlenc11#aes256-gcm\" /><tdf:KeyAccess><tdf:RemoteStoredKey tdf:protocol=\"torletra-protocol\" tdf:uri=\"{{remoteStoredKeyUri}}\" /></tdf:KeyAccess></tdf:EncryptionInformation><tdf:KeyValue>{{wrappedKeyValue}}</tdf:KeyValue></tdf:WrappedKey></tdf:KeyAccess><tdf:EncryptionMethod tdf:algorithm=\"http://www.w3.org/2009/xmlenc11#aes256-gcm\" /></tdf:EncryptionInformation><tdf:ReferenceValuePayload tdf:uri=\"{{referenceValuePayloadUri}}\" tdf:encrypted=\"true\" tdf:filename=\"{{referenceValuePayloadFileName}}\" tdf:mediaType=\"{{referenceValuePayloadMediaType}}\" /></tdf:TrustedDataObject>";

    }
}
