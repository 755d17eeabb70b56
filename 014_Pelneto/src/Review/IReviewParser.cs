using Pelneto.FailureHandling;


namespace Pelneto.Review
{
  public interface IReviewParser
  {
    Result<ReviewData> GetLastReviewData(string dataFolder);
    Result<string> GetLastReviewFileName(string dataFolder);
  }
}
