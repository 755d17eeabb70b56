using System;

namespace Pelneto.Core
{
    /// <summary>
    /// Bit flags that can be combined, e.g. SmartCard | RmqCertificate = 0x05.
    /// </summary>
    /// <remarks>
    /// Synonyms used by SyreLia share these values (ini "program_require = smartcard, ..." must also
    /// turn on the user-certificate/smart-card check). Each synonym is declared before the
    /// original name, so the flags form of Enum.ToString() keeps the original name; because none
    /// is a second name for 0 it is prefixed to non-zero values ("none, SmartCard"), logs only.
    /// </remarks>
    [Flags]
    public enum StartRequirementEnum
    {
        None = 0x00,
        none = None,
        smartCardIfNoUserCertificate = SmartCard,
        UserCert = SmartCard,
        SmartCard = 0x01,
        cezihCertificate = CezihCertificate,
        CezihCertificate = 0x02,
        rmqCertificate = RmqCertificate,
        RmqCertificate = 0x04,

    }
}
