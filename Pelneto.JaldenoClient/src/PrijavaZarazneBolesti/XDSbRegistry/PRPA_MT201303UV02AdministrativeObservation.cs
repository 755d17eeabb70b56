using System.ComponentModel;
using System.Xml.Serialization;

namespace PrijavaZarazneBolesti.XDSbRegistry {
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName="PRPA_MT201303UV02.AdministrativeObservation", Namespace="urn:hl7-org:v3")]
    public class PRPA_MT201303UV02AdministrativeObservation : INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private II[] idField;
        private CD codeField;
        private CS statusCodeField;
        private SXCM_TS[] effectiveTimeField;
        private ANY valueField;
        private string[] nullFlavorField;
        private string[] classCodeField;
        private string[] moodCodeField;

        [XmlElement("realmCode", IsNullable=true, Order=0)]
        public CS[] realmCode {
            get { return realmCodeField; }
            set { realmCodeField = value; RaisePropertyChanged("realmCode"); }
        }

        [XmlElement(Order=1)]
        public II typeId {
            get { return typeIdField; }
            set { typeIdField = value; RaisePropertyChanged("typeId"); }
        }

        [XmlElement("templateId", IsNullable=true, Order=2)]
        public II[] templateId {
            get { return templateIdField; }
            set { templateIdField = value; RaisePropertyChanged("templateId"); }
        }

        [XmlElement("id", IsNullable=true, Order=3)]
        public II[] id {
            get { return idField; }
            set { idField = value; RaisePropertyChanged("id"); }
        }

        [XmlElement(Order=4)]
        public CD code {
            get { return codeField; }
            set { codeField = value; RaisePropertyChanged("code"); }
        }

        [XmlElement(Order=5)]
        public CS statusCode {
            get { return statusCodeField; }
            set { statusCodeField = value; RaisePropertyChanged("statusCode"); }
        }

        [XmlElement("effectiveTime", IsNullable=true, Order=6)]
        public SXCM_TS[] effectiveTime {
            get { return effectiveTimeField; }
            set { effectiveTimeField = value; RaisePropertyChanged("effectiveTime"); }
        }

        [XmlElement(Order=7)]
        public ANY value {
            get { return valueField; }
            set { valueField = value; RaisePropertyChanged("value"); }
        }

        [XmlAttribute]
        public string[] nullFlavor {
            get { return nullFlavorField; }
            set { nullFlavorField = value; RaisePropertyChanged("nullFlavor"); }
        }

        [XmlAttribute]
        public string[] classCode {
            get { return classCodeField; }
            set { classCodeField = value; RaisePropertyChanged("classCode"); }
        }

        [XmlAttribute]
        public string[] moodCode {
            get { return moodCodeField; }
            set { moodCodeField = value; RaisePropertyChanged("moodCode"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
