namespace CezdlihServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="OtkazivanjePrijavaZainteresiranih", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public class OtkazivanjePrijavaZainteresiranihRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="OtkazivanjePrijavaZainteresiranihRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.OtkazivanjePrijavaZainteresiranihOtkazivanjePrijavaZainteresiranihRequest OtkazivanjePrijavaZainteresiranihRequest1;
        
        public OtkazivanjePrijavaZainteresiranihRequest() {
        }
        
        public OtkazivanjePrijavaZainteresiranihRequest(CezdlihServiceReference.OtkazivanjePrijavaZainteresiranihOtkazivanjePrijavaZainteresiranihRequest OtkazivanjePrijavaZainteresiranihRequest1) {
            this.OtkazivanjePrijavaZainteresiranihRequest1 = OtkazivanjePrijavaZainteresiranihRequest1;
        }
    }
}
