using System.ComponentModel;
using System.Xml.Serialization;

namespace PrijavaZarazneBolesti.XDSbRegistry {
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName="PRPA_MT201303UV02.PatientOfOtherProvider", Namespace="urn:hl7-org:v3")]
    public class PRPA_MT201303UV02PatientOfOtherProvider : INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private PRPA_MT201303UV02Subject3 subjectOfField;
        private string[] nullFlavorField;
        private string[] classCodeField;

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

        [XmlElement(Order=3)]
        public PRPA_MT201303UV02Subject3 subjectOf {
            get { return subjectOfField; }
            set { subjectOfField = value; RaisePropertyChanged("subjectOf"); }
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

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
