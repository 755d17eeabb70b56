namespace CezdlihServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class ArrayOfStatusLijecenjaPacijentaTypeStatusLijecenjaPacijentaTypeDijagnoza {
        
        private string sifraField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string Sifra {
            get {
                return this.sifraField;
            }
            set {
                this.sifraField = value;
            }
        }
    }
}
