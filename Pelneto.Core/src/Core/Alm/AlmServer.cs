/*
 * Holds read-only settings for one server, each set once by the constructor: name, protocol
 * version, URI, shared secret and a From/To time range.
 */
using System;

namespace Pelneto.Core.Alm
{
	public class AlmServer
	{
		public string Name { get; }
		public string ProtocolVersion { get; }
		public string SharedSecret { get; }
		public Uri Uri { get; }
		public DateTimeOffset From { get; }
		public DateTimeOffset To { get; }

		public AlmServer(string name, string protocolVersion, Uri uri, string sharedSecret, DateTimeOffset from = default, DateTimeOffset to = default)
		{
			Name = name;
			ProtocolVersion = protocolVersion;
			SharedSecret = sharedSecret;
			Uri = uri;
			// A bound left at its default becomes MinValue or MaxValue, so an omitted end leaves
			// that side of the range open.
			From = from == default ? DateTimeOffset.MinValue : from;
			To = to == default ? DateTimeOffset.MaxValue : to;
		}
	}
}
