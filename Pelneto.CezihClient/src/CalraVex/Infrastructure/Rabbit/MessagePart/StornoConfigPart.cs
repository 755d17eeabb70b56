/*
 * Holds three public fields for storno settings; the enabled flag and the expiry interval are
 * stored as strings.
 */
using EasyNetQ;
using EasyNetQ.Topology;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelneto.Extensions;
using Pelneto.FailureHandling;

namespace CalraVex.Infrastructure.Rabbit.MessagePart
{
	public class StornoConfigPart
	{
		public int message_type;

		public string storno_enabled;

		public string expiry_interval;
	}
}
