// The XDS.b document repository service reference (ITI-41 provide and register, ITI-43 retrieve) that
// ITI41/ITI43 and ClientCommon call and the first commit does not hold, in the shape of the generated
// code: the port type, its client and the message types the two operations carry. SubmitObjectsRequest
// is passed through as the XML it came in (XmlAnyElement).
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;

namespace PrijavaZarazneBolesti.XDSbRepository {
    /// <summary>
    /// One contract carries both repository operations, provide-and-register and retrieve. The 2007
    /// namespace and the action strings below must match what the service expects.
    /// </summary>
    [ServiceContract(Namespace="urn:ihe:iti:xds-b:2007", ConfigurationName="XDSbRepository.DocumentRepository_PortType")]
    public interface DocumentRepository_PortType {
        /// <summary>
        /// Provide-and-register uses XmlSerializer like the other operations, so the metadata and
        /// the document bytes are both shaped by the attributes on the message types.
        /// </summary>
        [OperationContract(Action="urn:ihe:iti:2007:ProvideAndRegisterDocumentSet-b", ReplyAction="urn:ihe:iti:2007:ProvideAndRegisterDocumentSet-bResponse")]
        [XmlSerializerFormat(SupportFaults=true)]
        System.Threading.Tasks.Task<DocumentRepository_ProvideAndRegisterDocumentSetbResponse> DocumentRepository_ProvideAndRegisterDocumentSetbAsync(DocumentRepository_ProvideAndRegisterDocumentSetb request);

        /// <summary>
        /// Retrieve is a separate action on the same channel. One client instance can serve both
        /// calls.
        /// </summary>
        [OperationContract(Action="urn:ihe:iti:2007:RetrieveDocumentSet", ReplyAction="urn:ihe:iti:2007:RetrieveDocumentSetResponse")]
        [XmlSerializerFormat(SupportFaults=true)]
        System.Threading.Tasks.Task<DocumentRepository_RetrieveDocumentSetResponse> DocumentRepository_RetrieveDocumentSetAsync(DocumentRepository_RetrieveDocumentSet request);
    }

    /// <summary>
    /// The binding and endpoint must be passed in, since there is no constructor that reads them
    /// from configuration. Disposal comes from ClientBase.
    /// </summary>
    public class DocumentRepository_PortTypeClient : ClientBase<DocumentRepository_PortType>, DocumentRepository_PortType {
        public DocumentRepository_PortTypeClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        /// <summary>
        /// This explicit implementation forwards the ready-built message to the channel. Code
        /// normally calls the public overload instead.
        /// </summary>
        System.Threading.Tasks.Task<DocumentRepository_ProvideAndRegisterDocumentSetbResponse> DocumentRepository_PortType.DocumentRepository_ProvideAndRegisterDocumentSetbAsync(DocumentRepository_ProvideAndRegisterDocumentSetb request) {
            return base.Channel.DocumentRepository_ProvideAndRegisterDocumentSetbAsync(request);
        }

        /// <summary>
        /// Wraps the request type in the unwrapped message contract, so the SOAP body holds the
        /// ProvideAndRegisterDocumentSetRequest element directly.
        /// </summary>
        public System.Threading.Tasks.Task<DocumentRepository_ProvideAndRegisterDocumentSetbResponse> DocumentRepository_ProvideAndRegisterDocumentSetbAsync(ProvideAndRegisterDocumentSetRequestType ProvideAndRegisterDocumentSetRequest) {
            var inValue = new DocumentRepository_ProvideAndRegisterDocumentSetb { ProvideAndRegisterDocumentSetRequest = ProvideAndRegisterDocumentSetRequest };
            return ((DocumentRepository_PortType)this).DocumentRepository_ProvideAndRegisterDocumentSetbAsync(inValue);
        }

        /// <summary>
        /// Forwards the retrieve message to the channel unchanged.
        /// </summary>
        System.Threading.Tasks.Task<DocumentRepository_RetrieveDocumentSetResponse> DocumentRepository_PortType.DocumentRepository_RetrieveDocumentSetAsync(DocumentRepository_RetrieveDocumentSet request) {
            return base.Channel.DocumentRepository_RetrieveDocumentSetAsync(request);
        }

        /// <summary>
        /// Takes the document requests as a plain array. For example, two entries become one
        /// RetrieveDocumentSetRequest element holding two DocumentRequest children.
        /// </summary>
        public System.Threading.Tasks.Task<DocumentRepository_RetrieveDocumentSetResponse> DocumentRepository_RetrieveDocumentSetAsync(RetrieveDocumentSetRequestTypeDocumentRequest[] RetrieveDocumentSetRequest) {
            var inValue = new DocumentRepository_RetrieveDocumentSet { RetrieveDocumentSetRequest = RetrieveDocumentSetRequest };
            return ((DocumentRepository_PortType)this).DocumentRepository_RetrieveDocumentSetAsync(inValue);
        }
    }

    [MessageContract(IsWrapped=false)]
    public partial class DocumentRepository_ProvideAndRegisterDocumentSetb {
        /// <summary>
        /// Being unwrapped, the request element is the only content of the SOAP body, in the xds-b
        /// namespace.
        /// </summary>
        [MessageBodyMember(Namespace="urn:ihe:iti:xds-b:2007", Order=0)]
        public ProvideAndRegisterDocumentSetRequestType ProvideAndRegisterDocumentSetRequest;
    }

    [MessageContract(IsWrapped=false)]
    public partial class DocumentRepository_ProvideAndRegisterDocumentSetbResponse {
        [MessageBodyMember(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0", Order=0)]
        public RegistryResponseType RegistryResponse;
    }

    [MessageContract(IsWrapped=false)]
    public partial class DocumentRepository_RetrieveDocumentSet {
        /// <summary>
        /// XmlArrayItem serializes the array as one RetrieveDocumentSetRequest element, with one
        /// DocumentRequest child per entry.
        /// </summary>
        [MessageBodyMember(Namespace="urn:ihe:iti:xds-b:2007", Order=0)]
        [XmlArrayItem("DocumentRequest", IsNullable=false)]
        public RetrieveDocumentSetRequestTypeDocumentRequest[] RetrieveDocumentSetRequest;
    }

    [MessageContract(IsWrapped=false)]
    public partial class DocumentRepository_RetrieveDocumentSetResponse {
        /// <summary>
        /// The response body is one RetrieveDocumentSetResponse element. It carries both the status
        /// and any returned documents.
        /// </summary>
        [MessageBodyMember(Namespace="urn:ihe:iti:xds-b:2007", Order=0)]
        public RetrieveDocumentSetResponseType RetrieveDocumentSetResponse;
    }

    [XmlType(Namespace="urn:ihe:iti:xds-b:2007")]
    public partial class ProvideAndRegisterDocumentSetRequestType {
        /// <summary>
        /// The metadata element sits in the lcm namespace inside the xds-b request, and its
        /// contents pass through as raw XML.
        /// </summary>
        [XmlElement(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:lcm:3.0")]
        public SubmitObjectsRequest SubmitObjectsRequest { get; set; }
        /// <summary>
        /// The Document elements repeat directly under the request, one per entry, with no wrapper
        /// element.
        /// </summary>
        [XmlElement("Document")] public ProvideAndRegisterDocumentSetRequestTypeDocument[] Document { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:ihe:iti:xds-b:2007")]
    public partial class ProvideAndRegisterDocumentSetRequestTypeDocument {
        /// <summary>
        /// Under the XDS.b profile, this id ties the content to the metadata object with the same
        /// id inside SubmitObjectsRequest.
        /// </summary>
        [XmlAttribute(DataType="anyURI")] public string id { get; set; }
        /// <summary>
        /// The bytes are written as base64 text, so the whole document sits in memory. For example,
        /// 3 bytes become 4 base64 characters.
        /// </summary>
        [XmlText(DataType="base64Binary")] public byte[] Value { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:lcm:3.0")]
    [XmlRoot(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:lcm:3.0", IsNullable=false)]
    public partial class SubmitObjectsRequest {
        /// <summary>
        /// Same pass-through as the registry-side type, but it is a distinct CLR type in this
        /// namespace.
        /// </summary>
        [XmlAnyElement] public XmlElement[] Any { get; set; }
        [XmlAnyAttribute] public XmlAttribute[] AnyAttr { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:ihe:iti:xds-b:2007")]
    public partial class RetrieveDocumentSetRequestTypeDocumentRequest {
        /// <summary>
        /// XmlSerializer omits a property that is null, so an id left unset does not appear in the
        /// request at all.
        /// </summary>
        public string HomeCommunityId { get; set; }
        public string RepositoryUniqueId { get; set; }
        public string DocumentUniqueId { get; set; }
    }

    [XmlType(Namespace="urn:ihe:iti:xds-b:2007")]
    public partial class RetrieveDocumentSetResponseType {
        /// <summary>
        /// The overall outcome is in RegistryResponse. DocumentResponse can still hold documents
        /// when that status is not full success.
        /// </summary>
        [XmlElement(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
        public RegistryResponseType RegistryResponse { get; set; }
        /// <summary>
        /// There is one entry per returned document, and the property stays null when none came
        /// back.
        /// </summary>
        [XmlElement("DocumentResponse")] public RetrieveDocumentSetResponseTypeDocumentResponse[] DocumentResponse { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:ihe:iti:xds-b:2007")]
    public partial class RetrieveDocumentSetResponseTypeDocumentResponse {
        public string HomeCommunityId { get; set; }
        public string RepositoryUniqueId { get; set; }
        public string DocumentUniqueId { get; set; }
        /// <summary>
        /// These two properties stay null when the service does not send them.
        /// </summary>
        public string NewRepositoryUniqueId { get; set; }
        public string NewDocumentUniqueId { get; set; }
        /// <summary>
        /// The lower-case property name is kept because it doubles as the XML element name.
        /// </summary>
        public string mimeType { get; set; }
        /// <summary>
        /// The document content is decoded from base64 into a byte array held fully in memory.
        /// </summary>
        [XmlElement(DataType="base64Binary")] public byte[] Document { get; set; }
    }

    [XmlType(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
    public partial class RegistryResponseType {
        /// <summary>
        /// This type has the same XML shape as the registry client's RegistryResponseType. It is a
        /// separate CLR type, though, so values cannot be passed between the two clients without
        /// copying.
        /// </summary>
        [XmlElement] public RegistryErrorList RegistryErrorList { get; set; }
        [XmlAttribute(DataType="anyURI")] public string status { get; set; }
        [XmlAttribute(DataType="anyURI")] public string requestId { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
    public partial class RegistryErrorList {
        /// <summary>
        /// Each RegistryError element becomes one entry, and the property is null when none were
        /// sent.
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
        /// The error text comes from the element content, while the code, severity and location
        /// come from attributes.
        /// </summary>
        [XmlText] public string Value { get; set; }
    }
}
