/*
 * Holds one report's fields as plain settable strings, plus a failure count that starts at 0, with
 * no behaviour of its own.
 */
namespace Pelneto.Core.Alm
{
    public class AlmReportUploadDTO
    {
        public string ReportId { get; set; }
        public string ReportType { get; set; }
        public string Categories { get; set; }
        public string Context { get; set; }
        public string Content { get; set; }
        public string Description { get; set; }
        public string PacketName { get; set; }
        public string PacketVersion { get; set; }

        public string SmartCard { get; set; }

        public string FirstEventTs { get; set; }

        public string LastEventTs { get; set; }
        public int FailCount { get; set; } = 0;

        public string StationId { get; set; }

        public string MachineGuid { get; set; }

        public string DeployTechnology { get; set; }
    }
}
