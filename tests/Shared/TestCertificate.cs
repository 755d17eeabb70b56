using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Tests.Shared
{
  /// <summary>
  /// A user's certificate for the -M option: self-signed by openssl, added with its private key to
  /// Mono's CurrentUser\My store (the key through certmgr -importKey, which X509Store.Add leaves out).
  /// </summary>
  public static class TestCertificate
  {
    private const string Password = "test";

    /// <summary>subject as an X.500 name, e.g. "CN=Ana Horvat, SERIALNUMBER=12345678901".</summary>
    public static X509Certificate2 Install(string subject)
    {
      // For some keys Mono's store gives the certificate back without its key (seen for ~6 % of the
      // test certificates): such a certificate is taken out again and one with a new key added.
      for (var attempt = 1; ; attempt++)
      {
        var certificate = Add(subject);
        if (attempt == 5 || HasStoreKey(certificate)) return certificate;
        var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        store.Remove(certificate);
        store.Close();
      }
    }

    private static bool HasStoreKey(X509Certificate2 certificate)
    {
      var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
      store.Open(OpenFlags.ReadOnly);
      var found = store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false);
      store.Close();
      return found.Count == 1 && found[0].HasPrivateKey;
    }

    private static X509Certificate2 Add(string subject)
    {
      var folder = Path.Combine(Path.GetTempPath(), "testcert-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var key = Path.Combine(folder, "key.pem");
      var cert = Path.Combine(folder, "cert.pem");
      var pfx = Path.Combine(folder, "cert.pfx");
      var openSslSubject = "/" + string.Join("/", Array.ConvertAll(subject.Split(','), p => p.Trim()))
        .Replace("SERIALNUMBER=", "serialNumber=");
      Check("openssl", $"req -x509 -newkey rsa:2048 -sha256 -days 3650 -nodes -keyout \"{key}\" -out \"{cert}\" -subj \"{openSslSubject}\"");
      // Mono reads PKCS#12 only with the older SHA1/3DES protection.
      Check("openssl", $"pkcs12 -export -out \"{pfx}\" -inkey \"{key}\" -in \"{cert}\" -passout pass:{Password} -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
      var certificate = new X509Certificate2(pfx, Password, X509KeyStorageFlags.Exportable);
      var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
      store.Open(OpenFlags.ReadWrite);
      store.Add(certificate);
      store.Close();
      Check("certmgr", $"-importKey -c -p {Password} My \"{pfx}\"");
      return certificate;
    }

    private static void Check(string file, string args)
    {
      var (code, output) = Tool.Run(file, args);
      if (code != 0)
      {
        throw new InvalidOperationException(file + " " + args + ": " + output);
      }
    }
  }
}
