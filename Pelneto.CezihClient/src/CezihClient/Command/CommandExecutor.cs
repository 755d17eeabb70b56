/*
 * Routes commands arriving over the control bus to handlers looked up by command name. The
 * constructor registers the quit handler, which runs the session-end callback on a thread-pool
 * task so the dispatcher returns at once. It then subscribes one dispatcher to the connector.
 * Commands with no registered handler are dropped without logging, and RegisterAction can add
 * handlers later.
 */
using System;
using System.Collections.Generic;
using Pelneto.Log;
using Pelneto.Extensions;
using CalraVex.Infrastructure.Rabbit;
using CezihContracts;

namespace CezihClient.Command
{

	public class CommandExecutor : ICommandExecutor
	{
		private readonly ILogger _logger;
		private readonly Dictionary<string, Action<CommandToClient>> _actions;

		public CommandExecutor(IFenmeNexControlBusConnector fenmeNexConnector, Action sessionEndRequested, ILogger log)
		{
			Preconditions.CheckNotNull(fenmeNexConnector, nameof(fenmeNexConnector));

			_logger = log;

			_actions = new Dictionary<string, Action<CommandToClient>>();

			RegisterAction(fenmeNexConnector.RmqConventions.QuitCommand, message =>
			{
				_logger.LogInfo($"Received: {fenmeNexConnector.RmqConventions.QuitCommand}");
				System.Threading.Tasks.Task.Run(() =>
				{
					sessionEndRequested.Invoke();
				});
			});

			var ack = fenmeNexConnector.RmqConventions.QuitCommand;

			fenmeNexConnector.RegisterOnCommandAction(cmd =>
			{
				var command = cmd.Command;
				if (!_actions.TryGetValue(command, out Action<CommandToClient> value)) 
					return;
				
				_logger.LogInfo($"Received: {command}");
				value(cmd);
			});
		}

		/// <summary>
		/// Registering a name that already exists replaces its handler instead of throwing.
		/// </summary>
		public void RegisterAction(string command, Action<CommandToClient> action)
		{
			if (! _actions.ContainsKey(command))
			{
				_actions.Add(command, action);
			}
			else
			{
				_actions[command] = action;
			}
		}
	}
}
