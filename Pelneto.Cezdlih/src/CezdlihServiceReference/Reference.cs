namespace CezdlihServiceReference {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class SlanjePrimkeSlanjePrimkeRequest {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private string sifraUstanoveField;
        
        private string brojOtpremniceField;
        
        private string brojNarudzbeniceField;
        
        private string brojPrimkeField;
        
        private ArrayOfStavkeCjepivaTypeCjepivoCjepivo[] cjepivaField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeZahtjevType IdentifikatorZahtjev {
            get {
                return this.identifikatorZahtjevField;
            }
            set {
                this.identifikatorZahtjevField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string SifraUstanove {
            get {
                return this.sifraUstanoveField;
            }
            set {
                this.sifraUstanoveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string BrojOtpremnice {
            get {
                return this.brojOtpremniceField;
            }
            set {
                this.brojOtpremniceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string BrojNarudzbenice {
            get {
                return this.brojNarudzbeniceField;
            }
            set {
                this.brojNarudzbeniceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string BrojPrimke {
            get {
                return this.brojPrimkeField;
            }
            set {
                this.brojPrimkeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=5)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Cjepivo")]
        public ArrayOfStavkeCjepivaTypeCjepivoCjepivo[] Cjepiva {
            get {
                return this.cjepivaField;
            }
            set {
                this.cjepivaField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class ArrayOfStavkeCjepivaTypeCjepivoCjepivo {
        
        private string jedinstvenaSifraCjepivaField;
        
        private string generickoImeCjepivaField;
        
        private string zasticenoImeCjepivaField;
        
        private int sifraVrsteCjepivaField;
        
        private string nazivProizvodacaCjepivaField;
        
        private string aTK10SifraCjepivaField;
        
        private string jedinicaMjereField;
        
        private string serijaField;
        
        private System.DateTime rokUporabeField;
        
        private int dozaField;
        
        private System.Nullable<int> kolicinaOriginalnihPakiranjaField;

        private bool kolicinaOriginalnihPakiranjaFieldSpecified;

        private string prezentacijaCjepivaField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string JedinstvenaSifraCjepiva {
            get {
                return this.jedinstvenaSifraCjepivaField;
            }
            set {
                this.jedinstvenaSifraCjepivaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string GenerickoImeCjepiva {
            get {
                return this.generickoImeCjepivaField;
            }
            set {
                this.generickoImeCjepivaField = value;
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
        public string NazivProizvodacaCjepiva {
            get {
                return this.nazivProizvodacaCjepivaField;
            }
            set {
                this.nazivProizvodacaCjepivaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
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
        public string Serija {
            get {
                return this.serijaField;
            }
            set {
                this.serijaField = value;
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
        public int Doza {
            get {
                return this.dozaField;
            }
            set {
                this.dozaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=10)]
        public System.Nullable<int> KolicinaOriginalnihPakiranja {
            get {
                return this.kolicinaOriginalnihPakiranjaField;
            }
            set {
                this.kolicinaOriginalnihPakiranjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KolicinaOriginalnihPakiranjaSpecified {
            get {
                return this.kolicinaOriginalnihPakiranjaFieldSpecified;
            }
            set {
                this.kolicinaOriginalnihPakiranjaFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public string PrezentacijaCjepiva {
            get {
                return this.prezentacijaCjepivaField;
            }
            set {
                this.prezentacijaCjepivaField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class SlanjePrimkeResponseSlanjePrimkeResult {
        
        private ZaglavljeOdgovorType identifikatorOdgovorField;
        
        private int statusOdgovorField;
        
        private ArrayOfListaGresakaTypeGreskeGreske[] listaGresakaField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeOdgovorType IdentifikatorOdgovor {
            get {
                return this.identifikatorOdgovorField;
            }
            set {
                this.identifikatorOdgovorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int StatusOdgovor {
            get {
                return this.statusOdgovorField;
            }
            set {
                this.statusOdgovorField = value;
            }
        }
        
        /// <remarks/>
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
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SlanjePrimke", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class SlanjePrimkeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SlanjePrimkeRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.SlanjePrimkeSlanjePrimkeRequest SlanjePrimkeRequest1;
        
        public SlanjePrimkeRequest() {
        }
        
        public SlanjePrimkeRequest(CezdlihServiceReference.SlanjePrimkeSlanjePrimkeRequest SlanjePrimkeRequest1) {
            this.SlanjePrimkeRequest1 = SlanjePrimkeRequest1;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SlanjePrimkeResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class SlanjePrimkeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.SlanjePrimkeResponseSlanjePrimkeResult SlanjePrimkeResult;
        
        public SlanjePrimkeResponse() {
        }
        
        public SlanjePrimkeResponse(CezdlihServiceReference.SlanjePrimkeResponseSlanjePrimkeResult SlanjePrimkeResult) {
            this.SlanjePrimkeResult = SlanjePrimkeResult;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class ObavijestOPovratuOtpisuCjepivaObavijestOPovratuOtpisuCjepivaRequest {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private string sifraUstanovePosiljateljaField;
        
        private string sifraUstanovePrimateljaField;
        
        private string brojObavijestiOPovratuOtpisuField;
        
        private System.DateTime datumObavijestiOPovratuOtpisuField;
        
        private int sifraRazlogaField;
        
        private ArrayOfStavkeCjepivaTypeCjepivo1VracenoOtpisanoCjepivo[] vracenihOtpisanihCjepivaField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeZahtjevType IdentifikatorZahtjev {
            get {
                return this.identifikatorZahtjevField;
            }
            set {
                this.identifikatorZahtjevField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string SifraUstanovePosiljatelja {
            get {
                return this.sifraUstanovePosiljateljaField;
            }
            set {
                this.sifraUstanovePosiljateljaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string SifraUstanovePrimatelja {
            get {
                return this.sifraUstanovePrimateljaField;
            }
            set {
                this.sifraUstanovePrimateljaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string BrojObavijestiOPovratuOtpisu {
            get {
                return this.brojObavijestiOPovratuOtpisuField;
            }
            set {
                this.brojObavijestiOPovratuOtpisuField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=4)]
        public System.DateTime DatumObavijestiOPovratuOtpisu {
            get {
                return this.datumObavijestiOPovratuOtpisuField;
            }
            set {
                this.datumObavijestiOPovratuOtpisuField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int SifraRazloga {
            get {
                return this.sifraRazlogaField;
            }
            set {
                this.sifraRazlogaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=6)]
        [System.Xml.Serialization.XmlArrayItemAttribute("VracenoOtpisanoCjepivo", IsNullable=false)]
        public ArrayOfStavkeCjepivaTypeCjepivo1VracenoOtpisanoCjepivo[] VracenihOtpisanihCjepiva {
            get {
                return this.vracenihOtpisanihCjepivaField;
            }
            set {
                this.vracenihOtpisanihCjepivaField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class ArrayOfStavkeCjepivaTypeCjepivo1VracenoOtpisanoCjepivo {
        
        private string jedinstvenaSifraCjepivaField;
        
        private string generickoImeCjepivaField;
        
        private string zasticenoImeCjepivaField;
        
        private int sifraVrsteCjepivaField;
        
        private string nazivProizvodacaCjepivaField;
        
        private string aTK10SifraCjepivaField;
        
        private string jedinicaMjereField;
        
        private string serijaField;
        
        private System.DateTime rokUporabeField;
        
        private int dozaField;
        
        private System.Nullable<int> kolicinaOriginalnihPakiranjaField;

        private bool kolicinaOriginalnihPakiranjaFieldSpecified;

        private string prezentacijaCjepivaField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string JedinstvenaSifraCjepiva {
            get {
                return this.jedinstvenaSifraCjepivaField;
            }
            set {
                this.jedinstvenaSifraCjepivaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string GenerickoImeCjepiva {
            get {
                return this.generickoImeCjepivaField;
            }
            set {
                this.generickoImeCjepivaField = value;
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
        public string NazivProizvodacaCjepiva {
            get {
                return this.nazivProizvodacaCjepivaField;
            }
            set {
                this.nazivProizvodacaCjepivaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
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
        public string Serija {
            get {
                return this.serijaField;
            }
            set {
                this.serijaField = value;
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
        public int Doza {
            get {
                return this.dozaField;
            }
            set {
                this.dozaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=10)]
        public System.Nullable<int> KolicinaOriginalnihPakiranja {
            get {
                return this.kolicinaOriginalnihPakiranjaField;
            }
            set {
                this.kolicinaOriginalnihPakiranjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KolicinaOriginalnihPakiranjaSpecified {
            get {
                return this.kolicinaOriginalnihPakiranjaFieldSpecified;
            }
            set {
                this.kolicinaOriginalnihPakiranjaFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public string PrezentacijaCjepiva {
            get {
                return this.prezentacijaCjepivaField;
            }
            set {
                this.prezentacijaCjepivaField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class ObavijestOPovratuOtpisuCjepivaResponseObavijestOPovratuOtpisuCjepivaResult {
        
        private ZaglavljeOdgovorType identifikatorOdgovorField;
        
        private int statusOdgovoraField;
        
        private ArrayOfListaGresakaTypeGreskeGreske[] listaGresakaField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeOdgovorType IdentifikatorOdgovor {
            get {
                return this.identifikatorOdgovorField;
            }
            set {
                this.identifikatorOdgovorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int StatusOdgovora {
            get {
                return this.statusOdgovoraField;
            }
            set {
                this.statusOdgovoraField = value;
            }
        }
        
        /// <remarks/>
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
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ObavijestOPovratuOtpisuCjepiva", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class ObavijestOPovratuOtpisuCjepivaRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ObavijestOPovratuOtpisuCjepivaRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.ObavijestOPovratuOtpisuCjepivaObavijestOPovratuOtpisuCjepivaRequest ObavijestOPovratuOtpisuCjepivaRequest1;
        
        public ObavijestOPovratuOtpisuCjepivaRequest() {
        }
        
        public ObavijestOPovratuOtpisuCjepivaRequest(CezdlihServiceReference.ObavijestOPovratuOtpisuCjepivaObavijestOPovratuOtpisuCjepivaRequest ObavijestOPovratuOtpisuCjepivaRequest1) {
            this.ObavijestOPovratuOtpisuCjepivaRequest1 = ObavijestOPovratuOtpisuCjepivaRequest1;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ObavijestOPovratuOtpisuCjepivaResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class ObavijestOPovratuOtpisuCjepivaResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.ObavijestOPovratuOtpisuCjepivaResponseObavijestOPovratuOtpisuCjepivaResult ObavijestOPovratuOtpisuCjepivaResult;
        
        public ObavijestOPovratuOtpisuCjepivaResponse() {
        }
        
        public ObavijestOPovratuOtpisuCjepivaResponse(CezdlihServiceReference.ObavijestOPovratuOtpisuCjepivaResponseObavijestOPovratuOtpisuCjepivaResult ObavijestOPovratuOtpisuCjepivaResult) {
            this.ObavijestOPovratuOtpisuCjepivaResult = ObavijestOPovratuOtpisuCjepivaResult;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class SlanjeOtpremniceSlanjeOtpremniceRequest {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private string sifraUstanovePosiljateljaField;
        
        private string sifraUstanovePrimateljaField;
        
        private string podaciOSkladistuNaKojeSeIzdajeField;
        
        private string podaciOLokacijiSkladistaField;
        
        private string podaciOSkladistuSKojeSeIzdajeField;
        
        private string brojNarudzbeniceField;
        
        private string brojOtpremniceField;
        
        private System.DateTime datumOtpremniceField;
        
        private System.Nullable<System.DateTime> planiraniDatumDostaveField;

        private bool planiraniDatumDostaveFieldSpecified;
        
        private ArrayOfSlanjeOtpremniceZahtjevIzdanoCjepivoIzdanoCjepivo[] popisIzdanihCjepivaField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeZahtjevType IdentifikatorZahtjev {
            get {
                return this.identifikatorZahtjevField;
            }
            set {
                this.identifikatorZahtjevField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string SifraUstanovePosiljatelja {
            get {
                return this.sifraUstanovePosiljateljaField;
            }
            set {
                this.sifraUstanovePosiljateljaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string SifraUstanovePrimatelja {
            get {
                return this.sifraUstanovePrimateljaField;
            }
            set {
                this.sifraUstanovePrimateljaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string PodaciOSkladistuNaKojeSeIzdaje {
            get {
                return this.podaciOSkladistuNaKojeSeIzdajeField;
            }
            set {
                this.podaciOSkladistuNaKojeSeIzdajeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string PodaciOLokacijiSkladista {
            get {
                return this.podaciOLokacijiSkladistaField;
            }
            set {
                this.podaciOLokacijiSkladistaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public string PodaciOSkladistuSKojeSeIzdaje {
            get {
                return this.podaciOSkladistuSKojeSeIzdajeField;
            }
            set {
                this.podaciOSkladistuSKojeSeIzdajeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=6)]
        public string BrojNarudzbenice {
            get {
                return this.brojNarudzbeniceField;
            }
            set {
                this.brojNarudzbeniceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=7)]
        public string BrojOtpremnice {
            get {
                return this.brojOtpremniceField;
            }
            set {
                this.brojOtpremniceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=8)]
        public System.DateTime DatumOtpremnice {
            get {
                return this.datumOtpremniceField;
            }
            set {
                this.datumOtpremniceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=9)]
        public System.Nullable<System.DateTime> PlaniraniDatumDostave {
            get {
                return this.planiraniDatumDostaveField;
            }
            set {
                this.planiraniDatumDostaveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlaniraniDatumDostaveSpecified {
            get {
                return this.planiraniDatumDostaveFieldSpecified;
            }
            set {
                this.planiraniDatumDostaveFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=10)]
        [System.Xml.Serialization.XmlArrayItemAttribute("IzdanoCjepivo", IsNullable=false)]
        public ArrayOfSlanjeOtpremniceZahtjevIzdanoCjepivoIzdanoCjepivo[] PopisIzdanihCjepiva {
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
    public partial class ArrayOfSlanjeOtpremniceZahtjevIzdanoCjepivoIzdanoCjepivo {
        
        private string jedinstvenaSifraCjepivaField;
        
        private string generickoImeCjepivaField;
        
        private string zasticenoImeCjepivaField;
        
        private int sifraVrsteCjepivaField;
        
        private string nazivProizvodacaCjepivaField;
        
        private string aTK10SifraCjepivaField;
        
        private string jedinicaMjereField;
        
        private string serijaField;
        
        private System.DateTime rokUporabeField;
        
        private int narucenihDozaField;
        
        private int izdanaKolicinaField;
        
        private System.Nullable<int> kolicinaOriginalnihPakiranjaField;

        private bool kolicinaOriginalnihPakiranjaFieldSpecified;

        private string prezentacijaCjepivaField;
        
        private string indikatorZamrzavanjaField;
        
        private string vVMStatusField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string JedinstvenaSifraCjepiva {
            get {
                return this.jedinstvenaSifraCjepivaField;
            }
            set {
                this.jedinstvenaSifraCjepivaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string GenerickoImeCjepiva {
            get {
                return this.generickoImeCjepivaField;
            }
            set {
                this.generickoImeCjepivaField = value;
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
        public string NazivProizvodacaCjepiva {
            get {
                return this.nazivProizvodacaCjepivaField;
            }
            set {
                this.nazivProizvodacaCjepivaField = value;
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
        public string Serija {
            get {
                return this.serijaField;
            }
            set {
                this.serijaField = value;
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
        public int IzdanaKolicina {
            get {
                return this.izdanaKolicinaField;
            }
            set {
                this.izdanaKolicinaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public System.Nullable<int> KolicinaOriginalnihPakiranja {
            get {
                return this.kolicinaOriginalnihPakiranjaField;
            }
            set {
                this.kolicinaOriginalnihPakiranjaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KolicinaOriginalnihPakiranjaSpecified {
            get {
                return this.kolicinaOriginalnihPakiranjaFieldSpecified;
            }
            set {
                this.kolicinaOriginalnihPakiranjaFieldSpecified = value;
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
        public string IndikatorZamrzavanja {
            get {
                return this.indikatorZamrzavanjaField;
            }
            set {
                this.indikatorZamrzavanjaField = value;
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
}
