/*
 * Maps a position coordinate under urn:hl7-org:v3 to and from XML: a code, text, a value of
 * declared type ANY, a method code and any number of devices, followed by three string-array
 * attributes. Component1 holds one of these as its positionCoordinate child. Setters store the
 * field and raise PropertyChanged by name.
 */
namespace PrijavaZarazneBolesti.XDSbRegistry {
    [global::System.Serializable]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.ComponentModel.DesignerCategory("code")]
    [global::System.Xml.Serialization.XmlType(TypeName = "COCT_MT960000UV05.PositionCoordinate", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT960000UV05PositionCoordinate : global::System.ComponentModel.INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private CE codeField;
        private ED textField;
        /// <summary>
        /// Declared as ANY, so an object of a derived type can be stored; XmlSerializer then needs
        /// that type to be known to it, for instance through XmlInclude, or serialization throws.
        /// </summary>
        private ANY valueField;
        private CE methodCodeField;
        private COCT_MT960000UV05Device1[] deviceField;
        private string[] nullFlavorField;
        private string[] classCodeField;
        private string[] moodCodeField;

        [global::System.Xml.Serialization.XmlElement("realmCode", IsNullable = true, Order = 0)]
        public CS[] realmCode {
            get { return this.realmCodeField; }
            set { this.realmCodeField = value; this.RaisePropertyChanged("realmCode"); }
        }

        [global::System.Xml.Serialization.XmlElement(Order = 1)]
        public II typeId {
            get { return this.typeIdField; }
            set { this.typeIdField = value; this.RaisePropertyChanged("typeId"); }
        }

        [global::System.Xml.Serialization.XmlElement("templateId", IsNullable = true, Order = 2)]
        public II[] templateId {
            get { return this.templateIdField; }
            set { this.templateIdField = value; this.RaisePropertyChanged("templateId"); }
        }

        /// <summary>
        /// code is a single element; without IsNullable a null code omits it.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement(Order = 3)]
        public CE code {
            get { return this.codeField; }
            set { this.codeField = value; this.RaisePropertyChanged("code"); }
        }

        [global::System.Xml.Serialization.XmlElement(Order = 4)]
        public ED text {
            get { return this.textField; }
            set { this.textField = value; this.RaisePropertyChanged("text"); }
        }

        /// <summary>
        /// Written as a value element at Order 5, between text and methodCode.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement(Order = 5)]
        public ANY value {
            get { return this.valueField; }
            // In this setter, value names the implicit parameter, not the property of the same
            // name.
            set { this.valueField = value; this.RaisePropertyChanged("value"); }
        }

        [global::System.Xml.Serialization.XmlElement(Order = 6)]
        public CE methodCode {
            get { return this.methodCodeField; }
            set { this.methodCodeField = value; this.RaisePropertyChanged("methodCode"); }
        }

        /// <summary>
        /// Device1 entries, each written as its own device element; a null entry becomes a device
        /// element marked xsi:nil.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement("device", IsNullable = true, Order = 7)]
        public COCT_MT960000UV05Device1[] device {
            get { return this.deviceField; }
            set { this.deviceField = value; this.RaisePropertyChanged("device"); }
        }

        [global::System.Xml.Serialization.XmlAttribute]
        public string[] nullFlavor {
            get { return this.nullFlavorField; }
            set { this.nullFlavorField = value; this.RaisePropertyChanged("nullFlavor"); }
        }

        /// <summary>
        /// classCode and moodCode are string arrays here, unlike the enum classCode of the
        /// position, so each is one space-separated attribute, such as classCode="X Y", and omitted
        /// when null.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string[] classCode {
            get { return this.classCodeField; }
            set { this.classCodeField = value; this.RaisePropertyChanged("classCode"); }
        }

        [global::System.Xml.Serialization.XmlAttribute]
        public string[] moodCode {
            get { return this.moodCodeField; }
            set { this.moodCodeField = value; this.RaisePropertyChanged("moodCode"); }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            // Handler copied to a local so an unsubscribe on another thread between check and call
            // cannot leave a null to invoke.
            global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) {
                handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
