/*
 * Serializes EasyNetQ message bodies as UTF-8 JSON text with Newtonsoft.Json. On write the object
 * becomes a JSON string, then a byte array, then a copy in a rented pooled buffer, wrapped so that
 * its Memory shows only the written bytes. On read the bytes are decoded back to text and
 * deserialized to the requested type.
 */
using System;
using System.Buffers;
using System.Text;
using EasyNetQ;
using Newtonsoft.Json;

namespace CalraVex.Infrastructure.Rabbit
{
	/// <summary>
	/// The JSON body the wrappers were written for (Newtonsoft), as EasyNetQ 8's serializer.
	/// </summary>
	public class RmqJsonSerializer : ISerializer
	{
	  /// <summary>
	  /// Auto writes a $type entry only where the runtime type differs from the declared type, so
	  /// such members come back as their concrete type.
	  /// </summary>
	  private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

	  public IMemoryOwner<byte> MessageToBytes(Type messageType, object message)
	  {
		var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message, messageType, Settings));
		// The pool can return a buffer longer than asked for, so Owned keeps the real length and
		// slices to it.
		var owner = MemoryPool<byte>.Shared.Rent(bytes.Length);
		bytes.CopyTo(owner.Memory);
		return new Owned(owner, bytes.Length);
	  }

	  public object BytesToMessage(Type messageType, in ReadOnlyMemory<byte> bytes) =>
		JsonConvert.DeserializeObject(Encoding.UTF8.GetString(bytes.ToArray()), messageType, Settings);

	  private sealed class Owned : IMemoryOwner<byte>
	  {
		private readonly IMemoryOwner<byte> _owner;
		private readonly int _length;
		public Owned(IMemoryOwner<byte> owner, int length) { _owner = owner; _length = length; }
		public Memory<byte> Memory => _owner.Memory.Slice(0, _length);
		/// <summary>
		/// Returns the rented buffer to the pool; whoever receives the Owned instance must dispose
		/// it.
		/// </summary>
		public void Dispose() => _owner.Dispose();
	  }
	}
}
