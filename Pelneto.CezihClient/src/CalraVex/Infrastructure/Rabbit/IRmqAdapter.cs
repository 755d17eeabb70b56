/*
 * Converts a received MessageForCezih into the entity kept in storage.
 */
using Pelneto.CezihClient;
using CezihContracts;
using CezihContracts.Entity;

namespace CalraVex.Infrastructure.Rabbit
{
	public interface IRmqAdapter
	{
		ICezihMessageEntity RmqToStorageMessage(MessageForCezih data);
	}

}
