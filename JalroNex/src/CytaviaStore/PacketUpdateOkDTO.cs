// ReSharper disable InconsistentNaming

namespace JalroNex.CytaviaStore
{
    // payload for packet_update_ok
    public class PacketUpdateOkDTO
    {
        /// <summary>
        /// Serialized to JSON for packet_update_ok; CurrentVersion holds the newly installed
        /// version and FromVersion the one it replaced.
        /// </summary>
        public string StationId { get; set; }
        public string MachineGuid { get; set; }
        public string ReviewId { get; set; }

        public string Name { get; set; }
        public string CurrentVersion { get; set; }
        public string DeployTechnology { get; set; }
        public string FromVersion { get; set; }
    }
}
