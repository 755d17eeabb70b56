namespace CezdlihServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class ArrayOfStatusLijecenjaPacijentaTypeStatusLijecenjaPacijentaType {
        
        private ArrayOfStatusLijecenjaPacijentaTypeStatusLijecenjaPacijentaTypePacijent pacijentField;
        
        private string sifraUstanoveKojaUpucujeField;
        
        private System.DateTime datumVrijemeStatusaField;
        
        private int statusField;
        
        private bool covidField;
        
        private bool asimptomatskiIzDomovaField;
        
        private int intenzitetSimptomaField;
        
        private int ishodLijecenjaField;
        
        private string opremaField;
        
        private ArrayOfStatusLijecenjaPacijentaTypeStatusLijecenjaPacijentaTypeDijagnoza[] dijagnozaField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ArrayOfStatusLijecenjaPacijentaTypeStatusLijecenjaPacijentaTypePacijent Pacijent {
            get {
                return this.pacijentField;
            }
            set {
                this.pacijentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string SifraUstanoveKojaUpucuje {
            get {
                return this.sifraUstanoveKojaUpucujeField;
            }
            set {
                this.sifraUstanoveKojaUpucujeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public System.DateTime DatumVrijemeStatusa {
            get {
                return this.datumVrijemeStatusaField;
            }
            set {
                this.datumVrijemeStatusaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool Covid {
            get {
                return this.covidField;
            }
            set {
                this.covidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool AsimptomatskiIzDomova {
            get {
                return this.asimptomatskiIzDomovaField;
            }
            set {
                this.asimptomatskiIzDomovaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int IntenzitetSimptoma {
            get {
                return this.intenzitetSimptomaField;
            }
            set {
                this.intenzitetSimptomaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public int IshodLijecenja {
            get {
                return this.ishodLijecenjaField;
            }
            set {
                this.ishodLijecenjaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=8)]
        public string Oprema {
            get {
                return this.opremaField;
            }
            set {
                this.opremaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Dijagnoza", Order=9)]
        public ArrayOfStatusLijecenjaPacijentaTypeStatusLijecenjaPacijentaTypeDijagnoza[] Dijagnoza {
            get {
                return this.dijagnozaField;
            }
            set {
                this.dijagnozaField = value;
            }
        }
    }
}
