using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Text;
using FenmeNexWs;
using Xunit;

namespace TaldaRio.Tests
{
  public class FileUploadTests
  {
    private const string Ts = "2026-01-01T00:00:00Z";

    /// <summary>
    /// A file sent in three parts (out of order, one first with a wrong hash) is acked part by
    /// part, joined in part order, signed by the pkcs7 filter with the -M certificate, uploaded and
    /// answered; a file with an unknown filter gets ERR_UNKNOWN_FILTER_FOR_FILE.
    /// </summary>
    [Fact]
    public void PartsAreJoinedSignedUploadedAndAnswered()
    {
      using (var run = new TaldaRioRun())
      {
        run.Start();
        var office = run.Office;
        var content = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Range(0, 100).Select(i => $"<red n=\"{i}\"/>\n")));
        var parts = Enumerable.Range(0, 3).Select(i => content.Skip(i * 600).Take(600).ToArray()).ToArray();
        office.Send(new OdooRequestHeader { Id = "f1", Name = "racun.xml", UserId = TaldaRioRun.UserId, CurrentTs = Ts,
          Size = content.Length.ToString(), PartSize = "600", FileFilters = "pkcs7" });
        Assert.Equal("", office.Next("OdooFileHeaderAck").S("ErrorCode"));

        office.Send(Part("f1", 2, parts[1], Md5(parts[0])));
        Assert.Equal("ERR_FILE_HASH_MISMATCH", office.Next("OdooFileContentAck").S("ErrorCode"));
        foreach (var no in new[] { 2, 3, 1 })
        {
          office.Send(Part("f1", no, parts[no - 1], Md5(parts[no - 1])));
          var ack = office.Next("OdooFileContentAck");
          Assert.Equal(no.ToString(), ack.S("Part"));
          Assert.Equal("", ack.S("ErrorCode"));
        }

        var response = office.Next("CezihWsResponse");
        Assert.Equal("ok", response.S("ErrorCode"));
        Assert.Equal("UploadFile", response.S("Op"));
        var signed = new SignedCms();
        signed.Decode(File.ReadAllBytes(Path.Combine(run.HealthData("cezihws"), "uploads", "racun.xml.p7m")));
        signed.CheckSignature(true);
        Assert.Equal(content, signed.ContentInfo.Content);
        Assert.Contains(TaldaRioRun.UserId, signed.SignerInfos[0].Certificate.Subject);

        office.Send(new OdooRequestHeader { Id = "f2", Name = "b.xml", UserId = TaldaRioRun.UserId, CurrentTs = Ts,
          Size = "3", PartSize = "600", FileFilters = "zip" });
        office.Next("OdooFileHeaderAck");
        office.Send(Part("f2", 1, new byte[] { 1, 2, 3 }, Md5(new byte[] { 1, 2, 3 })));
        Assert.Equal("ERR_UNKNOWN_FILTER_FOR_FILE", office.Next("Error").S("ErrorCode"));
        Assert.False(File.Exists(Path.Combine(run.HealthData("cezihws"), "uploads", "b.xml")));

        // A name with a folder part is written into the day's data folder, not above it.
        office.Send(new OdooRequestHeader { Id = "f3", Name = "../c.xml", UserId = TaldaRioRun.UserId, CurrentTs = Ts,
          Size = "3", PartSize = "600", FileFilters = "zip" });
        office.Next("OdooFileHeaderAck");
        office.Send(Part("f3", 1, new byte[] { 1, 2, 3 }, Md5(new byte[] { 1, 2, 3 })));
        office.Next("Error");
        var written = Assert.Single(Directory.GetFiles(run.Root, "c.xml", SearchOption.AllDirectories));
        Assert.Equal(DateTime.UtcNow.ToString("yyyyMMdd"), Path.GetFileName(Path.GetDirectoryName(written)));

        // An Id with a folder part would name the parts' folder: it is refused.
        office.Send(new OdooRequestHeader { Id = "../f4", Name = "d.xml", UserId = TaldaRioRun.UserId, CurrentTs = Ts,
          Size = "1000", PartSize = "600", FileFilters = "zip" });
        Assert.Equal("ERR_CANT_CREATE_TEMP_FOLDER", office.Next("OdooFileHeaderAck").S("ErrorCode"));
        run.Quit();
      }
    }

    private static OdooRequestContent Part(string id, int no, byte[] data, string hash) =>
      new OdooRequestContent { Id = id, Part = no.ToString(), Data = Convert.ToBase64String(data), Hash = hash };

    private static string Md5(byte[] data)
    {
      using (var md5 = MD5.Create())
      {
        return string.Concat(md5.ComputeHash(data).Select(b => b.ToString("x2")));
      }
    }
  }
}
