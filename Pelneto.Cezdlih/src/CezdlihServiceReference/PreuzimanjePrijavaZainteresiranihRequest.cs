namespace CezdlihServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PreuzimanjePrijavaZainteresiranih", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public class PreuzimanjePrijavaZainteresiranihRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="PreuzimanjePrijavaZainteresiranihRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.PreuzimanjePrijavaZainteresiranihPreuzimanjePrijavaZainteresiranihRequest PreuzimanjePrijavaZainteresiranihRequest1;
        
        public PreuzimanjePrijavaZainteresiranihRequest() {
        }
        
        public PreuzimanjePrijavaZainteresiranihRequest(CezdlihServiceReference.PreuzimanjePrijavaZainteresiranihPreuzimanjePrijavaZainteresiranihRequest PreuzimanjePrijavaZainteresiranihRequest1) {
            this.PreuzimanjePrijavaZainteresiranihRequest1 = PreuzimanjePrijavaZainteresiranihRequest1;
        }
    }
}
