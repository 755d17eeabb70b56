using Pelneto.Extensions;
using System;

namespace Pelneto.FileSystem
{
    /// <summary>
    /// <see cref="DirectoryEntry"/>
    /// </summary>
    public class DirectoryEntry : IDirectoryEntry
    {
        /// <summary>
        /// Both separators are accepted, so Windows-style and URI-style paths yield the same Name.
        /// </summary>
        private static readonly char[] s_directorySeparators = { '\\', '/' };
        /// <value>
        /// Colon character that appears after the scheme name of a universal resource
        /// identifier (URI).
        /// </value>
        public const char SchemeDelimiter = ':';
        /// <value>
        /// Character that separates the levels of a hierarchical path.
        /// </value>
        public const char PathDelimiter = '/';

        #region Constructors

        /// <summary>
        /// Gets or sets the directory entry's name.
        /// </summary>
        /// <value>A directory entry's name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the directory entry's full (path) name.
        /// </summary>
        /// <value>A directory entry's full (path) name.</value>
        public string FullName { get; set; }

        /// <summary>
        /// Gets or sets the directory entry's file size in bytes.
        /// For directories, zero bytes.
        /// </summary>
        /// <value>A directory entry's file size in bytes.</value>
        public long Length { get; set; }

        /// <summary>
        /// Gets or sets the directory entry's type as enumerated value.
        /// </summary>
        /// <value>A directory entry's type as enumerated value.</value>
        public DirectoryEntryType EntryType { get; set; }

        /// <summary>
        /// Preloads required properties of a directory entry.
        /// </summary>
        /// <param name="fullName">The full path name of a directory entry.</param>
        /// <param name="size">The file directory's file size in bytes.</param>
        /// <param name="entryType">The directory entry's type.</param>
        /// <exception cref="pelneto.Extensions.ContractFailed"><paramref name="fullName"/> is null</exception>
        public DirectoryEntry(string fullName, long size, DirectoryEntryType entryType)
        {
            Preconditions.CheckNotNull(fullName, nameof(fullName));

            FullName = fullName;
            Length = size;
            EntryType = entryType;

            // Name is the text after the last separator. For "a\b/c.txt" it is "c.txt", and for
            // "a/b/" it is an empty string.
            int lastPathDelimiter = fullName.LastIndexOfAny(s_directorySeparators);

            // A separator only at index 0 does not split the path, so "/data" keeps "/data" as its
            // Name.
            if (lastPathDelimiter > 0)

                Name = fullName.Substring(lastPathDelimiter + 1);

            else

                Name = fullName;
        }

        #endregion Constructors
    }
}
