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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:hl7-org:v3", TypeName = "PRPA_MT201303UV02.Citizen")]
    public partial class PRPA_MT201303UV02Citizen : INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private II[] idField;
        private IVL_TS effectiveTimeField;
        private PRPA_MT201303UV02Nation politicalNationField;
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
        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
        public IVL_TS effectiveTime { get { return effectiveTimeField; } set { effectiveTimeField = value; RaisePropertyChanged("effectiveTime"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 5)]
        public PRPA_MT201303UV02Nation politicalNation { get { return politicalNationField; } set { politicalNationField = value; RaisePropertyChanged("politicalNation"); } }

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
