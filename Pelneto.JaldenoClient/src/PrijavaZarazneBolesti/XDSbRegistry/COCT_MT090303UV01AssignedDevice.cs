/*
 * Maps an assigned-device element under urn:hl7-org:v3 to and from XML through XmlSerializer, with
 * the same element layout as the assigned person except that the nested entity is a
 * COCT_MT090303UV01Device and the organization a COCT_MT150003UV03Organization. Each setter stores
 * its field and then raises PropertyChanged with the property name. Child elements are written in
 * Order 0 to 8, so the device element comes after addr and telecom and before the organization.
 */
namespace PrijavaZarazneBolesti.XDSbRegistry {
    /// <summary>
    /// XmlType supplies the schema type name with its dot; the class name drops the dot because a
    /// dot is not allowed in a C# identifier.
    /// </summary>
    [global::System.Serializable]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.ComponentModel.DesignerCategory("code")]
    [global::System.Xml.Serialization.XmlType(TypeName = "COCT_MT090303UV01.AssignedDevice", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT090303UV01AssignedDevice : global::System.ComponentModel.INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private II[] idField;
        private CE codeField;
        private AD[] addrField;
        private TEL[] telecomField;
        private COCT_MT090303UV01Device assignedDeviceField;
        private COCT_MT150003UV03Organization representedOrganizationField;
        private string[] nullFlavorField;
        private string classCodeField;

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
        /// As with the assigned person, id lacks IsNullable, so null entries are dropped on output,
        /// while the nested device's id keeps them as nil elements.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement("id", Order = 3)]
        public II[] id {
            get { return this.idField; }
            set { this.idField = value; this.RaisePropertyChanged("id"); }
        }

        [global::System.Xml.Serialization.XmlElement(Order = 4)]
        public CE code {
            get { return this.codeField; }
            set { this.codeField = value; this.RaisePropertyChanged("code"); }
        }

        [global::System.Xml.Serialization.XmlElement("addr", IsNullable = true, Order = 5)]
        public AD[] addr {
            get { return this.addrField; }
            set { this.addrField = value; this.RaisePropertyChanged("addr"); }
        }

        [global::System.Xml.Serialization.XmlElement("telecom", IsNullable = true, Order = 6)]
        public TEL[] telecom {
            get { return this.telecomField; }
            set { this.telecomField = value; this.RaisePropertyChanged("telecom"); }
        }

        /// <summary>
        /// Not nullable: a null device omits the assignedDevice element entirely instead of writing
        /// an xsi:nil placeholder.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement(Order = 7)]
        public COCT_MT090303UV01Device assignedDevice {
            get { return this.assignedDeviceField; }
            set { this.assignedDeviceField = value; this.RaisePropertyChanged("assignedDevice"); }
        }

        [global::System.Xml.Serialization.XmlElement(Order = 8)]
        public COCT_MT150003UV03Organization representedOrganization {
            get { return this.representedOrganizationField; }
            set { this.representedOrganizationField = value; this.RaisePropertyChanged("representedOrganization"); }
        }

        [global::System.Xml.Serialization.XmlAttribute]
        public string[] nullFlavor {
            get { return this.nullFlavorField; }
            set { this.nullFlavorField = value; this.RaisePropertyChanged("nullFlavor"); }
        }

        /// <summary>
        /// A single string, written unchanged when set and left out when null.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string classCode {
            get { return this.classCodeField; }
            set { this.classCodeField = value; this.RaisePropertyChanged("classCode"); }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// XmlSerializer calls these setters while reading into a fresh instance; no handler can be
        /// attached yet, so deserialization raises no events to outside code.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            // A null handler means nobody has subscribed, and the setter then simply returns.
            if (handler != null) {
                handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
