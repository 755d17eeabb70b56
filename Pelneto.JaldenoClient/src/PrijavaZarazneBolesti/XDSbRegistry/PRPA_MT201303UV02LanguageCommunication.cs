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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:hl7-org:v3", TypeName = "PRPA_MT201303UV02.LanguageCommunication")]
    public partial class PRPA_MT201303UV02LanguageCommunication : INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private CE languageCodeField;
        private CE modeCodeField;
        private CE proficiencyLevelCodeField;
        private BL preferenceIndField;
        private string[] nullFlavorField;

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
        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public CE languageCode { get { return languageCodeField; } set { languageCodeField = value; RaisePropertyChanged("languageCode"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
        public CE modeCode { get { return modeCodeField; } set { modeCodeField = value; RaisePropertyChanged("modeCode"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 5)]
        public CE proficiencyLevelCode { get { return proficiencyLevelCodeField; } set { proficiencyLevelCodeField = value; RaisePropertyChanged("proficiencyLevelCode"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 6)]
        public BL preferenceInd { get { return preferenceIndField; } set { preferenceIndField = value; RaisePropertyChanged("preferenceInd"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string[] nullFlavor { get { return nullFlavorField; } set { nullFlavorField = value; RaisePropertyChanged("nullFlavor"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
