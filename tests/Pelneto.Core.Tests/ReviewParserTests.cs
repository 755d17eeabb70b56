/*
 * Checks that ReviewParser.GetLastReviewData reads review.txt, whose name carries no id, from a
 * fresh temporary folder of Key: value lines. It takes the ReviewId from the file's contents, and
 * the folder is deleted afterwards.
 */
using System;
using System.IO;
using Pelneto.Log;
using Pelneto.Review;
using Xunit;

namespace Pelneto.Core.Tests
{
  public class ReviewParserTests
  {
    [Fact]
    public void AReviewFileWithNoIdInItsNameIsRead()
    {
      var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      try
      {
        File.WriteAllText(Path.Combine(folder, "review.txt"), "StationId: s1\nMachineGuid: m1\nReviewId: 7\n");
        var review = new ReviewParser(new NullLogger()).GetLastReviewData(folder);
        Assert.True(review.Success, review.Error);
        Assert.Equal("7", review.Value.ReviewId);
      }
      finally
      {
        Directory.Delete(folder, true);
      }
    }
  }
}
