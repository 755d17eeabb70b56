/*
 * Checks two asset rules in SyreLia without a live server. CheckLocalFile is run on a temp file
 * with a right size and hash, a wrong size, a wrong hash and a missing path.
 * AssetsInfoResult.Parse is shown to accept an answer with an empty card only for the ca asset
 * type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using Pelneto.Core;
using Pelneto.Hash;
using Pelneto.Log;
using SyreLia.Assets;
using Xunit;

namespace SyreLia.Tests
{
  // The rule an asset on disk is taken by: its size and SHA-512 as the ALM server lists them.
  public class AssetRulesTests
  {
    [Fact]
    public void ALocalAssetIsOkOnlyWithTheListedSizeAndSha512()
    {
      var file = Path.GetTempFileName();
      try
      {
        // "secrets" is 7 bytes in UTF-8, which is why 7 is the size that passes below and 8 fails.
        File.WriteAllText(file, "secrets");
        string sha512;
        using (var sha = SHA512.Create())
          sha512 = string.Concat(sha.ComputeHash(File.ReadAllBytes(file)).Select(b => b.ToString("x2")));
        // The ALM address is port 1 on loopback; every check below passes with nothing answering
        // there.
        using (var proxy = new AssetStoreProxy(new NullLogger(), "ou1-ws01", "guid", new Uri("http://127.0.0.1:1/alm"), "1.0.0", "test", CancellationToken.None))
        {
          Assert.Equal(CytaviaExitStatus.Ok, proxy.CheckLocalFile(file, 7, new Dictionary<HashType, string> { { HashType.SHA512, sha512 } }));
          Assert.Equal(CytaviaExitStatus.ALM_FILE_SIZE_NOT_VALID, proxy.CheckLocalFile(file, 8, new Dictionary<HashType, string> { { HashType.SHA512, sha512 } }));
          // A hash of the right length that differs from the file's digest fails even when the
          // size is right.
          Assert.Equal(CytaviaExitStatus.ALM_FILE_HASH_NOT_VALID, proxy.CheckLocalFile(file, 7, new Dictionary<HashType, string> { { HashType.SHA512, new string('0', 128) } }));
          // A path that does not exist gives the size exception, not a hash error.
          Assert.Equal(CytaviaExitStatus.ALM_FILE_SIZE_EXCEPTION, proxy.CheckLocalFile(file + ".none", 7, new Dictionary<HashType, string> { { HashType.SHA512, sha512 } }));
        }
      }
      finally
      {
        // The temp file is removed in finally, so a failed assertion does not leave it behind.
        File.Delete(file);
      }
    }

    // A ca answer (kept by server) may name no card; a card's dl3 answer must name it.
    [Fact]
    public void AnAnswerWithNoCardIsTakenOnlyForCa()
    {
      // The doubled braces are escapes for string.Format, and {0} is filled with the asset type.
      // The card field is empty in both cases.
      const string answer = "{{\"ts\":\"2026-12-14T10:00:00+00:00\",\"asset_type\":\"{0}\",\"server\":\"ou1\",\"card\":\"\"," +
        "\"assets\":{{\"hzzo_ca.crt\":{{\"date\":\"2026-12-01T10:00:00+00:00\",\"size\":\"7\",\"sha512\":\"ab\"}}}}}}";
      var ca = new AssetsInfoResult(new NullLogger(), AssetType.ca, null, "ou1").Parse(string.Format(answer, "ca"));
      Assert.True(ca.Success, ca.Error);
      // The same answer with asset type dl3 must fail to parse, because it names no card.
      Assert.True(new AssetsInfoResult(new NullLogger(), AssetType.dl3, null, "ou1").Parse(string.Format(answer, "dl3")).Failure);
    }
  }
}
