/*
 * Maps an author participation under urn:hl7-org:v3 to and from XML, wrapping one assigned person
 * as its child element after realmCode, typeId and templateId. Setters store the field and raise
 * PropertyChanged by name; nullFlavor, typeCode and contextControlCode become attributes.
 */
namespace PrijavaZarazneBolesti.XDSbRegistry {
    [global::System.Serializable]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.ComponentModel.DesignerCategory("code")]
    [global::System.Xml.Serialization.XmlType(TypeName = "COCT_MT960000UV05.Author", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT960000UV05Author : global::System.ComponentModel.INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private COCT_MT090108UVAssignedPerson assignedPersonField;
        private string[] nullFlavorField;
        private string[] typeCodeField;
        private string contextControlCodeField;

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
        /// IsNullable on a single element: a null assignedPerson is written as an assignedPerson
        /// element marked xsi:nil, and reading such an element sets the property back to null.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement(IsNullable = true, Order = 3)]
        public COCT_MT090108UVAssignedPerson assignedPerson {
            get { return this.assignedPersonField; }
            // Replacing the assigned person raises the event for this object only; changes inside
            // the assigned person raise its own PropertyChanged, not this one.
            set { this.assignedPersonField = value; this.RaisePropertyChanged("assignedPerson"); }
        }

        [global::System.Xml.Serialization.XmlAttribute]
        public string[] nullFlavor {
            get { return this.nullFlavorField; }
            set { this.nullFlavorField = value; this.RaisePropertyChanged("nullFlavor"); }
        }

        /// <summary>
        /// typeCode is a string array here, so {"X", "Y"} serializes as typeCode="X Y" rather than
        /// as two attributes.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string[] typeCode {
            get { return this.typeCodeField; }
            set { this.typeCodeField = value; this.RaisePropertyChanged("typeCode"); }
        }

        /// <summary>
        /// A single string attribute, left out of the output when null.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string contextControlCode {
            get { return this.contextControlCodeField; }
            set { this.contextControlCodeField = value; this.RaisePropertyChanged("contextControlCode"); }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            // The local copy keeps a handler detached between the null check and the call from
            // causing a null invocation.
            global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) {
                handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
