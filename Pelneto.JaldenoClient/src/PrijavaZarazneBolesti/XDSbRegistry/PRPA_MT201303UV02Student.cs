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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:hl7-org:v3", TypeName = "PRPA_MT201303UV02.Student")]
    public partial class PRPA_MT201303UV02Student : INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private II[] idField;
        private AD[] addrField;
        private TEL[] telecomField;
        private CS statusCodeField;
        private IVL_TS effectiveTimeField;
        private COCT_MT150007UVOrganization schoolOrganizationField;
        private string[] nullFlavorField;
        private string[] classCodeField;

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
        public COCT_MT150007UVOrganization schoolOrganization { get { return schoolOrganizationField; } set { schoolOrganizationField = value; RaisePropertyChanged("schoolOrganization"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string[] nullFlavor { get { return nullFlavorField; } set { nullFlavorField = value; RaisePropertyChanged("nullFlavor"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string[] classCode { get { return classCodeField; } set { classCodeField = value; RaisePropertyChanged("classCode"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
