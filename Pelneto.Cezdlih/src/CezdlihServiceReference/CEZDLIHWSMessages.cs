namespace CezdlihServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class PrijavaNuspojaveCijepljenjaResponsePrijavaNuspojaveCijepljenjaResult {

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

        [System.Xml.Serialization.XmlArray(Order=2)]
        [System.Xml.Serialization.XmlArrayItem("Greske", IsNullable=false)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="PrijavaNuspojaveCijepljenja", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class PrijavaNuspojaveCijepljenjaRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="PrijavaNuspojaveCijepljenjaRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PrijavaNuspojaveCijepljenjaPrijavaNuspojaveCijepljenjaRequest PrijavaNuspojaveCijepljenjaRequest1;
        
        public PrijavaNuspojaveCijepljenjaRequest() {
        }
        
        public PrijavaNuspojaveCijepljenjaRequest(PrijavaNuspojaveCijepljenjaPrijavaNuspojaveCijepljenjaRequest PrijavaNuspojaveCijepljenjaRequest1) {
            this.PrijavaNuspojaveCijepljenjaRequest1 = PrijavaNuspojaveCijepljenjaRequest1;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PrijavaNuspojaveCijepljenjaResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class PrijavaNuspojaveCijepljenjaResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PrijavaNuspojaveCijepljenjaResponsePrijavaNuspojaveCijepljenjaResult PrijavaNuspojaveCijepljenjaResult;
        
        public PrijavaNuspojaveCijepljenjaResponse() {
        }
        
        public PrijavaNuspojaveCijepljenjaResponse(PrijavaNuspojaveCijepljenjaResponsePrijavaNuspojaveCijepljenjaResult PrijavaNuspojaveCijepljenjaResult) {
            this.PrijavaNuspojaveCijepljenjaResult = PrijavaNuspojaveCijepljenjaResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class UpitOCijepnomKartonuOsobeUpitOCijepnomKartonuOsobeRequest {

        private ZaglavljeZahtjevType identifikatorZahtjevField;

        private string itemField;

        private ItemChoiceType1 itemElementNameField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeZahtjevType identifikatorZahtjev {
            get {
                return this.identifikatorZahtjevField;
            }
            set {
                this.identifikatorZahtjevField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("BrojPutneIsprave", typeof(string), Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("EUKartica", typeof(string), Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("InterniIdentifikator", typeof(string), Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("MBO", typeof(string), Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("OIB", typeof(string), Order=1)]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType1 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class UpitOCijepnomKartonuOsobeResponseUpitOCijepnomKartonuOsobeResult {
        
        private ZaglavljeOdgovorType identifikatorOdgovorField;

        private OsobniPodaciType osobniPodaciField;

        private ArrayOfAlergijeTypeAlergijeAlergije[] podaciAlergijeField;

        private ArrayOfNuspojaveLijekTypeLijekoviLijekovi[] podaciOLijekuField;

        private UpitOCijepnomKartonuOsobeResponseUpitOCijepnomKartonuOsobeResultCijepniKarton[] cijepniKartonField;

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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public OsobniPodaciType OsobniPodaci {
            get {
                return this.osobniPodaciField;
            }
            set {
                this.osobniPodaciField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=2)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Alergije", IsNullable=false)]
        public ArrayOfAlergijeTypeAlergijeAlergije[] PodaciAlergije {
            get {
                return this.podaciAlergijeField;
            }
            set {
                this.podaciAlergijeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=3)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Lijekovi", IsNullable=false)]
        public ArrayOfNuspojaveLijekTypeLijekoviLijekovi[] PodaciOLijeku {
            get {
                return this.podaciOLijekuField;
            }
            set {
                this.podaciOLijekuField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CijepniKarton", Order=4)]
        public UpitOCijepnomKartonuOsobeResponseUpitOCijepnomKartonuOsobeResultCijepniKarton[] CijepniKarton {
            get {
                return this.cijepniKartonField;
            }
            set {
                this.cijepniKartonField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int StatusOdgovora {
            get {
                return this.statusOdgovoraField;
            }
            set {
                this.statusOdgovoraField = value;
            }
        }

        [System.Xml.Serialization.XmlArray(Order=6)]
        [System.Xml.Serialization.XmlArrayItem("Greske", IsNullable=false)]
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
    public partial class UpitOCijepnomKartonuOsobeResponseUpitOCijepnomKartonuOsobeResultCijepniKarton {

        private PodaciOUstanoviType podaciOUstanoviField;

        private CijepljenjeType cijepljenjeField;

        private ReakcijeType[] reakcijeField;

        private OboljenjaCijepljenjeType[] oboljenjaField;

        private ArrayOfPreparatReakcijaTypePreparatReakcija[] preparatReakcijaField;

        private int oznakaCijepljenjaField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public PodaciOUstanoviType PodaciOUstanovi {
            get {
                return this.podaciOUstanoviField;
            }
            set {
                this.podaciOUstanoviField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public CijepljenjeType Cijepljenje {
            get {
                return this.cijepljenjeField;
            }
            set {
                this.cijepljenjeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=2)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Reakcije", IsNullable=false)]
        public ReakcijeType[] Reakcije {
            get {
                return this.reakcijeField;
            }
            set {
                this.reakcijeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=3)]
        [System.Xml.Serialization.XmlArrayItemAttribute("OboljenjaCijepljenje", IsNullable=false)]
        public OboljenjaCijepljenjeType[] Oboljenja {
            get {
                return this.oboljenjaField;
            }
            set {
                this.oboljenjaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=4)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PreparatReakcija", IsNullable=false)]
        public ArrayOfPreparatReakcijaTypePreparatReakcija[] PreparatReakcija {
            get {
                return this.preparatReakcijaField;
            }
            set {
                this.preparatReakcijaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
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
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpitOCijepnomKartonuOsobe", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class UpitOCijepnomKartonuOsobeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpitOCijepnomKartonuOsobeRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public UpitOCijepnomKartonuOsobeUpitOCijepnomKartonuOsobeRequest UpitOCijepnomKartonuOsobeRequest1;
        
        public UpitOCijepnomKartonuOsobeRequest() {
        }
        
        public UpitOCijepnomKartonuOsobeRequest(UpitOCijepnomKartonuOsobeUpitOCijepnomKartonuOsobeRequest UpitOCijepnomKartonuOsobeRequest1) {
            this.UpitOCijepnomKartonuOsobeRequest1 = UpitOCijepnomKartonuOsobeRequest1;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpitOCijepnomKartonuOsobeResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class UpitOCijepnomKartonuOsobeResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public UpitOCijepnomKartonuOsobeResponseUpitOCijepnomKartonuOsobeResult UpitOCijepnomKartonuOsobeResult;
        
        public UpitOCijepnomKartonuOsobeResponse() {
        }
        
        public UpitOCijepnomKartonuOsobeResponse(UpitOCijepnomKartonuOsobeResponseUpitOCijepnomKartonuOsobeResult UpitOCijepnomKartonuOsobeResult) {
            this.UpitOCijepnomKartonuOsobeResult = UpitOCijepnomKartonuOsobeResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class PreuzimanjeZipPreuzimanjeZipRequest {

        private ZaglavljeZahtjevType identifikatorZahtjevField;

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
    public partial class PreuzimanjeZipResponsePreuzimanjeZipResult {

        private ZaglavljeOdgovorType identifikatorOdgovorField;

        private byte[] zipDatotekaField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public ZaglavljeOdgovorType IdentifikatorOdgovor {
            get {
                return this.identifikatorOdgovorField;
            }
            set {
                this.identifikatorOdgovorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=1)]
        public byte[] ZipDatoteka {
            get {
                return this.zipDatotekaField;
            }
            set {
                this.zipDatotekaField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PreuzimanjeZip", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class PreuzimanjeZipRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="PreuzimanjeZipRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PreuzimanjeZipPreuzimanjeZipRequest PreuzimanjeZipRequest1;
        
        public PreuzimanjeZipRequest() {
        }
        
        public PreuzimanjeZipRequest(PreuzimanjeZipPreuzimanjeZipRequest PreuzimanjeZipRequest1) {
            this.PreuzimanjeZipRequest1 = PreuzimanjeZipRequest1;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PreuzimanjeZipResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class PreuzimanjeZipResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PreuzimanjeZipResponsePreuzimanjeZipResult PreuzimanjeZipResult;
        
        public PreuzimanjeZipResponse() {
        }
        
        public PreuzimanjeZipResponse(PreuzimanjeZipResponsePreuzimanjeZipResult PreuzimanjeZipResult) {
            this.PreuzimanjeZipResult = PreuzimanjeZipResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class SlanjeZipSlanjeZipRequest {

        private ZaglavljeZahtjevType identifikatorZahtjevField;

        private string sifraUstanoveField;

        private byte[] zipDatotekaField;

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
        public string SifraUstanove {
            get {
                return this.sifraUstanoveField;
            }
            set {
                this.sifraUstanoveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=2)]
        public byte[] ZipDatoteka {
            get {
                return this.zipDatotekaField;
            }
            set {
                this.zipDatotekaField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class SlanjeZipResponseSlanjeZipResult {

        private ZaglavljeOdgovorType identifikatorOdgovorField;

        private int statusOdgovorField;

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
        public int StatusOdgovor {
            get {
                return this.statusOdgovorField;
            }
            set {
                this.statusOdgovorField = value;
            }
        }

        [System.Xml.Serialization.XmlArray(Order=2)]
        [System.Xml.Serialization.XmlArrayItem("Greske", IsNullable=false)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="SlanjeZip", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class SlanjeZipRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="SlanjeZipRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SlanjeZipSlanjeZipRequest SlanjeZipRequest1;
        
        public SlanjeZipRequest() {
        }
        
        public SlanjeZipRequest(SlanjeZipSlanjeZipRequest SlanjeZipRequest1) {
            this.SlanjeZipRequest1 = SlanjeZipRequest1;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SlanjeZipResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class SlanjeZipResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SlanjeZipResponseSlanjeZipResult SlanjeZipResult;
        
        public SlanjeZipResponse() {
        }
        
        public SlanjeZipResponse(SlanjeZipResponseSlanjeZipResult SlanjeZipResult) {
            this.SlanjeZipResult = SlanjeZipResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class SlanjeLagerSlanjeLagerRequest {

        private ZaglavljeZahtjevType identifikatorZahtjevField;

        private string sifraUstanoveField;

        private SlanjeLagerSlanjeLagerRequestLager[] lagerField;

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
        public string SifraUstanove {
            get {
                return this.sifraUstanoveField;
            }
            set {
                this.sifraUstanoveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Lager", IsNullable=true, Order=2)]
        public SlanjeLagerSlanjeLagerRequestLager[] Lager {
            get {
                return this.lagerField;
            }
            set {
                this.lagerField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class SlanjeLagerSlanjeLagerRequestLager {

        private int sifraVrsteCjepivaField;

        private string serijaField;

        private System.DateTime rokUporabeField;

        private string halmedSifraCjepivaField;

        private int kolicinaCjepivaField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int SifraVrsteCjepiva {
            get {
                return this.sifraVrsteCjepivaField;
            }
            set {
                this.sifraVrsteCjepivaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string Serija {
            get {
                return this.serijaField;
            }
            set {
                this.serijaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=2)]
        public System.DateTime RokUporabe {
            get {
                return this.rokUporabeField;
            }
            set {
                this.rokUporabeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string HalmedSifraCjepiva {
            get {
                return this.halmedSifraCjepivaField;
            }
            set {
                this.halmedSifraCjepivaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int KolicinaCjepiva {
            get {
                return this.kolicinaCjepivaField;
            }
            set {
                this.kolicinaCjepivaField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public partial class SlanjeLagerResponseSlanjeLagerResult {

        private ZaglavljeOdgovorType identifikatorOdgovorField;

        private int statusOdgovorField;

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
        public int StatusOdgovor {
            get {
                return this.statusOdgovorField;
            }
            set {
                this.statusOdgovorField = value;
            }
        }

        [System.Xml.Serialization.XmlArray(Order=2)]
        [System.Xml.Serialization.XmlArrayItem("Greske", IsNullable=false)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="SlanjeLager", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class SlanjeLagerRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="SlanjeLagerRequest", Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SlanjeLagerSlanjeLagerRequest SlanjeLagerRequest1;
        
        public SlanjeLagerRequest() {
        }
        
        public SlanjeLagerRequest(SlanjeLagerSlanjeLagerRequest SlanjeLagerRequest1) {
            this.SlanjeLagerRequest1 = SlanjeLagerRequest1;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SlanjeLagerResponse", WrapperNamespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IsWrapped=true)]
    public partial class SlanjeLagerResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SlanjeLagerResponseSlanjeLagerResult SlanjeLagerResult;
        
        public SlanjeLagerResponse() {
        }
        
        public SlanjeLagerResponse(SlanjeLagerResponseSlanjeLagerResult SlanjeLagerResult) {
            this.SlanjeLagerResult = SlanjeLagerResult;
        }
    }
}
