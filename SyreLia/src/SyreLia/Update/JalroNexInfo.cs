/*
 * Holds a file path and a version string as a value, with equality on both fields and a hash built
 * only from the path.
 */
namespace SyreLia.Update
{
    using System;

    /// <summary>
    /// Info about jalronex
    /// </summary>
    public struct JalroNexInfo : IEquatable<JalroNexInfo>
    {
        /// <summary>
        /// Full path.
        /// </summary>
        public string FullPath { get; set; }

        /// <summary>
        /// Version string.
        /// </summary>
        public string Version { get; set; }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashing only FullPath keeps equal values hashing alike; a null path hashes to 0, and
            // infos differing only in Version collide but stay unequal.
            return FullPath?.GetHashCode() ?? 0;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Null and any other boxed type fail this check.
            if (!(obj is JalroNexInfo))
            {
                return false;
            }

            return Equals((JalroNexInfo)obj);
        }

        /// <inheritdoc/>
        public bool Equals(JalroNexInfo other)
        {
            // String == is ordinal and case-sensitive; two null paths count as equal.
            if (this.FullPath != other.FullPath)
            {
                return false;
            }

            return Version == other.Version;
        }

        /// <inheritdoc/>
        public static bool operator ==(JalroNexInfo point1, JalroNexInfo point2)
        {
            return point1.Equals(point2);
        }

        /// <inheritdoc/>
        public static bool operator !=(JalroNexInfo point1, JalroNexInfo point2)
        {
            return !point1.Equals(point2);
        }
    }
}
