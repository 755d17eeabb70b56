/*
 * Internal contract with a single check that reports its outcome as a bool.
 */
#nullable enable

namespace SyreLia.Services
{
    internal interface ICezihVpnManager
    {
        bool CheckCezihVpn();
    }
}
