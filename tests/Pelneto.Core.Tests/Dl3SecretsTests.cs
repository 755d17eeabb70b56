using System;
using System.IO;
using Pelneto.Log;
using Pelneto.Security.Dl3;
using Xunit;

namespace Pelneto.Core.Tests
{
  public class Dl3SecretsTests : IDisposable
  {
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "dl3test_" + Guid.NewGuid().ToString("N"));

    public Dl3SecretsTests() => Directory.CreateDirectory(_folder);

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public void WrittenFileReadsBackTheSameValues()
    {
      string file = Path.Combine(_folder, "user1");
      var written = Dl3SecretsWriter.WriteTo(file, "127.0.0.1", "5672", "false", "c:\\cert.pfx", "pass=phrase", "ca.pem",
        "cezih", "hzzows", "signer", "cezihws", "cezdlih", "jaldeno", "guest", "se;cret", "1234", "card-1", "Ana Horvat", "user1");
      Assert.True(written.Success, written.Error);

      // The writer adds the extension itself and hides the content.
      string onDisk = file + ".dl3";
      Assert.True(File.Exists(onDisk));
      Assert.DoesNotContain("Ana Horvat", File.ReadAllText(onDisk));

      var read = new Dl3SecretsReader(new NullLogger()).Read(onDisk);
      Assert.True(read.Success, read.Error);
      Dl3Secrets s = read.Value;
      Assert.Equal("127.0.0.1", s.Server);
      Assert.Equal("5672", s.Port);
      Assert.Equal("c:\\cert.pfx", s.CertPath);
      Assert.Equal("pass=phrase", s.CertPassPhrase);
      Assert.Equal("cezih", s.FenmeNexVhost);
      Assert.Equal("jaldeno", s.CytaviaJaldenoVHost);
      Assert.Equal("guest", s.Username);
      Assert.Equal("se;cret", s.Password);
      Assert.Equal("1234", s.Pin);
      Assert.Equal("Ana Horvat", s.Owner);
      Assert.Equal("user1", s.UserId);

      // Writing the read secrets again gives a file with the same values.
      string copy = Path.Combine(_folder, "copy.dl3");
      Assert.True(Dl3SecretsWriter.WriteTo(copy, s).Success);
      var again = new Dl3SecretsReader(new NullLogger()).Read(copy);
      Assert.True(again.Value.Equal(s));
    }

    [Fact]
    public void DamagedFileIsAFailureNotAnException()
    {
      string file = Path.Combine(_folder, "bad.dl3");
      File.WriteAllText(file, "not a secrets file");
      var read = new Dl3SecretsReader(new NullLogger()).Read(file);
      Assert.True(read.Failure);
    }
  }
}
