// The COVID importer proxy types the first commit's Reference.cs and ImporterSoap use but do not hold
// (the response message, its body, the channel and the client), written in the generated code's form
// from their callers (ImporterSoap.ImportTestaAsync, CovidImporterClient).
namespace CovidImporterServiceReference {
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class ImportTestaResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ImportTestaResponse", Namespace="https://ezdravstveno.hzzo.hr/Covid-19/Importer", Order=0)]
        public CovidImporterServiceReference.ImportTestaResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://ezdravstveno.hzzo.hr/Covid-19/Importer")]
    internal class ImportTestaResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public CovidImporterServiceReference.Odgovor ImportTestaResult;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    internal interface ImporterSoapChannel : CovidImporterServiceReference.ImporterSoap, System.ServiceModel.IClientChannel {
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    internal partial class ImporterSoapClient : System.ServiceModel.ClientBase<CovidImporterServiceReference.ImporterSoap>, CovidImporterServiceReference.ImporterSoap {
        
        public ImporterSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Threading.Tasks.Task<CovidImporterServiceReference.ImportTestaResponse> ImportTestaAsync(CovidImporterServiceReference.ImportTestaRequest request) {
            return base.Channel.ImportTestaAsync(request);
        }
        
        public System.Threading.Tasks.Task<CovidImporterServiceReference.ImportTestaResponse> ImportTestaAsync(CovidImporterServiceReference.Test test) {
            return ((CovidImporterServiceReference.ImporterSoap)(this)).ImportTestaAsync(new CovidImporterServiceReference.ImportTestaRequest(new CovidImporterServiceReference.ImportTestaRequestBody(test)));
        }
    }
}
