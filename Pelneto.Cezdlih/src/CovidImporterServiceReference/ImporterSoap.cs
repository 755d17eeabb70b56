namespace CovidImporterServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="https://ezdravstveno.hzzo.hr/Covid-19/Importer", ConfigurationName="CovidImporterServiceReference.ImporterSoap")]
    internal interface ImporterSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="https://ezdravstveno.hzzo.hr/Covid-19/Importer/ImportTesta", ReplyAction="*")]
        System.Threading.Tasks.Task<CovidImporterServiceReference.ImportTestaResponse> ImportTestaAsync(CovidImporterServiceReference.ImportTestaRequest request);
    }
}
