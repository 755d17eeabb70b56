namespace PrijavaZarazneBolesti.XDSbRegistry {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DocumentRegistry_PortTypeClient : System.ServiceModel.ClientBase<PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType>, PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType {
        public DocumentRegistry_PortTypeClient() {
        }
        public DocumentRegistry_PortTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        public DocumentRegistry_PortTypeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        public DocumentRegistry_PortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        public DocumentRegistry_PortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
#if XDSB_UNUSED_OPERATIONS // operations and known types no ITI client calls; their HL7 types stay out of the build (README)
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterDocumentSetbResponse PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType.DocumentRegistry_RegisterDocumentSetb(PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterDocumentSetb request) {
            return base.Channel.DocumentRegistry_RegisterDocumentSetb(request);
        }
        
        public PrijavaZarazneBolesti.XDSbRegistry.RegistryResponseType DocumentRegistry_RegisterDocumentSetb(PrijavaZarazneBolesti.XDSbRegistry.SubmitObjectsRequest SubmitObjectsRequest) {
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterDocumentSetb inValue = new PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterDocumentSetb();
            inValue.SubmitObjectsRequest = SubmitObjectsRequest;
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterDocumentSetbResponse retVal = ((PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType)(this)).DocumentRegistry_RegisterDocumentSetb(inValue);
            return retVal.RegistryResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterDocumentSetbResponse> PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType.DocumentRegistry_RegisterDocumentSetbAsync(PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterDocumentSetb request) {
            return base.Channel.DocumentRegistry_RegisterDocumentSetbAsync(request);
        }
        
        public System.Threading.Tasks.Task<PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterDocumentSetbResponse> DocumentRegistry_RegisterDocumentSetbAsync(PrijavaZarazneBolesti.XDSbRegistry.SubmitObjectsRequest SubmitObjectsRequest) {
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterDocumentSetb inValue = new PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterDocumentSetb();
            inValue.SubmitObjectsRequest = SubmitObjectsRequest;
            return ((PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType)(this)).DocumentRegistry_RegisterDocumentSetbAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201304UV02Response PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType.DocumentRegistry_PRPA_IN201304UV02(PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201304UV02 request) {
            return base.Channel.DocumentRegistry_PRPA_IN201304UV02(request);
        }
        
        public PrijavaZarazneBolesti.XDSbRegistry.MCCI_IN000002UV01 DocumentRegistry_PRPA_IN201304UV02(PrijavaZarazneBolesti.XDSbRegistry.PRPA_IN201304UV02 PRPA_IN201304UV02) {
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201304UV02 inValue = new PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201304UV02();
            inValue.PRPA_IN201304UV02 = PRPA_IN201304UV02;
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201304UV02Response retVal = ((PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType)(this)).DocumentRegistry_PRPA_IN201304UV02(inValue);
            return retVal.MCCI_IN000002UV01;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201304UV02Response> PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType.DocumentRegistry_PRPA_IN201304UV02Async(PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201304UV02 request) {
            return base.Channel.DocumentRegistry_PRPA_IN201304UV02Async(request);
        }
        
        public System.Threading.Tasks.Task<PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201304UV02Response> DocumentRegistry_PRPA_IN201304UV02Async(PrijavaZarazneBolesti.XDSbRegistry.PRPA_IN201304UV02 PRPA_IN201304UV02) {
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201304UV02 inValue = new PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201304UV02();
            inValue.PRPA_IN201304UV02 = PRPA_IN201304UV02;
            return ((PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType)(this)).DocumentRegistry_PRPA_IN201304UV02Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201301UV02Response PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType.DocumentRegistry_PRPA_IN201301UV02(PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201301UV02 request) {
            return base.Channel.DocumentRegistry_PRPA_IN201301UV02(request);
        }
        
        public PrijavaZarazneBolesti.XDSbRegistry.MCCI_IN000002UV01 DocumentRegistry_PRPA_IN201301UV02(PrijavaZarazneBolesti.XDSbRegistry.PRPA_IN201301UV02 PRPA_IN201301UV02) {
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201301UV02 inValue = new PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201301UV02();
            inValue.PRPA_IN201301UV02 = PRPA_IN201301UV02;
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201301UV02Response retVal = ((PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType)(this)).DocumentRegistry_PRPA_IN201301UV02(inValue);
            return retVal.MCCI_IN000002UV01;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201301UV02Response> PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType.DocumentRegistry_PRPA_IN201301UV02Async(PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201301UV02 request) {
            return base.Channel.DocumentRegistry_PRPA_IN201301UV02Async(request);
        }
        
        public System.Threading.Tasks.Task<PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201301UV02Response> DocumentRegistry_PRPA_IN201301UV02Async(PrijavaZarazneBolesti.XDSbRegistry.PRPA_IN201301UV02 PRPA_IN201301UV02) {
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201301UV02 inValue = new PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201301UV02();
            inValue.PRPA_IN201301UV02 = PRPA_IN201301UV02;
            return ((PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType)(this)).DocumentRegistry_PRPA_IN201301UV02Async(inValue);
        }
#endif
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegistryStoredQueryResponse PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType.DocumentRegistry_RegistryStoredQuery(PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegistryStoredQuery request) {
            return base.Channel.DocumentRegistry_RegistryStoredQuery(request);
        }
        
        public PrijavaZarazneBolesti.XDSbRegistry.AdhocQueryResponse DocumentRegistry_RegistryStoredQuery(PrijavaZarazneBolesti.XDSbRegistry.AdhocQueryRequest AdhocQueryRequest) {
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegistryStoredQuery inValue = new PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegistryStoredQuery();
            inValue.AdhocQueryRequest = AdhocQueryRequest;
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegistryStoredQueryResponse retVal = ((PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType)(this)).DocumentRegistry_RegistryStoredQuery(inValue);
            return retVal.AdhocQueryResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegistryStoredQueryResponse> PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType.DocumentRegistry_RegistryStoredQueryAsync(PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegistryStoredQuery request) {
            return base.Channel.DocumentRegistry_RegistryStoredQueryAsync(request);
        }
        
        public System.Threading.Tasks.Task<PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegistryStoredQueryResponse> DocumentRegistry_RegistryStoredQueryAsync(PrijavaZarazneBolesti.XDSbRegistry.AdhocQueryRequest AdhocQueryRequest) {
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegistryStoredQuery inValue = new PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegistryStoredQuery();
            inValue.AdhocQueryRequest = AdhocQueryRequest;
            return ((PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType)(this)).DocumentRegistry_RegistryStoredQueryAsync(inValue);
        }
        
#if XDSB_UNUSED_OPERATIONS // operations and known types no ITI client calls; their HL7 types stay out of the build (README)
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterOnDemandDocumentEntryResponse PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType.DocumentRegistry_RegisterOnDemandDocumentEntry(PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterOnDemandDocumentEntry request) {
            return base.Channel.DocumentRegistry_RegisterOnDemandDocumentEntry(request);
        }
        
        public PrijavaZarazneBolesti.XDSbRegistry.RegistryResponseType DocumentRegistry_RegisterOnDemandDocumentEntry(PrijavaZarazneBolesti.XDSbRegistry.SubmitObjectsRequest SubmitObjectsRequest) {
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterOnDemandDocumentEntry inValue = new PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterOnDemandDocumentEntry();
            inValue.SubmitObjectsRequest = SubmitObjectsRequest;
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterOnDemandDocumentEntryResponse retVal = ((PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType)(this)).DocumentRegistry_RegisterOnDemandDocumentEntry(inValue);
            return retVal.RegistryResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterOnDemandDocumentEntryResponse> PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType.DocumentRegistry_RegisterOnDemandDocumentEntryAsync(PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterOnDemandDocumentEntry request) {
            return base.Channel.DocumentRegistry_RegisterOnDemandDocumentEntryAsync(request);
        }
        
        public System.Threading.Tasks.Task<PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterOnDemandDocumentEntryResponse> DocumentRegistry_RegisterOnDemandDocumentEntryAsync(PrijavaZarazneBolesti.XDSbRegistry.SubmitObjectsRequest SubmitObjectsRequest) {
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterOnDemandDocumentEntry inValue = new PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_RegisterOnDemandDocumentEntry();
            inValue.SubmitObjectsRequest = SubmitObjectsRequest;
            return ((PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType)(this)).DocumentRegistry_RegisterOnDemandDocumentEntryAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201302UV02Response PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType.DocumentRegistry_PRPA_IN201302UV02(PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201302UV02 request) {
            return base.Channel.DocumentRegistry_PRPA_IN201302UV02(request);
        }
        
        public PrijavaZarazneBolesti.XDSbRegistry.MCCI_IN000002UV01 DocumentRegistry_PRPA_IN201302UV02(PrijavaZarazneBolesti.XDSbRegistry.PRPA_IN201302UV02 PRPA_IN201302UV02) {
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201302UV02 inValue = new PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201302UV02();
            inValue.PRPA_IN201302UV02 = PRPA_IN201302UV02;
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201302UV02Response retVal = ((PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType)(this)).DocumentRegistry_PRPA_IN201302UV02(inValue);
            return retVal.MCCI_IN000002UV01;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201302UV02Response> PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType.DocumentRegistry_PRPA_IN201302UV02Async(PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201302UV02 request) {
            return base.Channel.DocumentRegistry_PRPA_IN201302UV02Async(request);
        }
        
        public System.Threading.Tasks.Task<PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201302UV02Response> DocumentRegistry_PRPA_IN201302UV02Async(PrijavaZarazneBolesti.XDSbRegistry.PRPA_IN201302UV02 PRPA_IN201302UV02) {
            PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201302UV02 inValue = new PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PRPA_IN201302UV02();
            inValue.PRPA_IN201302UV02 = PRPA_IN201302UV02;
            return ((PrijavaZarazneBolesti.XDSbRegistry.DocumentRegistry_PortType)(this)).DocumentRegistry_PRPA_IN201302UV02Async(inValue);
        }
#endif
    }
}
