/*
 * Carries one message bound for CEZIH as a serializable data contract. Besides the XML payload, it
 * holds the message type as an integer, the server id and creation times as plain strings, and
 * overseer, recipient, medical-context and flag fields that travel alongside the XML. The type
 * performs no validation or parsing; every field is a settable property.
 */
using System.Runtime.Serialization;

namespace CezihContracts
{
    [DataContract]
    public class MessageForCezih
    {
        [DataMember]
        public int CezihMessageType { get; set; }

        [DataMember]
        public string ServerMsgId { get; set; }

        /// <summary>
        /// Both creation times are kept as strings, so any formatting or parsing is left to
        /// producers and consumers.
        /// </summary>
        [DataMember]
        public string OriginalCreated { get; set; }

        [DataMember]
        public string ServerCreated { get; set; }

        /// <summary>
        /// XML content of ckz eposjet message: messageData or answerData
        /// De-serialize using: (SerializerFactory.EnvelopeFormatSerializer as XmlWithEncoding).Deserialize<T>(Xml);
        /// where T is either XMLProtocol.Ins.ActionConfirmation or XMLProtocol.Ins.AnswerRequested
        /// </summary>
        [DataMember]
        public string Xml { get; set; }

        [DataMember]
        public string OverseerType { get; set; }

        [DataMember]
        public string OverseerId { get; set; }

        [DataMember]
        public string RecipientId { get; set; }

        [DataMember]
        public string RecipientFirstName { get; set; }

        [DataMember]
        public string RecipientLastName { get; set; }

        [DataMember]
        public string RecipientOrganizationId { get; set; }

        [DataMember]
        public string MessageFlags { get; set; }

        [DataMember]
        public string MedicalFacility { get; set; }

        [DataMember]
        public string MedicalTeam { get; set; }

        [DataMember]
        public string MedicalActivity { get; set; }

        /// <summary>
        /// Kept as one string next to the single-recipient fields; the code gives it no structure.
        /// </summary>
        [DataMember]
        public string Recipients { get; set; }

        /// <summary>
        /// Medical Specialization code
        /// </summary>
        [DataMember]
        public string PrescriberCode { get; set; }
    }
}
