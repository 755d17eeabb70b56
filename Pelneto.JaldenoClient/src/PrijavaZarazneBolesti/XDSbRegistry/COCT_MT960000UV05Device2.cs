/*
 * Maps a device participation under urn:hl7-org:v3 to and from XML, wrapping one assigned device
 * as its child element after realmCode, typeId and templateId. Setters store the field and raise
 * PropertyChanged by name; nullFlavor, typeCode and contextControlCode are written as attributes.
 */
namespace PrijavaZarazneBolesti.XDSbRegistry {
    [global::System.Serializable]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.ComponentModel.DesignerCategory("code")]
    [global::System.Xml.Serialization.XmlType(TypeName = "COCT_MT960000UV05.Device2", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT960000UV05Device2 : global::System.ComponentModel.INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private COCT_MT090303UV01AssignedDevice assignedDeviceField;
        private string[] nullFlavorField;
        private ParticipationTargetDevice typeCodeField;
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

        /// <summary>
        /// Null entries inside templateId are kept as nil elements because of IsNullable, so the
        /// count of templateId elements matches the array length.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement("templateId", IsNullable = true, Order = 2)]
        public II[] templateId {
            get { return this.templateIdField; }
            set { this.templateIdField = value; this.RaisePropertyChanged("templateId"); }
        }

        /// <summary>
        /// IsNullable: a null assignedDevice still produces an assignedDevice element, marked
        /// xsi:nil, and reading that element sets the property to null.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement(IsNullable = true, Order = 3)]
        public COCT_MT090303UV01AssignedDevice assignedDevice {
            get { return this.assignedDeviceField; }
            set { this.assignedDeviceField = value; this.RaisePropertyChanged("assignedDevice"); }
        }

        [global::System.Xml.Serialization.XmlAttribute]
        public string[] nullFlavor {
            get { return this.nullFlavorField; }
            set { this.nullFlavorField = value; this.RaisePropertyChanged("nullFlavor"); }
        }

        /// <summary>
        /// typeCode is an enum without a Specified flag, so it is written on every serialization;
        /// an instance never assigned carries default(ParticipationTargetDevice).
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public ParticipationTargetDevice typeCode {
            get { return this.typeCodeField; }
            set { this.typeCodeField = value; this.RaisePropertyChanged("typeCode"); }
        }

        /// <summary>
        /// A plain string attribute, omitted when null.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string contextControlCode {
            get { return this.contextControlCodeField; }
            set { this.contextControlCodeField = value; this.RaisePropertyChanged("contextControlCode"); }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            // Reading the event field once into a local avoids a race where the last handler
            // unsubscribes between the check and the call.
            global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) {
                handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
