/*
 * Certificate fields all typed as string, even Version and the NotBefore and NotAfter dates.
 */
namespace Pelneto.Core
{
    public interface Ix509CertificateData
    {
        string FriendlyName { get; }
        string Version { get; }
        string Subject { get; }
        string Issuer { get; }
        string SerialNumber { get; }
        string Thumbprint { get; }
        string NotBefore { get; }
        string NotAfter { get; }
    }
}
