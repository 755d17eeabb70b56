/*
 * Maps a position act under urn:hl7-org:v3 to and from XML through XmlSerializer, the largest of
 * these types with thirteen child elements and three attributes. Besides its own identifiers,
 * code, text, two time intervals and a value, it nests device participations, one author, a list
 * of component1 entries that each hold a position coordinate, and a single component2. Setters
 * store the field and raise PropertyChanged by name, and XmlSerializer writes the child elements
 * in Order 0 to 12.
 */
namespace PrijavaZarazneBolesti.XDSbRegistry {
    [global::System.Serializable]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.ComponentModel.DesignerCategory("code")]
    [global::System.Xml.Serialization.XmlType(TypeName = "COCT_MT960000UV05.Position", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT960000UV05Position : global::System.ComponentModel.INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private II[] idField;
        private CE codeField;
        private ED textField;
        private IVL_TS effectiveTimeField;
        private IVL_TS activityTimeField;
        private ST valueField;
        private COCT_MT960000UV05Device2[] deviceField;
        private COCT_MT960000UV05Author authorField;
        private COCT_MT960000UV05Component1[] component1Field;
        private COCT_MT960000UV05Component2 component2Field;
        private string[] nullFlavorField;
        private ActClassPosition classCodeField;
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
        /// IsNullable keeps null entries in id as xsi:nil elements rather than dropping them.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement("id", IsNullable = true, Order = 3)]
        public II[] id {
            get { return this.idField; }
            set { this.idField = value; this.RaisePropertyChanged("id"); }
        }

        [global::System.Xml.Serialization.XmlElement(Order = 4)]
        public CE code {
            get { return this.codeField; }
            set { this.codeField = value; this.RaisePropertyChanged("code"); }
        }

        [global::System.Xml.Serialization.XmlElement(Order = 5)]
        public ED text {
            get { return this.textField; }
            set { this.textField = value; this.RaisePropertyChanged("text"); }
        }

        /// <summary>
        /// effectiveTime and activityTime share the IVL_TS type and are told apart only by element
        /// name; Order 6 and 7 place effectiveTime first.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement(Order = 6)]
        public IVL_TS effectiveTime {
            get { return this.effectiveTimeField; }
            set { this.effectiveTimeField = value; this.RaisePropertyChanged("effectiveTime"); }
        }

        [global::System.Xml.Serialization.XmlElement(Order = 7)]
        public IVL_TS activityTime {
            get { return this.activityTimeField; }
            set { this.activityTimeField = value; this.RaisePropertyChanged("activityTime"); }
        }

        /// <summary>
        /// A property named value is legal in C#; the serializer writes it as a value element at
        /// Order 8.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement(Order = 8)]
        public ST value {
            get { return this.valueField; }
            // Inside this setter, value is the setter's implicit parameter, not the property, so
            // the assignment stores the incoming object rather than reading the property back.
            set { this.valueField = value; this.RaisePropertyChanged("value"); }
        }

        /// <summary>
        /// Each Device2 becomes its own device element with no wrapper; a null entry is written as
        /// a nil device element.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement("device", IsNullable = true, Order = 9)]
        public COCT_MT960000UV05Device2[] device {
            get { return this.deviceField; }
            set { this.deviceField = value; this.RaisePropertyChanged("device"); }
        }

        /// <summary>
        /// A single author without IsNullable: null omits the author element entirely.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement(Order = 10)]
        public COCT_MT960000UV05Author author {
            get { return this.authorField; }
            set { this.authorField = value; this.RaisePropertyChanged("author"); }
        }

        /// <summary>
        /// Each entry becomes a separate component1 element; the Component1 type supplies
        /// sequenceNumber and positionCoordinate for each.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement("component1", IsNullable = true, Order = 11)]
        public COCT_MT960000UV05Component1[] component1 {
            get { return this.component1Field; }
            set { this.component1Field = value; this.RaisePropertyChanged("component1"); }
        }

        [global::System.Xml.Serialization.XmlElement(Order = 12)]
        public COCT_MT960000UV05Component2 component2 {
            get { return this.component2Field; }
            set { this.component2Field = value; this.RaisePropertyChanged("component2"); }
        }

        [global::System.Xml.Serialization.XmlAttribute]
        public string[] nullFlavor {
            get { return this.nullFlavorField; }
            set { this.nullFlavorField = value; this.RaisePropertyChanged("nullFlavor"); }
        }

        /// <summary>
        /// An enum attribute without a Specified flag, so classCode always appears in the output,
        /// holding default(ActClassPosition) when never set.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public ActClassPosition classCode {
            get { return this.classCodeField; }
            set { this.classCodeField = value; this.RaisePropertyChanged("classCode"); }
        }

        /// <summary>
        /// moodCode is a string array, joined with spaces into one attribute; null omits it.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string[] moodCode {
            get { return this.moodCodeField; }
            set { this.moodCodeField = value; this.RaisePropertyChanged("moodCode"); }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            // The local copy of the delegate protects against it being cleared by another thread
            // after the null check.
            global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) {
                handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
