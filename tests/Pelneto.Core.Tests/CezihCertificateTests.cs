/*
 * Checks that CezihCertificate.Install adds a CA certificate file to the current user's Root store
 * only once, even when called twice. UnInstall then removes it by serial number.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Pelneto.CezihSupport;
using Pelneto.Log;
using Xunit;

namespace Pelneto.Core.Tests
{
  public class CezihCertificateTests
  {
    // SyreLia's install_certs: a CA certificate file goes into CurrentUser Root once.
    [Fact]
    public void ACaCertificateFileIsInstalledIntoTheUsersRootStoreOnce()
    {
      var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".crt");
      // openssl makes a throwaway self-signed certificate valid for two days and discards its key.
      // Standard error is read to the end before waiting, so a full pipe cannot block the child
      // process.
      var openssl = Process.Start(new ProcessStartInfo("openssl", $"req -x509 -newkey rsa:2048 -nodes -keyout /dev/null -subj /CN=Test-CA -days 2 -out {file}")
        { UseShellExecute = false, RedirectStandardError = true });
      openssl.StandardError.ReadToEnd();
      openssl.WaitForExit();
      var serial = new X509Certificate2(file).SerialNumber;
      var certificates = new CezihCertificate(new NullLogger());
      try
      {
        certificates.Install(file);
        certificates.Install(file);
        using (var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
        {
          root.Open(OpenFlags.ReadOnly);
          Assert.Single(root.Certificates.Find(X509FindType.FindBySerialNumber, serial, false));
        }
      }
      finally
      {
        certificates.UnInstall(serial);
        File.Delete(file);
      }
    }
  }
}
