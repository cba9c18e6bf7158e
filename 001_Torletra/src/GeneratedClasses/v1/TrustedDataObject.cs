/*
 * XML serializer classes for the TDF 1.0 manifest in the "urn:us:gov:ic:tdf" namespace. A
 * TrustedDataObject carries EncryptionInformation entries, each either an EncryptionMethod naming
 * the algorithm or a KeyAccess that points to a remotely stored key by protocol and uri. The
 * payload is given either inline as base64 or by reference. Attributes are namespace-qualified, so
 * they are written with the namespace prefix.
 */
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Torletra.GeneratedClasses.v1
{
    // The TDF 1.0 schema classes, in the shape of the xsd-generated code: element and attribute
    // names as the manifests write them, attributes qualified with the tdf prefix.

    [XmlType(Namespace = Schema.Namespace)]
    [XmlRoot(Namespace = Schema.Namespace, IsNullable = false)]
    public partial class TrustedDataObject
    {
        /// <summary>
        /// The two XmlArrayItem attributes make one mixed array: each child's element name picks
        /// EncryptionMethodType or KeyAccessType when reading, and each object is written back
        /// under its type's name, in order.
        /// </summary>
        [XmlArrayItem("EncryptionMethod", typeof(EncryptionMethodType), IsNullable = false)]
        [XmlArrayItem("KeyAccess", typeof(KeyAccessType), IsNullable = false)]
        public object[] EncryptionInformation { get; set; }

        /// <summary>
        /// The inline and the referenced payload are separate optional elements; XmlSerializer
        /// leaves out whichever is null.
        /// </summary>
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
        /// In 1.0 only RemoteStoredKey maps into Items, so other key elements are not read into it.
        /// </summary>
        [XmlElement("RemoteStoredKey", typeof(RemoteKeyType))]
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
    public partial class EncryptionMethodType
    {
        [XmlAttribute(Form = XmlSchemaForm.Qualified, DataType = "anyURI")]
        public string algorithm { get; set; }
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
        /// XmlSerializer's Specified pattern: encrypted is written only when this is true, and
        /// reading sets it when the attribute is present.
        /// </summary>
        [XmlIgnore]
        public bool encryptedSpecified { get; set; }

        /// <summary>
        /// The element's text is the payload in base64, decoded to bytes when read.
        /// </summary>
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
        public string id { get; set; }
    }

    internal static class Schema
    {
        /// <summary>
        /// Every class here uses this through Schema.Namespace; v1_1 declares its own Schema with a
        /// different value.
        /// </summary>
        public const string Namespace = "urn:us:gov:ic:tdf";
    }
}
