namespace CezdlihServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class PreuzimanjePlanaImunizacijeResponsePreuzimanjePlanaImunizacijeResult {
        
        private ZaglavljeOdgovorType identifikatorOdgovorField;
        
        private int godinuZaKojuSeTraziPlanField;
        
        private System.DateTime datumDoKadaTrebaPoslatiIspunjeniPlanField;

        private bool datumDoKadaTrebaPoslatiIspunjeniPlanFieldSpecified;

        private ArrayOfPreuzimanjePlanaImunizacijeOdgovorCjepivoCjepivo[] grupaCjepivaField;

        private ArrayOfListaGresakaTypeGreskeGreske[] listaGresakaField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order=0)]
        public ZaglavljeOdgovorType IdentifikatorOdgovor {
            get {
                return this.identifikatorOdgovorField;
            }
            set {
                this.identifikatorOdgovorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int GodinuZaKojuSeTraziPlan {
            get {
                return this.godinuZaKojuSeTraziPlanField;
            }
            set {
                this.godinuZaKojuSeTraziPlanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=2)]
        public System.DateTime DatumDoKadaTrebaPoslatiIspunjeniPlan {
            get {
                return this.datumDoKadaTrebaPoslatiIspunjeniPlanField;
            }
            set {
                this.datumDoKadaTrebaPoslatiIspunjeniPlanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DatumDoKadaTrebaPoslatiIspunjeniPlanSpecified {
            get {
                return this.datumDoKadaTrebaPoslatiIspunjeniPlanFieldSpecified;
            }
            set {
                this.datumDoKadaTrebaPoslatiIspunjeniPlanFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=3)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Cjepivo", IsNullable=false)]
        public ArrayOfPreuzimanjePlanaImunizacijeOdgovorCjepivoCjepivo[] GrupaCjepiva {
            get {
                return this.grupaCjepivaField;
            }
            set {
                this.grupaCjepivaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=4)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Greske", IsNullable=false)]
        public ArrayOfListaGresakaTypeGreskeGreske[] ListaGresaka {
            get {
                return this.listaGresakaField;
            }
            set {
                this.listaGresakaField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class ArrayOfPreuzimanjePlanaImunizacijeOdgovorCjepivoCjepivo {
        
        private int sifraGrupeCjepivaField;

        private string napomenaField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int SifraGrupeCjepiva {
            get {
                return this.sifraGrupeCjepivaField;
            }
            set {
                this.sifraGrupeCjepivaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Napomena {
            get {
                return this.napomenaField;
            }
            set {
                this.napomenaField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class ArrayOfListaGresakaTypeGreskeGreske {
        
        private string sifraGreskeField;
        
        private string nazivGreskeField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string SifraGreske {
            get {
                return this.sifraGreskeField;
            }
            set {
                this.sifraGreskeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string NazivGreske {
            get {
                return this.nazivGreskeField;
            }
            set {
                this.nazivGreskeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class SlanjePlanaImunizacijeSlanjePlanaImunizacijeRequest {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private int godinuZaKojuSeTraziPlanField;
        
        private System.DateTime datumDoKadaTrebaPoslatiIspunjeniPlanField;

        private bool datumDoKadaTrebaPoslatiIspunjeniPlanFieldSpecified;

        private string sifraUstanoveField;

        private ArrayOfSlanjePlanaImunizacijeZahtjevCjepivoCjepivo[] grupaCjepivaField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeZahtjevType IdentifikatorZahtjev {
            get {
                return this.identifikatorZahtjevField;
            }
            set {
                this.identifikatorZahtjevField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int GodinuZaKojuSeTraziPlan {
            get {
                return this.godinuZaKojuSeTraziPlanField;
            }
            set {
                this.godinuZaKojuSeTraziPlanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=2)]
        public System.DateTime DatumDoKadaTrebaPoslatiIspunjeniPlan {
            get {
                return this.datumDoKadaTrebaPoslatiIspunjeniPlanField;
            }
            set {
                this.datumDoKadaTrebaPoslatiIspunjeniPlanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DatumDoKadaTrebaPoslatiIspunjeniPlanSpecified {
            get {
                return this.datumDoKadaTrebaPoslatiIspunjeniPlanFieldSpecified;
            }
            set {
                this.datumDoKadaTrebaPoslatiIspunjeniPlanFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string SifraUstanove {
            get {
                return this.sifraUstanoveField;
            }
            set {
                this.sifraUstanoveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=4)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Cjepivo", IsNullable=false)]
        public ArrayOfSlanjePlanaImunizacijeZahtjevCjepivoCjepivo[] GrupaCjepiva {
            get {
                return this.grupaCjepivaField;
            }
            set {
                this.grupaCjepivaField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class ArrayOfSlanjePlanaImunizacijeZahtjevCjepivoCjepivo {
        
        private int sifraGrupeCjepivaField;
        
        private string napomenaField;
        
        private int kolicinaField;
        
        private string planiraniBrojPacijenataField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int SifraGrupeCjepiva {
            get {
                return this.sifraGrupeCjepivaField;
            }
            set {
                this.sifraGrupeCjepivaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Napomena {
            get {
                return this.napomenaField;
            }
            set {
                this.napomenaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int Kolicina {
            get {
                return this.kolicinaField;
            }
            set {
                this.kolicinaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer", IsNullable=true, Order=3)]
        public string PlaniraniBrojPacijenata {
            get {
                return this.planiraniBrojPacijenataField;
            }
            set {
                this.planiraniBrojPacijenataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class SlanjePlanaImunizacijeResponseSlanjePlanaImunizacijeResult {
        
        private ZaglavljeOdgovorType identifikatorOdgovorField;
        
        private int statusOdgovoraField;

        private ArrayOfListaGresakaTypeGreskeGreske[] listaGresakaField;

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
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=2)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Greske", IsNullable=false)]
        public ArrayOfListaGresakaTypeGreskeGreske[] ListaGresaka {
            get {
                return this.listaGresakaField;
            }
            set {
                this.listaGresakaField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class SlanjeNarudzbenicaSlanjeNarudzbenicaRequest {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private string sifraUstanoveNaruciteljField;
        
        private string podaciOSkladistuField;
        
        private string podaciOLokacijiSkladistaField;
        
        private string sifraUstanoveOdKojegSeNarucujeField;
        
        private string brojNarudzbeniceField;
        
        private System.DateTime datumKreiranjaNarudzbeniceField;

        private ArrayOfSlanjeNarudzbenicaZahtjevCjepivoCjepivo[] cjepivaField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeZahtjevType IdentifikatorZahtjev {
            get {
                return this.identifikatorZahtjevField;
            }
            set {
                this.identifikatorZahtjevField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string SifraUstanoveNarucitelj {
            get {
                return this.sifraUstanoveNaruciteljField;
            }
            set {
                this.sifraUstanoveNaruciteljField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string PodaciOSkladistu {
            get {
                return this.podaciOSkladistuField;
            }
            set {
                this.podaciOSkladistuField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string PodaciOLokacijiSkladista {
            get {
                return this.podaciOLokacijiSkladistaField;
            }
            set {
                this.podaciOLokacijiSkladistaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string SifraUstanoveOdKojegSeNarucuje {
            get {
                return this.sifraUstanoveOdKojegSeNarucujeField;
            }
            set {
                this.sifraUstanoveOdKojegSeNarucujeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public string BrojNarudzbenice {
            get {
                return this.brojNarudzbeniceField;
            }
            set {
                this.brojNarudzbeniceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=6)]
        public System.DateTime DatumKreiranjaNarudzbenice {
            get {
                return this.datumKreiranjaNarudzbeniceField;
            }
            set {
                this.datumKreiranjaNarudzbeniceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=7)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Cjepivo")]
        public ArrayOfSlanjeNarudzbenicaZahtjevCjepivoCjepivo[] Cjepiva {
            get {
                return this.cjepivaField;
            }
            set {
                this.cjepivaField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class ArrayOfSlanjeNarudzbenicaZahtjevCjepivoCjepivo {
        
        private int sifraVrsteCjepivoField;
        
        private int trazenaKolicinaField;
        
        private string napomenaField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int SifraVrsteCjepivo {
            get {
                return this.sifraVrsteCjepivoField;
            }
            set {
                this.sifraVrsteCjepivoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int TrazenaKolicina {
            get {
                return this.trazenaKolicinaField;
            }
            set {
                this.trazenaKolicinaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Napomena {
            get {
                return this.napomenaField;
            }
            set {
                this.napomenaField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class SlanjeNarudzbenicaResponseSlanjeNarudzbenicaResult {
        
        private ZaglavljeOdgovorType identifikatorOdgovorField;
        
        private int statusOdgovoraField;
        
        private ArrayOfListaGresakaTypeGreskeGreske[] listaGresakaField;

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
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=2)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Greske", IsNullable=false)]
        public ArrayOfListaGresakaTypeGreskeGreske[] ListaGresaka {
            get {
                return this.listaGresakaField;
            }
            set {
                this.listaGresakaField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class PreuzimanjeOtpremnicePreuzimanjeOtpremniceRequest {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private string brojNarudzbeniceField;
        
        private string sifraUstanoveField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeZahtjevType IdentifikatorZahtjev {
            get {
                return this.identifikatorZahtjevField;
            }
            set {
                this.identifikatorZahtjevField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string BrojNarudzbenice {
            get {
                return this.brojNarudzbeniceField;
            }
            set {
                this.brojNarudzbeniceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string SifraUstanove {
            get {
                return this.sifraUstanoveField;
            }
            set {
                this.sifraUstanoveField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class PreuzimanjeOtpremniceResponsePreuzimanjeOtpremniceResult {
        
        private ZaglavljeOdgovorType identifikatorField;
        
        private PreuzimanjeOtpremniceOdgovorOtpremnicaType otpremniceField;

        private ArrayOfListaGresakaTypeGreskeGreske[] listaGresakaField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeOdgovorType Identifikator {
            get {
                return this.identifikatorField;
            }
            set {
                this.identifikatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public PreuzimanjeOtpremniceOdgovorOtpremnicaType Otpremnice {
            get {
                return this.otpremniceField;
            }
            set {
                this.otpremniceField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order=2)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Greske", IsNullable=false)]
        public ArrayOfListaGresakaTypeGreskeGreske[] ListaGresaka {
            get {
                return this.listaGresakaField;
            }
            set {
                this.listaGresakaField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PreuzimanjePlanaImunizacije", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class PreuzimanjePlanaImunizacijeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="PreuzimanjePlanaImunizacijeRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PreuzimanjePlanaImunizacijePreuzimanjePlanaImunizacijeRequest PreuzimanjePlanaImunizacijeRequest1;
        
        public PreuzimanjePlanaImunizacijeRequest() {
        }
        
        public PreuzimanjePlanaImunizacijeRequest(PreuzimanjePlanaImunizacijePreuzimanjePlanaImunizacijeRequest PreuzimanjePlanaImunizacijeRequest1) {
            this.PreuzimanjePlanaImunizacijeRequest1 = PreuzimanjePlanaImunizacijeRequest1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PreuzimanjePlanaImunizacijeResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class PreuzimanjePlanaImunizacijeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PreuzimanjePlanaImunizacijeResponsePreuzimanjePlanaImunizacijeResult PreuzimanjePlanaImunizacijeResult;
        
        public PreuzimanjePlanaImunizacijeResponse() {
        }
        
        public PreuzimanjePlanaImunizacijeResponse(PreuzimanjePlanaImunizacijeResponsePreuzimanjePlanaImunizacijeResult PreuzimanjePlanaImunizacijeResult) {
            this.PreuzimanjePlanaImunizacijeResult = PreuzimanjePlanaImunizacijeResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SlanjePlanaImunizacije", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class SlanjePlanaImunizacijeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SlanjePlanaImunizacijeRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SlanjePlanaImunizacijeSlanjePlanaImunizacijeRequest SlanjePlanaImunizacijeRequest1;
        
        public SlanjePlanaImunizacijeRequest() {
        }
        
        public SlanjePlanaImunizacijeRequest(SlanjePlanaImunizacijeSlanjePlanaImunizacijeRequest SlanjePlanaImunizacijeRequest1) {
            this.SlanjePlanaImunizacijeRequest1 = SlanjePlanaImunizacijeRequest1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SlanjePlanaImunizacijeResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class SlanjePlanaImunizacijeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SlanjePlanaImunizacijeResponseSlanjePlanaImunizacijeResult SlanjePlanaImunizacijeResult;
        
        public SlanjePlanaImunizacijeResponse() {
        }
        
        public SlanjePlanaImunizacijeResponse(SlanjePlanaImunizacijeResponseSlanjePlanaImunizacijeResult SlanjePlanaImunizacijeResult) {
            this.SlanjePlanaImunizacijeResult = SlanjePlanaImunizacijeResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SlanjeNarudzbenica", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class SlanjeNarudzbenicaRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SlanjeNarudzbenicaRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SlanjeNarudzbenicaSlanjeNarudzbenicaRequest SlanjeNarudzbenicaRequest1;
        
        public SlanjeNarudzbenicaRequest() {
        }
        
        public SlanjeNarudzbenicaRequest(SlanjeNarudzbenicaSlanjeNarudzbenicaRequest SlanjeNarudzbenicaRequest1) {
            this.SlanjeNarudzbenicaRequest1 = SlanjeNarudzbenicaRequest1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SlanjeNarudzbenicaResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class SlanjeNarudzbenicaResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SlanjeNarudzbenicaResponseSlanjeNarudzbenicaResult SlanjeNarudzbenicaResult;
        
        public SlanjeNarudzbenicaResponse() {
        }
        
        public SlanjeNarudzbenicaResponse(SlanjeNarudzbenicaResponseSlanjeNarudzbenicaResult SlanjeNarudzbenicaResult) {
            this.SlanjeNarudzbenicaResult = SlanjeNarudzbenicaResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PreuzimanjeOtpremnice", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class PreuzimanjeOtpremniceRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="PreuzimanjeOtpremniceRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PreuzimanjeOtpremnicePreuzimanjeOtpremniceRequest PreuzimanjeOtpremniceRequest1;
        
        public PreuzimanjeOtpremniceRequest() {
        }
        
        public PreuzimanjeOtpremniceRequest(PreuzimanjeOtpremnicePreuzimanjeOtpremniceRequest PreuzimanjeOtpremniceRequest1) {
            this.PreuzimanjeOtpremniceRequest1 = PreuzimanjeOtpremniceRequest1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PreuzimanjeOtpremniceResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class PreuzimanjeOtpremniceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PreuzimanjeOtpremniceResponsePreuzimanjeOtpremniceResult PreuzimanjeOtpremniceResult;
        
        public PreuzimanjeOtpremniceResponse() {
        }
        
        public PreuzimanjeOtpremniceResponse(PreuzimanjeOtpremniceResponsePreuzimanjeOtpremniceResult PreuzimanjeOtpremniceResult) {
            this.PreuzimanjeOtpremniceResult = PreuzimanjeOtpremniceResult;
        }
    }
}
