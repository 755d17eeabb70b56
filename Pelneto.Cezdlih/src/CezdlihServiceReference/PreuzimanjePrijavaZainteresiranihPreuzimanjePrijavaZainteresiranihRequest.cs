namespace CezdlihServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class PreuzimanjePrijavaZainteresiranihPreuzimanjePrijavaZainteresiranihRequest {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private string sifraUstanoveField;
        
        private System.DateTime datumPrijaveField;
        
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
        public string SifraUstanove {
            get {
                return this.sifraUstanoveField;
            }
            set {
                this.sifraUstanoveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=2)]
        public System.DateTime DatumPrijave {
            get {
                return this.datumPrijaveField;
            }
            set {
                this.datumPrijaveField = value;
            }
        }
    }
}
