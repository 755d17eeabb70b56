/*
 * Maps the device entity under urn:hl7-org:v3 to and from XML, holding identifiers, model and
 * software names and three attributes. Setters store the field and raise PropertyChanged by name,
 * and child elements are written in Order 0 to 5.
 */
namespace PrijavaZarazneBolesti.XDSbRegistry {
    [global::System.Serializable]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.ComponentModel.DesignerCategory("code")]
    [global::System.Xml.Serialization.XmlType(TypeName = "COCT_MT090303UV01.Device", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT090303UV01Device : global::System.ComponentModel.INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private II[] idField;
        private SC manufacturerModelNameField;
        private SC softwareNameField;
        private string[] nullFlavorField;
        /// <summary>
        /// An enum rather than a string, so the attribute has a value even when never assigned:
        /// default(EntityClassDevice).
        /// </summary>
        private EntityClassDevice classCodeField;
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
        /// Unlike the assigned device's id, IsNullable is set here, so a null entry is written as
        /// an id element marked xsi:nil.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement("id", IsNullable = true, Order = 3)]
        public II[] id {
            get { return this.idField; }
            set { this.idField = value; this.RaisePropertyChanged("id"); }
        }

        /// <summary>
        /// A single element; when null, manufacturerModelName is left out of the output.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement(Order = 4)]
        public SC manufacturerModelName {
            get { return this.manufacturerModelNameField; }
            set { this.manufacturerModelNameField = value; this.RaisePropertyChanged("manufacturerModelName"); }
        }

        [global::System.Xml.Serialization.XmlElement(Order = 5)]
        public SC softwareName {
            get { return this.softwareNameField; }
            set { this.softwareNameField = value; this.RaisePropertyChanged("softwareName"); }
        }

        [global::System.Xml.Serialization.XmlAttribute]
        public string[] nullFlavor {
            get { return this.nullFlavorField; }
            set { this.nullFlavorField = value; this.RaisePropertyChanged("nullFlavor"); }
        }

        /// <summary>
        /// With no classCodeSpecified companion, XmlSerializer writes this attribute on every
        /// serialization, using the enum member's XML name.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public EntityClassDevice classCode {
            get { return this.classCodeField; }
            // Assigning a value equal to the current one still raises the event.
            set { this.classCodeField = value; this.RaisePropertyChanged("classCode"); }
        }

        /// <summary>
        /// determinerCode stays a plain string, written when set and omitted when null.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string determinerCode {
            get { return this.determinerCodeField; }
            set { this.determinerCodeField = value; this.RaisePropertyChanged("determinerCode"); }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every property setter funnels through here after storing its field, so listeners receive
        /// the property name and can read the new value back.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) {
                handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
