using System.Security.Cryptography.X509Certificates;
using Pelneto.CezihSupport;


namespace Pelneto.Signature
{
  /// <summary>
  /// Signs files and messages (PKCS#7) with a smart card or a certificate.
  /// </summary>
  public interface IDigitalSignature
  {
    bool Prepare(IAdvancedSecurityProvider card);
    bool Prepare(X509Certificate2 cert);
    void SignFile(string filename, string resultFileName = "");
    byte[] SignMessage(byte[] message);
    bool VerifyMessage(byte[] msgBytes, byte[] encodedSignedCms, bool detached = false);
    bool VerifyFile(string filename);
  }
}
