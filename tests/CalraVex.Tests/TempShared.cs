// TEMPORARY until main's tests/Shared Rabbit.cs and TestCertificate.cs are merged.
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Tests.Shared
{
  public static class Rabbit
  {
    static void Ctl(string a) { var p = Process.Start(new ProcessStartInfo("rabbitmqctl", a) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }); p.StandardOutput.ReadToEnd(); p.WaitForExit(); }
    public static void EnsureVhost(string vhost, string user, string password)
    {
      Ctl($"add_vhost {vhost}"); Ctl($"add_user {user} {password}"); Ctl($"change_password {user} {password}");
      Ctl($"set_permissions -p {vhost} {user} .* .* .*");
    }
  }
  public static class TestCertificate
  {
    public static X509Certificate2 Install(string subject)
    {
      var dir = Path.Combine(Path.GetTempPath(), "cert" + System.Guid.NewGuid().ToString("N")); Directory.CreateDirectory(dir);
      var subj = "/" + subject.Replace(", ", "/").Replace("SERIALNUMBER", "serialNumber");
      Run("openssl", $"req -x509 -newkey rsa:2048 -nodes -keyout {dir}/k.pem -out {dir}/c.pem -days 30 -subj \"{subj}\"");
      Run("openssl", $"pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -out {dir}/c.pfx -inkey {dir}/k.pem -in {dir}/c.pem -passout pass:x");
      var cert = new X509Certificate2($"{dir}/c.pfx", "x", X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
      using (var s = new X509Store(StoreName.My, StoreLocation.CurrentUser)) { s.Open(OpenFlags.ReadWrite); s.Add(cert); }
      return cert;
    }
    static void Run(string f, string a) { var p = Process.Start(new ProcessStartInfo(f, a) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true }); p.StandardError.ReadToEnd(); p.WaitForExit(); }
  }
}
