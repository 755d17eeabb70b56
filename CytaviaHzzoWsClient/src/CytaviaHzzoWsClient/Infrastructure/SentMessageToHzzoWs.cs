/*
 * Record of one forwarded web-service call, which HzzoWsProxy.Consume times and then publishes to
 * the message hub.
 */
using System;
namespace CytaviaHzzoWsClient.Infrastructure
{
	public class SentMessageToHzzoWs
	{
		public string Op { get; set; }

		public string Params { get; set; }

		public TimeSpan Last { get; set; }

		public string ErrorCode { get; set; }

		public string Result { get; set; }
	}
}
