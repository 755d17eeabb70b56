/*
 * Translates between contract objects and the flat row classes that are written to and read from
 * SQLite. Messages get the most handling. On the way in, most text fields turn null into empty
 * strings, the recipient list is stored as JSON text and unset dates become empty strings. On the
 * way back, the JSON is deserialized, dates are parsed with DateTimeHelper and the integer message
 * type is mapped through MetadataAdapter. Answers and configuration envelopes are copied field by
 * field without conversion.
 */
using CezihContracts.EntIk;
using CezihContracts.Entity;
using CezihContracts.Metadata;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using Pelneto.Util;

namespace CezihSqlite.Repository
{ 
    internal static class SqliteAdapter
    {
  
        public static MessageInSqlite ConvertToSqliteMessage(ICezihMessageEntity m)
        {
            // A null Recipients list is stored as an empty string, while any list, even an empty
            // one, becomes a JSON array such as [].
            string recipientsArrayInJson = m.Recipients == null ? string.Empty : JsonConvert.SerializeObject(m.Recipients);

            string sent2ik = string.Empty;
            // DateTime.MinValue is treated as unset and stored as ''; any other value uses the
            // invariant culture's general format, month/day/year followed by the time.
            if (m.Sent2ik != DateTime.MinValue)
            {
                sent2ik = m.Sent2ik.ToString(CultureInfo.InvariantCulture);
            }

            string created = string.Empty;
            if (m.Created != DateTime.MinValue)
            {
                created = m.Created.ToString(CultureInfo.InvariantCulture);
            }

            // message_flags, ik_msg_id, msg_xml, medical_team and medical_activity are copied
            // without the empty-string substitution applied to the other text fields.
            return new MessageInSqlite
            {
                msg_xml = m.MsgXml,
                overseer_type = m.OverseerType ?? string.Empty,
                overseer_id = m.OverseerId ?? string.Empty,
                recipient_id = m.RecipientId ?? string.Empty,
                recipient_first_name = m.RecipientFirstName ?? string.Empty,
                recipient_last_name = m.RecipientLastName ?? string.Empty,
                recipient_organisation_id = m.RecipientOrganizationId ?? string.Empty,
                message_type = (int)m.MessageType,
                message_flags = m.MessageFlags,
                sent2ik = sent2ik,
                ik_msg_id = m.IkMsgId,
                server_msg_id = m.ServerId ?? string.Empty,
                server_created = m.ServerCreated ?? string.Empty,
                original_created = m.OriginalCreated ?? string.Empty,
                created = created,
                medical_facility = m.MedicalFacilityId ?? string.Empty,
                medical_team = m.MedicalTeam,
                medical_activity = m.MedicalActivity,
                recipients = recipientsArrayInJson,
                prescriber_code = m.PrescriberCode ?? string.Empty
            };
        }

        /// <summary>
        /// Arguments are positional, so their order must match the CezihMessageEntity constructor;
        /// all twenty columns that MessageRepository reads are passed on.
        /// </summary>
        public static CezihMessageEntity ConvertFromSqliteMessage(MessageInSqlite m)
        {
            // A recipients value that is not valid JSON for a recipient list makes this throw,
            // which fails the conversion of the whole batch.
            List<CezihInformationRecipient> irec = JsonConvert.DeserializeObject<List<CezihInformationRecipient>>(m.recipients);
            
            return new CezihMessageEntity(m.server_msg_id, m.server_created, m.msg_xml, m.overseer_type,
                m.overseer_id, m.recipient_id, m.recipient_first_name, m.recipient_last_name,
                m.recipient_organisation_id, MetadataAdapter.GetCezihMessage(m.message_type),
                DateTimeHelper.IsoStringToDateTime(m.sent2ik, false), m.ik_msg_id, DateTimeHelper.IsoStringToDateTime(m.created, false), m.original_created, m.medical_facility, m.medical_team, m.medical_activity,
                m.message_flags, irec, m.prescriber_code);
        }

        public static List<ICezihMessageEntity> ConvertFromSqliteMessages(IEnumerable<MessageInSqlite> messages)
        {
             // Converts eagerly and keeps the input order.
             List<ICezihMessageEntity> retval = new List<ICezihMessageEntity>();
            foreach (MessageInSqlite message in messages)
            {
                retval.Add(ConvertFromSqliteMessage(message));
            }

            return retval;
        }

        /// <summary>
        /// Names differ between the two sides: IkMessageId maps to ik_msg_id, MessageTypeCode to
        /// type_code and ResultText to text_reason. No nulls are replaced.
        /// </summary>
        public static AnswerInSqlite ConvertToSqliteAnswer(IAnswerTransferData a)
        {
            return new AnswerInSqlite
            {
                ik_msg_id = a.IkMessageId,
                ik_answer_id = a.IkAnswerId,
                answer_xml = a.AnswerXml,
                answer_data = a.AnswerData,
                ack_code = a.AckCode,
                type_code = a.MessageTypeCode,
                reason_code = a.ReasonCode,
                text_reason = a.ResultText,
                answer_type = a.AnswerType,
                author = a.Author,
                answer_flags = a.AnswerFlags,
                server_msg_id = a.ServerMsgId,
                response_time = a.ResponseTime,
                recipient = a.Recipient,
            };
        }

        /// <summary>
        /// Argument order must match AnswerTransferData's constructor; a literal 0 is passed
        /// between answer_flags and response_time instead of a value taken from the row.
        /// </summary>
        public static AnswerTransferData ConvertFromSqliteAnswer(AnswerInSqlite a)
        {
            return new AnswerTransferData(
                a.answer_type, a.answer_xml, a.answer_data, a.ik_msg_id, a.ik_answer_id, a.ack_code,
                a.type_code, a.reason_code, a.text_reason, a.author, a.server_msg_id, a.answer_flags, 0, a.response_time, a.recipient);
        }

        /// <summary>
        /// Lazy: nothing is converted until the result is enumerated, and enumerating it twice
        /// converts each row twice.
        /// </summary>
        public static IEnumerable<AnswerTransferData> ConvertFromSqliteAnswers(IEnumerable<AnswerInSqlite> answers)
        {
            foreach (AnswerInSqlite ans in answers)
            {
                yield return ConvertFromSqliteAnswer(ans);
            }
        }


        /// <summary>
        /// Each config section travels with its own hash field, and both are copied unchanged.
        /// </summary>
        public static ConfigInSqlite ConvertToSqliteConfig(ConfigEnvelope config)
        {
            return new ConfigInSqlite
            {
                user_id = config.UserId,
                app_config = config.AppConfig,
                app_config_hash = config.AppConfigHash,
                entik_config = config.EntIkConfig,
                entik_config_hash = config.EntIkConfigHash,
                user = config.User,
                user_hash = config.UserHash,
                medical_facility = config.MedicalFacility,
                medical_facility_hash = config.MedicalFacilityHash,
                storno_config = config.StornoConfig,
                storno_config_hash = config.StornoConfigHash
            };
        }

        public static ConfigEnvelope ConvertFromSqliteConfig(ConfigInSqlite config)
        {
            return new ConfigEnvelope(
                config.user_id,
                config.app_config,
                config.app_config_hash,
                config.entik_config,
                config.entik_config_hash,
                config.user,
                config.user_hash,
                config.medical_facility,
                config.medical_facility_hash,
                config.storno_config,
                config.storno_config_hash);
        }
    }
}
