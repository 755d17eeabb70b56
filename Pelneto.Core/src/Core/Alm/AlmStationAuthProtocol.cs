/*
 * Two protocols numbered from 1, so the default value 0 matches neither.
 */
namespace Pelneto.Core.Alm
{
    public enum AlmStationAuthProtocol
    {
        Php = 1,

        AlmV2 = 2
    }
}
