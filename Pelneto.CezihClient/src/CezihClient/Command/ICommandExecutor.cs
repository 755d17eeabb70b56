/*
 * Registers an action under a command name string.
 */
using System;
using CezihContracts;

namespace CezihClient.Command
{
	public interface ICommandExecutor
	{
		void RegisterAction(string command, Action<CommandToClient> action);
	}
}
