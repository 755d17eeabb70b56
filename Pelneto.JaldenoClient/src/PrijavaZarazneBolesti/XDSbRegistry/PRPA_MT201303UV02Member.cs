using System.ComponentModel;
using System.Xml.Serialization;

namespace PrijavaZarazneBolesti.XDSbRegistry {
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName="PRPA_MT201303UV02.Member", Namespace="urn:hl7-org:v3")]
    public class PRPA_MT201303UV02Member : INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private II[] idField;
        private CE codeField;
        private CS statusCodeField;
        private IVL_TS effectiveTimeField;
        private PRPA_MT201303UV02Group groupField;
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

        [XmlElement("id", IsNullable=true, Order=3)]
        public II[] id {
            get { return idField; }
            set { idField = value; RaisePropertyChanged("id"); }
        }

        [XmlElement(Order=4)]
        public CE code {
            get { return codeField; }
            set { codeField = value; RaisePropertyChanged("code"); }
        }

        [XmlElement(Order=5)]
        public CS statusCode {
            get { return statusCodeField; }
            set { statusCodeField = value; RaisePropertyChanged("statusCode"); }
        }

        [XmlElement(Order=6)]
        public IVL_TS effectiveTime {
            get { return effectiveTimeField; }
            set { effectiveTimeField = value; RaisePropertyChanged("effectiveTime"); }
        }

        [XmlElement(IsNullable=true, Order=7)]
        public PRPA_MT201303UV02Group group {
            get { return groupField; }
            set { groupField = value; RaisePropertyChanged("group"); }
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
