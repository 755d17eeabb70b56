using System;
using System.Text.RegularExpressions;


namespace Pelneto.Core
{
  /// <summary>
  /// A program version read from a folder name (Major.Minor.Patch with an optional pre-release
  /// label). It compares by number and keeps the text it was read from, so ToString gives back
  /// the folder name.
  /// </summary>
  public sealed class SemanticVersion : IComparable, IComparable<SemanticVersion>, IEquatable<SemanticVersion>
  {
    private readonly string _text;

    public SemanticVersion(string text, int major, int minor, int patch, string prerelease)
    {
      _text = text;
      Major = major;
      Minor = minor;
      Patch = patch;
      Prerelease = prerelease ?? "";
    }

    public int Major { get; }
    public int Minor { get; }
    public int Patch { get; }
    public string Prerelease { get; }

    public int CompareTo(SemanticVersion other)
    {
      if (other is null) {
        return 1;
      }
      int c = Major.CompareTo(other.Major);
      if (c == 0) c = Minor.CompareTo(other.Minor);
      if (c == 0) c = Patch.CompareTo(other.Patch);
      if (c != 0) {
        return c;
      }
      // A version with a pre-release label comes before the same version without one.
      if (Prerelease.Length == 0 || other.Prerelease.Length == 0) {
        return other.Prerelease.Length.CompareTo(Prerelease.Length);
      }
      return string.CompareOrdinal(Prerelease, other.Prerelease);
    }

    public int CompareTo(object obj) => CompareTo(obj as SemanticVersion);

    public bool Equals(SemanticVersion other) => CompareTo(other) == 0;

    public override bool Equals(object obj) => Equals(obj as SemanticVersion);

    public override int GetHashCode() => (Major * 397 ^ Minor) * 397 ^ Patch ^ Prerelease.GetHashCode();

    public override string ToString() => _text;
  }


  public static class SemanticVersionConverter
  {
    private static readonly Regex s_strict = new Regex(@"^(\d+)\.(\d+)\.(\d+)(?:-([0-9A-Za-z\-\.]+))?(?:\+[0-9A-Za-z\-\.]+)?$");
    private static readonly Regex s_loose = new Regex(@"^[vV]?(\d+)(?:\.(\d+))?(?:\.(\d+))?(?:\.\d+)?(?:-([0-9A-Za-z\-\.]+))?(?:\+[0-9A-Za-z\-\.]+)?$");

    /// <summary>
    /// Null when the text is no version. Strict asks for exactly Major.Minor.Patch; otherwise one
    /// to four numbers and a leading 'v' are read, missing parts counting as 0.
    /// </summary>
    public static SemanticVersion GuessSemanticVersion(string text, bool strict)
    {
      if (string.IsNullOrWhiteSpace(text)) {
        return null;
      }
      string trimmed = text.Trim();
      Match m = (strict ? s_strict : s_loose).Match(trimmed);
      if (!m.Success) {
        return null;
      }
      int Part(int i) => m.Groups[i].Success ? int.Parse(m.Groups[i].Value) : 0;
      return new SemanticVersion(trimmed, Part(1), Part(2), Part(3), m.Groups[4].Value);
    }
  }
}
