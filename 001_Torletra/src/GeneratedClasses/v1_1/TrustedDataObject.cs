/*
 * XML serializer classes for TDF 1.1 and 2.0 manifests in the "urn:torletra:tdf" namespace. They
 * keep the 1.0 shapes and add to them: a KeyAccess may hold a WrappedKey carrying the key bytes
 * and its own nested EncryptionInformation, an EncryptionMethod carries an IV, and a reference
 * payload carries a filename and an encoding. The classes share their names with v1 but are
 * distinct types bound to another namespace, so a manifest deserialises only with the set whose
 * namespace it declares.
 */
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Torletra.GeneratedClasses.v1_1
{
    // The TDF 1.1 and 2.0 schema classes, in the shape of the xsd-generated code: element and attribute
    // names as the manifests write them, attributes qualified with the tdf prefix.

    [XmlType(Namespace = Schema.Namespace)]
    [XmlRoot(Namespace = Schema.Namespace, IsNullable = false)]
    public partial class TrustedDataObject
    {
        /// <summary>
        /// As in 1.0, one mixed array whose element names, EncryptionMethod or KeyAccess, choose
        /// each entry's type, with order kept.
        /// </summary>
        [XmlArrayItem("EncryptionMethod", typeof(EncryptionMethodType), IsNullable = false)]
        [XmlArrayItem("KeyAccess", typeof(KeyAccessType), IsNullable = false)]
        public object[] EncryptionInformation { get; set; }

        public TdoTypeBase64BinaryPayload Base64BinaryPayload { get; set; }

        public TdoTypeReferenceValuePayload ReferenceValuePayload { get; set; }

        [XmlAttribute(Form = XmlSchemaForm.Qualified)]
        public string version { get; set; }

        [XmlAttribute(Form = XmlSchemaForm.Qualified)]
        public string identifier { get; set; }
    }

    [XmlType(Namespace = Schema.Namespace)]
    public partial class KeyAccessType
    {
        /// <summary>
        /// Two XmlElement attributes on one array write the items inline without a wrapper element,
        /// and each element name, RemoteStoredKey or WrappedKey, picks the item's type.
        /// </summary>
        [XmlElement("RemoteStoredKey", typeof(RemoteKeyType))]
        [XmlElement("WrappedKey", typeof(WrappedKeyType))]
        public object[] Items { get; set; }
    }

    [XmlType(Namespace = Schema.Namespace)]
    public partial class RemoteKeyType
    {
        [XmlAttribute(Form = XmlSchemaForm.Qualified)]
        public string protocol { get; set; }

        [XmlAttribute(Form = XmlSchemaForm.Qualified, DataType = "anyURI")]
        public string uri { get; set; }
    }

    [XmlType(Namespace = Schema.Namespace)]
    public partial class WrappedKeyType
    {
        /// <summary>
        /// This nested EncryptionInformation can itself hold KeyAccess entries with further wrapped
        /// keys, so the structure can recurse.
        /// </summary>
        [XmlArrayItem("EncryptionMethod", typeof(EncryptionMethodType), IsNullable = false)]
        [XmlArrayItem("KeyAccess", typeof(KeyAccessType), IsNullable = false)]
        public object[] EncryptionInformation { get; set; }

        /// <summary>
        /// A base64Binary element, decoded to the raw key bytes when read.
        /// </summary>
        [XmlElement(DataType = "base64Binary")]
        public byte[] KeyValue { get; set; }
    }

    [XmlType(Namespace = Schema.Namespace)]
    public partial class EncryptionMethodType
    {
        [XmlAttribute(Form = XmlSchemaForm.Qualified, DataType = "anyURI")]
        public string algorithm { get; set; }

        /// <summary>
        /// Written as a base64 attribute; a null IV leaves the attribute out.
        /// </summary>
        [XmlAttribute(Form = XmlSchemaForm.Qualified, DataType = "base64Binary")]
        public byte[] IV { get; set; }
    }

    [XmlType(Namespace = Schema.Namespace)]
    public partial class TdoTypeBase64BinaryPayload
    {
        [XmlAttribute(Form = XmlSchemaForm.Qualified)]
        public string filename { get; set; }

        [XmlAttribute(Form = XmlSchemaForm.Qualified)]
        public string mediaType { get; set; }

        [XmlAttribute(Form = XmlSchemaForm.Qualified)]
        public bool encrypted { get; set; }

        /// <summary>
        /// Specified pattern: encrypted is written only when this is true, and reading sets it when
        /// the attribute is present.
        /// </summary>
        [XmlIgnore]
        public bool encryptedSpecified { get; set; }

        [XmlText(DataType = "base64Binary")]
        public byte[] Value { get; set; }
    }

    [XmlType(Namespace = Schema.Namespace)]
    public partial class TdoTypeReferenceValuePayload
    {
        [XmlAttribute(Form = XmlSchemaForm.Qualified, DataType = "anyURI")]
        public string uri { get; set; }

        [XmlAttribute(Form = XmlSchemaForm.Qualified)]
        public string mediaType { get; set; }

        [XmlAttribute(Form = XmlSchemaForm.Qualified)]
        public bool encrypted { get; set; }

        [XmlIgnore]
        public bool encryptedSpecified { get; set; }

        [XmlAttribute(Form = XmlSchemaForm.Qualified)]
        public string filename { get; set; }

        [XmlAttribute(Form = XmlSchemaForm.Qualified)]
        public EncodingType encoding { get; set; }

        /// <summary>
        /// Specified pattern for encoding: the attribute is written only when this is true, and
        /// reading sets it when the attribute is present.
        /// </summary>
        [XmlIgnore]
        public bool encodingSpecified { get; set; }
    }

    internal static class Schema
    {
        /// <summary>
        /// Differs from the v1 namespace, so a 1.0 manifest is not read by these classes and a 1.1
        /// or 2.0 manifest is not read by the v1 ones.
        /// </summary>
        public const string Namespace = "urn:torletra:tdf";
    }
}
