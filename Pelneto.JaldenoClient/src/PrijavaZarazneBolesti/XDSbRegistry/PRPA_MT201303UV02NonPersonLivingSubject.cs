using System.ComponentModel;
using System.Xml.Serialization;

namespace PrijavaZarazneBolesti.XDSbRegistry {
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName="PRPA_MT201303UV02.NonPersonLivingSubject", Namespace="urn:hl7-org:v3")]
    public class PRPA_MT201303UV02NonPersonLivingSubject : INotifyPropertyChanged {
        private CS[] realmCodeField;
        private II typeIdField;
        private II[] templateIdField;
        private II[] idField;
        private CE codeField;
        private EN[] nameField;
        private ED descField;
        private IVL_TS existenceTimeField;
        private TEL[] telecomField;
        private CE[] riskCodeField;
        private CE[] handlingCodeField;
        private CE administrativeGenderCodeField;
        private TS birthTimeField;
        private BL deceasedIndField;
        private TS deceasedTimeField;
        private BL multipleBirthIndField;
        private INT multipleBirthOrderNumberField;
        private BL organDonorIndField;
        private ED strainTextField;
        private CE genderStatusCodeField;
        private PRPA_MT201303UV02PatientOfOtherProvider[] asPatientOfOtherProviderField;
        private PRPA_MT201303UV02Member[] asMemberField;
        private PRPA_MT201303UV02OtherIDs[] asOtherIDsField;
        private PRPA_MT201303UV02ContactParty[] contactPartyField;
        private PRPA_MT201303UV02Guardian[] guardianField;
        private PRPA_MT201303UV02PersonalRelationship[] personalRelationshipField;
        private PRPA_MT201303UV02CareGiver[] careGiverField;
        private PRPA_MT201303UV02BirthPlace birthPlaceField;
        private COCT_MT670000UV04GuarantorRole[] guarantorRoleField;
        private string[] nullFlavorField;
        private EntityClassNonPersonLivingSubject classCodeField;
        private string determinerCodeField;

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

        [XmlElement("name", IsNullable=true, Order=5)]
        public EN[] name {
            get { return nameField; }
            set { nameField = value; RaisePropertyChanged("name"); }
        }

        [XmlElement(Order=6)]
        public ED desc {
            get { return descField; }
            set { descField = value; RaisePropertyChanged("desc"); }
        }

        [XmlElement(Order=7)]
        public IVL_TS existenceTime {
            get { return existenceTimeField; }
            set { existenceTimeField = value; RaisePropertyChanged("existenceTime"); }
        }

        [XmlElement("telecom", IsNullable=true, Order=8)]
        public TEL[] telecom {
            get { return telecomField; }
            set { telecomField = value; RaisePropertyChanged("telecom"); }
        }

        [XmlElement("riskCode", IsNullable=true, Order=9)]
        public CE[] riskCode {
            get { return riskCodeField; }
            set { riskCodeField = value; RaisePropertyChanged("riskCode"); }
        }

        [XmlElement("handlingCode", IsNullable=true, Order=10)]
        public CE[] handlingCode {
            get { return handlingCodeField; }
            set { handlingCodeField = value; RaisePropertyChanged("handlingCode"); }
        }

        [XmlElement(Order=11)]
        public CE administrativeGenderCode {
            get { return administrativeGenderCodeField; }
            set { administrativeGenderCodeField = value; RaisePropertyChanged("administrativeGenderCode"); }
        }

        [XmlElement(Order=12)]
        public TS birthTime {
            get { return birthTimeField; }
            set { birthTimeField = value; RaisePropertyChanged("birthTime"); }
        }

        [XmlElement(Order=13)]
        public BL deceasedInd {
            get { return deceasedIndField; }
            set { deceasedIndField = value; RaisePropertyChanged("deceasedInd"); }
        }

        [XmlElement(Order=14)]
        public TS deceasedTime {
            get { return deceasedTimeField; }
            set { deceasedTimeField = value; RaisePropertyChanged("deceasedTime"); }
        }

        [XmlElement(Order=15)]
        public BL multipleBirthInd {
            get { return multipleBirthIndField; }
            set { multipleBirthIndField = value; RaisePropertyChanged("multipleBirthInd"); }
        }

        [XmlElement(Order=16)]
        public INT multipleBirthOrderNumber {
            get { return multipleBirthOrderNumberField; }
            set { multipleBirthOrderNumberField = value; RaisePropertyChanged("multipleBirthOrderNumber"); }
        }

        [XmlElement(Order=17)]
        public BL organDonorInd {
            get { return organDonorIndField; }
            set { organDonorIndField = value; RaisePropertyChanged("organDonorInd"); }
        }

        [XmlElement(Order=18)]
        public ED strainText {
            get { return strainTextField; }
            set { strainTextField = value; RaisePropertyChanged("strainText"); }
        }

        [XmlElement(Order=19)]
        public CE genderStatusCode {
            get { return genderStatusCodeField; }
            set { genderStatusCodeField = value; RaisePropertyChanged("genderStatusCode"); }
        }

        [XmlElement("asPatientOfOtherProvider", IsNullable=true, Order=20)]
        public PRPA_MT201303UV02PatientOfOtherProvider[] asPatientOfOtherProvider {
            get { return asPatientOfOtherProviderField; }
            set { asPatientOfOtherProviderField = value; RaisePropertyChanged("asPatientOfOtherProvider"); }
        }

        [XmlElement("asMember", IsNullable=true, Order=21)]
        public PRPA_MT201303UV02Member[] asMember {
            get { return asMemberField; }
            set { asMemberField = value; RaisePropertyChanged("asMember"); }
        }

        [XmlElement("asOtherIDs", IsNullable=true, Order=22)]
        public PRPA_MT201303UV02OtherIDs[] asOtherIDs {
            get { return asOtherIDsField; }
            set { asOtherIDsField = value; RaisePropertyChanged("asOtherIDs"); }
        }

        [XmlElement("contactParty", IsNullable=true, Order=23)]
        public PRPA_MT201303UV02ContactParty[] contactParty {
            get { return contactPartyField; }
            set { contactPartyField = value; RaisePropertyChanged("contactParty"); }
        }

        [XmlElement("guardian", IsNullable=true, Order=24)]
        public PRPA_MT201303UV02Guardian[] guardian {
            get { return guardianField; }
            set { guardianField = value; RaisePropertyChanged("guardian"); }
        }

        [XmlElement("personalRelationship", IsNullable=true, Order=25)]
        public PRPA_MT201303UV02PersonalRelationship[] personalRelationship {
            get { return personalRelationshipField; }
            set { personalRelationshipField = value; RaisePropertyChanged("personalRelationship"); }
        }

        [XmlElement("careGiver", IsNullable=true, Order=26)]
        public PRPA_MT201303UV02CareGiver[] careGiver {
            get { return careGiverField; }
            set { careGiverField = value; RaisePropertyChanged("careGiver"); }
        }

        [XmlElement(Order=27)]
        public PRPA_MT201303UV02BirthPlace birthPlace {
            get { return birthPlaceField; }
            set { birthPlaceField = value; RaisePropertyChanged("birthPlace"); }
        }

        [XmlElement("guarantorRole", IsNullable=true, Order=28)]
        public COCT_MT670000UV04GuarantorRole[] guarantorRole {
            get { return guarantorRoleField; }
            set { guarantorRoleField = value; RaisePropertyChanged("guarantorRole"); }
        }

        [XmlAttribute]
        public string[] nullFlavor {
            get { return nullFlavorField; }
            set { nullFlavorField = value; RaisePropertyChanged("nullFlavor"); }
        }

        [XmlAttribute]
        public EntityClassNonPersonLivingSubject classCode {
            get { return classCodeField; }
            set { classCodeField = value; RaisePropertyChanged("classCode"); }
        }

        [XmlAttribute]
        public string determinerCode {
            get { return determinerCodeField; }
            set { determinerCodeField = value; RaisePropertyChanged("determinerCode"); }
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
