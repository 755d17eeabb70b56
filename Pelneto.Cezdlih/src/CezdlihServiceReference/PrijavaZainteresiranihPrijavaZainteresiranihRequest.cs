namespace CezdlihServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class PrijavaZainteresiranihPrijavaZainteresiranihRequest {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private PrijavaZainteresiranihType prijavaZainteresiranihField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeZahtjevType identifikatorZahtjev {
            get {
                return this.identifikatorZahtjevField;
            }
            set {
                this.identifikatorZahtjevField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public PrijavaZainteresiranihType PrijavaZainteresiranih {
            get {
                return this.prijavaZainteresiranihField;
            }
            set {
                this.prijavaZainteresiranihField = value;
            }
        }
    }
}
