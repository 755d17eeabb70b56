using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace PrijavaZarazneBolesti.XDSbRegistry
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:hl7-org:v3", TypeName = "PRPA_MT201303UV02.Employee")]
    public partial class PRPA_MT201303UV02Employee : INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private II[] idField;
        private AD[] addrField;
        private TEL[] telecomField;
        private CS statusCodeField;
        private IVL_TS effectiveTimeField;
        private SC jobTitleNameField;
        private CE jobClassCodeField;
        private CE occupationCodeField;
        private COCT_MT150007UVOrganization employerOrganizationField;
        private string[] nullFlavorField;
        private RoleClassEmployee classCodeField;
        private bool negationIndField;
        private bool negationIndFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("realmCode", IsNullable = true, Order = 0)]
        public CS[] realmCode { get { return realmCodeField; } set { realmCodeField = value; RaisePropertyChanged("realmCode"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public II typeId { get { return typeIdField; } set { typeIdField = value; RaisePropertyChanged("typeId"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("templateId", IsNullable = true, Order = 2)]
        public II[] templateId { get { return templateIdField; } set { templateIdField = value; RaisePropertyChanged("templateId"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("id", IsNullable = true, Order = 3)]
        public II[] id { get { return idField; } set { idField = value; RaisePropertyChanged("id"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("addr", IsNullable = true, Order = 4)]
        public AD[] addr { get { return addrField; } set { addrField = value; RaisePropertyChanged("addr"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("telecom", IsNullable = true, Order = 5)]
        public TEL[] telecom { get { return telecomField; } set { telecomField = value; RaisePropertyChanged("telecom"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 6)]
        public CS statusCode { get { return statusCodeField; } set { statusCodeField = value; RaisePropertyChanged("statusCode"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 7)]
        public IVL_TS effectiveTime { get { return effectiveTimeField; } set { effectiveTimeField = value; RaisePropertyChanged("effectiveTime"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 8)]
        public SC jobTitleName { get { return jobTitleNameField; } set { jobTitleNameField = value; RaisePropertyChanged("jobTitleName"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 9)]
        public CE jobClassCode { get { return jobClassCodeField; } set { jobClassCodeField = value; RaisePropertyChanged("jobClassCode"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 10)]
        public CE occupationCode { get { return occupationCodeField; } set { occupationCodeField = value; RaisePropertyChanged("occupationCode"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 11)]
        public COCT_MT150007UVOrganization employerOrganization { get { return employerOrganizationField; } set { employerOrganizationField = value; RaisePropertyChanged("employerOrganization"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string[] nullFlavor { get { return nullFlavorField; } set { nullFlavorField = value; RaisePropertyChanged("nullFlavor"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public RoleClassEmployee classCode { get { return classCodeField; } set { classCodeField = value; RaisePropertyChanged("classCode"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool negationInd { get { return negationIndField; } set { negationIndField = value; RaisePropertyChanged("negationInd"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool negationIndSpecified { get { return negationIndFieldSpecified; } set { negationIndFieldSpecified = value; RaisePropertyChanged("negationIndSpecified"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
