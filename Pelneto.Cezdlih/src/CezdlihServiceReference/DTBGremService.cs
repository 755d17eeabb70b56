namespace CezdlihServiceReference
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class SlanjeOtpremniceResponseSlanjeOtpremniceResult {
        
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
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SlanjeOtpremnice", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public class SlanjeOtpremniceRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SlanjeOtpremniceRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.SlanjeOtpremniceSlanjeOtpremniceRequest SlanjeOtpremniceRequest1;
        
        public SlanjeOtpremniceRequest() {
        }
        
        public SlanjeOtpremniceRequest(CezdlihServiceReference.SlanjeOtpremniceSlanjeOtpremniceRequest SlanjeOtpremniceRequest1) {
            this.SlanjeOtpremniceRequest1 = SlanjeOtpremniceRequest1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SlanjeOtpremniceResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public class SlanjeOtpremniceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.SlanjeOtpremniceResponseSlanjeOtpremniceResult SlanjeOtpremniceResult;
        
        public SlanjeOtpremniceResponse() {
        }
        
        public SlanjeOtpremniceResponse(CezdlihServiceReference.SlanjeOtpremniceResponseSlanjeOtpremniceResult SlanjeOtpremniceResult) {
            this.SlanjeOtpremniceResult = SlanjeOtpremniceResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class ObavijestONedolazakNaCijepljenjeObavijestONedolazakNaCijepljenjeRequest {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private PodaciOUstanoviType podaciOUstanoviField;
        
        private OsobniPodaciType necijepljenaOsobaField;
        
        private System.DateTime planiraniDatumCijepljenjaField;
        
        private int sifraVrsteCjepivoField;
        
        private string dozaSlijedCijepljenjaField;
        
        private string napomenaField;
        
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
        public PodaciOUstanoviType PodaciOUstanovi {
            get {
                return this.podaciOUstanoviField;
            }
            set {
                this.podaciOUstanoviField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public OsobniPodaciType NecijepljenaOsoba {
            get {
                return this.necijepljenaOsobaField;
            }
            set {
                this.necijepljenaOsobaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=3)]
        public System.DateTime PlaniraniDatumCijepljenja {
            get {
                return this.planiraniDatumCijepljenjaField;
            }
            set {
                this.planiraniDatumCijepljenjaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int SifraVrsteCjepivo {
            get {
                return this.sifraVrsteCjepivoField;
            }
            set {
                this.sifraVrsteCjepivoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public string DozaSlijedCijepljenja {
            get {
                return this.dozaSlijedCijepljenjaField;
            }
            set {
                this.dozaSlijedCijepljenjaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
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
    public class ObavijestONedolazakNaCijepljenjeResponseObavijestONedolazakNaCijepljenjeResult {
        
        private ZaglavljeOdgovorType identifikatorOdgovorField;
        
        private int statusOdgovoraField;
        
        private ArrayOfListaGresakaTypeGreskeGreske[] listaGresakaField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeOdgovorType identifikatorOdgovor {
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
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ObavijestONedolazakNaCijepljenje", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public class ObavijestONedolazakNaCijepljenjeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ObavijestONedolazakNaCijepljenjeRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.ObavijestONedolazakNaCijepljenjeObavijestONedolazakNaCijepljenjeRequest ObavijestONedolazakNaCijepljenjeRequest1;
        
        public ObavijestONedolazakNaCijepljenjeRequest() {
        }
        
        public ObavijestONedolazakNaCijepljenjeRequest(CezdlihServiceReference.ObavijestONedolazakNaCijepljenjeObavijestONedolazakNaCijepljenjeRequest ObavijestONedolazakNaCijepljenjeRequest1) {
            this.ObavijestONedolazakNaCijepljenjeRequest1 = ObavijestONedolazakNaCijepljenjeRequest1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ObavijestONedolazakNaCijepljenjeResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public class ObavijestONedolazakNaCijepljenjeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.ObavijestONedolazakNaCijepljenjeResponseObavijestONedolazakNaCijepljenjeResult ObavijestONedolazakNaCijepljenjeResult;
        
        public ObavijestONedolazakNaCijepljenjeResponse() {
        }
        
        public ObavijestONedolazakNaCijepljenjeResponse(CezdlihServiceReference.ObavijestONedolazakNaCijepljenjeResponseObavijestONedolazakNaCijepljenjeResult ObavijestONedolazakNaCijepljenjeResult) {
            this.ObavijestONedolazakNaCijepljenjeResult = ObavijestONedolazakNaCijepljenjeResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class ObavijestOCijepljenjeObavijestOCijepljenjeRequest {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private PodaciOUstanoviType podaciOUstanoviField;
        
        private OsobniPodaciType cijepljenaOsobaField;
        
        private ArrayOfAlergijeTypeAlergijeAlergije[] podaciAlergijeField;
        
        private ArrayOfNuspojaveLijekTypeLijekoviLijekovi[] podaciOLijekuField;
        
        private CijepljenjeType cijepljenjeField;
        
        private ReakcijeType[] reakcijeField;
        
        private OboljenjaCijepljenjeType[] oboljenjaField;
        
        private ArrayOfPreparatReakcijaTypePreparatReakcija[] preparatReakcijaField;
        
        private int oznakaCijepljenjaField;
        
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
        public PodaciOUstanoviType PodaciOUstanovi {
            get {
                return this.podaciOUstanoviField;
            }
            set {
                this.podaciOUstanoviField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public OsobniPodaciType CijepljenaOsoba {
            get {
                return this.cijepljenaOsobaField;
            }
            set {
                this.cijepljenaOsobaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=3)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Alergije", IsNullable=false)]
        public ArrayOfAlergijeTypeAlergijeAlergije[] PodaciAlergije {
            get {
                return this.podaciAlergijeField;
            }
            set {
                this.podaciAlergijeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=4)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Lijekovi", IsNullable=false)]
        public ArrayOfNuspojaveLijekTypeLijekoviLijekovi[] PodaciOLijeku {
            get {
                return this.podaciOLijekuField;
            }
            set {
                this.podaciOLijekuField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public CijepljenjeType Cijepljenje {
            get {
                return this.cijepljenjeField;
            }
            set {
                this.cijepljenjeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=6)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Reakcije", IsNullable=false)]
        public ReakcijeType[] Reakcije {
            get {
                return this.reakcijeField;
            }
            set {
                this.reakcijeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=7)]
        [System.Xml.Serialization.XmlArrayItemAttribute("OboljenjaCijepljenje", IsNullable=false)]
        public OboljenjaCijepljenjeType[] Oboljenja {
            get {
                return this.oboljenjaField;
            }
            set {
                this.oboljenjaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=8)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PreparatReakcija", IsNullable=false)]
        public ArrayOfPreparatReakcijaTypePreparatReakcija[] PreparatReakcija {
            get {
                return this.preparatReakcijaField;
            }
            set {
                this.preparatReakcijaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public int OznakaCijepljenja {
            get {
                return this.oznakaCijepljenjaField;
            }
            set {
                this.oznakaCijepljenjaField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class ArrayOfAlergijeTypeAlergijeAlergije {
        
        private string mKBSifraField;
        
        private string napomenaField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string MKBSifra {
            get {
                return this.mKBSifraField;
            }
            set {
                this.mKBSifraField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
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
    public class ArrayOfNuspojaveLijekTypeLijekoviLijekovi {
        
        private string sifraLijekaField;
        
        private string mKBSifraField;
        
        private string napomenaField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string SifraLijeka {
            get {
                return this.sifraLijekaField;
            }
            set {
                this.sifraLijekaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string MKBSifra {
            get {
                return this.mKBSifraField;
            }
            set {
                this.mKBSifraField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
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
    public class ArrayOfPreparatReakcijaTypePreparatReakcija {
        
        private string preparatField;
        
        private string reakcijaField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string Preparat {
            get {
                return this.preparatField;
            }
            set {
                this.preparatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string Reakcija {
            get {
                return this.reakcijaField;
            }
            set {
                this.reakcijaField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class ObavijestOCijepljenjeResponseObavijestOCijepljenjeResult {
        
        private ZaglavljeOdgovorType identifikatorOdgovorField;
        
        private int statusOdgovoraField;
        
        private ArrayOfListaGresakaTypeGreskeGreske[] listaGresakaField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeOdgovorType identifikatorOdgovor {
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
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ObavijestOCijepljenje", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public class ObavijestOCijepljenjeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ObavijestOCijepljenjeRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.ObavijestOCijepljenjeObavijestOCijepljenjeRequest ObavijestOCijepljenjeRequest1;
        
        public ObavijestOCijepljenjeRequest() {
        }
        
        public ObavijestOCijepljenjeRequest(CezdlihServiceReference.ObavijestOCijepljenjeObavijestOCijepljenjeRequest ObavijestOCijepljenjeRequest1) {
            this.ObavijestOCijepljenjeRequest1 = ObavijestOCijepljenjeRequest1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ObavijestOCijepljenjeResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public class ObavijestOCijepljenjeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.ObavijestOCijepljenjeResponseObavijestOCijepljenjeResult ObavijestOCijepljenjeResult;
        
        public ObavijestOCijepljenjeResponse() {
        }
        
        public ObavijestOCijepljenjeResponse(CezdlihServiceReference.ObavijestOCijepljenjeResponseObavijestOCijepljenjeResult ObavijestOCijepljenjeResult) {
            this.ObavijestOCijepljenjeResult = ObavijestOCijepljenjeResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class OtkazivanjeObavijestOCijepljenjeOtkazivanjeObavijestOCijepljenjeRequest {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private string stornoPorukaIDField;
        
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
        public string StornoPorukaID {
            get {
                return this.stornoPorukaIDField;
            }
            set {
                this.stornoPorukaIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class OtkazivanjeObavijestOCijepljenjeResponseOtkazivanjeObavijestOCijepljenjeResult {
        
        private ZaglavljeOdgovorType identifikatorOdgovorField;
        
        private int statusOdgovoraField;
        
        private ArrayOfListaGresakaTypeGreskeGreske[] listaGresakaField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeOdgovorType identifikatorOdgovor {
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
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="OtkazivanjeObavijestOCijepljenje", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public class OtkazivanjeObavijestOCijepljenjeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="OtkazivanjeObavijestOCijepljenjeRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.OtkazivanjeObavijestOCijepljenjeOtkazivanjeObavijestOCijepljenjeRequest OtkazivanjeObavijestOCijepljenjeRequest1;
        
        public OtkazivanjeObavijestOCijepljenjeRequest() {
        }
        
        public OtkazivanjeObavijestOCijepljenjeRequest(CezdlihServiceReference.OtkazivanjeObavijestOCijepljenjeOtkazivanjeObavijestOCijepljenjeRequest OtkazivanjeObavijestOCijepljenjeRequest1) {
            this.OtkazivanjeObavijestOCijepljenjeRequest1 = OtkazivanjeObavijestOCijepljenjeRequest1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="OtkazivanjeObavijestOCijepljenjeResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public class OtkazivanjeObavijestOCijepljenjeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CezdlihServiceReference.OtkazivanjeObavijestOCijepljenjeResponseOtkazivanjeObavijestOCijepljenjeResult OtkazivanjeObavijestOCijepljenjeResult;
        
        public OtkazivanjeObavijestOCijepljenjeResponse() {
        }
        
        public OtkazivanjeObavijestOCijepljenjeResponse(CezdlihServiceReference.OtkazivanjeObavijestOCijepljenjeResponseOtkazivanjeObavijestOCijepljenjeResult OtkazivanjeObavijestOCijepljenjeResult) {
            this.OtkazivanjeObavijestOCijepljenjeResult = OtkazivanjeObavijestOCijepljenjeResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public class PrijavaNuspojaveCijepljenjaPrijavaNuspojaveCijepljenjaRequest {
        
        private ZaglavljeZahtjevType identifikatorZahtjevField;
        
        private PodaciOUstanoviType podaciOUstanoviField;
        
        private OsobniPodaciType cijepljenaOsobaField;
        
        private PreparatType preparatField;
        
        private ReakcijeType[] reakcijeField;
        
        private OboljenjaCijepljenjeType[] oboljenjaField;
        
        private ArrayOfPreparatReakcijaTypePreparatReakcija[] preparatReakcijaField;
        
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
        public PodaciOUstanoviType PodaciOUstanovi {
            get {
                return this.podaciOUstanoviField;
            }
            set {
                this.podaciOUstanoviField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public OsobniPodaciType CijepljenaOsoba {
            get {
                return this.cijepljenaOsobaField;
            }
            set {
                this.cijepljenaOsobaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public PreparatType Preparat {
            get {
                return this.preparatField;
            }
            set {
                this.preparatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=4)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Reakcije", IsNullable=false)]
        public ReakcijeType[] Reakcije {
            get {
                return this.reakcijeField;
            }
            set {
                this.reakcijeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=5)]
        [System.Xml.Serialization.XmlArrayItemAttribute("OboljenjaCijepljenje", IsNullable=false)]
        public OboljenjaCijepljenjeType[] Oboljenja {
            get {
                return this.oboljenjaField;
            }
            set {
                this.oboljenjaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=6)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PreparatReakcija", IsNullable=false)]
        public ArrayOfPreparatReakcijaTypePreparatReakcija[] PreparatReakcija {
            get {
                return this.preparatReakcijaField;
            }
            set {
                this.preparatReakcijaField = value;
            }
        }
    }
}
