/*
 * Pairs a station id with a machine GUID, both plain strings.
 */
namespace Pelneto.Core.Alm
{
    public class AlmInfoRequestDTO
    {
        public string StationId { get; set; }
        public string MachineGuid { get; set; }
    }
}
