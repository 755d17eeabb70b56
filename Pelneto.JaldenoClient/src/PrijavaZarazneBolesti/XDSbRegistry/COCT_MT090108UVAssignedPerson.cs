/*
 * Maps one assigned-person element in the urn:hl7-org:v3 namespace to and from XML through
 * XmlSerializer. Every setter stores its value first and then raises PropertyChanged with the
 * property's name, so a bound listener always reads the new value. The Order numbers fix the
 * sequence of child elements on output, and nullFlavor and classCode become attributes of the
 * element itself. The nested person and organization objects are written as child elements with
 * their own properties.
 */
namespace PrijavaZarazneBolesti.XDSbRegistry {
    /// <summary>
    /// XmlSerializer demands an Order on every element member once any member has one, so a new
    /// element property here needs its own Order, the next free one being 9.
    /// </summary>
    [global::System.Serializable]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.ComponentModel.DesignerCategory("code")]
    [global::System.Xml.Serialization.XmlType(TypeName = "COCT_MT090108UV.AssignedPerson", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT090108UVAssignedPerson : global::System.ComponentModel.INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private II[] idField;
        private CE codeField;
        private AD[] addrField;
        private TEL[] telecomField;
        private COCT_MT090108UVPerson assignedPersonField;
        private COCT_MT150007UVOrganization representedOrganizationField;
        private string[] nullFlavorField;
        private string classCodeField;

        /// <summary>
        /// IsNullable writes a null entry of the array as a realmCode element marked xsi:nil rather
        /// than dropping it; a null array produces no realmCode element at all.
        /// </summary>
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
        /// Without IsNullable, null entries are skipped, so an array of three with a null in the
        /// middle writes two id elements.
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

        [global::System.Xml.Serialization.XmlElement(Order = 7)]
        public COCT_MT090108UVPerson assignedPerson {
            get { return this.assignedPersonField; }
            set { this.assignedPersonField = value; this.RaisePropertyChanged("assignedPerson"); }
        }

        [global::System.Xml.Serialization.XmlElement(Order = 8)]
        public COCT_MT150007UVOrganization representedOrganization {
            get { return this.representedOrganizationField; }
            set { this.representedOrganizationField = value; this.RaisePropertyChanged("representedOrganization"); }
        }

        /// <summary>
        /// A string array on an attribute is written as one space-separated value, so {"X", "Y"}
        /// becomes nullFlavor="X Y"; a null array leaves the attribute out.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string[] nullFlavor {
            get { return this.nullFlavorField; }
            set { this.nullFlavorField = value; this.RaisePropertyChanged("nullFlavor"); }
        }

        [global::System.Xml.Serialization.XmlAttribute]
        public string classCode {
            get { return this.classCodeField; }
            set { this.classCodeField = value; this.RaisePropertyChanged("classCode"); }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called by each setter after the field is stored; it fires even when the new value equals
        /// the old one.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            // Copying the delegate to a local first keeps a handler removed on another thread
            // between the check and the call from turning the call into a null invocation.
            global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) {
                handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
