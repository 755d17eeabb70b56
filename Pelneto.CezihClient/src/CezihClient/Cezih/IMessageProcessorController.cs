/*
 * Exposes only the sender pause flag, for reading and setting.
 */
namespace CezihClient.Cezih
{
	public interface IMessageProcessorController
	{
		bool SenderPaused { get; set; }
	}
}
