using System.ComponentModel;
using System.Xml.Serialization;

namespace PrijavaZarazneBolesti.XDSbRegistry {
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName="PRPA_MT201303UV02.Subject4", Namespace="urn:hl7-org:v3")]
    public class PRPA_MT201303UV02Subject4 : INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private PRPA_MT201303UV02AdministrativeObservation administrativeObservationField;
        private string[] nullFlavorField;
        private ParticipationTargetSubject typeCodeField;
        private bool typeCodeFieldSpecified;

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

        [XmlElement(IsNullable=true, Order=3)]
        public PRPA_MT201303UV02AdministrativeObservation administrativeObservation {
            get { return administrativeObservationField; }
            set { administrativeObservationField = value; RaisePropertyChanged("administrativeObservation"); }
        }

        [XmlAttribute]
        public string[] nullFlavor {
            get { return nullFlavorField; }
            set { nullFlavorField = value; RaisePropertyChanged("nullFlavor"); }
        }

        [XmlAttribute]
        public ParticipationTargetSubject typeCode {
            get { return typeCodeField; }
            set { typeCodeField = value; RaisePropertyChanged("typeCode"); }
        }

        [XmlIgnore]
        public bool typeCodeSpecified {
            get { return typeCodeFieldSpecified; }
            set { typeCodeFieldSpecified = value; RaisePropertyChanged("typeCodeSpecified"); }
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
