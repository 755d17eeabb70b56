/*
 * Maps the person entity that sits inside an assigned person to and from XML under urn:hl7-org:v3.
 * Setters store the field and then raise PropertyChanged by property name; the four child elements
 * are written in Order 0 to 3 and the remaining three members become attributes.
 */
namespace PrijavaZarazneBolesti.XDSbRegistry {
    [global::System.Serializable]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.ComponentModel.DesignerCategory("code")]
    [global::System.Xml.Serialization.XmlType(TypeName = "COCT_MT090108UV.Person", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT090108UVPerson : global::System.ComponentModel.INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private PN[] nameField;
        private string[] nullFlavorField;
        private string[] classCodeField;
        private string determinerCodeField;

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
        /// Each entry becomes its own name element directly under this one, with no wrapping list
        /// element; null entries are skipped since IsNullable is not set.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement("name", Order = 3)]
        public PN[] name {
            get { return this.nameField; }
            // Swapping the array reference raises the event, but changing an entry inside the
            // array afterwards raises nothing.
            set { this.nameField = value; this.RaisePropertyChanged("name"); }
        }

        [global::System.Xml.Serialization.XmlAttribute]
        public string[] nullFlavor {
            get { return this.nullFlavorField; }
            set { this.nullFlavorField = value; this.RaisePropertyChanged("nullFlavor"); }
        }

        /// <summary>
        /// Here classCode is a string array, so several codes share one space-separated attribute,
        /// whereas the assigned person's classCode is a single string.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string[] classCode {
            get { return this.classCodeField; }
            set { this.classCodeField = value; this.RaisePropertyChanged("classCode"); }
        }

        [global::System.Xml.Serialization.XmlAttribute]
        public string determinerCode {
            get { return this.determinerCodeField; }
            set { this.determinerCodeField = value; this.RaisePropertyChanged("determinerCode"); }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Names are passed as literal strings, so renaming a property without its string leaves
        /// listeners waiting on a name that never changes.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) {
                handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
