namespace CezdlihServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class OtkazivanjePrijavaZainteresiranihOtkazivanjePrijavaZainteresiranihRequest {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private System.Nullable<int> brojPrijaveField;
        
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
        public System.Nullable<int> BrojPrijave {
            get {
                return this.brojPrijaveField;
            }
            set {
                this.brojPrijaveField = value;
            }
        }
    }
}
