/*
 * Maps a component relationship under urn:hl7-org:v3 to and from XML, carrying a sequence number
 * and one position coordinate as child elements. Setters store the field and raise PropertyChanged
 * by name. The contextConductionInd attribute is paired with a Specified flag that decides whether
 * it appears in the output, while the enum typeCode is always written.
 */
namespace PrijavaZarazneBolesti.XDSbRegistry {
    [global::System.Serializable]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.ComponentModel.DesignerCategory("code")]
    [global::System.Xml.Serialization.XmlType(TypeName = "COCT_MT960000UV05.Component1", Namespace = "urn:hl7-org:v3")]
    public class COCT_MT960000UV05Component1 : global::System.ComponentModel.INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private INT sequenceNumberField;
        private COCT_MT960000UV05PositionCoordinate positionCoordinateField;
        private string[] nullFlavorField;
        private ActRelationshipHasComponent typeCodeField;
        private string contextControlCodeField;
        /// <summary>
        /// A bool cannot be null, so this field alone cannot show whether the attribute was
        /// present; contextConductionIndFieldSpecified carries that.
        /// </summary>
        private bool contextConductionIndField;
        private bool contextConductionIndFieldSpecified;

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
        /// sequenceNumber has no IsNullable, so a null value leaves the element out.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement(Order = 3)]
        public INT sequenceNumber {
            get { return this.sequenceNumberField; }
            set { this.sequenceNumberField = value; this.RaisePropertyChanged("sequenceNumber"); }
        }

        /// <summary>
        /// IsNullable: a null coordinate is written as a positionCoordinate element marked xsi:nil
        /// instead of being omitted.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement(IsNullable = true, Order = 4)]
        public COCT_MT960000UV05PositionCoordinate positionCoordinate {
            get { return this.positionCoordinateField; }
            set { this.positionCoordinateField = value; this.RaisePropertyChanged("positionCoordinate"); }
        }

        [global::System.Xml.Serialization.XmlAttribute]
        public string[] nullFlavor {
            get { return this.nullFlavorField; }
            set { this.nullFlavorField = value; this.RaisePropertyChanged("nullFlavor"); }
        }

        /// <summary>
        /// An enum with no Specified companion, so the typeCode attribute is written every time,
        /// holding default(ActRelationshipHasComponent) if never set.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public ActRelationshipHasComponent typeCode {
            get { return this.typeCodeField; }
            set { this.typeCodeField = value; this.RaisePropertyChanged("typeCode"); }
        }

        [global::System.Xml.Serialization.XmlAttribute]
        public string contextControlCode {
            get { return this.contextControlCodeField; }
            set { this.contextControlCodeField = value; this.RaisePropertyChanged("contextControlCode"); }
        }

        /// <summary>
        /// XmlSerializer writes this attribute only when contextConductionIndSpecified is true;
        /// assigning a value here alone writes nothing, so callers set both, e.g.
        /// contextConductionInd = false plus contextConductionIndSpecified = true to emit
        /// contextConductionInd="false".
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public bool contextConductionInd {
            get { return this.contextConductionIndField; }
            set { this.contextConductionIndField = value; this.RaisePropertyChanged("contextConductionInd"); }
        }

        /// <summary>
        /// XmlIgnore keeps the flag itself out of the XML; on reading, the serializer sets it to
        /// true when the attribute is present and leaves it false otherwise.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool contextConductionIndSpecified {
            get { return this.contextConductionIndFieldSpecified; }
            set { this.contextConductionIndFieldSpecified = value; this.RaisePropertyChanged("contextConductionIndSpecified"); }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) {
                handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
