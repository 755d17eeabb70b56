// ReSharper disable InconsistentNaming

namespace JalroNex.CytaviaStore
{
    // payload for packet_download
    public class PackageDataDTO
    {
        public string PackageFileName {get;set;}
        public IPackageDetails PackageUpdateData { get; set; }
        public string ErrorMessage { get; set; }
    }
}
