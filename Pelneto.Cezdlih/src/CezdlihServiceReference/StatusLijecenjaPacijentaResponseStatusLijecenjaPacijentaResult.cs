namespace CezdlihServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class StatusLijecenjaPacijentaResponseStatusLijecenjaPacijentaResult {
        
        private ZaglavljeOdgovorType identifikatorOdgovorField;
        
        private int statusOdgovoraField;
        
        private GreskeType[] listaGresakaField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeOdgovorType IdentifikatorOdgovor {
            get {
                return this.identifikatorOdgovorField;
            }
            set {
                this.identifikatorOdgovorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int StatusOdgovora {
            get {
                return this.statusOdgovoraField;
            }
            set {
                this.statusOdgovoraField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ListaGresaka", Order=2)]
        public GreskeType[] ListaGresaka {
            get {
                return this.listaGresakaField;
            }
            set {
                this.listaGresakaField = value;
            }
        }
    }
}
