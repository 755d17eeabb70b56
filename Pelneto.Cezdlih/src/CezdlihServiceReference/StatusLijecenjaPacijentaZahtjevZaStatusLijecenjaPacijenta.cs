namespace CezdlihServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class StatusLijecenjaPacijentaZahtjevZaStatusLijecenjaPacijenta {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private ArrayOfStatusLijecenjaPacijentaTypeStatusLijecenjaPacijentaType[] statusLijecenjaPacijentaField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeZahtjevType IdentifikatorZahtjev {
            get {
                return this.identifikatorZahtjevField;
            }
            set {
                this.identifikatorZahtjevField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute("StatusLijecenjaPacijentaType")]
        public ArrayOfStatusLijecenjaPacijentaTypeStatusLijecenjaPacijentaType[] StatusLijecenjaPacijenta {
            get {
                return this.statusLijecenjaPacijentaField;
            }
            set {
                this.statusLijecenjaPacijentaField = value;
            }
        }
    }
}
