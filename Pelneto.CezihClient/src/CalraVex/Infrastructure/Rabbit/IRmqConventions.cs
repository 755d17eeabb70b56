/*
 * Declares the naming and tuning values shared by the RabbitMQ code. These are exchange, queue and
 * binding names for the control and message buses in each direction, timeouts and TTLs, command
 * and message-type strings, and connection settings. RmqWrapper reads ProductName, StationId,
 * RequestedHeartBeat, PrefetchCount, PublisherConfirms and PersistentMessages when it builds its
 * connection, and uses ProductName again as each message's AppId.
 */
using System;

namespace CalraVex.Infrastructure.Rabbit
{
	public interface IRmqConventions
	{
		string StationId { get; }
		string ProductName { get; }
		string RunEnvironment { get; }

		int WaitToStopConsuming { get; }
		int ExceptionExpirationTimeout { get; }
		string ToServerControlExchangeName { get; }
		string ToServerControlQueueName { get; }
		int ToServerControlExpirationTimeout { get; }
		string ToClientControlQueueName { get; }
		string ToClientControlExchangeName { get; }
		string ToClientControlBindingKey { get; }
		int ControlBusTTL { get; }

		string ToServerMessageExchangeName { get; }
		string ToServerMessageQueueName { get; }
		int ToServerMessageExpirationTimeout { get; }

		string ToClientMessageQueueName { get; }
		string ToClientMessageExchangeName { get; }
		int MessageBusTTL { get; }

		string QuitCommand { get; }
		string RequestConfigCommand { get; }
		string RequestStatusCommand { get; }

		string ConfigResponseOK { get; }
		string ConfigRequestType { get; }
		string StatusResponseType { get; }

		string AnswerToServerType { get; }
		string CezihMessageSentType { get; }
		string CommunicationMessageType { get; }

		TimeSpan RequestedHeartBeat { get; }
		ushort PrefetchCount { get; }
		bool PersistentMessages { get; }
		bool PublisherConfirms { get; }

		string RabbitCezihClientStatusUp { get; }
		string RabbitCezihClientStatusDown { get; }
		string RabbitCezihClientStatusType { get; }
	}
}
