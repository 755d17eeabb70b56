namespace PZZRacuniService {
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PromjenaPostojecegIzvjestajaResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="PromjenaPostojecegIzvjestajaResponse", Namespace="https://ws.cezih.hr:15443/racizv", Order=0)]
        public PromjenaPostojecegIzvjestajaResponseBody Body;
        
        public PromjenaPostojecegIzvjestajaResponse() {
        }
        
        public PromjenaPostojecegIzvjestajaResponse(PromjenaPostojecegIzvjestajaResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://ws.cezih.hr:15443/racizv")]
    public partial class PromjenaPostojecegIzvjestajaResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] PromjenaPostojecegIzvjestajaResult;
        
        public PromjenaPostojecegIzvjestajaResponseBody() {
        }
        
        public PromjenaPostojecegIzvjestajaResponseBody(byte[] PromjenaPostojecegIzvjestajaResult) {
            this.PromjenaPostojecegIzvjestajaResult = PromjenaPostojecegIzvjestajaResult;
        }
    }
}
