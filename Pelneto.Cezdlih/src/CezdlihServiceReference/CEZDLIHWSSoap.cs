namespace CezdlihServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices")]
    public enum Spol {
        
        Musko,
        
        Zensko,
        
        Nepoznato,
        
        Nerazlucivo,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IncludeInSchema=false)]
    public enum ItemChoiceType {
        
        BrojPutneIsprave,
        
        EUKartica,
        
        InterniIdentifikator,
        
        MBO,
        
        OIB,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IncludeInSchema=false)]
    public enum ItemChoiceType1 {
        
        BrojPutneIsprave,
        
        EUKartica,
        
        InterniIdentifikator,
        
        MBO,
        
        OIB,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", IncludeInSchema=false)]
    public enum ItemChoiceType2 {
        
        BrojPutneIsprave,
        
        EUKartica,
        
        InterniIdentifikator,
        
        MBO,
        
        OIB,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", ConfigurationName="CezdlihServiceReference.CEZDLIHWSSoap")]
    public interface CEZDLIHWSSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/PreuzimanjePlanaImunizacije", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.PreuzimanjePlanaImunizacijeResponse> PreuzimanjePlanaImunizacijeAsync(CezdlihServiceReference.PreuzimanjePlanaImunizacijeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/SlanjePlanaImunizacije", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.SlanjePlanaImunizacijeResponse> SlanjePlanaImunizacijeAsync(CezdlihServiceReference.SlanjePlanaImunizacijeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/SlanjeNarudzbenica", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.SlanjeNarudzbenicaResponse> SlanjeNarudzbenicaAsync(CezdlihServiceReference.SlanjeNarudzbenicaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/PreuzimanjeOtpremnice", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.PreuzimanjeOtpremniceResponse> PreuzimanjeOtpremniceAsync(CezdlihServiceReference.PreuzimanjeOtpremniceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/SlanjePrimke", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.SlanjePrimkeResponse> SlanjePrimkeAsync(CezdlihServiceReference.SlanjePrimkeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/ObavijestOPovratuOtpisuCjepiva", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.ObavijestOPovratuOtpisuCjepivaResponse> ObavijestOPovratuOtpisuCjepivaAsync(CezdlihServiceReference.ObavijestOPovratuOtpisuCjepivaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/SlanjeOtpremnice", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.SlanjeOtpremniceResponse> SlanjeOtpremniceAsync(CezdlihServiceReference.SlanjeOtpremniceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/ObavijestONedolazakNaCijepljenje", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.ObavijestONedolazakNaCijepljenjeResponse> ObavijestONedolazakNaCijepljenjeAsync(CezdlihServiceReference.ObavijestONedolazakNaCijepljenjeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/ObavijestOCijepljenje", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.ObavijestOCijepljenjeResponse> ObavijestOCijepljenjeAsync(CezdlihServiceReference.ObavijestOCijepljenjeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/OtkazivanjeObavijestOCijepljenje", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.OtkazivanjeObavijestOCijepljenjeResponse> OtkazivanjeObavijestOCijepljenjeAsync(CezdlihServiceReference.OtkazivanjeObavijestOCijepljenjeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/PrijavaNuspojaveCijepljenja", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.PrijavaNuspojaveCijepljenjaResponse> PrijavaNuspojaveCijepljenjaAsync(CezdlihServiceReference.PrijavaNuspojaveCijepljenjaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/UpitOCijepnomKartonuOsobe", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.UpitOCijepnomKartonuOsobeResponse> UpitOCijepnomKartonuOsobeAsync(CezdlihServiceReference.UpitOCijepnomKartonuOsobeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/PreuzimanjeZip", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.PreuzimanjeZipResponse> PreuzimanjeZipAsync(CezdlihServiceReference.PreuzimanjeZipRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/SlanjeZip", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.SlanjeZipResponse> SlanjeZipAsync(CezdlihServiceReference.SlanjeZipRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/SlanjeLager", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.SlanjeLagerResponse> SlanjeLagerAsync(CezdlihServiceReference.SlanjeLagerRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/StatusLijecenjaPacijenta", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.StatusLijecenjaPacijentaResponseStatusLijecenjaPacijentaResult> StatusLijecenjaPacijentaAsync(CezdlihServiceReference.StatusLijecenjaPacijentaZahtjevZaStatusLijecenjaPacijenta ZahtjevZaStatusLijecenjaPacijenta);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/PrijavaZainteresiranih", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.PrijavaZainteresiranihResponse> PrijavaZainteresiranihAsync(CezdlihServiceReference.PrijavaZainteresiranihRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/OtkazivanjePrijavaZainteresiranih", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.OtkazivanjePrijavaZainteresiranihResponse> OtkazivanjePrijavaZainteresiranihAsync(CezdlihServiceReference.OtkazivanjePrijavaZainteresiranihRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/PreuzimanjePrijavaZainteresiranih", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CezdlihServiceReference.PreuzimanjePrijavaZainteresiranihResponse> PreuzimanjePrijavaZainteresiranihAsync(CezdlihServiceReference.PreuzimanjePrijavaZainteresiranihRequest request);
    }
}
