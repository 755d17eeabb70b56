namespace PrijavaZarazneBolesti.XDSbRegistry {
    
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum ActClassCareProvision {
        PCPR,
        ENC,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum ActClassControlAct {
        CACT,
        ACTN,
        INFO,
        STC,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum ActClassPosition {
        POS,
        POSACC,
        POSCOORD,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum ActClassProcedure {
        PROC,
        SPECCOLLECT,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum ActClassSupply {
        SPLY,
        DIET,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum ActMoodCriterion {
        CRT,
        [System.Xml.Serialization.XmlEnumAttribute("EVN.CRT")]
        EVNCRT,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum ActRelationshipFulfills {
        FLFS,
        OCCR,
        OREF,
        SCH,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum ActRelationshipHasComponent {
        COMP,
        ARR,
        DEP,
        CTRLV,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum ActRelationshipHasSupport {
        SPRT,
        SPRTBND,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum ActRelationshipMitigates {
        MITGT,
        RCVY,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum AcknowledgementDetailType {
        E,
        I,
        W,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum CommunicationFunctionType {
        RCV,
        RSP,
        SND,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum BinaryDataEncoding {
        B64,
        TXT,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum CompressionAlgorithm {
        Z,
        DF,
        GZ,
        ZL,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:ihe:iti:xds-b:2007", ConfigurationName="XDSbRegistry.DocumentRegistry_PortType")]
    public interface DocumentRegistry_PortType {
#if XDSB_UNUSED_OPERATIONS // operations and known types no ITI client calls; their HL7 types stay out of the build (README)
        [System.ServiceModel.OperationContractAttribute(Action="urn:ihe:iti:2007:RegisterDocumentSet-b", ReplyAction="urn:ihe:iti:2007:RegisterDocumentSet-bResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_MT201302UV02NonPersonLivingSubject))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_MT201302UV02Person))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201302UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201301UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MCCI_MT000200UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201304UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RegistryRequestType))]
        DocumentRegistry_RegisterDocumentSetbResponse DocumentRegistry_RegisterDocumentSetb(DocumentRegistry_RegisterDocumentSetb request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:ihe:iti:2007:RegisterDocumentSet-b", ReplyAction="urn:ihe:iti:2007:RegisterDocumentSet-bResponse")]
        System.Threading.Tasks.Task<DocumentRegistry_RegisterDocumentSetbResponse> DocumentRegistry_RegisterDocumentSetbAsync(DocumentRegistry_RegisterDocumentSetb request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:hl7-org:v3:PRPA_IN201304UV02", ReplyAction="urn:hl7-org:v3:MCCI_IN000002UV01")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_MT201302UV02NonPersonLivingSubject))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_MT201302UV02Person))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201302UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201301UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MCCI_MT000200UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201304UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RegistryRequestType))]
        DocumentRegistry_PRPA_IN201304UV02Response DocumentRegistry_PRPA_IN201304UV02(DocumentRegistry_PRPA_IN201304UV02 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:hl7-org:v3:PRPA_IN201304UV02", ReplyAction="urn:hl7-org:v3:MCCI_IN000002UV01")]
        System.Threading.Tasks.Task<DocumentRegistry_PRPA_IN201304UV02Response> DocumentRegistry_PRPA_IN201304UV02Async(DocumentRegistry_PRPA_IN201304UV02 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:hl7-org:v3:PRPA_IN201301UV02", ReplyAction="urn:hl7-org:v3:MCCI_IN000002UV01")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_MT201302UV02NonPersonLivingSubject))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_MT201302UV02Person))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201302UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201301UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MCCI_MT000200UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201304UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RegistryRequestType))]
        DocumentRegistry_PRPA_IN201301UV02Response DocumentRegistry_PRPA_IN201301UV02(DocumentRegistry_PRPA_IN201301UV02 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:hl7-org:v3:PRPA_IN201301UV02", ReplyAction="urn:hl7-org:v3:MCCI_IN000002UV01")]
        System.Threading.Tasks.Task<DocumentRegistry_PRPA_IN201301UV02Response> DocumentRegistry_PRPA_IN201301UV02Async(DocumentRegistry_PRPA_IN201301UV02 request);
#endif
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:ihe:iti:2007:RegistryStoredQuery", ReplyAction="urn:ihe:iti:2007:RegistryStoredQueryResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
#if XDSB_UNUSED_OPERATIONS // operations and known types no ITI client calls; their HL7 types stay out of the build (README)
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_MT201302UV02NonPersonLivingSubject))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_MT201302UV02Person))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201302UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201301UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MCCI_MT000200UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201304UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RegistryRequestType))]
#endif
        DocumentRegistry_RegistryStoredQueryResponse DocumentRegistry_RegistryStoredQuery(DocumentRegistry_RegistryStoredQuery request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:ihe:iti:2007:RegistryStoredQuery", ReplyAction="urn:ihe:iti:2007:RegistryStoredQueryResponse")]
        System.Threading.Tasks.Task<DocumentRegistry_RegistryStoredQueryResponse> DocumentRegistry_RegistryStoredQueryAsync(DocumentRegistry_RegistryStoredQuery request);
        
#if XDSB_UNUSED_OPERATIONS // operations and known types no ITI client calls; their HL7 types stay out of the build (README)
        [System.ServiceModel.OperationContractAttribute(Action="urn:ihe:iti:2010:RegisterOnDemandDocumentEntry", ReplyAction="urn:ihe:iti:2010:RegisterOnDemandDocumentResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_MT201302UV02NonPersonLivingSubject))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_MT201302UV02Person))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201302UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201301UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MCCI_MT000200UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201304UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RegistryRequestType))]
        DocumentRegistry_RegisterOnDemandDocumentEntryResponse DocumentRegistry_RegisterOnDemandDocumentEntry(DocumentRegistry_RegisterOnDemandDocumentEntry request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:ihe:iti:2010:RegisterOnDemandDocumentEntry", ReplyAction="urn:ihe:iti:2010:RegisterOnDemandDocumentResponse")]
        System.Threading.Tasks.Task<DocumentRegistry_RegisterOnDemandDocumentEntryResponse> DocumentRegistry_RegisterOnDemandDocumentEntryAsync(DocumentRegistry_RegisterOnDemandDocumentEntry request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:hl7-org:v3:PRPA_IN201302UV02", ReplyAction="urn:hl7-org:v3:MCCI_IN000002UV01")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_MT201302UV02NonPersonLivingSubject))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_MT201302UV02Person))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201302UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201301UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MCCI_MT000200UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PRPA_IN201304UV02MCCI_MT000100UV01Message))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RegistryRequestType))]
        DocumentRegistry_PRPA_IN201302UV02Response DocumentRegistry_PRPA_IN201302UV02(DocumentRegistry_PRPA_IN201302UV02 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:hl7-org:v3:PRPA_IN201302UV02", ReplyAction="urn:hl7-org:v3:MCCI_IN000002UV01")]
        System.Threading.Tasks.Task<DocumentRegistry_PRPA_IN201302UV02Response> DocumentRegistry_PRPA_IN201302UV02Async(DocumentRegistry_PRPA_IN201302UV02 request);
#endif
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum EntityClassContainer {
        CONT,
        HOLD,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum EntityClassDevice {
        DEV,
        CER,
        MODDV,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum EntityClassNonPersonLivingSubject {
        NLIV,
        ANM,
        MIC,
        PLNT,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum EntityClassPlace {
        PLC,
        CITY,
        COUNTRY,
        COUNTY,
        PROVINCE,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum EntityClassState {
        STATE,
        NAT,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum EntityDeterminerDetermined {
        KIND,
        QUANTIFIED_KIND,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum IntegrityCheckAlgorithm {
        [System.Xml.Serialization.XmlEnumAttribute("SHA-1")]
        SHA1,
        [System.Xml.Serialization.XmlEnumAttribute("SHA-256")]
        SHA256,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3", IncludeInSchema=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum ItemsChoiceType {
        center,
        high,
        low,
        width,
    }
    
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:hl7-org:v3", IncludeInSchema=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    public enum ItemsChoiceType1 {
        center,
        high,
        low,
        width,
    }
}
