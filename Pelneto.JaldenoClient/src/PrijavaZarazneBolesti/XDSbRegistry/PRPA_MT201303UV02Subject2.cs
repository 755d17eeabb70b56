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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:hl7-org:v3", TypeName = "PRPA_MT201303UV02.Subject2")]
    public partial class PRPA_MT201303UV02Subject2 : INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private COCT_MT960000UV05Position positionField;
        private string[] nullFlavorField;
        private ParticipationTargetSubject typeCodeField;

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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 3)]
        public COCT_MT960000UV05Position position { get { return positionField; } set { positionField = value; RaisePropertyChanged("position"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string[] nullFlavor { get { return nullFlavorField; } set { nullFlavorField = value; RaisePropertyChanged("nullFlavor"); } }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ParticipationTargetSubject typeCode { get { return typeCodeField; } set { typeCodeField = value; RaisePropertyChanged("typeCode"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
