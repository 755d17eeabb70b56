using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PrijavaZarazneBolesti.XDSbRegistry {

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [XmlType(TypeName = "COCT_MT510000UV06.Part", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT510000UV06Part : INotifyPropertyChanged {
        private CS[] realmCodeField;

        private II typeIdField;

        private II[] templateIdField;

        private INT priorityNumberField;

        private IVL_TS effectiveTimeField;

        private COCT_MT510000UV06PersonalRelationship personalRelationshipField;

        private string[] nullFlavorField;

        private string typeCodeField;

        [XmlElement("realmCode", IsNullable = true, Order = 0)]
        public CS[] realmCode {
            get {
                return realmCodeField;
            }
            set {
                realmCodeField = value;
                RaisePropertyChanged("realmCode");
            }
        }

        [XmlElement(Order = 1)]
        public II typeId {
            get {
                return typeIdField;
            }
            set {
                typeIdField = value;
                RaisePropertyChanged("typeId");
            }
        }

        [XmlElement("templateId", IsNullable = true, Order = 2)]
        public II[] templateId {
            get {
                return templateIdField;
            }
            set {
                templateIdField = value;
                RaisePropertyChanged("templateId");
            }
        }

        [XmlElement(Order = 3)]
        public INT priorityNumber {
            get {
                return priorityNumberField;
            }
            set {
                priorityNumberField = value;
                RaisePropertyChanged("priorityNumber");
            }
        }

        [XmlElement(Order = 4)]
        public IVL_TS effectiveTime {
            get {
                return effectiveTimeField;
            }
            set {
                effectiveTimeField = value;
                RaisePropertyChanged("effectiveTime");
            }
        }

        [XmlElement(IsNullable = true, Order = 5)]
        public COCT_MT510000UV06PersonalRelationship personalRelationship {
            get {
                return personalRelationshipField;
            }
            set {
                personalRelationshipField = value;
                RaisePropertyChanged("personalRelationship");
            }
        }

        [XmlAttribute]
        public string[] nullFlavor {
            get {
                return nullFlavorField;
            }
            set {
                nullFlavorField = value;
                RaisePropertyChanged("nullFlavor");
            }
        }

        [XmlAttribute]
        public string typeCode {
            get {
                return typeCodeField;
            }
            set {
                typeCodeField = value;
                RaisePropertyChanged("typeCode");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [XmlType(TypeName = "COCT_MT510000UV06.PersonalRelationship", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT510000UV06PersonalRelationship : INotifyPropertyChanged {
        private CS[] realmCodeField;

        private II typeIdField;

        private II[] templateIdField;

        private II[] idField;

        private CE codeField;

        private COCT_MT510000UV06Person relationshipHolderField;

        private COCT_MT510000UV06Person personalRelationshipWithField;

        private string[] nullFlavorField;

        private string[] classCodeField;

        [XmlElement("realmCode", IsNullable = true, Order = 0)]
        public CS[] realmCode {
            get {
                return realmCodeField;
            }
            set {
                realmCodeField = value;
                RaisePropertyChanged("realmCode");
            }
        }

        [XmlElement(Order = 1)]
        public II typeId {
            get {
                return typeIdField;
            }
            set {
                typeIdField = value;
                RaisePropertyChanged("typeId");
            }
        }

        [XmlElement("templateId", IsNullable = true, Order = 2)]
        public II[] templateId {
            get {
                return templateIdField;
            }
            set {
                templateIdField = value;
                RaisePropertyChanged("templateId");
            }
        }

        [XmlElement("id", IsNullable = true, Order = 3)]
        public II[] id {
            get {
                return idField;
            }
            set {
                idField = value;
                RaisePropertyChanged("id");
            }
        }

        [XmlElement(Order = 4)]
        public CE code {
            get {
                return codeField;
            }
            set {
                codeField = value;
                RaisePropertyChanged("code");
            }
        }

        [XmlElement(Order = 5)]
        public COCT_MT510000UV06Person relationshipHolder {
            get {
                return relationshipHolderField;
            }
            set {
                relationshipHolderField = value;
                RaisePropertyChanged("relationshipHolder");
            }
        }

        [XmlElement(Order = 6)]
        public COCT_MT510000UV06Person personalRelationshipWith {
            get {
                return personalRelationshipWithField;
            }
            set {
                personalRelationshipWithField = value;
                RaisePropertyChanged("personalRelationshipWith");
            }
        }

        [XmlAttribute]
        public string[] nullFlavor {
            get {
                return nullFlavorField;
            }
            set {
                nullFlavorField = value;
                RaisePropertyChanged("nullFlavor");
            }
        }

        [XmlAttribute]
        public string[] classCode {
            get {
                return classCodeField;
            }
            set {
                classCodeField = value;
                RaisePropertyChanged("classCode");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [XmlType(TypeName = "COCT_MT510000UV06.Person", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT510000UV06Person : INotifyPropertyChanged {
        private CS[] realmCodeField;

        private II typeIdField;

        private II[] templateIdField;

        private PN[] nameField;

        private TEL[] telecomField;

        private TS birthTimeField;

        private AD[] addrField;

        private string[] nullFlavorField;

        private string[] classCodeField;

        private string determinerCodeField;

        [XmlElement("realmCode", IsNullable = true, Order = 0)]
        public CS[] realmCode {
            get {
                return realmCodeField;
            }
            set {
                realmCodeField = value;
                RaisePropertyChanged("realmCode");
            }
        }

        [XmlElement(Order = 1)]
        public II typeId {
            get {
                return typeIdField;
            }
            set {
                typeIdField = value;
                RaisePropertyChanged("typeId");
            }
        }

        [XmlElement("templateId", IsNullable = true, Order = 2)]
        public II[] templateId {
            get {
                return templateIdField;
            }
            set {
                templateIdField = value;
                RaisePropertyChanged("templateId");
            }
        }

        [XmlElement("name", Order = 3)]
        public PN[] name {
            get {
                return nameField;
            }
            set {
                nameField = value;
                RaisePropertyChanged("name");
            }
        }

        [XmlElement("telecom", IsNullable = true, Order = 4)]
        public TEL[] telecom {
            get {
                return telecomField;
            }
            set {
                telecomField = value;
                RaisePropertyChanged("telecom");
            }
        }

        [XmlElement(Order = 5)]
        public TS birthTime {
            get {
                return birthTimeField;
            }
            set {
                birthTimeField = value;
                RaisePropertyChanged("birthTime");
            }
        }

        [XmlElement("addr", IsNullable = true, Order = 6)]
        public AD[] addr {
            get {
                return addrField;
            }
            set {
                addrField = value;
                RaisePropertyChanged("addr");
            }
        }

        [XmlAttribute]
        public string[] nullFlavor {
            get {
                return nullFlavorField;
            }
            set {
                nullFlavorField = value;
                RaisePropertyChanged("nullFlavor");
            }
        }

        [XmlAttribute]
        public string[] classCode {
            get {
                return classCodeField;
            }
            set {
                classCodeField = value;
                RaisePropertyChanged("classCode");
            }
        }

        [XmlAttribute]
        public string determinerCode {
            get {
                return determinerCodeField;
            }
            set {
                determinerCodeField = value;
                RaisePropertyChanged("determinerCode");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="COCT_MT510000UV06.IndirectAuthorithyOver", Namespace="urn:hl7-org:v3")]
    public class COCT_MT510000UV06IndirectAuthorithyOver : object, System.ComponentModel.INotifyPropertyChanged {
        
        private CS[] realmCodeField;
        
        private II typeIdField;
        
        private II[] templateIdField;
        
        private COCT_MT510000UV06ResponsibleParty responsiblePartyField;
        
        private string[] nullFlavorField;
        
        private string typeCodeField;
        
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public COCT_MT510000UV06ResponsibleParty responsibleParty {
            get {
                return this.responsiblePartyField;
            }
            set {
                this.responsiblePartyField = value;
                this.RaisePropertyChanged("responsibleParty");
            }
        }
        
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string typeCode {
            get {
                return this.typeCodeField;
            }
            set {
                this.typeCodeField = value;
                this.RaisePropertyChanged("typeCode");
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

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [XmlType(TypeName = "COCT_MT510000UV06.ResponsibleParty", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT510000UV06ResponsibleParty : INotifyPropertyChanged {
        private CS[] realmCodeField;

        private II typeIdField;

        private II[] templateIdField;

        private II[] idField;

        private CE codeField;

        private AD[] addrField;

        private TEL[] telecomField;

        private COCT_MT510000UV06Person agentPersonField;

        private COCT_MT510000UV06Person representedPersonField;

        private COCT_MT510000UV06Organization representedOrganizationField;

        private string[] nullFlavorField;

        private string[] classCodeField;

        [XmlElement("realmCode", IsNullable = true, Order = 0)]
        public CS[] realmCode {
            get {
                return realmCodeField;
            }
            set {
                realmCodeField = value;
                RaisePropertyChanged("realmCode");
            }
        }

        [XmlElement(Order = 1)]
        public II typeId {
            get {
                return typeIdField;
            }
            set {
                typeIdField = value;
                RaisePropertyChanged("typeId");
            }
        }

        [XmlElement("templateId", IsNullable = true, Order = 2)]
        public II[] templateId {
            get {
                return templateIdField;
            }
            set {
                templateIdField = value;
                RaisePropertyChanged("templateId");
            }
        }

        [XmlElement("id", IsNullable = true, Order = 3)]
        public II[] id {
            get {
                return idField;
            }
            set {
                idField = value;
                RaisePropertyChanged("id");
            }
        }

        [XmlElement(Order = 4)]
        public CE code {
            get {
                return codeField;
            }
            set {
                codeField = value;
                RaisePropertyChanged("code");
            }
        }

        [XmlElement("addr", IsNullable = true, Order = 5)]
        public AD[] addr {
            get {
                return addrField;
            }
            set {
                addrField = value;
                RaisePropertyChanged("addr");
            }
        }

        [XmlElement("telecom", IsNullable = true, Order = 6)]
        public TEL[] telecom {
            get {
                return telecomField;
            }
            set {
                telecomField = value;
                RaisePropertyChanged("telecom");
            }
        }

        [XmlElement(Order = 7)]
        public COCT_MT510000UV06Person agentPerson {
            get {
                return agentPersonField;
            }
            set {
                agentPersonField = value;
                RaisePropertyChanged("agentPerson");
            }
        }

        [XmlElement(Order = 8)]
        public COCT_MT510000UV06Person representedPerson {
            get {
                return representedPersonField;
            }
            set {
                representedPersonField = value;
                RaisePropertyChanged("representedPerson");
            }
        }

        [XmlElement(Order = 9)]
        public COCT_MT510000UV06Organization representedOrganization {
            get {
                return representedOrganizationField;
            }
            set {
                representedOrganizationField = value;
                RaisePropertyChanged("representedOrganization");
            }
        }

        [XmlAttribute]
        public string[] nullFlavor {
            get {
                return nullFlavorField;
            }
            set {
                nullFlavorField = value;
                RaisePropertyChanged("nullFlavor");
            }
        }

        [XmlAttribute]
        public string[] classCode {
            get {
                return classCodeField;
            }
            set {
                classCodeField = value;
                RaisePropertyChanged("classCode");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="COCT_MT510000UV06.IndirectAuthorithyOver2", Namespace="urn:hl7-org:v3")]
    public class COCT_MT510000UV06IndirectAuthorithyOver2 : object, System.ComponentModel.INotifyPropertyChanged {
        
        private CS[] realmCodeField;
        
        private II typeIdField;
        
        private II[] templateIdField;
        
        private COCT_MT510000UV06PolicyHolder policyHolderField;
        
        private string[] nullFlavorField;
        
        private string typeCodeField;
        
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public COCT_MT510000UV06PolicyHolder policyHolder {
            get {
                return this.policyHolderField;
            }
            set {
                this.policyHolderField = value;
                this.RaisePropertyChanged("policyHolder");
            }
        }
        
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string typeCode {
            get {
                return this.typeCodeField;
            }
            set {
                this.typeCodeField = value;
                this.RaisePropertyChanged("typeCode");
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

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [XmlType(TypeName = "COCT_MT510000UV06.PolicyHolder", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT510000UV06PolicyHolder : INotifyPropertyChanged {
        private CS[] realmCodeField;

        private II typeIdField;

        private II[] templateIdField;

        private II idField;

        private AD[] addrField;

        private TEL[] telecomField;

        private COCT_MT510000UV06Person policyHolderPersonField;

        private COCT_MT510000UV06Organization policyHolderOrganizationField;

        private COCT_MT150000UV02Organization underwritingOrganizationField;

        private string[] nullFlavorField;

        private string[] classCodeField;

        [XmlElement("realmCode", IsNullable = true, Order = 0)]
        public CS[] realmCode {
            get {
                return realmCodeField;
            }
            set {
                realmCodeField = value;
                RaisePropertyChanged("realmCode");
            }
        }

        [XmlElement(Order = 1)]
        public II typeId {
            get {
                return typeIdField;
            }
            set {
                typeIdField = value;
                RaisePropertyChanged("typeId");
            }
        }

        [XmlElement("templateId", IsNullable = true, Order = 2)]
        public II[] templateId {
            get {
                return templateIdField;
            }
            set {
                templateIdField = value;
                RaisePropertyChanged("templateId");
            }
        }

        [XmlElement(Order = 3)]
        public II id {
            get {
                return idField;
            }
            set {
                idField = value;
                RaisePropertyChanged("id");
            }
        }

        [XmlElement("addr", IsNullable = true, Order = 4)]
        public AD[] addr {
            get {
                return addrField;
            }
            set {
                addrField = value;
                RaisePropertyChanged("addr");
            }
        }

        [XmlElement("telecom", IsNullable = true, Order = 5)]
        public TEL[] telecom {
            get {
                return telecomField;
            }
            set {
                telecomField = value;
                RaisePropertyChanged("telecom");
            }
        }

        [XmlElement(Order = 6)]
        public COCT_MT510000UV06Person policyHolderPerson {
            get {
                return policyHolderPersonField;
            }
            set {
                policyHolderPersonField = value;
                RaisePropertyChanged("policyHolderPerson");
            }
        }

        [XmlElement(Order = 7)]
        public COCT_MT510000UV06Organization policyHolderOrganization {
            get {
                return policyHolderOrganizationField;
            }
            set {
                policyHolderOrganizationField = value;
                RaisePropertyChanged("policyHolderOrganization");
            }
        }

        [XmlElement(Order = 8)]
        public COCT_MT150000UV02Organization underwritingOrganization {
            get {
                return underwritingOrganizationField;
            }
            set {
                underwritingOrganizationField = value;
                RaisePropertyChanged("underwritingOrganization");
            }
        }

        [XmlAttribute]
        public string[] nullFlavor {
            get {
                return nullFlavorField;
            }
            set {
                nullFlavorField = value;
                RaisePropertyChanged("nullFlavor");
            }
        }

        [XmlAttribute]
        public string[] classCode {
            get {
                return classCodeField;
            }
            set {
                classCodeField = value;
                RaisePropertyChanged("classCode");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [XmlType(TypeName = "COCT_MT510000UV06.Holder", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT510000UV06Holder : INotifyPropertyChanged {
        private CS[] realmCodeField;

        private II typeIdField;

        private II[] templateIdField;

        private COCT_MT510000UV06PolicyHolder policyHolderField;

        private string[] nullFlavorField;

        private string[] typeCodeField;

        [XmlElement("realmCode", IsNullable = true, Order = 0)]
        public CS[] realmCode {
            get {
                return realmCodeField;
            }
            set {
                realmCodeField = value;
                RaisePropertyChanged("realmCode");
            }
        }

        [XmlElement(Order = 1)]
        public II typeId {
            get {
                return typeIdField;
            }
            set {
                typeIdField = value;
                RaisePropertyChanged("typeId");
            }
        }

        [XmlElement("templateId", IsNullable = true, Order = 2)]
        public II[] templateId {
            get {
                return templateIdField;
            }
            set {
                templateIdField = value;
                RaisePropertyChanged("templateId");
            }
        }

        [XmlElement(IsNullable = true, Order = 3)]
        public COCT_MT510000UV06PolicyHolder policyHolder {
            get {
                return policyHolderField;
            }
            set {
                policyHolderField = value;
                RaisePropertyChanged("policyHolder");
            }
        }

        [XmlAttribute]
        public string[] nullFlavor {
            get {
                return nullFlavorField;
            }
            set {
                nullFlavorField = value;
                RaisePropertyChanged("nullFlavor");
            }
        }

        [XmlAttribute]
        public string[] typeCode {
            get {
                return typeCodeField;
            }
            set {
                typeCodeField = value;
                RaisePropertyChanged("typeCode");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [XmlType(TypeName = "COCT_MT510000UV06.ResponsibleParty2", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT510000UV06ResponsibleParty2 : INotifyPropertyChanged {
        private CS[] realmCodeField;

        private II typeIdField;

        private II[] templateIdField;

        private CD functionCodeField;

        private COCT_MT510000UV06Sponsor sponsorField;

        private string[] nullFlavorField;

        private string[] typeCodeField;

        [XmlElement("realmCode", IsNullable = true, Order = 0)]
        public CS[] realmCode {
            get {
                return realmCodeField;
            }
            set {
                realmCodeField = value;
                RaisePropertyChanged("realmCode");
            }
        }

        [XmlElement(Order = 1)]
        public II typeId {
            get {
                return typeIdField;
            }
            set {
                typeIdField = value;
                RaisePropertyChanged("typeId");
            }
        }

        [XmlElement("templateId", IsNullable = true, Order = 2)]
        public II[] templateId {
            get {
                return templateIdField;
            }
            set {
                templateIdField = value;
                RaisePropertyChanged("templateId");
            }
        }

        [XmlElement(Order = 3)]
        public CD functionCode {
            get {
                return functionCodeField;
            }
            set {
                functionCodeField = value;
                RaisePropertyChanged("functionCode");
            }
        }

        [XmlElement(IsNullable = true, Order = 4)]
        public COCT_MT510000UV06Sponsor sponsor {
            get {
                return sponsorField;
            }
            set {
                sponsorField = value;
                RaisePropertyChanged("sponsor");
            }
        }

        [XmlAttribute]
        public string[] nullFlavor {
            get {
                return nullFlavorField;
            }
            set {
                nullFlavorField = value;
                RaisePropertyChanged("nullFlavor");
            }
        }

        [XmlAttribute]
        public string[] typeCode {
            get {
                return typeCodeField;
            }
            set {
                typeCodeField = value;
                RaisePropertyChanged("typeCode");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
