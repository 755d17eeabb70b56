/*
 * In-process hub messages: a restart request whose immediacy flag defaults to true, a failed ping
 * with its time and the last time the server answered, and markers that carry no data.
 */
using Pelneto.Ipc;
namespace Pelneto.InternalMessages
{
	// INTERNAL MESSAGES
	public class LogEventMessage { }
	public class NeedRestart
	{
		public string Reason { get; private set; }
		public bool Imidaitelly { get; private set; }
		public NeedRestart(string reason, bool imidaitelly = true)
		{
			Reason = reason;
			Imidaitelly = imidaitelly;
		}
	}
	public class PingFailed
	{
		public System.DateTime TsUtc { get; private set; }
		public System.DateTime LastTsUtc { get; private set; }
		public PingFailed(System.DateTime ts, System.DateTime last)
		{
			TsUtc = ts;
			LastTsUtc = last;
		}
	}
	public class RmqConnected { }
	public class RmqDisconnected { }
}
