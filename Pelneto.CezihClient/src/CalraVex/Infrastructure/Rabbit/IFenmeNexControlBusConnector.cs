/*
 * Declares the control-bus connection. It sends configuration requests that carry a status report,
 * the user id and optional hashes of each configuration part. Incoming commands, configuration
 * responses and answer acknowledgements go to registered callbacks, and StartConsuming returns a
 * disposable handle.
 */
using System;
using Pelneto.CezihClient;
using CezihContracts;
using CezihContracts.EntIk;
using CezihContracts.Metadata;
using CezihClient.Command;
using CezihClient.Config;

namespace CalraVex.Infrastructure.Rabbit
{
	public interface IFenmeNexControlBusConnector : IDisposable
	{
		IRmqConventions RmqConventions { get; }
		void SendConfigRequest(string statusReport, string userId, string appConfigHash = "", string entIkConfigHash = "", string userHash = "",
		  string medicalFacilityHash = "", string stornoConfigHash = "");

		void RegisterOnCommandAction(Action<CommandToClient> onCommand);

		void RegisterOnConfigResponseAction(Action<ConfigResponse> onResponseAction);

		void RegisterOnAnswerAckAction(Action<AnswerAck> onAnswerAckAction);
		void RegisterActions(ICommandExecutor exec, IClientConfigurator cfg);
		IDisposable StartConsuming();
	}
}
