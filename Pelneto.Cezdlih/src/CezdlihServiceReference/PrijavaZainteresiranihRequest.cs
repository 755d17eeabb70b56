namespace CezdlihServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PrijavaZainteresiranih", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public class PrijavaZainteresiranihRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="PrijavaZainteresiranihRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.PrijavaZainteresiranihPrijavaZainteresiranihRequest PrijavaZainteresiranihRequest1;
        
        public PrijavaZainteresiranihRequest() {
        }
        
        public PrijavaZainteresiranihRequest(CezdlihServiceReference.PrijavaZainteresiranihPrijavaZainteresiranihRequest PrijavaZainteresiranihRequest1) {
            this.PrijavaZainteresiranihRequest1 = PrijavaZainteresiranihRequest1;
        }
    }
}
