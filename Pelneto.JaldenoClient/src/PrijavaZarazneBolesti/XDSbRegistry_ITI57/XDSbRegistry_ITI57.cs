// The XDS metadata update service reference (ITI-57 update document set) that ITI57 and ClientCommon
// call and the first commit does not hold, in the shape of the generated code. SubmitObjectsRequest is
// passed through as the XML it came in (XmlAnyElement).
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;

namespace PrijavaZarazneBolesti.XDSbRegistry_ITI57 {
    /// <summary>
    /// These namespace and action strings are what the service sees on the wire, and the request is
    /// matched by its SOAP action. Changing them breaks the call even though the C# still compiles.
    /// ConfigurationName is the name a configuration file would use for this contract.
    /// </summary>
    [ServiceContract(Namespace="urn:ihe:iti:xds-b:2010", ConfigurationName="XDSbRegistry_ITI57.DocumentRegistryUpdate_PortType")]
    public interface DocumentRegistryUpdate_PortType {
        /// <summary>
        /// XmlSerializerFormat makes WCF serialize with XmlSerializer, so the XmlType,
        /// XmlAnyElement and XmlAttribute attributes below decide the XML. SupportFaults lets SOAP
        /// fault details come back through the same serializer.
        /// </summary>
        [OperationContract(Action="urn:ihe:iti:2010:UpdateDocumentSet", ReplyAction="urn:ihe:iti:2010:UpdateDocumentSetResponse")]
        [XmlSerializerFormat(SupportFaults=true)]
        System.Threading.Tasks.Task<DocumentRegistry_UpdateDocumentSetResponse> DocumentRegistry_UpdateDocumentSetAsync(DocumentRegistry_UpdateDocumentSet request);
    }

    /// <summary>
    /// The only constructor takes the binding and endpoint explicitly, so nothing here reads
    /// endpoint settings from configuration. Opening, closing and disposal come from ClientBase.
    /// </summary>
    public class DocumentRegistryUpdate_PortTypeClient : ClientBase<DocumentRegistryUpdate_PortType>, DocumentRegistryUpdate_PortType {
        public DocumentRegistryUpdate_PortTypeClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        /// <summary>
        /// This explicit interface implementation goes straight to the WCF channel. Callers
        /// normally reach it through the public overload below, which builds the message first.
        /// </summary>
        System.Threading.Tasks.Task<DocumentRegistry_UpdateDocumentSetResponse> DocumentRegistryUpdate_PortType.DocumentRegistry_UpdateDocumentSetAsync(DocumentRegistry_UpdateDocumentSet request) {
            return base.Channel.DocumentRegistry_UpdateDocumentSetAsync(request);
        }

        /// <summary>
        /// Wraps a bare SubmitObjectsRequest in the message contract and dispatches through the
        /// interface. For a request r, the SOAP body holds just r's element.
        /// </summary>
        public System.Threading.Tasks.Task<DocumentRegistry_UpdateDocumentSetResponse> DocumentRegistry_UpdateDocumentSetAsync(SubmitObjectsRequest SubmitObjectsRequest) {
            var inValue = new DocumentRegistry_UpdateDocumentSet { SubmitObjectsRequest = SubmitObjectsRequest };
            return ((DocumentRegistryUpdate_PortType)this).DocumentRegistry_UpdateDocumentSetAsync(inValue);
        }
    }

    [MessageContract(IsWrapped=false)]
    public partial class DocumentRegistry_UpdateDocumentSet {
        /// <summary>
        /// With IsWrapped=false, the SubmitObjectsRequest element is the direct child of the body,
        /// in the lcm namespace, with no operation wrapper around it.
        /// </summary>
        [MessageBodyMember(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:lcm:3.0", Order=0)]
        public SubmitObjectsRequest SubmitObjectsRequest;
    }

    [MessageContract(IsWrapped=false)]
    public partial class DocumentRegistry_UpdateDocumentSetResponse {
        /// <summary>
        /// The registry's outcome arrives as data in RegistryResponse.status. A failed status is
        /// deserialized into this object and does not raise an exception.
        /// </summary>
        [MessageBodyMember(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0", Order=0)]
        public RegistryResponseType RegistryResponse;
    }

    [XmlType(AnonymousType=true, Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:lcm:3.0")]
    [XmlRoot(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:lcm:3.0", IsNullable=false)]
    public partial class SubmitObjectsRequest {
        /// <summary>
        /// XmlAnyElement keeps every child element as a raw XmlElement. The caller builds and reads
        /// the metadata as XML, and the serializer writes the elements back in array order without
        /// checking them.
        /// </summary>
        [XmlAnyElement] public XmlElement[] Any { get; set; }
        /// <summary>
        /// Attributes on the SubmitObjectsRequest element itself pass through the same way.
        /// </summary>
        [XmlAnyAttribute] public XmlAttribute[] AnyAttr { get; set; }
    }

    [XmlType(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
    public partial class RegistryResponseType {
        [XmlElement] public RegistryErrorList RegistryErrorList { get; set; }
        [XmlAttribute(DataType="anyURI")] public string status { get; set; }
        [XmlAttribute(DataType="anyURI")] public string requestId { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
    public partial class RegistryErrorList {
        /// <summary>
        /// Each RegistryError element becomes one array entry, sitting directly under
        /// RegistryErrorList with no extra wrapper. When no errors are sent, the property stays
        /// null.
        /// </summary>
        [XmlElement("RegistryError")] public RegistryError[] RegistryError { get; set; }
        [XmlAttribute] public string highestSeverity { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
    public partial class RegistryError {
        [XmlAttribute] public string codeContext { get; set; }
        [XmlAttribute] public string errorCode { get; set; }
        [XmlAttribute] public string severity { get; set; }
        [XmlAttribute] public string location { get; set; }
        /// <summary>
        /// The element's text content lands in Value, while the other fields of the error come from
        /// attributes.
        /// </summary>
        [XmlText] public string Value { get; set; }
    }
}
