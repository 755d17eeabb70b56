using System;
using System.IO;
using System.Text.RegularExpressions;
using Pelneto.Core;
using Pelneto.Log;
using Pelneto.Review;
using Xunit;

namespace TorneVan.Tests
{
    public class CytaviaReviewTests
    {
        /// <summary>
        /// VallaNia review: the workstation report is built, gets its id (UTC time + "." +
        /// base64url SHA-1 of the report) and is saved as review.&lt;id&gt;.txt.
        /// </summary>
        [Fact]
        public void Create_and_Save_write_the_report_under_its_review_id()
        {
            var dataPath = Path.Combine(Path.GetTempPath(), "TorneVan.Tests." + Guid.NewGuid().ToString("N"));
            try
            {
                var review = new CytaviaReview(new NullLogger(), "machine-guid", "station01", new Uri("http://127.0.0.1:9/review"), "1.0.0");

                var reviewId = review.Create();

                Assert.Matches(new Regex(@"^\d{14}\.[A-Za-z0-9_-]{27}$"), reviewId);
                Assert.Equal(CytaviaExitStatus.ok, review.Save(dataPath));
                var text = File.ReadAllText(Path.Combine(dataPath, "review." + reviewId + ".txt"));
                Assert.Contains("StationId: station01", text);
                Assert.Contains("MachineGuid: machine-guid", text);
                Assert.EndsWith("ReviewId: " + reviewId + Environment.NewLine, text);
            }
            finally
            {
                if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
            }
        }
    }
}
