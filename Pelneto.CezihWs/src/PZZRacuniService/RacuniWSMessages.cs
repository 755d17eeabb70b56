// The RacIzv message contracts the first commit does not hold, written after the pattern of
// PromjenaPostojecegIzvjestajaResponse.cs (svcutil, SOAP 1.2 document/literal, wrapped bodies).
namespace PZZRacuniService {
    using System.ServiceModel;
    using System.Runtime.Serialization;

    [MessageContract(IsWrapped=false)]
    public partial class ZaprimanjeRacunaRequest {
        /// <summary>
        /// With IsWrapped=false the contract adds no wrapper of its own, so this one member, named
        /// after the operation, is the only child of the SOAP body.
        /// </summary>
        [MessageBodyMember(Name="ZaprimanjeRacuna", Namespace="https://ws.cezih.hr:15443/racizv", Order=0)]
        public ZaprimanjeRacunaRequestBody Body;
        /// <summary>
        /// Needed by the serializer; Body stays null until it is set.
        /// </summary>
        public ZaprimanjeRacunaRequest() { }
        public ZaprimanjeRacunaRequest(ZaprimanjeRacunaRequestBody Body) { this.Body = Body; }
    }

    [DataContract(Namespace="https://ws.cezih.hr:15443/racizv")]
    public partial class ZaprimanjeRacunaRequestBody {
        /// <summary>
        /// DataContractSerializer writes a byte[] as base64 text; with EmitDefaultValue=false a
        /// null array is left out of the message.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public byte[] jsonZahtjev;
        public ZaprimanjeRacunaRequestBody() { }
    }

    [MessageContract(IsWrapped=false)]
    public partial class ZaprimanjeRacunaResponse {
        /// <summary>
        /// The reply body element is the operation name with "Response" appended.
        /// </summary>
        [MessageBodyMember(Name="ZaprimanjeRacunaResponse", Namespace="https://ws.cezih.hr:15443/racizv", Order=0)]
        public ZaprimanjeRacunaResponseBody Body;
        public ZaprimanjeRacunaResponse() { }
        public ZaprimanjeRacunaResponse(ZaprimanjeRacunaResponseBody Body) { this.Body = Body; }
    }

    [DataContract(Namespace="https://ws.cezih.hr:15443/racizv")]
    public partial class ZaprimanjeRacunaResponseBody {
        /// <summary>
        /// Reads as null when the reply has no result element.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public byte[] ZaprimanjeRacunaResult;
        public ZaprimanjeRacunaResponseBody() { }
    }

    [MessageContract(IsWrapped=false)]
    public partial class StatusRacunaRequest {
        [MessageBodyMember(Name="StatusRacuna", Namespace="https://ws.cezih.hr:15443/racizv", Order=0)]
        public StatusRacunaRequestBody Body;
        public StatusRacunaRequest() { }
        public StatusRacunaRequest(StatusRacunaRequestBody Body) { this.Body = Body; }
    }

    [DataContract(Namespace="https://ws.cezih.hr:15443/racizv")]
    public partial class StatusRacunaRequestBody {
        /// <summary>
        /// Sent as a plain string, unlike the operations that take JSON bytes.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string sifraUstanove;
        public StatusRacunaRequestBody() { }
    }

    [MessageContract(IsWrapped=false)]
    public partial class StatusRacunaResponse {
        [MessageBodyMember(Name="StatusRacunaResponse", Namespace="https://ws.cezih.hr:15443/racizv", Order=0)]
        public StatusRacunaResponseBody Body;
        public StatusRacunaResponse() { }
        public StatusRacunaResponse(StatusRacunaResponseBody Body) { this.Body = Body; }
    }

    [DataContract(Namespace="https://ws.cezih.hr:15443/racizv")]
    public partial class StatusRacunaResponseBody {
        /// <summary>
        /// Status reply bytes; null when the element is missing.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public byte[] StatusRacunaResult;
        public StatusRacunaResponseBody() { }
    }

    [MessageContract(IsWrapped=false)]
    public partial class ZaprimanjeIzvjestajaRequest {
        /// <summary>
        /// Same single-member unwrapped shape as ZaprimanjeRacunaRequest.
        /// </summary>
        [MessageBodyMember(Name="ZaprimanjeIzvjestaja", Namespace="https://ws.cezih.hr:15443/racizv", Order=0)]
        public ZaprimanjeIzvjestajaRequestBody Body;
        public ZaprimanjeIzvjestajaRequest() { }
        public ZaprimanjeIzvjestajaRequest(ZaprimanjeIzvjestajaRequestBody Body) { this.Body = Body; }
    }

    [DataContract(Namespace="https://ws.cezih.hr:15443/racizv")]
    public partial class ZaprimanjeIzvjestajaRequestBody {
        /// <summary>
        /// JSON request as bytes, sent base64-encoded in the XML.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public byte[] jsonZahtjev;
        public ZaprimanjeIzvjestajaRequestBody() { }
    }

    [MessageContract(IsWrapped=false)]
    public partial class ZaprimanjeIzvjestajaResponse {
        [MessageBodyMember(Name="ZaprimanjeIzvjestajaResponse", Namespace="https://ws.cezih.hr:15443/racizv", Order=0)]
        public ZaprimanjeIzvjestajaResponseBody Body;
        public ZaprimanjeIzvjestajaResponse() { }
        public ZaprimanjeIzvjestajaResponse(ZaprimanjeIzvjestajaResponseBody Body) { this.Body = Body; }
    }

    [DataContract(Namespace="https://ws.cezih.hr:15443/racizv")]
    public partial class ZaprimanjeIzvjestajaResponseBody {
        /// <summary>
        /// Null when the reply holds no result element.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public byte[] ZaprimanjeIzvjestajaResult;
        public ZaprimanjeIzvjestajaResponseBody() { }
    }

    [MessageContract(IsWrapped=false)]
    public partial class StatusIzvjestajaRequest {
        [MessageBodyMember(Name="StatusIzvjestaja", Namespace="https://ws.cezih.hr:15443/racizv", Order=0)]
        public StatusIzvjestajaRequestBody Body;
        public StatusIzvjestajaRequest() { }
        public StatusIzvjestajaRequest(StatusIzvjestajaRequestBody Body) { this.Body = Body; }
    }

    [DataContract(Namespace="https://ws.cezih.hr:15443/racizv")]
    public partial class StatusIzvjestajaRequestBody {
        /// <summary>
        /// Plain string sent as is; a null id is left out of the message.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string id;
        public StatusIzvjestajaRequestBody() { }
    }

    [MessageContract(IsWrapped=false)]
    public partial class StatusIzvjestajaResponse {
        [MessageBodyMember(Name="StatusIzvjestajaResponse", Namespace="https://ws.cezih.hr:15443/racizv", Order=0)]
        public StatusIzvjestajaResponseBody Body;
        public StatusIzvjestajaResponse() { }
        public StatusIzvjestajaResponse(StatusIzvjestajaResponseBody Body) { this.Body = Body; }
    }

    [DataContract(Namespace="https://ws.cezih.hr:15443/racizv")]
    public partial class StatusIzvjestajaResponseBody {
        /// <summary>
        /// Status reply bytes, null when the element is missing.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public byte[] StatusIzvjestajaResult;
        public StatusIzvjestajaResponseBody() { }
    }

    [MessageContract(IsWrapped=false)]
    public partial class PromjenaPostojecegIzvjestajaRequest {
        /// <summary>
        /// The body element name matches the operation name.
        /// </summary>
        [MessageBodyMember(Name="PromjenaPostojecegIzvjestaja", Namespace="https://ws.cezih.hr:15443/racizv", Order=0)]
        public PromjenaPostojecegIzvjestajaRequestBody Body;
        public PromjenaPostojecegIzvjestajaRequest() { }
        public PromjenaPostojecegIzvjestajaRequest(PromjenaPostojecegIzvjestajaRequestBody Body) { this.Body = Body; }
    }

    [DataContract(Namespace="https://ws.cezih.hr:15443/racizv")]
    public partial class PromjenaPostojecegIzvjestajaRequestBody {
        /// <summary>
        /// JSON bytes as in the other request bodies; a null array is not sent.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public byte[] jsonZahtjev;
        public PromjenaPostojecegIzvjestajaRequestBody() { }
    }

}
