using System;
using System.Buffers;
using System.Text;
using EasyNetQ;
using Newtonsoft.Json;

namespace Pelneto.Rabbit
{
    /// <summary>
    /// EasyNetQ 7's Newtonsoft JSON serializer, which EasyNetQ 8 no longer ships: the body the
    /// wrapper publishes (new JsonSerializer(null)) and the bus reads stays Newtonsoft's.
    /// </summary>
    public class JsonSerializer : ISerializer
    {
        private readonly JsonSerializerSettings _settings;

        public JsonSerializer(JsonSerializerSettings settings)
        {
            _settings = settings ?? new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
        }

        public IMemoryOwner<byte> MessageToBytes(Type messageType, object message) =>
            new Bytes(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message, messageType, _settings)));

        public object BytesToMessage(Type messageType, in ReadOnlyMemory<byte> bytes) =>
            JsonConvert.DeserializeObject(Encoding.UTF8.GetString(bytes.ToArray()), messageType, _settings);

        private sealed class Bytes : IMemoryOwner<byte>
        {
            public Bytes(byte[] bytes) => Memory = bytes;
            public Memory<byte> Memory { get; }
            public void Dispose() { }
        }
    }
}
