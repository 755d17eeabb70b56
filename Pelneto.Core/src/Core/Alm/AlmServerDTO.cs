/*
 * Describes a server endpoint: the base type pairs an auth protocol with a Uri, and AlmServerDTO
 * adds a name, a shared secret and a From/To time range, all fixed at construction.
 */
using System;

namespace Pelneto.Core.Alm
{
    public class AlmServerBaseDTO
    {
        public AlmStationAuthProtocol StationAuthProtocol { get; }
        public Uri Uri { get; }

        public AlmServerBaseDTO(AlmStationAuthProtocol stationAuthProtocol, Uri uri)
        {
            StationAuthProtocol = stationAuthProtocol;
            Uri = uri;
        }
    }

    public class AlmServerDTO: AlmServerBaseDTO
    {
        public string Name { get; }
        public string SharedSecret { get; }
        public DateTimeOffset From { get; } = DateTimeOffset.MinValue;
        public DateTimeOffset To   { get; } = DateTimeOffset.MaxValue;

        public AlmServerDTO(
            string name,
            AlmStationAuthProtocol stationAuthProtocol,
            Uri uri,
            string sharedSecret,
            DateTimeOffset from = default,
            DateTimeOffset to = default) : base(stationAuthProtocol, uri)
        {
            Name = name;
            SharedSecret = sharedSecret;
            // A default (unset) bound becomes MinValue or MaxValue, leaving that end of the range
            // open.
            From = from == default ? DateTimeOffset.MinValue : from;
            To = to == default ? DateTimeOffset.MaxValue : to;
        }
    }
}
