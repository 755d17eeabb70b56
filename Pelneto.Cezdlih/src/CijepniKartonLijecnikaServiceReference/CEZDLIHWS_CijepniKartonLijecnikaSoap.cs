namespace CijepniKartonLijecnikaServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.cezdlih.hr/CEZDLIH/WebServices", ConfigurationName="CijepniKartonLijecnikaServiceReference.CEZDLIHWS_CijepniKartonLijecnikaSoap")]
    public interface CEZDLIHWS_CijepniKartonLijecnikaSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cezdlih.hr/CEZDLIH/WebServices/UpitOCijepnimKartonimaIzabranogLijecnika" +
            "", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CijepniKartonLijecnikaServiceReference.UpitOCijepnimKartonimaIzabranogLijecnikaResponse> UpitOCijepnimKartonimaIzabranogLijecnikaAsync(CijepniKartonLijecnikaServiceReference.UpitOCijepnimKartonimaIzabranogLijecnikaRequest request);
    }
}
