using System.ComponentModel;
using System.Xml.Serialization;

namespace PrijavaZarazneBolesti.XDSbRegistry {
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName="PRPA_MT201303UV02.CoveredParty", Namespace="urn:hl7-org:v3")]
    public class PRPA_MT201303UV02CoveredParty : INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private INT sequenceNumberField;
        private IVL_TS timeField;
        private COCT_MT510000UV06CoverageRecord coverageRecordField;
        private string[] nullFlavorField;
        private string[] typeCodeField;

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
        public INT sequenceNumber {
            get { return sequenceNumberField; }
            set { sequenceNumberField = value; RaisePropertyChanged("sequenceNumber"); }
        }

        [XmlElement(Order=4)]
        public IVL_TS time {
            get { return timeField; }
            set { timeField = value; RaisePropertyChanged("time"); }
        }

        [XmlElement(IsNullable=true, Order=5)]
        public COCT_MT510000UV06CoverageRecord coverageRecord {
            get { return coverageRecordField; }
            set { coverageRecordField = value; RaisePropertyChanged("coverageRecord"); }
        }

        [XmlAttribute]
        public string[] nullFlavor {
            get { return nullFlavorField; }
            set { nullFlavorField = value; RaisePropertyChanged("nullFlavor"); }
        }

        [XmlAttribute]
        public string[] typeCode {
            get { return typeCodeField; }
            set { typeCodeField = value; RaisePropertyChanged("typeCode"); }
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
