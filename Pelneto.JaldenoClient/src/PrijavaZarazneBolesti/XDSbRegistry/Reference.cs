namespace PrijavaZarazneBolesti.XDSbRegistry {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="COCT_MT530000UV.Procedure", Namespace="urn:hl7-org:v3")]
    public class COCT_MT530000UVProcedure : object, System.ComponentModel.INotifyPropertyChanged {
        
        private CS[] realmCodeField;
        
        private II typeIdField;
        
        private II[] templateIdField;
        
        private II[] idField;
        
        private CD codeField;
        
        private ED textField;
        
        private CS statusCodeField;
        
        private SXCM_TS[] effectiveTimeField;
        
        private TS availabilityTimeField;
        
        private CE priorityCodeField;
        
        private CE[] confidentialityCodeField;
        
        private BL interruptibleIndField;
        
        private CE uncertaintyCodeField;
        
        private CE languageCodeField;
        
        private CE[] methodCodeField;
        
        private CD[] approachSiteCodeField;
        
        private CD[] targetSiteCodeField;
        
        private COCT_MT530000UVSubject2[] subjectField;
        
        private COCT_MT530000UVDevice[] deviceField;
        
        private COCT_MT530000UVProduct2[] productField;
        
        private COCT_MT530000UVRecordTarget recordTargetField;
        
        private COCT_MT530000UVResponsibleParty2[] responsiblePartyField;
        
        private COCT_MT530000UVPerformer[] performerField;
        
        private COCT_MT530000UVAuthor[] authorField;
        
        private COCT_MT530000UVDataEnterer dataEntererField;
        
        private COCT_MT530000UVInformant[] informantField;
        
        private COCT_MT530000UVVerifier[] verifierField;
        
        private COCT_MT530000UVLocation[] locationField;
        
        private COCT_MT530000UVDefinition definitionField;
        
        private COCT_MT530000UVConditions[] conditionsField;
        
        private COCT_MT530000UVSourceOf1[] sourceOf1Field;
        
        private COCT_MT530000UVSourceOf3[] sourceOf2Field;
        
        private COCT_MT530000UVSubject1 subjectOfField;
        
        private COCT_MT530000UVSourceOf2[] targetOfField;
        
        private string[] nullFlavorField;
        
        private ActClassProcedure classCodeField;
        
        private x_ClinicalStatementProcedureMood moodCodeField;
        
        private bool negationIndField;
        
        private bool negationIndFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("realmCode", IsNullable=true, Order=0)]
        public CS[] realmCode {
            get {
                return this.realmCodeField;
            }
            set {
                this.realmCodeField = value;
                this.RaisePropertyChanged("realmCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public II typeId {
            get {
                return this.typeIdField;
            }
            set {
                this.typeIdField = value;
                this.RaisePropertyChanged("typeId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("templateId", IsNullable=true, Order=2)]
        public II[] templateId {
            get {
                return this.templateIdField;
            }
            set {
                this.templateIdField = value;
                this.RaisePropertyChanged("templateId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("id", IsNullable=true, Order=3)]
        public II[] id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
                this.RaisePropertyChanged("id");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public CD code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
                this.RaisePropertyChanged("code");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public ED text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
                this.RaisePropertyChanged("text");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public CS statusCode {
            get {
                return this.statusCodeField;
            }
            set {
                this.statusCodeField = value;
                this.RaisePropertyChanged("statusCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("effectiveTime", IsNullable=true, Order=7)]
        public SXCM_TS[] effectiveTime {
            get {
                return this.effectiveTimeField;
            }
            set {
                this.effectiveTimeField = value;
                this.RaisePropertyChanged("effectiveTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public TS availabilityTime {
            get {
                return this.availabilityTimeField;
            }
            set {
                this.availabilityTimeField = value;
                this.RaisePropertyChanged("availabilityTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public CE priorityCode {
            get {
                return this.priorityCodeField;
            }
            set {
                this.priorityCodeField = value;
                this.RaisePropertyChanged("priorityCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("confidentialityCode", IsNullable=true, Order=10)]
        public CE[] confidentialityCode {
            get {
                return this.confidentialityCodeField;
            }
            set {
                this.confidentialityCodeField = value;
                this.RaisePropertyChanged("confidentialityCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public BL interruptibleInd {
            get {
                return this.interruptibleIndField;
            }
            set {
                this.interruptibleIndField = value;
                this.RaisePropertyChanged("interruptibleInd");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public CE uncertaintyCode {
            get {
                return this.uncertaintyCodeField;
            }
            set {
                this.uncertaintyCodeField = value;
                this.RaisePropertyChanged("uncertaintyCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public CE languageCode {
            get {
                return this.languageCodeField;
            }
            set {
                this.languageCodeField = value;
                this.RaisePropertyChanged("languageCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("methodCode", IsNullable=true, Order=14)]
        public CE[] methodCode {
            get {
                return this.methodCodeField;
            }
            set {
                this.methodCodeField = value;
                this.RaisePropertyChanged("methodCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("approachSiteCode", IsNullable=true, Order=15)]
        public CD[] approachSiteCode {
            get {
                return this.approachSiteCodeField;
            }
            set {
                this.approachSiteCodeField = value;
                this.RaisePropertyChanged("approachSiteCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("targetSiteCode", IsNullable=true, Order=16)]
        public CD[] targetSiteCode {
            get {
                return this.targetSiteCodeField;
            }
            set {
                this.targetSiteCodeField = value;
                this.RaisePropertyChanged("targetSiteCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("subject", IsNullable=true, Order=17)]
        public COCT_MT530000UVSubject2[] subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
                this.RaisePropertyChanged("subject");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("device", IsNullable=true, Order=18)]
        public COCT_MT530000UVDevice[] device {
            get {
                return this.deviceField;
            }
            set {
                this.deviceField = value;
                this.RaisePropertyChanged("device");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("product", IsNullable=true, Order=19)]
        public COCT_MT530000UVProduct2[] product {
            get {
                return this.productField;
            }
            set {
                this.productField = value;
                this.RaisePropertyChanged("product");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public COCT_MT530000UVRecordTarget recordTarget {
            get {
                return this.recordTargetField;
            }
            set {
                this.recordTargetField = value;
                this.RaisePropertyChanged("recordTarget");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("responsibleParty", IsNullable=true, Order=21)]
        public COCT_MT530000UVResponsibleParty2[] responsibleParty {
            get {
                return this.responsiblePartyField;
            }
            set {
                this.responsiblePartyField = value;
                this.RaisePropertyChanged("responsibleParty");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("performer", IsNullable=true, Order=22)]
        public COCT_MT530000UVPerformer[] performer {
            get {
                return this.performerField;
            }
            set {
                this.performerField = value;
                this.RaisePropertyChanged("performer");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("author", IsNullable=true, Order=23)]
        public COCT_MT530000UVAuthor[] author {
            get {
                return this.authorField;
            }
            set {
                this.authorField = value;
                this.RaisePropertyChanged("author");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public COCT_MT530000UVDataEnterer dataEnterer {
            get {
                return this.dataEntererField;
            }
            set {
                this.dataEntererField = value;
                this.RaisePropertyChanged("dataEnterer");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("informant", IsNullable=true, Order=25)]
        public COCT_MT530000UVInformant[] informant {
            get {
                return this.informantField;
            }
            set {
                this.informantField = value;
                this.RaisePropertyChanged("informant");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("verifier", IsNullable=true, Order=26)]
        public COCT_MT530000UVVerifier[] verifier {
            get {
                return this.verifierField;
            }
            set {
                this.verifierField = value;
                this.RaisePropertyChanged("verifier");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("location", IsNullable=true, Order=27)]
        public COCT_MT530000UVLocation[] location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
                this.RaisePropertyChanged("location");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=28)]
        public COCT_MT530000UVDefinition definition {
            get {
                return this.definitionField;
            }
            set {
                this.definitionField = value;
                this.RaisePropertyChanged("definition");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("conditions", IsNullable=true, Order=29)]
        public COCT_MT530000UVConditions[] conditions {
            get {
                return this.conditionsField;
            }
            set {
                this.conditionsField = value;
                this.RaisePropertyChanged("conditions");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("sourceOf1", IsNullable=true, Order=30)]
        public COCT_MT530000UVSourceOf1[] sourceOf1 {
            get {
                return this.sourceOf1Field;
            }
            set {
                this.sourceOf1Field = value;
                this.RaisePropertyChanged("sourceOf1");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("sourceOf2", IsNullable=true, Order=31)]
        public COCT_MT530000UVSourceOf3[] sourceOf2 {
            get {
                return this.sourceOf2Field;
            }
            set {
                this.sourceOf2Field = value;
                this.RaisePropertyChanged("sourceOf2");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=32)]
        public COCT_MT530000UVSubject1 subjectOf {
            get {
                return this.subjectOfField;
            }
            set {
                this.subjectOfField = value;
                this.RaisePropertyChanged("subjectOf");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("targetOf", IsNullable=true, Order=33)]
        public COCT_MT530000UVSourceOf2[] targetOf {
            get {
                return this.targetOfField;
            }
            set {
                this.targetOfField = value;
                this.RaisePropertyChanged("targetOf");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string[] nullFlavor {
            get {
                return this.nullFlavorField;
            }
            set {
                this.nullFlavorField = value;
                this.RaisePropertyChanged("nullFlavor");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ActClassProcedure classCode {
            get {
                return this.classCodeField;
            }
            set {
                this.classCodeField = value;
                this.RaisePropertyChanged("classCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public x_ClinicalStatementProcedureMood moodCode {
            get {
                return this.moodCodeField;
            }
            set {
                this.moodCodeField = value;
                this.RaisePropertyChanged("moodCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool negationInd {
            get {
                return this.negationIndField;
            }
            set {
                this.negationIndField = value;
                this.RaisePropertyChanged("negationInd");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool negationIndSpecified {
            get {
                return this.negationIndFieldSpecified;
            }
            set {
                this.negationIndFieldSpecified = value;
                this.RaisePropertyChanged("negationIndSpecified");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="COCT_MT530000UV.Device", Namespace="urn:hl7-org:v3")]
    public class COCT_MT530000UVDevice : object, System.ComponentModel.INotifyPropertyChanged {
        
        private CS[] realmCodeField;
        
        private II typeIdField;
        
        private II[] templateIdField;
        
        private COCT_MT530000UVManufacturedProduct manufacturedProductField;
        
        private string[] nullFlavorField;
        
        private ParticipationTargetDevice typeCodeField;
        
        private string contextControlCodeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("realmCode", IsNullable=true, Order=0)]
        public CS[] realmCode {
            get {
                return this.realmCodeField;
            }
            set {
                this.realmCodeField = value;
                this.RaisePropertyChanged("realmCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public II typeId {
            get {
                return this.typeIdField;
            }
            set {
                this.typeIdField = value;
                this.RaisePropertyChanged("typeId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("templateId", IsNullable=true, Order=2)]
        public II[] templateId {
            get {
                return this.templateIdField;
            }
            set {
                this.templateIdField = value;
                this.RaisePropertyChanged("templateId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public COCT_MT530000UVManufacturedProduct manufacturedProduct {
            get {
                return this.manufacturedProductField;
            }
            set {
                this.manufacturedProductField = value;
                this.RaisePropertyChanged("manufacturedProduct");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string[] nullFlavor {
            get {
                return this.nullFlavorField;
            }
            set {
                this.nullFlavorField = value;
                this.RaisePropertyChanged("nullFlavor");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ParticipationTargetDevice typeCode {
            get {
                return this.typeCodeField;
            }
            set {
                this.typeCodeField = value;
                this.RaisePropertyChanged("typeCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string contextControlCode {
            get {
                return this.contextControlCodeField;
            }
            set {
                this.contextControlCodeField = value;
                this.RaisePropertyChanged("contextControlCode");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="COCT_MT530000UV.Product2", Namespace="urn:hl7-org:v3")]
    public class COCT_MT530000UVProduct2 : object, System.ComponentModel.INotifyPropertyChanged {
        
        private CS[] realmCodeField;
        
        private II typeIdField;
        
        private II[] templateIdField;
        
        private INT sequenceNumberField;
        
        private COCT_MT080000UVSpecimen specimenField;
        
        private string[] nullFlavorField;
        
        private string[] typeCodeField;
        
        private string contextControlCodeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("realmCode", IsNullable=true, Order=0)]
        public CS[] realmCode {
            get {
                return this.realmCodeField;
            }
            set {
                this.realmCodeField = value;
                this.RaisePropertyChanged("realmCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public II typeId {
            get {
                return this.typeIdField;
            }
            set {
                this.typeIdField = value;
                this.RaisePropertyChanged("typeId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("templateId", IsNullable=true, Order=2)]
        public II[] templateId {
            get {
                return this.templateIdField;
            }
            set {
                this.templateIdField = value;
                this.RaisePropertyChanged("templateId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public INT sequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
                this.RaisePropertyChanged("sequenceNumber");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public COCT_MT080000UVSpecimen specimen {
            get {
                return this.specimenField;
            }
            set {
                this.specimenField = value;
                this.RaisePropertyChanged("specimen");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string[] nullFlavor {
            get {
                return this.nullFlavorField;
            }
            set {
                this.nullFlavorField = value;
                this.RaisePropertyChanged("nullFlavor");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string[] typeCode {
            get {
                return this.typeCodeField;
            }
            set {
                this.typeCodeField = value;
                this.RaisePropertyChanged("typeCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string contextControlCode {
            get {
                return this.contextControlCodeField;
            }
            set {
                this.contextControlCodeField = value;
                this.RaisePropertyChanged("contextControlCode");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="COCT_MT530000UV.Encounter", Namespace="urn:hl7-org:v3")]
    public class COCT_MT530000UVEncounter : object, System.ComponentModel.INotifyPropertyChanged {
        
        private CS[] realmCodeField;
        
        private II typeIdField;
        
        private II[] templateIdField;
        
        private II[] idField;
        
        private CD codeField;
        
        private ED textField;
        
        private CS statusCodeField;
        
        private SXCM_TS[] effectiveTimeField;
        
        private TS availabilityTimeField;
        
        private CE priorityCodeField;
        
        private CE[] confidentialityCodeField;
        
        private CE admissionReferralSourceCodeField;
        
        private PQ lengthOfStayQuantityField;
        
        private CE dischargeDispositionCodeField;
        
        private BL preAdmitTestIndField;
        
        private CE[] specialCourtesiesCodeField;
        
        private CE[] specialArrangementCodeField;
        
        private COCT_MT530000UVSubject2[] subjectField;
        
        private COCT_MT530000UVRecordTarget recordTargetField;
        
        private COCT_MT530000UVResponsibleParty2[] responsiblePartyField;
        
        private COCT_MT530000UVPerformer[] performerField;
        
        private COCT_MT530000UVAuthor[] authorField;
        
        private COCT_MT530000UVDataEnterer dataEntererField;
        
        private COCT_MT530000UVInformant[] informantField;
        
        private COCT_MT530000UVVerifier[] verifierField;
        
        private COCT_MT530000UVLocation[] locationField;
        
        private COCT_MT530000UVDefinition definitionField;
        
        private COCT_MT530000UVConditions[] conditionsField;
        
        private COCT_MT530000UVSourceOf1[] sourceOf1Field;
        
        private COCT_MT530000UVSourceOf3[] sourceOf2Field;
        
        private COCT_MT530000UVSubject1 subjectOfField;
        
        private COCT_MT530000UVSourceOf2[] targetOfField;
        
        private string[] nullFlavorField;
        
        private string[] classCodeField;
        
        private x_ClinicalStatementEncounterMood moodCodeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("realmCode", IsNullable=true, Order=0)]
        public CS[] realmCode {
            get {
                return this.realmCodeField;
            }
            set {
                this.realmCodeField = value;
                this.RaisePropertyChanged("realmCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public II typeId {
            get {
                return this.typeIdField;
            }
            set {
                this.typeIdField = value;
                this.RaisePropertyChanged("typeId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("templateId", IsNullable=true, Order=2)]
        public II[] templateId {
            get {
                return this.templateIdField;
            }
            set {
                this.templateIdField = value;
                this.RaisePropertyChanged("templateId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("id", IsNullable=true, Order=3)]
        public II[] id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
                this.RaisePropertyChanged("id");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public CD code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
                this.RaisePropertyChanged("code");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public ED text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
                this.RaisePropertyChanged("text");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public CS statusCode {
            get {
                return this.statusCodeField;
            }
            set {
                this.statusCodeField = value;
                this.RaisePropertyChanged("statusCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("effectiveTime", IsNullable=true, Order=7)]
        public SXCM_TS[] effectiveTime {
            get {
                return this.effectiveTimeField;
            }
            set {
                this.effectiveTimeField = value;
                this.RaisePropertyChanged("effectiveTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public TS availabilityTime {
            get {
                return this.availabilityTimeField;
            }
            set {
                this.availabilityTimeField = value;
                this.RaisePropertyChanged("availabilityTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public CE priorityCode {
            get {
                return this.priorityCodeField;
            }
            set {
                this.priorityCodeField = value;
                this.RaisePropertyChanged("priorityCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("confidentialityCode", IsNullable=true, Order=10)]
        public CE[] confidentialityCode {
            get {
                return this.confidentialityCodeField;
            }
            set {
                this.confidentialityCodeField = value;
                this.RaisePropertyChanged("confidentialityCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public CE admissionReferralSourceCode {
            get {
                return this.admissionReferralSourceCodeField;
            }
            set {
                this.admissionReferralSourceCodeField = value;
                this.RaisePropertyChanged("admissionReferralSourceCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public PQ lengthOfStayQuantity {
            get {
                return this.lengthOfStayQuantityField;
            }
            set {
                this.lengthOfStayQuantityField = value;
                this.RaisePropertyChanged("lengthOfStayQuantity");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public CE dischargeDispositionCode {
            get {
                return this.dischargeDispositionCodeField;
            }
            set {
                this.dischargeDispositionCodeField = value;
                this.RaisePropertyChanged("dischargeDispositionCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public BL preAdmitTestInd {
            get {
                return this.preAdmitTestIndField;
            }
            set {
                this.preAdmitTestIndField = value;
                this.RaisePropertyChanged("preAdmitTestInd");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("specialCourtesiesCode", IsNullable=true, Order=15)]
        public CE[] specialCourtesiesCode {
            get {
                return this.specialCourtesiesCodeField;
            }
            set {
                this.specialCourtesiesCodeField = value;
                this.RaisePropertyChanged("specialCourtesiesCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("specialArrangementCode", IsNullable=true, Order=16)]
        public CE[] specialArrangementCode {
            get {
                return this.specialArrangementCodeField;
            }
            set {
                this.specialArrangementCodeField = value;
                this.RaisePropertyChanged("specialArrangementCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("subject", IsNullable=true, Order=17)]
        public COCT_MT530000UVSubject2[] subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
                this.RaisePropertyChanged("subject");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public COCT_MT530000UVRecordTarget recordTarget {
            get {
                return this.recordTargetField;
            }
            set {
                this.recordTargetField = value;
                this.RaisePropertyChanged("recordTarget");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("responsibleParty", IsNullable=true, Order=19)]
        public COCT_MT530000UVResponsibleParty2[] responsibleParty {
            get {
                return this.responsiblePartyField;
            }
            set {
                this.responsiblePartyField = value;
                this.RaisePropertyChanged("responsibleParty");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("performer", IsNullable=true, Order=20)]
        public COCT_MT530000UVPerformer[] performer {
            get {
                return this.performerField;
            }
            set {
                this.performerField = value;
                this.RaisePropertyChanged("performer");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("author", IsNullable=true, Order=21)]
        public COCT_MT530000UVAuthor[] author {
            get {
                return this.authorField;
            }
            set {
                this.authorField = value;
                this.RaisePropertyChanged("author");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public COCT_MT530000UVDataEnterer dataEnterer {
            get {
                return this.dataEntererField;
            }
            set {
                this.dataEntererField = value;
                this.RaisePropertyChanged("dataEnterer");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("informant", IsNullable=true, Order=23)]
        public COCT_MT530000UVInformant[] informant {
            get {
                return this.informantField;
            }
            set {
                this.informantField = value;
                this.RaisePropertyChanged("informant");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("verifier", IsNullable=true, Order=24)]
        public COCT_MT530000UVVerifier[] verifier {
            get {
                return this.verifierField;
            }
            set {
                this.verifierField = value;
                this.RaisePropertyChanged("verifier");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("location", IsNullable=true, Order=25)]
        public COCT_MT530000UVLocation[] location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
                this.RaisePropertyChanged("location");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=26)]
        public COCT_MT530000UVDefinition definition {
            get {
                return this.definitionField;
            }
            set {
                this.definitionField = value;
                this.RaisePropertyChanged("definition");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("conditions", IsNullable=true, Order=27)]
        public COCT_MT530000UVConditions[] conditions {
            get {
                return this.conditionsField;
            }
            set {
                this.conditionsField = value;
                this.RaisePropertyChanged("conditions");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("sourceOf1", IsNullable=true, Order=28)]
        public COCT_MT530000UVSourceOf1[] sourceOf1 {
            get {
                return this.sourceOf1Field;
            }
            set {
                this.sourceOf1Field = value;
                this.RaisePropertyChanged("sourceOf1");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("sourceOf2", IsNullable=true, Order=29)]
        public COCT_MT530000UVSourceOf3[] sourceOf2 {
            get {
                return this.sourceOf2Field;
            }
            set {
                this.sourceOf2Field = value;
                this.RaisePropertyChanged("sourceOf2");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=30)]
        public COCT_MT530000UVSubject1 subjectOf {
            get {
                return this.subjectOfField;
            }
            set {
                this.subjectOfField = value;
                this.RaisePropertyChanged("subjectOf");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("targetOf", IsNullable=true, Order=31)]
        public COCT_MT530000UVSourceOf2[] targetOf {
            get {
                return this.targetOfField;
            }
            set {
                this.targetOfField = value;
                this.RaisePropertyChanged("targetOf");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string[] nullFlavor {
            get {
                return this.nullFlavorField;
            }
            set {
                this.nullFlavorField = value;
                this.RaisePropertyChanged("nullFlavor");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string[] classCode {
            get {
                return this.classCodeField;
            }
            set {
                this.classCodeField = value;
                this.RaisePropertyChanged("classCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public x_ClinicalStatementEncounterMood moodCode {
            get {
                return this.moodCodeField;
            }
            set {
                this.moodCodeField = value;
                this.RaisePropertyChanged("moodCode");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
