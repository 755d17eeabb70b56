namespace CezdlihServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class ArrayOfStatusLijecenjaPacijentaTypeStatusLijecenjaPacijentaTypePacijent {
        
        private string itemField;
        
        private ItemChoiceType2 itemElementNameField;
        
        private string imeField;
        
        private string prezimeField;
        
        private Spol spolField;
        
        private System.DateTime datumRodjenjaField;
        
        private string drzavaOsiguranjaZaStranceField;
        
        [System.Xml.Serialization.XmlElementAttribute("BrojPutneIsprave", typeof(string), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("EUKartica", typeof(string), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("InterniIdentifikator", typeof(string), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("MBO", typeof(string), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("OIB", typeof(string), Order=0)]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType2 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string Ime {
            get {
                return this.imeField;
            }
            set {
                this.imeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string Prezime {
            get {
                return this.prezimeField;
            }
            set {
                this.prezimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public Spol Spol {
            get {
                return this.spolField;
            }
            set {
                this.spolField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public System.DateTime DatumRodjenja {
            get {
                return this.datumRodjenjaField;
            }
            set {
                this.datumRodjenjaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string DrzavaOsiguranjaZaStrance {
            get {
                return this.drzavaOsiguranjaZaStranceField;
            }
            set {
                this.drzavaOsiguranjaZaStranceField = value;
            }
        }
    }
}
