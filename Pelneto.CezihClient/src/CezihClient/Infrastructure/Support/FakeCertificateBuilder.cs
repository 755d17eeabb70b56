/*
 * Builds a self-signed certificate for the given subject and validity window, filling in defaults
 * for any missing value.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace CezihClient.Infrastructure.Support
{
  public static class FakeCertificateBuilder
  {
    public static X509Certificate2 GetX509Certificate2(string distinguishedName = "", DateTime? notBefore = null, DateTime? notAfter = null)
    {
      // A null validity bound falls back to a fixed start or end date.
      DateTime from = notBefore ?? new DateTime(2016, 1, 1);
      DateTime to = notAfter ?? new DateTime(9999, 12, 31);
      // An empty or whitespace-only subject is replaced with a default subject.
      if (string.IsNullOrWhiteSpace(distinguishedName)) distinguishedName = "CN=CsharpTest OU=R&D, O=Pelneto, C=hr";


      // The helper's PFX output is loaded into the returned certificate.
      return new X509Certificate2(TorneVan.Certificates.SelfSignedCertificate.CreateSelfSignCertificatePfx(distinguishedName, from, to));
    }
  }
}
