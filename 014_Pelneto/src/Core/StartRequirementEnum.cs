using System;

namespace Pelneto.Core
{
    /// <summary>
    /// Bit flags that can be combined, e.g. SmartCard | RmqCertificate = 0x05.
    /// </summary>
    [Flags]
    public enum StartRequirementEnum
    {
        None = 0x00,
        SmartCard = 0x01,
        CezihCertificate = 0x02,
        RmqCertificate = 0x04,

    }
}
