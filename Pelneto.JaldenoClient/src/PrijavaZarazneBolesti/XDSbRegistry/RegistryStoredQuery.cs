// The ebXML registry types of the RegistryStoredQuery (ITI-18) operation that DocumentRegistry_PortType
// names and the first commit does not hold, in the shape of the service reference's generated code.
// The request is passed through as the XML it came in (XmlAnyElement); the response is read into the
// parts ITI18 uses.
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;

namespace PrijavaZarazneBolesti.XDSbRegistry {
    [XmlType(AnonymousType=true, Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0")]
    [XmlRoot(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0", IsNullable=false)]
    public partial class AdhocQueryRequest {
        /// <summary>
        /// On send, XmlSerializer writes these nodes back as they are, so their own namespaces and
        /// prefixes decide the request XML; no member here gives the query a typed shape.
        /// </summary>
        [XmlAnyElement] public XmlElement[] Any { get; set; }
        /// <summary>
        /// Attributes of the AdhocQueryRequest element itself land here in the same raw form.
        /// </summary>
        [XmlAnyAttribute] public XmlAttribute[] AnyAttr { get; set; }
    }

    [XmlInclude(typeof(AdhocQueryResponse))]
    [XmlType(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
    public partial class RegistryResponseType {
        /// <summary>
        /// An unnamed XmlArray makes ResponseSlotList the wrapper element, holding Slot items in
        /// the rim namespace. XmlInclude on this class lets the serializer accept the derived
        /// AdhocQueryResponse.
        /// </summary>
        [XmlArray]
        [XmlArrayItem("Slot", Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0", IsNullable=false)]
        public SlotType1[] ResponseSlotList { get; set; }
        /// <summary>
        /// Left null when the response has no RegistryErrorList, so readers must check it before
        /// reaching the errors.
        /// </summary>
        [XmlElement] public RegistryErrorList RegistryErrorList { get; set; }
        [XmlAttribute(DataType="anyURI")] public string status { get; set; }
        [XmlAttribute(DataType="anyURI")] public string requestId { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0")]
    [XmlRoot(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0", IsNullable=false)]
    public partial class AdhocQueryResponse : RegistryResponseType {
        [XmlElement(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
        public RegistryObjectListType RegistryObjectList { get; set; }
        /// <summary>
        /// Declared xs:integer yet held as a string, so any count reads without overflow and stays
        /// as the attribute text.
        /// </summary>
        [XmlAttribute(DataType="integer")] public string startIndex { get; set; }
        [XmlAttribute(DataType="integer")] public string totalResultCount { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
    public partial class RegistryErrorList {
        /// <summary>
        /// XmlElement without XmlArray places RegistryError elements directly under
        /// RegistryErrorList, one array entry each, in document order.
        /// </summary>
        [XmlElement("RegistryError")] public RegistryError[] RegistryError { get; set; }
        [XmlAttribute] public string highestSeverity { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
    public partial class RegistryError {
        /// <summary>
        /// Plain attribute strings; an absent attribute reads as null.
        /// </summary>
        [XmlAttribute] public string codeContext { get; set; }
        [XmlAttribute] public string errorCode { get; set; }
        [XmlAttribute] public string severity { get; set; }
        [XmlAttribute] public string location { get; set; }
        /// <summary>
        /// XmlText takes the text content of the RegistryError element.
        /// </summary>
        [XmlText] public string Value { get; set; }
    }

    [XmlType(TypeName="SlotType", Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public partial class SlotType1 {
        /// <summary>
        /// The class name ends in 1, but XmlType maps it to the schema type SlotType. ValueList is
        /// a wrapper of Value items, each read as a string.
        /// </summary>
        [XmlArray]
        [XmlArrayItem("Value", IsNullable=false)]
        public string[] ValueList { get; set; }
        [XmlAttribute] public string name { get; set; }
        [XmlAttribute] public string slotType { get; set; }
    }

    [XmlType(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public partial class RegistryObjectListType {
        /// <summary>
        /// A choice read in document order: the child element's name picks the subclass, so
        /// ExtrinsicObject becomes ExtrinsicObjectType and Association becomes AssociationType1;
        /// children with other names are skipped.
        /// </summary>
        [XmlElement("ExtrinsicObject", typeof(ExtrinsicObjectType))]
        [XmlElement("ObjectRef", typeof(ObjectRefType))]
        [XmlElement("RegistryPackage", typeof(RegistryPackageType))]
        [XmlElement("Association", typeof(AssociationType1))]
        [XmlElement("Classification", typeof(ClassificationType))]
        [XmlElement("ExternalIdentifier", typeof(ExternalIdentifierType))]
        public IdentifiableType[] Items { get; set; }
    }

    [XmlInclude(typeof(ExtrinsicObjectType))]
    [XmlInclude(typeof(ObjectRefType))]
    [XmlInclude(typeof(RegistryPackageType))]
    [XmlInclude(typeof(AssociationType1))]
    [XmlInclude(typeof(ClassificationType))]
    [XmlInclude(typeof(ExternalIdentifierType))]
    [XmlType(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public partial class IdentifiableType {
        /// <summary>
        /// The subclasses add nothing, so only the slots, id and home of any object are read, and
        /// its other child elements are skipped.
        /// </summary>
        [XmlElement("Slot")] public SlotType1[] Slot { get; set; }
        [XmlAttribute(DataType="anyURI")] public string id { get; set; }
        [XmlAttribute(DataType="anyURI")] public string home { get; set; }
    }

    [XmlType(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")] public partial class ExtrinsicObjectType : IdentifiableType { }
    [XmlType(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")] public partial class ObjectRefType : IdentifiableType { }
    [XmlType(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")] public partial class RegistryPackageType : IdentifiableType { }
    [XmlType(TypeName="AssociationType", Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")] public partial class AssociationType1 : IdentifiableType { }
    [XmlType(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")] public partial class ClassificationType : IdentifiableType { }
    [XmlType(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")] public partial class ExternalIdentifierType : IdentifiableType { }

    [MessageContract(IsWrapped=false)]
    public partial class DocumentRegistry_RegistryStoredQuery {
        /// <summary>
        /// IsWrapped=false puts the AdhocQueryRequest element directly in the SOAP body, with no
        /// operation wrapper element around it.
        /// </summary>
        [MessageBodyMember(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0")]
        public AdhocQueryRequest AdhocQueryRequest;
        /// <summary>
        /// The client's DocumentRegistry_RegistryStoredQuery builds the message with this empty
        /// constructor and then assigns AdhocQueryRequest.
        /// </summary>
        public DocumentRegistry_RegistryStoredQuery() { }
        public DocumentRegistry_RegistryStoredQuery(AdhocQueryRequest AdhocQueryRequest) { this.AdhocQueryRequest = AdhocQueryRequest; }
    }

    [MessageContract(IsWrapped=false)]
    public partial class DocumentRegistry_RegistryStoredQueryResponse {
        /// <summary>
        /// The reply body element is read into this field, and the client's
        /// DocumentRegistry_RegistryStoredQuery returns only this field to its caller.
        /// </summary>
        [MessageBodyMember(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0")]
        public AdhocQueryResponse AdhocQueryResponse;
        public DocumentRegistry_RegistryStoredQueryResponse() { }
        public DocumentRegistry_RegistryStoredQueryResponse(AdhocQueryResponse AdhocQueryResponse) { this.AdhocQueryResponse = AdhocQueryResponse; }
    }
}
