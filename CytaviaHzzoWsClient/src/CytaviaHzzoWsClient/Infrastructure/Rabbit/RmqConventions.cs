/*
 * Fixed RabbitMQ settings, all set once in the constructor and never changed after: a ten-second
 * heartbeat, a prefetch of five, non-persistent messages and no publisher confirms.
 */
namespace CytaviaHzzoWsClient.Infrastructure.Rabbit
{
	public class RmqConventions : IRmqConventions
	{
		public RmqConventions()
		{
			RequestedHeartBeat = new System.TimeSpan(0, 0, 10);
			PrefetchCount = 5;
			PersistentMessages = false;
			PublisherConfirms = false;
		}

		public System.TimeSpan RequestedHeartBeat { get; private set; }

		public ushort PrefetchCount { get; private set; }

		public bool PersistentMessages { get; private set; }

		public bool PublisherConfirms { get; private set; }
	}
}
