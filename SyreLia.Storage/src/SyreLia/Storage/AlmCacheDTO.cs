using System;

namespace SyreLia.Storage
{
    /// <summary>One stored ALM answer (the "cache" collection).</summary>
    public class AlmCacheDTO
    {
        public int Id { get; set; }
        public string MachineGuid { get; set; }
        public string SettingName { get; set; }
        public string AlmResponse { get; set; }
        public DateTime CreatedTs { get; set; }
    }

    /// <summary>The station id first seen for a machine (the "station" collection).</summary>
    public class AlmStationDTO
    {
        [LiteDB.BsonId]
        public string StationId { get; set; }
        public string MachineGuid { get; set; }
        public DateTime CreatedTs { get; set; }
    }
}
