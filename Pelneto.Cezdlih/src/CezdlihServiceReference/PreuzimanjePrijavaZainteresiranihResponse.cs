namespace CezdlihServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PreuzimanjePrijavaZainteresiranihResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public class PreuzimanjePrijavaZainteresiranihResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.PreuzimanjePrijavaZainteresiranihResponsePreuzimanjePrijavaZainteresiranihResult PreuzimanjePrijavaZainteresiranihResult;
        
        public PreuzimanjePrijavaZainteresiranihResponse() {
        }
        
        public PreuzimanjePrijavaZainteresiranihResponse(CezdlihServiceReference.PreuzimanjePrijavaZainteresiranihResponsePreuzimanjePrijavaZainteresiranihResult PreuzimanjePrijavaZainteresiranihResult) {
            this.PreuzimanjePrijavaZainteresiranihResult = PreuzimanjePrijavaZainteresiranihResult;
        }
    }
}
