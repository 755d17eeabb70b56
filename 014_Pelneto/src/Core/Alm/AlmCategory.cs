using System;

namespace Pelneto.Core.Alm
{
    /// <summary>
    /// Marked as flags, yet most values share bits (Cli 0x101 and SmartCard 0x102 both have 0x100),
    /// so combining them with | mixes categories; test equality, not bits.
    /// </summary>
    [Flags]
    public enum AlmCategory
    {
        Unknown = 0, // category not set !!!

        // program issues
        Exception = 0x00000001,
        
        // command line issues
        Cli = 0x00000101, // 257
        
        // security
        SmartCard = 0x00000102, // 258

        CezihVpn = 0x00000104, // 260

        // internet connection 
        Internet = 0x00000108, // 264

        // assets issues
        MissingAsset = 0x00000110, // 272
        AssetDownload = 0x00000111, // 273
        AssetProblem = 0x00000112, // 274

        // QueryData issue
        MissingData = 0x00000120, // 288
        DataFormat = 0x00000121, // 289

        // digital sign problem
        DigitalSign = 0x00000140, // 320

        // local storage
        LocalDisk = 0x00000201, // 513
        UserRights = 0x00000202, // 514

        // cytavia config
        LocalConfig = 0x00000204, // 516

        Disk = 0x00000208, // 520

        // printer issues
        Print = 0x00000210, // 528

        // local DB
        Database = 0x00000400, // 1024
        
        // vpn amd firewall problems
        Vpn = 0x00000800, // 2048
        
        // RMQ
        Rabbit = 0x00000810, // 2064
        
        // Cezih 
        CezihProblem = 0x00000820, // 2080

        /// <summary>
        /// JaldenoClient values 0x900 and 0x910 share bits with Vpn 0x800 and Rabbit 0x810.
        /// </summary>
        JaldenoClientProblem = 0x00000900, // 2304

        JaldenoClientSecurityProblem = 0x00000910, // 2320
    }
}
