/*
 * Carries a client configuration reply as serializable strings: a ticket, user and
 * medical-facility data, and application, EntIk and storno configuration. Every item except the
 * ticket is paired with a companion hash property.
 */
using System.Runtime.Serialization;

namespace CezihContracts
{
    [DataContract]
    public class ConfigResponse
    {
        [DataMember]
        public string Ticket { get; set; }

        /// <summary>
        /// No comparison is done here; each value and its hash are only carried side by side.
        /// </summary>
        [DataMember]
        public string AppConfig { get; set; }

        [DataMember]
        public string AppConfigHash { get; set; }

        [DataMember]
        public string EntIkConfig { get; set; }

        [DataMember]
        public string EntIkConfigHash { get; set; }

        [DataMember]
        public string User { get; set; }

        [DataMember]
        public string UserHash { get; set; }

        [DataMember]
        public string MedicalFacility { get; set; }

        [DataMember]
        public string MedicalFacilityHash { get; set; }

        [DataMember]
        public string StornoConfig { get; set; }

        [DataMember]
        public string StornoConfigHash { get; set; }
    }
}
