using System;

namespace CalraVex.Infrastructure.Rabbit
{
	/// <summary>
	/// An EasyNetQ 8 consumer (IAsyncDisposable) as the IDisposable the connectors keep and stop.
	/// </summary>
	public sealed class RmqConsumer : IDisposable
	{
	  private readonly IAsyncDisposable _consumer;

	  public RmqConsumer(IAsyncDisposable consumer)
	  {
		_consumer = consumer;
	  }

	  public void Dispose() => _consumer.DisposeAsync().AsTask().GetAwaiter().GetResult();
	}
}
