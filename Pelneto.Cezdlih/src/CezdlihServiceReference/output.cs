namespace CezdlihServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class PrijavaZainteresiranihType {
        
        private System.DateTime datumRodjenjaField;
        
        private string mboField;
        
        private string oibField;
        
        private int brojPrijaveField;
        
        private bool brojPrijaveFieldSpecified;
        
        private string emailField;
        
        private int sifraOpcineField;
        
        private string mobTelField;
        
        private string fiksniTelField;
        
        private int kanalKomunikacijeField;
        
        private bool kronicniBolesnikField;
        
        private bool aktivanField;
        
        private string dozaSlijedCijepljenjaField;
        
        private System.DateTime datumPrijaveField;
        
        private bool datumPrijaveFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=0)]
        public System.DateTime DatumRodjenja {
            get {
                return this.datumRodjenjaField;
            }
            set {
                this.datumRodjenjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Mbo {
            get {
                return this.mboField;
            }
            set {
                this.mboField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Oib {
            get {
                return this.oibField;
            }
            set {
                this.oibField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int BrojPrijave {
            get {
                return this.brojPrijaveField;
            }
            set {
                this.brojPrijaveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BrojPrijaveSpecified {
            get {
                return this.brojPrijaveFieldSpecified;
            }
            set {
                this.brojPrijaveFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int SifraOpcine {
            get {
                return this.sifraOpcineField;
            }
            set {
                this.sifraOpcineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string MobTel {
            get {
                return this.mobTelField;
            }
            set {
                this.mobTelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string FiksniTel {
            get {
                return this.fiksniTelField;
            }
            set {
                this.fiksniTelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public int KanalKomunikacije {
            get {
                return this.kanalKomunikacijeField;
            }
            set {
                this.kanalKomunikacijeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public bool KronicniBolesnik {
            get {
                return this.kronicniBolesnikField;
            }
            set {
                this.kronicniBolesnikField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public bool Aktivan {
            get {
                return this.aktivanField;
            }
            set {
                this.aktivanField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string DozaSlijedCijepljenja {
            get {
                return this.dozaSlijedCijepljenjaField;
            }
            set {
                this.dozaSlijedCijepljenjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=12)]
        public System.DateTime DatumPrijave {
            get {
                return this.datumPrijaveField;
            }
            set {
                this.datumPrijaveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DatumPrijaveSpecified {
            get {
                return this.datumPrijaveFieldSpecified;
            }
            set {
                this.datumPrijaveFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class GreskeType {
        
        private string sifraGreskeField;
        
        private string nazivGreskeField;
        
        private int redniBrojListeField;
        
        private bool redniBrojListeFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string SifraGreske {
            get {
                return this.sifraGreskeField;
            }
            set {
                this.sifraGreskeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string NazivGreske {
            get {
                return this.nazivGreskeField;
            }
            set {
                this.nazivGreskeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int RedniBrojListe {
            get {
                return this.redniBrojListeField;
            }
            set {
                this.redniBrojListeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RedniBrojListeSpecified {
            get {
                return this.redniBrojListeFieldSpecified;
            }
            set {
                this.redniBrojListeFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class PreparatType {
        
        private int sifraVrsteCjepivoField;
        
        private string zasticenoImeField;
        
        private string halmedSifraCjepivaField;
        
        private string podaciOProizvodacuField;
        
        private string serijaField;
        
        private System.DateTime rokUporabeField;
        
        private bool rokUporabeFieldSpecified;
        
        private System.DateTime datumPrimjeneField;
        
        private bool datumPrimjeneFieldSpecified;
        
        private string dozaSlijedCijepljenjaField;
        
        private string nacinPrimjeneField;
        
        private string kolicinaField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int SifraVrsteCjepivo {
            get {
                return this.sifraVrsteCjepivoField;
            }
            set {
                this.sifraVrsteCjepivoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ZasticenoIme {
            get {
                return this.zasticenoImeField;
            }
            set {
                this.zasticenoImeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string HalmedSifraCjepiva {
            get {
                return this.halmedSifraCjepivaField;
            }
            set {
                this.halmedSifraCjepivaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string PodaciOProizvodacu {
            get {
                return this.podaciOProizvodacuField;
            }
            set {
                this.podaciOProizvodacuField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Serija {
            get {
                return this.serijaField;
            }
            set {
                this.serijaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=5)]
        public System.DateTime RokUporabe {
            get {
                return this.rokUporabeField;
            }
            set {
                this.rokUporabeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RokUporabeSpecified {
            get {
                return this.rokUporabeFieldSpecified;
            }
            set {
                this.rokUporabeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=6)]
        public System.DateTime DatumPrimjene {
            get {
                return this.datumPrimjeneField;
            }
            set {
                this.datumPrimjeneField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DatumPrimjeneSpecified {
            get {
                return this.datumPrimjeneFieldSpecified;
            }
            set {
                this.datumPrimjeneFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string DozaSlijedCijepljenja {
            get {
                return this.dozaSlijedCijepljenjaField;
            }
            set {
                this.dozaSlijedCijepljenjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string NacinPrimjene {
            get {
                return this.nacinPrimjeneField;
            }
            set {
                this.nacinPrimjeneField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string Kolicina {
            get {
                return this.kolicinaField;
            }
            set {
                this.kolicinaField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class OboljenjaCijepljenjeType {
        
        private string mKBSifraField;
        
        private string lijekoviField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string MKBSifra {
            get {
                return this.mKBSifraField;
            }
            set {
                this.mKBSifraField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string Lijekovi {
            get {
                return this.lijekoviField;
            }
            set {
                this.lijekoviField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class ReakcijeType {
        
        private System.DateTime datumReakcijeField;
        
        private string mKBSifraField;
        
        private string opisReakcijeField;
        
        private string prethodneReakcijeField;
        
        private string ishodBolestiField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=0)]
        public System.DateTime DatumReakcije {
            get {
                return this.datumReakcijeField;
            }
            set {
                this.datumReakcijeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string MKBSifra {
            get {
                return this.mKBSifraField;
            }
            set {
                this.mKBSifraField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string OpisReakcije {
            get {
                return this.opisReakcijeField;
            }
            set {
                this.opisReakcijeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string PrethodneReakcije {
            get {
                return this.prethodneReakcijeField;
            }
            set {
                this.prethodneReakcijeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string IshodBolesti {
            get {
                return this.ishodBolestiField;
            }
            set {
                this.ishodBolestiField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class CijepljenjeType {
        
        private System.DateTime datumCijepljenjaField;
        
        private int sifraVrsteCjepivoField;
        
        private string zasticenoImeField;
        
        private string podaciOProizvodacuField;
        
        private string serijaField;
        
        private System.DateTime rokUporabeField;
        
        private bool rokUporabeFieldSpecified;
        
        private string dozaSlijedCijepljenjaField;
        
        private string halmedSifraCjepivaField;
        
        private string faksimilCijepiteljaField;
        
        private string napomenaField;
        
        private bool nuspojaveCijepljenjaField;
        
        private bool nuspojaveCijepljenjaFieldSpecified;
        
        private string drzavaCijepljenjaField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=0)]
        public System.DateTime DatumCijepljenja {
            get {
                return this.datumCijepljenjaField;
            }
            set {
                this.datumCijepljenjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int SifraVrsteCjepivo {
            get {
                return this.sifraVrsteCjepivoField;
            }
            set {
                this.sifraVrsteCjepivoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ZasticenoIme {
            get {
                return this.zasticenoImeField;
            }
            set {
                this.zasticenoImeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string PodaciOProizvodacu {
            get {
                return this.podaciOProizvodacuField;
            }
            set {
                this.podaciOProizvodacuField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Serija {
            get {
                return this.serijaField;
            }
            set {
                this.serijaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=5)]
        public System.DateTime RokUporabe {
            get {
                return this.rokUporabeField;
            }
            set {
                this.rokUporabeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RokUporabeSpecified {
            get {
                return this.rokUporabeFieldSpecified;
            }
            set {
                this.rokUporabeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=6)]
        public string DozaSlijedCijepljenja {
            get {
                return this.dozaSlijedCijepljenjaField;
            }
            set {
                this.dozaSlijedCijepljenjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string HalmedSifraCjepiva {
            get {
                return this.halmedSifraCjepivaField;
            }
            set {
                this.halmedSifraCjepivaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string FaksimilCijepitelja {
            get {
                return this.faksimilCijepiteljaField;
            }
            set {
                this.faksimilCijepiteljaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string Napomena {
            get {
                return this.napomenaField;
            }
            set {
                this.napomenaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public bool NuspojaveCijepljenja {
            get {
                return this.nuspojaveCijepljenjaField;
            }
            set {
                this.nuspojaveCijepljenjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NuspojaveCijepljenjaSpecified {
            get {
                return this.nuspojaveCijepljenjaFieldSpecified;
            }
            set {
                this.nuspojaveCijepljenjaFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string DrzavaCijepljenja {
            get {
                return this.drzavaCijepljenjaField;
            }
            set {
                this.drzavaCijepljenjaField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class OsobniPodaciType {
        
        private string imeField;
        
        private string prezimeField;
        
        private string spolField;
        
        private System.DateTime datumRodjenjaField;
        
        private string mjestoRodjenjaField;
        
        private string drzavaRodjenjaField;
        
        private string adresaPrebivalistaField;
        
        private string mjestoPrebivalistaField;
        
        private string itemField;
        
        private ItemChoiceType itemElementNameField;
        
        private string vrticSkolaFakultetField;
        
        private string visinaField;
        
        private string tezinaField;
        
        private bool alergijeField;
        
        private bool nuspojaveLijekovaField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string Ime {
            get {
                return this.imeField;
            }
            set {
                this.imeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string Prezime {
            get {
                return this.prezimeField;
            }
            set {
                this.prezimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string Spol {
            get {
                return this.spolField;
            }
            set {
                this.spolField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=3)]
        public System.DateTime DatumRodjenja {
            get {
                return this.datumRodjenjaField;
            }
            set {
                this.datumRodjenjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string MjestoRodjenja {
            get {
                return this.mjestoRodjenjaField;
            }
            set {
                this.mjestoRodjenjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string DrzavaRodjenja {
            get {
                return this.drzavaRodjenjaField;
            }
            set {
                this.drzavaRodjenjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=6)]
        public string AdresaPrebivalista {
            get {
                return this.adresaPrebivalistaField;
            }
            set {
                this.adresaPrebivalistaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=7)]
        public string MjestoPrebivalista {
            get {
                return this.mjestoPrebivalistaField;
            }
            set {
                this.mjestoPrebivalistaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("BrojPutneIsprave", typeof(string), Order=8)]
        [System.Xml.Serialization.XmlElementAttribute("EUKartica", typeof(string), Order=8)]
        [System.Xml.Serialization.XmlElementAttribute("InterniIdentifikator", typeof(string), Order=8)]
        [System.Xml.Serialization.XmlElementAttribute("MBO", typeof(string), Order=8)]
        [System.Xml.Serialization.XmlElementAttribute("OIB", typeof(string), Order=8)]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string VrticSkolaFakultet {
            get {
                return this.vrticSkolaFakultetField;
            }
            set {
                this.vrticSkolaFakultetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string Visina {
            get {
                return this.visinaField;
            }
            set {
                this.visinaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string Tezina {
            get {
                return this.tezinaField;
            }
            set {
                this.tezinaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public bool Alergije {
            get {
                return this.alergijeField;
            }
            set {
                this.alergijeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public bool NuspojaveLijekova {
            get {
                return this.nuspojaveLijekovaField;
            }
            set {
                this.nuspojaveLijekovaField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class PodaciOUstanoviType {
        
        private string sifraUstanoveField;
        
        private string adresaUstanoveField;
        
        private string kontaktTelefonField;
        
        private string kontaktemailField;
        
        private string faksimilField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string SifraUstanove {
            get {
                return this.sifraUstanoveField;
            }
            set {
                this.sifraUstanoveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string AdresaUstanove {
            get {
                return this.adresaUstanoveField;
            }
            set {
                this.adresaUstanoveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string KontaktTelefon {
            get {
                return this.kontaktTelefonField;
            }
            set {
                this.kontaktTelefonField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Kontaktemail {
            get {
                return this.kontaktemailField;
            }
            set {
                this.kontaktemailField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string Faksimil {
            get {
                return this.faksimilField;
            }
            set {
                this.faksimilField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class PreuzimanjeOtpremniceOdgovorOtpremnicaType {
        
        private string hZZOSifraPosiljateljaField;
        
        private string hZZOSifraNaruciteljaField;
        
        private string skladisteField;
        
        private string lokacijaSkladistaField;
        
        private string skladistePosiljateljaField;
        
        private string brojNarudzbeniceField;
        
        private string brojOtpremniceField;
        
        private System.DateTime datumOtpremniceField;
        
        private System.DateTime datumDostaveField;
        
        private bool datumDostaveFieldSpecified;
        
        private ArrayOfPreuzimanjeOtpremniceOdgovorOtpremnicaPopisIzdanihCjepivaPreuzimanjeOtpremniceOdgovorOtpremnicaPopisIzdanihCjepiva[] popisIzdanihCjepivaField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string HZZOSifraPosiljatelja {
            get {
                return this.hZZOSifraPosiljateljaField;
            }
            set {
                this.hZZOSifraPosiljateljaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string HZZOSifraNarucitelja {
            get {
                return this.hZZOSifraNaruciteljaField;
            }
            set {
                this.hZZOSifraNaruciteljaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string Skladiste {
            get {
                return this.skladisteField;
            }
            set {
                this.skladisteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string LokacijaSkladista {
            get {
                return this.lokacijaSkladistaField;
            }
            set {
                this.lokacijaSkladistaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string SkladistePosiljatelja {
            get {
                return this.skladistePosiljateljaField;
            }
            set {
                this.skladistePosiljateljaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public string BrojNarudzbenice {
            get {
                return this.brojNarudzbeniceField;
            }
            set {
                this.brojNarudzbeniceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=6)]
        public string BrojOtpremnice {
            get {
                return this.brojOtpremniceField;
            }
            set {
                this.brojOtpremniceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=7)]
        public System.DateTime DatumOtpremnice {
            get {
                return this.datumOtpremniceField;
            }
            set {
                this.datumOtpremniceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=8)]
        public System.DateTime DatumDostave {
            get {
                return this.datumDostaveField;
            }
            set {
                this.datumDostaveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DatumDostaveSpecified {
            get {
                return this.datumDostaveFieldSpecified;
            }
            set {
                this.datumDostaveFieldSpecified = value;
            }
        }
        
		/// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=9)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PreuzimanjeOtpremniceOdgovorOtpremnicaPopisIzdanihCjepiva")]
        public ArrayOfPreuzimanjeOtpremniceOdgovorOtpremnicaPopisIzdanihCjepivaPreuzimanjeOtpremniceOdgovorOtpremnicaPopisIzdanihCjepiva[] PopisIzdanihCjepiva {
            get {
                return this.popisIzdanihCjepivaField;
            }
            set {
                this.popisIzdanihCjepivaField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class ArrayOfPreuzimanjeOtpremniceOdgovorOtpremnicaPopisIzdanihCjepivaPreuzimanjeOtpremniceOdgovorOtpremnicaPopisIzdanihCjepiva {
        
        private string sifraCjepivaField;
        
        private string imeCjepivaField;
        
        private string zasticenoImeCjepivaField;
        
        private int sifraVrsteCjepivaField;
        
        private string nazivProizvodacaField;
        
        private string aTK10SifraCjepivaField;
        
        private string jedinicaMjereField;
        
        private string serijaLOTField;
        
        private System.DateTime rokUporabeField;
        
        private int narucenihDozaField;
        
        private int izdanihDozaField;
        
        private System.Nullable<decimal> kolicinaOriginalnihPakiranjaField;
        
        private string prezentacijaCjepivaField;
        
        private string indZamrzavanjaField;
        
        private string vVMStatusField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string SifraCjepiva {
            get {
                return this.sifraCjepivaField;
            }
            set {
                this.sifraCjepivaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string ImeCjepiva {
            get {
                return this.imeCjepivaField;
            }
            set {
                this.imeCjepivaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string ZasticenoImeCjepiva {
            get {
                return this.zasticenoImeCjepivaField;
            }
            set {
                this.zasticenoImeCjepivaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int SifraVrsteCjepiva {
            get {
                return this.sifraVrsteCjepivaField;
            }
            set {
                this.sifraVrsteCjepivaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string NazivProizvodaca {
            get {
                return this.nazivProizvodacaField;
            }
            set {
                this.nazivProizvodacaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string ATK10SifraCjepiva {
            get {
                return this.aTK10SifraCjepivaField;
            }
            set {
                this.aTK10SifraCjepivaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=6)]
        public string JedinicaMjere {
            get {
                return this.jedinicaMjereField;
            }
            set {
                this.jedinicaMjereField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=7)]
        public string SerijaLOT {
            get {
                return this.serijaLOTField;
            }
            set {
                this.serijaLOTField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=8)]
        public System.DateTime RokUporabe {
            get {
                return this.rokUporabeField;
            }
            set {
                this.rokUporabeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public int NarucenihDoza {
            get {
                return this.narucenihDozaField;
            }
            set {
                this.narucenihDozaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public int IzdanihDoza {
            get {
                return this.izdanihDozaField;
            }
            set {
                this.izdanihDozaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public System.Nullable<decimal> KolicinaOriginalnihPakiranja {
            get {
                return this.kolicinaOriginalnihPakiranjaField;
            }
            set {
                this.kolicinaOriginalnihPakiranjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=12)]
        public string PrezentacijaCjepiva {
            get {
                return this.prezentacijaCjepivaField;
            }
            set {
                this.prezentacijaCjepivaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string IndZamrzavanja {
            get {
                return this.indZamrzavanjaField;
            }
            set {
                this.indZamrzavanjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string VVMStatus {
            get {
                return this.vVMStatusField;
            }
            set {
                this.vVMStatusField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class ZaglavljeOdgovorType {
        
        private string porukaIDField;
        
        private System.DateTime vrijemeSlanjaField;
        
        private System.DateTime vrijemeZaprimanjaZahtjevaField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string PorukaID {
            get {
                return this.porukaIDField;
            }
            set {
                this.porukaIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.DateTime VrijemeSlanja {
            get {
                return this.vrijemeSlanjaField;
            }
            set {
                this.vrijemeSlanjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public System.DateTime VrijemeZaprimanjaZahtjeva {
            get {
                return this.vrijemeZaprimanjaZahtjevaField;
            }
            set {
                this.vrijemeZaprimanjaZahtjevaField = value;
            }
        }
    }
}
