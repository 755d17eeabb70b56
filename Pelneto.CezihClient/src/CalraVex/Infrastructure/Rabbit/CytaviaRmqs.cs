/*
 * Defines the JSON bodies the client publishes to the server over RabbitMQ: config requests and
 * status replies on the control bus, and CEZIH answers, sent notices and up/down status on the
 * message bus. Each one is a plain property bag that a connector fills just before sending, and
 * its timestamps are already formatted strings.
 */
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Extensions;
using CalraVex.Infrastructure.Rabbit;
using CezihClient.Config;
using Pelneto.Tpl;
using CezihClient.Command;
using Pelneto.Util;
using Newtonsoft.Json;
using CezihContracts.EntIk;
using CezihContracts;
using CezihContracts.Metadata;
using CezihContracts.Entity;


namespace CalraVex.Infrastructure.Rabbit
{
    /// <summary>
    /// SendConfigRequest fills this; any hash the caller leaves out goes out as an empty string,
    /// and CurrentTs is the UTC time formatted by DateTimeHelper.PyIsoDateTimeUtcNow.
    /// </summary>
    public class ConfigRequest
    {
        public string StatusReport { get; set; }
        public string UserId { get; set; }
        public string AppConfigHash { get; set; }
        public string EntIkConfigHash { get; set; }
        public string UserHash { get; set; }
        public string MedicalFacilityHash { get; set; }
        public string StornoConfigHash { get; set; }
        public string StationId { get; set; }
        public string ProductName { get; set; }
        public string CurrentTs { get; set; }
        public string RuntimeEnvironment { get; set; }
    }

    /// <summary>
    /// PublishStatus overwrites the station, product, time and environment fields, so callers only
    /// need to supply the report and user.
    /// </summary>
    public class StatusResponse
    {
        public string StatusReport { get; set; }
        public string UserId { get; set; }
        public string StationId { get; set; }
        public string ProductName { get; set; }
        public string CurrentTs { get; set; }
        public string RuntimeEnvironment { get; set; }
    }




    /// <summary>
    /// Built by SendCezihAnswer from an IAnswerTransferData; ServerMsgId can differ from the data's
    /// own id when the caller passes one explicitly.
    /// </summary>
    public class AnswerFromClient
    {
        public string Xml { get; set; }
        public string Data { get; set; }
        public string IkMessageId { get; set; }
        public string IkAnswerId { get; set; }
        public string AckCode { get; set; }
        public string MessageTypeCode { get; set; }
        public string ReasonCode { get; set; }
        public string ResultText { get; set; }
        public string Author { get; set; }
        public int CezihAnswerType { get; set; }
        public string ServerMsgId { get; set; }
        public string StationId { get; set; }
        public string AnswerFlags { get; set; }
        public string ClientStore { get; set; }
    }

    /// <summary>
    /// Sent2ik is written with the invariant culture, so the text does not depend on the machine's
    /// locale.
    /// </summary>
    public class CezihMessageSent
    {
        public string ServerMsgId { get; set; }
        public string IkMessageId { get; set; }
        public string Sent2ik { get; set; } // vrijeme slanja  u cezih u txt formatu (yyyy-MM-dd HH:mm:ss)
        public string StationId { get; set; }
    }




    /// <summary>
    /// Status holds the up or down word from RmqConventions; UserId is the user given to the
    /// message bus connector's constructor.
    /// </summary>
    public class ClientStatus
    {
        public string UserId { get; set; }
        public string Status { get; set; }
        public string StationId { get; set; }
        public string ProductName { get; set; }
        public string CurrentTs { get; set; }
        public string RuntimeEnvironment { get; set; }
    }
}
