/*
 * Declares the message, answer and referral entities. ICezihMessageEntity exposes the message both
 * as raw MsgXml and as a parsed XmlDocument, along with overseer, recipient and facility data.
 */
using CezihContracts.Metadata;
using CezihContracts.MessageCache;
using System;
using System.Collections.Generic;
using System.Xml;

namespace CezihContracts.Entity
{
    public interface ICezihMessageEntity
    {
        string ServerId { get; }
        string ServerCreated { get; }
        string MsgXml { get; }
        XmlDocument Xml { get; }
        string OverseerType { get; }
        string OverseerId { get; }
        string RecipientId { get; }
        string RecipientFirstName { get; }
        string RecipientLastName { get; }
        string RecipientOrganizationId { get; }
        CezihMessage MessageType { get; }
        /// <summary>
        /// Sent2ik, IkMsgId and MessageFlags are the only settable members, so they are the only
        /// state that can be written back onto the entity.
        /// </summary>
        DateTime Sent2ik { get; set; }
        string IkMsgId { get; set; }
        string MessageFlags { get; set; }
        DateTime Created { get; }
        string MedicalFacilityId { get; }
        string MedicalTeam { get; }
        string MedicalActivity { get; }
        string OriginalCreated { get; }
        List<EntIk.CezihInformationRecipient> Recipients { get; }
        string PrescriberCode { get; }
    }

    public interface ICezihAnswerEntity
    {
        string Xml { get; }
        string IkMessageId { get; }
        string IkAnswerId { get; }
        string AckCode { get; }
        string MessageTypeCode { get; }
        string ReasonCode { get; }
        string ResultText { get; }
        string Author { get; }  
        CezihAnswer AnswerType { get; }
        string ServerMsgId { get; }
        string AnswerFlags { get; }
        string ResponseTime { get; }
        string Recipient { get; }
    }

    /// <summary>
    /// Adds only an Id to the referral transfer data, so a referral entity can be passed wherever
    /// ISkzzReferralTransferData is expected.
    /// </summary>
    public interface IReferralEntity : EntIk.ISkzzReferralTransferData
    {
        string Id { get; }
    }
}
