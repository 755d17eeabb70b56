/*
 * Defines the message shapes and fixed broker settings this client uses on RabbitMQ. RmqAdapter
 * turns an incoming MessageForCezih into the CezihMessageEntity that storage works with, and it
 * decodes the recipient list from JSON only for outgoing sends. RmqConventions fixes every
 * exchange, queue, binding key, TTL, command word and message-type string in its constructor. The
 * bus connectors read these getters, so changing a name or type string here changes what both ends
 * of the bus must agree on. CommunicationMessage carries the same fields as the AnswerFromClient
 * payload.
 */
using System;
using CezihContracts.Entity;
using Newtonsoft.Json;
using System.Collections.Generic;
using Pelneto.Extensions;
using Pelneto.Util;
using Pelneto.Log;
using CezihContracts;
using CezihContracts.EntIk;
using CezihContracts.Metadata;

namespace CalraVex.Infrastructure.Rabbit
{
    /// <summary>
    /// Answer payload with the same fourteen properties as AnswerFromClient; CezihAnswerType is the
    /// numeric answer kind and the rest are plain strings.
    /// </summary>
    public class CommunicationMessage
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

    public class RmqAdapter : IRmqAdapter
    {
        /// <summary>
        /// Builds a new CezihMessageEntity field by field from the bus message on each call; beyond
        /// the null guard, nothing is looked up or validated.
        /// </summary>
        public ICezihMessageEntity RmqToStorageMessage(MessageForCezih data)
        {
            Preconditions.CheckNotNull(data, "data");

            // The number from the bus is cast straight to CezihMessage; a value with no matching
            // member still casts and just fails the SENDING_MESSAGE test below.
            var messageType = (CezihMessage)data.CezihMessageType;

            // Recipients stay null for every type other than SENDING_MESSAGE, so the entity only
            // gets a recipient list for outgoing sends.
            List<CezihInformationRecipient> recipientList = null;
            if (messageType == CezihMessage.SENDING_MESSAGE)
            {
                recipientList = JsonConvert.DeserializeObject<List<CezihInformationRecipient>>(data.Recipients);
            }
            // The two DateTime.MinValue arguments and the empty string between them are not taken
            // from data; the entity starts with those values in those positions.
            var message = new CezihMessageEntity(data.ServerMsgId, data.ServerCreated, data.Xml, data.OverseerType, data.OverseerId,
                data.RecipientId, data.RecipientFirstName, data.RecipientLastName, data.RecipientOrganizationId,
                messageType, DateTime.MinValue, string.Empty, DateTime.MinValue, data.OriginalCreated,
                data.MedicalFacility, data.MedicalTeam, data.MedicalActivity, data.MessageFlags, recipientList, data.PrescriberCode);

            return message;
        }
    }

    public class RmqConventions : IRmqConventions
    {
        /// <summary>
        /// Everything is fixed here except the station, product and environment, and the station id
        /// also names the inbound control queue and forms its binding key.
        /// </summary>
        public RmqConventions(string stationId, string productName, string runtimeEnvironment)
        {
            StationId = stationId;
            ProductName = productName;
            RunEnvironment = runtimeEnvironment;

            ExceptionExpirationTimeout = 0; // 0 in ms to not expire when client is down
            
            // answer and status to cezih controller queue
            ToServerControlExchangeName = "from_csharp";
            ToServerControlQueueName = "from_csharp";
            ToServerControlExpirationTimeout = 0; // expire in ms: 0 to never expire messages
            // commands and config from controller
            ToClientControlQueueName = stationId;
            ToClientControlExchangeName = "to_csharp";
            // On a topic exchange the .# suffix lets the binding match routing keys that start
            // with the station id followed by zero or more further words.
            ToClientControlBindingKey = stationId + ".#"; // binding key with stationID i.e. 7C97B958-2958-4457-A2A3-538F2E1445EC.#
            // 600000 ms is ten minutes; the control connector passes this as the TTL argument both
            // when ensuring its queue and when sending.
            ControlBusTTL = 600000; // 10 * 60 * 1000 in ms - matches python

            ToServerMessageExchangeName = "from_csharp";
            ToServerMessageQueueName = "from_csharp";
            ToServerMessageExpirationTimeout = 0; // 0 in ms to never expire messages
            // cezih messages from cezih bus
            ToClientMessageQueueName = stationId;
            // Inbound CEZIH messages come through the same to_csharp exchange as control commands.
            ToClientMessageExchangeName = "to_csharp";
            MessageBusTTL = 600000; // 10 * 60 * 1000 in ms - matches python

            // Command words; the control connector's RegisterActions binds the config and status
            // words to handlers in the command executor.
            QuitCommand = "quit";
            RequestConfigCommand = "config";
            RequestStatusCommand = "status";

            ConfigResponseOK = "OK";

            ConfigRequestType = "config";
            StatusResponseType = "status";
            AnswerToServerType = "answer";
            CezihMessageSentType = "sent";
            CommunicationMessageType = "comm_message";
            // Seconds StopConsuming waits for in-flight callbacks before it disposes the
            // consumers.
            WaitToStopConsuming = 3;

            // Connection settings: a 10 second heartbeat and at most 10 unacknowledged deliveries
            // per consumer.
            RequestedHeartBeat = TimeSpan.FromSeconds(10);
            PrefetchCount = 10;
            PersistentMessages = false; // nema transakcija... ni ne moze raditi s transakcijama
            PublisherConfirms = true; //netq library advices to set this to true

            // Status words sent with type client_status by SendStatusUp and SendStatusDown.
            RabbitCezihClientStatusUp = "up";
            RabbitCezihClientStatusDown = "down";
            RabbitCezihClientStatusType = "client_status";
        }

        public int WaitToStopConsuming { get; }
        public string StationId { get; }
        public string ProductName { get; }
        public string RunEnvironment { get; }
        public int ExceptionExpirationTimeout { get; }
        public string ToServerControlExchangeName { get; }
        public string ToServerControlQueueName { get; }
        public int ToServerControlExpirationTimeout { get; }
        public string ToClientControlQueueName { get; }
        public string ToClientControlExchangeName { get; }
        public string ToClientControlBindingKey { get; }
        public int ControlBusTTL { get; }
        public string ToServerMessageExchangeName { get; }
        public string ToServerMessageQueueName { get; }
        public int ToServerMessageExpirationTimeout { get; }
        public string ToClientMessageQueueName { get; }
        public string ToClientMessageExchangeName { get; }
        public int MessageBusTTL { get; }
        public string QuitCommand { get; }
        public string RequestConfigCommand { get; }
        public string RequestStatusCommand { get; }
        public string ConfigResponseOK { get; }
        public string ConfigRequestType { get; }
        public string StatusResponseType { get; }       
        public string AnswerToServerType { get; }       
        public string CezihMessageSentType { get; }
        public string CommunicationMessageType { get; }
        public TimeSpan RequestedHeartBeat { get; }
        public ushort PrefetchCount { get; }
        public bool PersistentMessages { get; }
        public bool PublisherConfirms { get; }
        public string RabbitCezihClientStatusUp { get; }
        public string RabbitCezihClientStatusDown { get; }
        public string RabbitCezihClientStatusType { get; }
    }
}
