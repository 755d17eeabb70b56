/*
 * Carries one outgoing message with its routing data, and parses its XML text into an XmlDocument
 * when built. Three constructors cover different amounts of known data. The shorter two fill every
 * field they are not given with empty strings or DateTime.MinValue, while the longest copies
 * almost all values from its arguments. Only Sent2ik, IkMsgId and MessageFlags can change after
 * construction; the rest are read-only.
 */
using System;
using System.Xml;
using Pelneto.Extensions;
using Pelneto.Util;
using CezihContracts.EntIk;
using CezihContracts.Metadata;

namespace CezihContracts.Entity
{
    public class CezihMessageEntity : ICezihMessageEntity
    {
        #region ICezihMessageEntity members

        public DateTime Sent2ik { get; set; }
        public string IkMsgId { get; set; }
        public string MessageFlags { get; set; }
        public string ServerId { get; }
        public string ServerCreated { get; }
        public string MsgXml { get; }
        public XmlDocument Xml { get; }
        public string OverseerType { get; }
        public string OverseerId { get; }
        public string RecipientId { get; }
        public string RecipientFirstName { get; }
        public string RecipientLastName { get; }
        public string RecipientOrganizationId { get; }
        public CezihMessage MessageType { get; }
        public DateTime Created { get; }
        public string MedicalFacilityId { get; }
        public string MedicalTeam { get; }
        public string MedicalActivity { get; }
        public string OriginalCreated { get; }
        /// <summary>
        /// Assigned only by the longest constructor, and null there unless a list is passed, so the
        /// other two constructors leave it null.
        /// </summary>
        public System.Collections.Generic.List<CezihInformationRecipient> Recipients { get; }
        public string PrescriberCode { get; }

        #endregion

        /// <summary>
        /// Starts OriginalCreated from serverCreated, unlike the overseer constructor, which leaves
        /// it empty.
        /// </summary>
        public CezihMessageEntity(string serverId, string serverCreated, string msgXml, CezihMessage messageType, string messageFlags = "")
        {
            ServerId = serverId;
            ServerCreated = serverCreated;
            MsgXml = msgXml;
            OverseerType = string.Empty;
            OverseerId = string.Empty;
            RecipientId = string.Empty;
            RecipientFirstName = string.Empty;
            RecipientLastName = string.Empty;
            RecipientOrganizationId = string.Empty;
            MessageType = messageType;
            // Sent2ik and Created get DateTime.MinValue as placeholders because this constructor
            // takes no times.
            Sent2ik = DateTime.MinValue;
            IkMsgId = string.Empty;
            Created = DateTime.MinValue;
            OriginalCreated = serverCreated;
            MessageFlags = messageFlags;
            MedicalFacilityId = string.Empty;
            MedicalTeam = MedicalActivity = string.Empty;
            PrescriberCode = string.Empty;

            // Xml stays null when the text is null, empty or whitespace, so readers of Xml must
            // allow for null; the text itself is kept in MsgXml either way.
            if (!string.IsNullOrWhiteSpace(MsgXml)) Xml = MsgXml.LoadXml(false);
        }

        public CezihMessageEntity(string serverId, string serverCreated, string msgXml, string overseerType, string overseerId, CezihMessage messageType, string messageFlags = "")
        {
            ServerId = serverId;
            ServerCreated = serverCreated;
            MsgXml = msgXml;
            // Blank overseer values, whether null or whitespace, are normalised to empty strings,
            // so these properties are never null.
            OverseerType = string.IsNullOrWhiteSpace(overseerType) ? string.Empty : overseerType;
            OverseerId = string.IsNullOrWhiteSpace(overseerId) ? string.Empty : overseerId;
            RecipientId = string.Empty;
            RecipientFirstName = string.Empty;
            RecipientLastName = string.Empty;
            RecipientOrganizationId = string.Empty;
            MessageType = messageType;
            Sent2ik = DateTime.MinValue;
            IkMsgId = string.Empty;
            Created = DateTime.MinValue;
            // OriginalCreated is empty here, not copied from serverCreated as in the first
            // constructor.
            OriginalCreated = string.Empty;
            MessageFlags = messageFlags;
            MedicalFacilityId = string.Empty;
            MedicalTeam = MedicalActivity = string.Empty;
            PrescriberCode = string.Empty;

            if (!string.IsNullOrWhiteSpace(MsgXml)) Xml = MsgXml.LoadXml(false);
        }

        public CezihMessageEntity(string serverId, string serverCreated, string msgXml, string overseerType, string overseerId, string recipientId, string recipientFirstName,
            string recipientLastName, string recipientOrganizationId, CezihMessage messageType, DateTime sent2ik, string ikMsgId, DateTime created, string originalCreated,
            string medicalFacilityId, string medicalTeam, string medicalActivity, string messageFlags, System.Collections.Generic.List<CezihInformationRecipient> recipients = null, string prescriberCode = "")
        {
            ServerId = serverId;
            ServerCreated = serverCreated;
            // When serverCreated is blank, the created time is formatted with
            // DateTimeHelper.PyIsoDateTime and used instead. If created is also DateTime.MinValue,
            // that minimum time is what gets formatted.
            if (string.IsNullOrWhiteSpace(serverCreated)) ServerCreated = DateTimeHelper.PyIsoDateTime(created);
            MsgXml = msgXml;
            OverseerType = string.IsNullOrWhiteSpace(overseerType) ? string.Empty : overseerType;
            OverseerId = string.IsNullOrWhiteSpace(overseerId) ? string.Empty : overseerId;
            // Unlike the overseer fields, recipient and facility values are stored without
            // blank-to-empty normalisation, so nulls pass through.
            RecipientId = recipientId;
            RecipientFirstName = recipientFirstName;
            RecipientLastName = recipientLastName;
            RecipientOrganizationId = recipientOrganizationId;
            MessageType = messageType;
            Sent2ik = sent2ik;
            IkMsgId = ikMsgId;
            Created = created;
            OriginalCreated = originalCreated;
            MedicalFacilityId = medicalFacilityId;
            MedicalTeam = medicalTeam;
            MedicalActivity = medicalActivity;
            MessageFlags = messageFlags;
            Recipients = recipients;
            PrescriberCode = prescriberCode;

            if (!string.IsNullOrWhiteSpace(MsgXml)) Xml = MsgXml.LoadXml(false);
        }
    }
}
