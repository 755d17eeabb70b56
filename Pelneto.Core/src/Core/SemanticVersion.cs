using System;
using System.Text.RegularExpressions;


namespace Pelneto.Core
{
  /// <summary>
  /// A program version read from a folder name. It is ordered as the CalVer of its numbers and
  /// keeps the text it was read from, so ToString gives back the folder name.
  /// </summary>
  public sealed class SemanticVersion : IComparable, IComparable<SemanticVersion>, IEquatable<SemanticVersion>
  {
    private readonly string _text;
    private readonly CalVer _order;

    public SemanticVersion(string text, CalVer order)
    {
      _text = text;
      _order = order;
    }

    public int CompareTo(SemanticVersion other) => other is null ? 1 : _order.CompareTo(other._order);

    public int CompareTo(object obj) => CompareTo(obj as SemanticVersion);

    public bool Equals(SemanticVersion other) => CompareTo(other) == 0;

    public override bool Equals(object obj) => Equals(obj as SemanticVersion);

    public override int GetHashCode() => _order.GetHashCode();

    public override string ToString() => _text;
  }


  public static class SemanticVersionConverter
  {
    private static readonly Regex s_loose = new Regex(@"^[vV]?(\d+)(?:\.(\d+))?(?:\.(\d+))?(?:\.\d+)?(-[0-9A-Za-z\-\.]+)?(?:\+[0-9A-Za-z\-\.]+)?$");

    /// <summary>
    /// Null when the text is no version. Strict asks for a CalVer (Major.Minor.Patch); otherwise
    /// one to four numbers and a leading 'v' are read, missing parts counting as 0.
    /// </summary>
    public static SemanticVersion GuessSemanticVersion(string text, bool strict)
    {
      if (string.IsNullOrWhiteSpace(text)) {
        return null;
      }
      string trimmed = text.Trim();
      string calVer = trimmed;
      if (!strict) {
        Match m = s_loose.Match(trimmed);
        if (!m.Success) {
          return null;
        }
        string Part(int i) => m.Groups[i].Success ? m.Groups[i].Value : "0";
        calVer = $"{Part(1)}.{Part(2)}.{Part(3)}{m.Groups[4].Value}";
      }
      var order = CalVer.Create(calVer);
      return order.Success ? new SemanticVersion(trimmed, order.Value) : null;
    }
  }
}
