namespace CezdlihServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PrijavaZainteresiranihResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public class PrijavaZainteresiranihResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.PrijavaZainteresiranihResponsePrijavaZainteresiranihResult PrijavaZainteresiranihResult;
        
        public PrijavaZainteresiranihResponse() {
        }
        
        public PrijavaZainteresiranihResponse(CezdlihServiceReference.PrijavaZainteresiranihResponsePrijavaZainteresiranihResult PrijavaZainteresiranihResult) {
            this.PrijavaZainteresiranihResult = PrijavaZainteresiranihResult;
        }
    }
}
