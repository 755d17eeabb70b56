/*
 * Empty marker type; only its type carries meaning on the hub.
 */
namespace Pelneto.InternalMessages
{
	public class IpcServerQuitMessage { }
}
