// A small stand-in for the outside library SevenZipSharp, written from its callers in this repo.
// Archives are listed with "7z l -slt" and extracted with "7z x" (Debian package p7zip-full).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace SevenZip
{
    /// <summary>Reads an archive with the 7z program.</summary>
    public sealed class SevenZipExtractor : SevenZipBase, IDisposable
    {
        private static readonly StringComparison PathComparison =
            Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

        private readonly string _archive;
        private ReadOnlyCollection<ArchiveFileInfo> _entries;
        private bool _disposed;

        /// <summary>Opens an existing archive; FileNotFoundException if there is none.</summary>
        public SevenZipExtractor(string archiveFullName)
        {
            if (string.IsNullOrWhiteSpace(archiveFullName))
            {
                throw new ArgumentNullException(nameof(archiveFullName));
            }

            _archive = Path.GetFullPath(archiveFullName);
            if (!File.Exists(_archive))
            {
                throw new FileNotFoundException("The archive does not exist.", _archive);
            }
        }

        /// <summary>
        /// Raised before an extracted file would replace an existing file; no handler, or a handler
        /// that leaves Cancel false, means the file is overwritten.
        /// </summary>
        public event EventHandler<FileOverwriteEventArgs> FileExists;

        /// <summary>
        /// The entries of the archive in archive order, read once with 7z. An archive 7z cannot
        /// read throws InvalidDataException.
        /// </summary>
        public ReadOnlyCollection<ArchiveFileInfo> ArchiveFileData
        {
            get
            {
                CheckNotDisposed();
                return _entries ?? (_entries = ListEntries());
            }
        }

        /// <summary>
        /// Extracts the entries with the given indexes below directory, keeping their paths.
        /// An entry whose path would leave directory throws InvalidDataException before anything
        /// is written; a 7z failure throws IOException.
        /// </summary>
        public void ExtractFiles(string directory, params int[] indexes)
        {
            CheckNotDisposed();
            if (string.IsNullOrWhiteSpace(directory))
            {
                throw new ArgumentNullException(nameof(directory));
            }

            if (indexes == null)
            {
                throw new ArgumentNullException(nameof(indexes));
            }

            ReadOnlyCollection<ArchiveFileInfo> entries = ArchiveFileData;
            string root = Path.GetFullPath(directory);
            var selected = new List<KeyValuePair<ArchiveFileInfo, string>>();
            foreach (int index in indexes.Distinct())
            {
                if (index < 0 || index >= entries.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(indexes), index,
                        "The archive has " + entries.Count + " entries.");
                }

                ArchiveFileInfo entry = entries[index];
                string target = Path.GetFullPath(Path.Combine(root, entry.FileName));
                if (!IsBelow(target, root))
                {
                    throw new InvalidDataException("The archive entry '" + entry.FileName + "' lies outside '" + root + "'.");
                }

                selected.Add(new KeyValuePair<ArchiveFileInfo, string>(entry, target));
            }

            Directory.CreateDirectory(root);

            var names = new List<string>();
            var targets = new List<string>();
            foreach (KeyValuePair<ArchiveFileInfo, string> item in selected)
            {
                if (item.Key.IsDirectoryEntry)
                {
                    Directory.CreateDirectory(item.Value);
                    continue;
                }

                if (File.Exists(item.Value))
                {
                    var args = new FileOverwriteEventArgs();
                    FileExists?.Invoke(this, args);
                    if (args.Cancel)
                    {
                        continue;
                    }
                }

                names.Add(item.Key.FileName);
                targets.Add(item.Value);
            }

            if (names.Count == 0)
            {
                return;
            }

            string scratch = CreateScratchFolder();
            try
            {
                string listFile = Path.Combine(scratch, "files.txt");
                WriteListFile(listFile, names);
                // Each extraction in this stub starts the 7z program as a separate process, and a
                // failure shows only as a non-zero exit code or as an expected file that is still
                // missing afterwards. SevenZipSharp instead extracts inside the calling process
                // through the 7-Zip library, so this stub also needs the 7z program installed
                // where it runs.
                ToolResult result = RunTool(root, new[]
                {
                    "x", "-bd", "-y", "-aoa", "-spd", "-scsUTF-8", "-sccUTF-8", "-o" + root, _archive, "@" + listFile,
                });

                if (result.ExitCode != 0)
                {
                    throw new IOException("Extracting from '" + _archive + "' into '" + root + "' failed. " + result.Describe());
                }
            }
            finally
            {
                DeleteQuietly(scratch);
            }

            string missing = targets.FirstOrDefault(t => !File.Exists(t));
            if (missing != null)
            {
                throw new IOException("7z did not extract '" + missing + "' from '" + _archive + "'.");
            }
        }

        public void Dispose()
        {
            _disposed = true;
            _entries = null;
        }

        private ReadOnlyCollection<ArchiveFileInfo> ListEntries()
        {
            ToolResult result = RunTool(Path.GetDirectoryName(_archive), new[]
            {
                "l", "-slt", "-ba", "-sccUTF-8", "--", _archive,
            });

            if (result.ExitCode != 0)
            {
                throw new InvalidDataException("Cannot read the archive '" + _archive + "'. " + result.Describe());
            }

            var entries = new List<ArchiveFileInfo>();
            string path = null;
            bool isDirectory = false;

            foreach (string rawLine in result.Output.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                if (line.StartsWith("Path = ", StringComparison.Ordinal))
                {
                    if (path != null)
                    {
                        entries.Add(new ArchiveFileInfo(entries.Count, path, isDirectory));
                    }

                    path = line.Substring("Path = ".Length);
                    isDirectory = false;
                }
                else if (path != null && line.StartsWith("Folder = ", StringComparison.Ordinal))
                {
                    isDirectory |= line.Substring("Folder = ".Length).Trim() == "+";
                }
                else if (path != null && line.StartsWith("Attributes = ", StringComparison.Ordinal))
                {
                    isDirectory |= line.Substring("Attributes = ".Length).StartsWith("D", StringComparison.Ordinal);
                }
            }

            if (path != null)
            {
                entries.Add(new ArchiveFileInfo(entries.Count, path, isDirectory));
            }

            return new ReadOnlyCollection<ArchiveFileInfo>(entries);
        }

        private void CheckNotDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(SevenZipExtractor));
            }
        }

        private static bool IsBelow(string path, string folder)
        {
            string prefix = folder.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)
                ? folder
                : folder + Path.DirectorySeparatorChar;
            return string.Equals(path, folder, PathComparison) || path.StartsWith(prefix, PathComparison);
        }
    }
}
