using SyreLia.Storage;

namespace SyreLia.Storage;

/// <summary>
/// Counter helpers for settings that keep numbers as strings, shaped to fit as the updateValueFunc
/// of ModifySimpleSettingsAsync.
/// </summary>
public static class SettingsHelper
{
  //a helper method to increment the RunCountString
  public static string IncrementValue(string runCountString)
  {
    // Null, blank or unparsable input counts as zero, so "abc" becomes "1"; int.MaxValue wraps to
    // int.MinValue in the default unchecked context.
    int runCount = string.IsNullOrWhiteSpace(runCountString) ? 0 : int.TryParse(runCountString, out var r) ? r : 0;
    runCount++;
    return runCount.ToString();
  }

  //a helper method to decrement the RunCountString
  public static string DecrementValue(string runCountString)
  {
    // Same parsing as IncrementValue; there is no floor, so an empty value gives "-1".
    int runCount = string.IsNullOrWhiteSpace(runCountString) ? 0 : int.TryParse(runCountString, out var r) ? r : 0;
    runCount--;
    return runCount.ToString();
  }

  //a helper method that replaces the RunCountString with newValue
  public static string SetValueTo(string runCountString, string newValue)
  {
    // Ignores the current value; exists only to match the Func<string?, string?> shape.
    return newValue;
  }
}
