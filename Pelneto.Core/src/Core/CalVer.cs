using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Permissions;
using System.Text.RegularExpressions;

using Pelneto.FailureHandling;

namespace Pelneto.Core
{
#pragma warning disable IDE0022 // Use block body for methods
    //https://calver.org/specifications.html#motivation
    //
    //YY.MM.MINOR
    //YY = Year
    //MM = Month
    /// <summary>Universal Version Identification based on Calendar Versioning</summary>
    [Serializable]
    public sealed class CalVer : IComparable, IComparable<CalVer>, IEquatable<CalVer>
    {
        /// <summary>
        /// Decides whether two dot-separated identifiers compare as numbers or as text.
        /// </summary>
        [NonSerialized]
        private static readonly Regex s_allDigitsRegex = new Regex(@"^[0-9]+$", RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Three dot-separated digit runs, then an optional "-prerelease" and an optional "+build"
        /// of letters, digits, '-' and '.'. Digit runs have no length limit: a part beyond int
        /// range matches here but makes CompareTo and GetHashCode throw OverflowException. Leading
        /// zeros are kept as written.
        /// </summary>
        [NonSerialized]
        private static readonly Regex s_calVerRegex = new Regex(@"^(?<major>\d+)\.(?<minor>\d+)\.(?<patch>\d+)(-(?<prerelease>[A-Za-z0-9\-\.]+))?(\+(?<build>[A-Za-z0-9\-\.]+))?$", RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>Gets the major version part.</summary>
        public string Major { get; private set; }

        /// <summary>Gets the minor version part.</summary>
        public string Minor { get; private set; }

        /// <summary>Gets the patch version part.</summary>
        public string Patch { get; private set; }

        /// <summary>
        /// Empty when the version has no prerelease part.
        /// </summary>
        public string Prerelease { get; private set; }

        /// <summary>Gets the build version part.</summary>
        public string Build { get; private set; }

        /// <summary>Initializes a new instance of SemVer from a version string.</summary>
        /// <param name="version">Version string.</param>
        public CalVer(string version)
        {
            // Null, empty or whitespace-only input throws ArgumentException before matching.
            if (string.IsNullOrWhiteSpace(version))
                throw new ArgumentException("Argument version nije naveden.", nameof(version));

            Match match = s_calVerRegex.Match(version);
            if (!match.Success)
            {
                throw new ArgumentException("InvalidSemanticVersion \"" + version + "\"", nameof(version));
            }

            Major = match.Groups["major"].Value;
            Minor = match.Groups["minor"].Value;
            Patch = match.Groups["patch"].Value;

            // On this path, absent optional parts become empty strings, never null.
            Prerelease = match.Groups["prerelease"].Success ? match.Groups["prerelease"].Value : string.Empty;
            Build = match.Groups["build"].Success ? match.Groups["build"].Value : string.Empty;
        }

        /// <summary>
        /// Non-throwing counterpart of the string constructor. The constructor matches the same
        /// regex again, so both accept the same strings.
        /// </summary>
        public static Result<CalVer> Create(string version)
        {
            if (string.IsNullOrWhiteSpace(version))
                return Result.Fail<CalVer>("Version is empty");

            Match match = s_calVerRegex.Match(version);
            return match.Success ? Result.Ok(new CalVer(version)) : Result.Fail<CalVer>("Version is not CalVer");
        }

        /// <summary>Initializes a new instance of SemVer from its parts.</summary>
        /// <param name="major">Major version.</param>
        /// <param name="minor">Minor version.</param>
        /// <param name="patch">Patch number.</param>
        public CalVer(string major, string minor, string patch)
        {

            // Parts are only checked for blank and are not matched against the regex. Non-digit
            // text is stored and later makes CompareTo and GetHashCode throw FormatException.
            if (string.IsNullOrWhiteSpace(major))
                throw new ArgumentException("Argument version nije naveden.", nameof(major));
            if (string.IsNullOrWhiteSpace(minor))
                throw new ArgumentException("Argument version nije naveden.", nameof(minor));
            if (string.IsNullOrWhiteSpace(patch))
                throw new ArgumentException("Argument version nije naveden.", nameof(patch));

            // Prerelease and Build are empty here, as when parsed, so new CalVer("1", "2", "3")
            // is Equal to new CalVer("1.2.3").
            Major = major;
            Minor = minor;
            Patch = patch;
            Prerelease = string.Empty;
            Build = string.Empty;
        }

        /// <summary>Determines whether the specified <see cref="object"/> is equal to this instance.</summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns>true if the specified <see cref="object"/> is a <c>SemVer</c> instance and is equal to this instance; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;

            var right = obj as CalVer;
            return null != right && Equals(right);
        }

        /// <summary>Determines whether the specified <see cref="CalVer"/> is equal to this instance.</summary>
        /// <param name="other">The <c>SemVer</c> instance to compare with the current instance.</param>
        /// <returns>true if the specified <see cref="CalVer"/> instance is equal to this instance, otherwise false.</returns>
        public bool Equals(CalVer other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null) return false;

            // Equality compares the stored text ordinally, build included. CompareTo compares the
            // first three parts as numbers, so "01.2.3" and "1.2.3" order as 0 yet are not Equal.
            return 0 == string.Compare(Major, other.Major, StringComparison.Ordinal) && 0 == string.Compare(Minor, other.Minor, StringComparison.Ordinal) && 0 == string.Compare(Patch, other.Patch, StringComparison.Ordinal) && 0 == string.Compare(Prerelease, other.Prerelease, StringComparison.Ordinal) && 0 == string.Compare(Build, other.Build, StringComparison.Ordinal);
        }

        /// <summary>Equality operator. Gets a value indicating whether the two specified <see cref="CalVer"/> objects are equal.</summary>
        /// <param name="version">First <see cref="CalVer"/> object. May be <c>null</c>.</param>
        /// <param name="other">Second <see cref="CalVer"/> object. May be <c>null</c>.</param>
        /// <returns>true if the two <see cref="CalVer"/> are equal; otherwise, false.</returns>
        public static bool operator ==(CalVer version, CalVer other)
        {
            // Two nulls are equal; null never equals an instance.
            if (version is null)
                return other is null;

            return version.Equals(other);
        }

        /// <summary>Inequality operator. Gets a value indicating whether the two specified <see cref="CalVer"/> objects are unequal.</summary>
        /// <param name="version">First <see cref="CalVer"/> object. May be <c>null</c>.</param>
        /// <param name="other">Second <see cref="CalVer"/> object. May be <c>null</c>.</param>
        /// <returns>true if the two <see cref="CalVer"/> are unequal; otherwise, false.</returns>
        public static bool operator !=(CalVer version, CalVer other)
        {
            if (version is null)
                return !(other is null);

            return !version.Equals(other);
        }

        /// <summary>Greater-than operator. Gets a value indicating whether one specified <see cref="CalVer"/> objects is greater than the other.</summary>
        /// <param name="version">First <see cref="CalVer"/> object. May be <c>null</c>.</param>
        /// <param name="other">Second <see cref="CalVer"/> object. May be <c>null</c>.</param>
        /// <returns>true if rel is greater than right; otherwise, false.</returns>
        public static bool operator >(CalVer version, CalVer other)
        {
            // Unlike == and !=, the ordering operators throw on a null operand instead of ordering
            // it.
            if (version is null) throw new ArgumentException("version nije CalVer");
            if (other is null) throw new ArgumentException("other nije CalVer");
            return 0 < version.CompareTo(other);
        }

        /// <summary>Less-than operator. Gets a value indicating whether one specified <see cref="CalVer"/> objects is less than the other.</summary>
        /// <param name="version">First <see cref="CalVer"/> object. May be <c>null</c>.</param>
        /// <param name="other">Second <see cref="CalVer"/> object. May be <c>null</c>.</param>
        /// <returns>true if rel is less than right; otherwise, false.</returns>
        public static bool operator <(CalVer version, CalVer other)
        {
            if (version is null) throw new ArgumentException("version nije CalVer");
            if (other is null) throw new ArgumentException("other nije CalVer");
            return 0 > version.CompareTo(other);
        }

        /// <summary>Compares the current instance to another object.</summary>
        /// <param name="obj">The object to compare to this instance.</param>
        /// <returns>
        /// A value indicating the relationship of this version to the <paramref name="obj"/> parameter in the sort order.
        /// Less than zero: This instance preceeds <paramref name="obj"/> in the version sort order.
        /// Zero: This instance occurs in the same position in the sort order as <paramref name="obj"/>.
        /// Greater than zero: This instance follows <paramref name="obj"/> in the version sort order.</returns>
        /// <exception cref="System.ArgumentException"></exception>
        public int CompareTo(object obj)
        {
            // Null or a non-CalVer object throws ArgumentException rather than sorting before or
            // after.
            if (obj == null) throw new ArgumentException("obj nije CalVer");
            var other = obj as CalVer;
            // Uses the overloaded != operator, which handles null on the right.
            if (other != (CalVer)null)
                return CompareTo(other);

            throw new ArgumentException("obj nije CalVer");
        }

        /// <summary>Compares the current instance to another object.</summary>
        /// <param name="other">The object to compare to this instance.</param>
        /// <returns>
        /// A value indicating the relationship of this version to the <paramref name="other"/> parameter in the sort order.
        /// Less than zero: This instance preceeds <paramref name="other"/> in the version sort order.
        /// Zero: This instance occurs in the same position in the sort order as <paramref name="other"/>.
        /// Greater than zero: This instance follows <paramref name="other"/> in the version sort order.</returns>
        public int CompareTo(CalVer other)
        {
            if (other is null) throw new ArgumentException("other nije CalVer");
            if (ReferenceEquals(this, other)) return 0;

            // Numeric, not textual: 24.10.0 follows 24.9.0 because 10 > 9. Major, then minor, then
            // patch; a later part decides only on a tie.
            int result = int.Parse(Major).CompareTo(int.Parse(other.Major));
            if (0 == result)
            {
                result = int.Parse(Minor).CompareTo(int.Parse(other.Minor));
                if (0 == result)
                {
                    result = int.Parse(Patch).CompareTo(int.Parse(other.Patch));

                    // https://semver.org/#spec-item-11 Versions with pre-release identifiers are always less than without.
                    if (0 == result)
                    {
                        // Prerelease is compared before build, so build only breaks a tie on all
                        // other parts.
                        result = ComparePrereleaseVersions(Prerelease, other.Prerelease);

                        if (0 == result)
                        {
                            // Build takes part in ordering: with all else equal, 1.2.3+b follows
                            // 1.2.3.
                            result = CompareBuildVersions(Build, other.Build);
                        }
                    }
                }
            }

            return result;
        }

        private static int CompareBuildVersions(string identifier1, string identifier2)
        {
            int result = 0;

            bool x = !string.IsNullOrWhiteSpace(identifier1);
            bool y = !string.IsNullOrWhiteSpace(identifier2);

            // A present build ranks higher, the reverse of the prerelease rule.
            if (x && !y)
            {
                result = 1;
                return result;
            }
            if (!x && y)
            {
                result = -1;
                return result;
            }

            if (x)
            {
                char[] separator = { '.' };
                // Empty segments from ".." or an edge dot are dropped before comparing.
                string[] identifierParts = identifier1.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                string[] identifier2Parts = identifier2.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                // https://semver.org/#spec-item-11 A larger set of pre-release fields has a higher precedence if all of the preceding identifiers are equal.
                int maxLen = Math.Max(identifierParts.Length, identifier2Parts.Length);
                // When one list is a prefix of the other, the shorter sorts first: "a.1" precedes
                // "a.1.x".
                for (int i = 0; i < maxLen; i++)
                {
                    if (i == identifierParts.Length && i != identifier2Parts.Length)
                    {
                        result = -1;
                        break;
                    }
                    if (i != identifierParts.Length && i == identifier2Parts.Length)
                    {
                        result = 1;
                        break;
                    }

                    // Numeric only when both are all digits, so "2" precedes "10", at any length.
                    // A mixed pair compares ordinally, so "10" precedes "a" because digits sort
                    // before letters.
                    string val = identifierParts[i];
                    string val2 = identifier2Parts[i];

                    // https://semver.org/#spec-item-11 Identifiers consisting of only digits are compared numerically.
                    if (s_allDigitsRegex.IsMatch(val) && s_allDigitsRegex.IsMatch(val2))
                    {
                        result = CompareDigitIdentifiers(val, val2);
                    }
                    else
                    {
                        // https://semver.org/#spec-item-11 Identifiers with letters are compared lexically in ASCII sort order.
                        result = string.Compare(val, val2, StringComparison.Ordinal);
                    }

                    if (0 != result)
                        break;
                }
            }

            return result;
        }

        private static int CompareDigitIdentifiers(string val, string val2)
        {
            string a = val.TrimStart('0');
            string b = val2.TrimStart('0');
            if (a.Length != b.Length)
                return a.Length.CompareTo(b.Length);
            return Math.Sign(string.CompareOrdinal(a, b));
        }

        private static int ComparePrereleaseVersions(string identifier1, string identifier2)
        {
            int result = 0;

            // A whitespace-only part counts as absent.
            bool x = !string.IsNullOrWhiteSpace(identifier1);
            bool y = !string.IsNullOrWhiteSpace(identifier2);

            // A version with a prerelease precedes the same version without one: 1.2.3-rc precedes
            // 1.2.3.
            if (x && !y)
            {
                result = -1;
                return result;
            }
            if (!x && y)
            {
                result = 1;
                return result;
            }
            if (x)
            {
                char[] separator = { '.' };
                string[] identifierParts = identifier1.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                string[] identifier2Parts = identifier2.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                // https://semver.org/#spec-item-11 A larger set of pre-release fields has a higher precedence if all of the preceding identifiers are equal.
                int maxLen = Math.Max(identifierParts.Length, identifier2Parts.Length);
                for (int i = 0; i < maxLen; i++)
                {
                    if (i == identifierParts.Length && i != identifier2Parts.Length)
                    {
                        result = -1;
                        break;
                    }
                    if (i != identifierParts.Length && i == identifier2Parts.Length)
                    {
                        result = 1;
                        break;
                    }

                    string val = identifierParts[i];
                    string val2 = identifier2Parts[i];

                    // https://semver.org/#spec-item-11 Identifiers consisting of only digits are compared numerically.
                    if (s_allDigitsRegex.IsMatch(val) && s_allDigitsRegex.IsMatch(val2))
                    {
                        result = CompareDigitIdentifiers(val, val2);
                    }
                    else
                    {
                        // https://semver.org/#spec-item-11 Identifiers with letters are compared lexically in ASCII sort order.
                        result = string.Compare(val, val2, StringComparison.Ordinal);
                    }

                    if (0 != result)
                        break;
                }
            }

            return result;
        }

        /// <summary>Single Greater-than or equal operator. Determines whether one version precedes (i.e., is less than), or is equal to, another</summary>
        /// <param name="left">The CalVer instance that appears before, or in the same position, as the <paramref name="right" /> operand.</param>
        /// <param name="right">The CalVer instance that appears after, or in the same position, as the <paramref name="left" /> operand.</param>
        /// <returns>
        /// <c>true</c> if left and right are equal or left precedes right; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator <=(CalVer left, CalVer right)
        {
            // A null left is always <=, even against null. A null right with a non-null left
            // throws from CompareTo.
            return null == left || !(left.CompareTo(right) > 0);
        }

        /// <summary>Single Less-than or equal operator. Determines whether one version follows (i.e., is greater than), or is equal to, another.</summary>
        /// <param name="left">The CalVer instance that appears after, or in the same position, as the <paramref name="right" /> operand.</param>
        /// <param name="right">The CalVer instance that appears before, or in the same position, as the <paramref name="left" /> operand.</param>
        /// <returns>
        /// <c>true</c> if left and right are equal or left follows right; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator >=(CalVer left, CalVer right)
        {
            // Uses the overloaded ==. A null left is >= only a null right; a null right with a
            // non-null left throws from CompareTo.
            return left == null ? right == null : left.CompareTo(right) >= 0;
        }

        /// <summary>Gets a hash code for the current instance.</summary>
        /// <returns>A hash code built from the major, minor, patch, prerelease and build parts.</returns>
        [SuppressMessage("?", "IDE0087:Use 'var' for built-in types", Justification = "<Pending>")]
        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-add wrap instead of throwing on overflow.
            unchecked
            {
                var result = 17;
                // Parsing makes "01" and "1" hash alike, which stays consistent with Equals since
                // only equal values must hash alike. Throws for non-digit parts.
                result = (result * 37) + int.Parse(Major);
                result = (result * 37) + int.Parse(Minor);
                result = (result * 37) + int.Parse(Patch);
                // Prerelease and Build are never null.
                result = (result * 37) + Prerelease.GetHashCode();
                result = (result * 37) + Build.GetHashCode();
                return result;
            }
        }

        /// <summary>Gets a string representation for the current instance.</summary>
        /// <returns>A string containing the major, minor, build and revision numbers separated by dots.</returns>
        [SuppressMessage("?", "IDE0071:Simplify interpolation", Justification = "<Pending>")]
        public override string ToString()
        {
            // A blank prerelease or build, null or empty, prints nothing, so the parts constructor
            // and a plain parsed string print alike. For a parsed string the output equals the
            // input, since the regex admits nothing that would be dropped.
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}{3}{4}", Major, Minor, Patch, !string.IsNullOrWhiteSpace(Prerelease) ? "-" + Prerelease : string.Empty, !string.IsNullOrWhiteSpace(Build) ? "+" + Build : string.Empty);
        }
    }
#pragma warning restore IDE0022 // Use block body for methods
}
