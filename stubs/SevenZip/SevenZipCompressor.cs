// A small stand-in for the outside library SevenZipSharp, written from its callers in this repo.
// Archives are written by running "7z a" (Debian package p7zip-full).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SevenZip
{
    /// <summary>Writes archives with the 7z program.</summary>
    public class SevenZipCompressor : SevenZipBase
    {
        /// <summary>One 7z run: names relative to a working folder.</summary>
        private sealed class InputGroup
        {
            internal string WorkingDirectory;
            internal readonly List<string> Names = new List<string>();
        }

        private static readonly StringComparison PathComparison =
            Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

        public SevenZipCompressor()
        {
            ArchiveFormat = OutArchiveFormat.SevenZip;
            CompressionMode = CompressionMode.Create;
            CompressionLevel = CompressionLevel.Normal;
            CompressionMethod = CompressionMethod.Default;
            DirectoryStructure = true;
            PreserveDirectoryRoot = false;
        }

        public OutArchiveFormat ArchiveFormat { get; set; }

        /// <summary>Create (the only mode): the new archive replaces an existing file of that name.</summary>
        public CompressionMode CompressionMode { get; set; }

        public CompressionLevel CompressionLevel { get; set; }

        public CompressionMethod CompressionMethod { get; set; }

        /// <summary>
        /// True keeps the folder layout below the common root of the inputs; false stores bare
        /// file names.
        /// </summary>
        public bool DirectoryStructure { get; set; }

        /// <summary>True also stores the name of the common root folder itself in every path.</summary>
        public bool PreserveDirectoryRoot { get; set; }

        /// <summary>
        /// Compresses the given files into archiveName. With DirectoryStructure the paths inside
        /// the archive are relative to the deepest folder that holds all the files.
        /// </summary>
        public void CompressFiles(string archiveName, params string[] fileFullNames)
        {
            CheckArchiveName(archiveName);
            if (fileFullNames == null || fileFullNames.Length == 0)
            {
                throw new ArgumentException("No files to compress were given.", nameof(fileFullNames));
            }

            var files = new List<string>();
            foreach (string name in fileFullNames)
            {
                if (string.IsNullOrWhiteSpace(name))
                {
                    throw new ArgumentException("A file name to compress is empty.", nameof(fileFullNames));
                }

                string full = TrimEnd(Path.GetFullPath(name));
                if (!File.Exists(full) && !Directory.Exists(full))
                {
                    throw new SevenZipCompressionFailedException("The file to compress '" + full + "' does not exist.");
                }

                files.Add(full);
            }

            List<InputGroup> groups;
            if (DirectoryStructure)
            {
                string root = ParentOf(files[0]);
                foreach (string file in files.Skip(1))
                {
                    while (!IsSameOrBelow(file, root))
                    {
                        root = ParentOf(root);
                    }
                }

                string workingDirectory = PreserveDirectoryRoot ? ParentOf(root) : root;
                var group = new InputGroup { WorkingDirectory = workingDirectory };
                group.Names.AddRange(files.Select(f => RelativeTo(workingDirectory, f)));
                groups = new List<InputGroup> { group };
            }
            else
            {
                groups = GroupByFolder(files);
            }

            WriteArchive(archiveName, groups);
        }

        /// <summary>
        /// Compresses the content of a folder into archiveName, with its subfolders (empty ones
        /// too) when recursion is true, or only the files directly in it otherwise.
        /// </summary>
        public void CompressDirectory(string directory, string archiveName, bool recursion)
        {
            CheckArchiveName(archiveName);
            if (string.IsNullOrWhiteSpace(directory))
            {
                throw new ArgumentException("The folder to compress is not given.", nameof(directory));
            }

            string folder = TrimEnd(Path.GetFullPath(directory));
            if (!Directory.Exists(folder))
            {
                throw new SevenZipCompressionFailedException("The folder to compress '" + folder + "' does not exist.");
            }

            List<InputGroup> groups;
            if (DirectoryStructure)
            {
                string parent = ParentOf(folder);
                bool keepRoot = PreserveDirectoryRoot && !string.Equals(parent, folder, PathComparison);
                var group = new InputGroup { WorkingDirectory = keepRoot ? parent : folder };

                IEnumerable<string> items = recursion
                    ? Directory.EnumerateFileSystemEntries(folder)
                    : Directory.EnumerateFiles(folder);
                if (keepRoot && recursion)
                {
                    // The folder itself, with everything below it, under its own name.
                    group.Names.Add(RelativeTo(parent, folder));
                }
                else
                {
                    group.Names.AddRange(items.Select(i => RelativeTo(group.WorkingDirectory, i)));
                }

                groups = new List<InputGroup> { group };
            }
            else
            {
                var files = Directory.EnumerateFiles(folder, "*",
                    recursion ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).ToList();
                groups = GroupByFolder(files);
                if (groups.Count == 0)
                {
                    groups.Add(new InputGroup { WorkingDirectory = folder });
                }
            }

            WriteArchive(archiveName, groups);
        }

        /// <summary>
        /// CompressionMode is never read, so even with Append the existing archive is replaced.
        /// SevenZipSharp adds the files to the existing archive in that mode.
        /// </summary>
        private void WriteArchive(string archiveName, List<InputGroup> groups)
        {
            string archive = Path.GetFullPath(archiveName);
            string archiveFolder = Path.GetDirectoryName(archive);
            if (string.IsNullOrEmpty(archiveFolder) || !Directory.Exists(archiveFolder))
            {
                throw new SevenZipCompressionFailedException("The folder of the archive '" + archive + "' does not exist.");
            }

            // 7z would append ".7z" to a name without an extension and would update an existing
            // archive, so it writes a fresh file under a temporary name that is renamed at the end.
            string tempName = ".~sevenzip-" + Guid.NewGuid().ToString("N") + ".7z";
            string tempArchive = Path.Combine(archiveFolder, tempName);
            string scratch = CreateScratchFolder();

            try
            {
                for (int i = 0; i < groups.Count; i++)
                {
                    InputGroup group = groups[i];
                    string listFile = Path.Combine(scratch, "files" + i + ".txt");
                    WriteListFile(listFile, group.Names);

                    var arguments = new List<string>
                    {
                        "a", "-bd", "-y", "-spd", "-sse", "-scsUTF-8", "-sccUTF-8",
                        FormatSwitch(), LevelSwitch(),
                    };

                    string method = MethodSwitch();
                    if (method != null)
                    {
                        arguments.Add(method);
                    }

                    // Never packs the archive being written, nor the old one it replaces.
                    arguments.Add("-xr!" + tempName);
                    if (IsSameOrBelow(archive, group.WorkingDirectory) && !string.Equals(archive, group.WorkingDirectory, PathComparison))
                    {
                        string excludeFile = Path.Combine(scratch, "exclude" + i + ".txt");
                        WriteListFile(excludeFile, new[] { RelativeTo(group.WorkingDirectory, archive) });
                        arguments.Add("-x@" + excludeFile);
                    }

                    arguments.Add(tempArchive);
                    arguments.Add("@" + listFile);

                    ToolResult result = RunTool(group.WorkingDirectory, arguments);
                    if (result.ExitCode != 0)
                    {
                        throw new SevenZipCompressionFailedException("Compression into '" + archive + "' failed. " + result.Describe());
                    }
                }

                if (!File.Exists(tempArchive))
                {
                    throw new SevenZipCompressionFailedException("7z did not write the archive '" + archive + "'.");
                }

                try
                {
                    if (File.Exists(archive))
                    {
                        File.Delete(archive);
                    }

                    File.Move(tempArchive, archive);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    throw new SevenZipCompressionFailedException("The archive '" + archive + "' could not be written: " + e.Message, e);
                }
            }
            finally
            {
                DeleteQuietly(tempArchive);
                DeleteQuietly(scratch);
            }
        }

        private string FormatSwitch()
        {
            // Only the 7z format is written, and any other format throws NotSupportedException.
            // SevenZipSharp also writes formats such as Zip, GZip, BZip2, Tar and XZ.
            switch (ArchiveFormat)
            {
                case OutArchiveFormat.SevenZip:
                    return "-t7z";
                default:
                    throw new NotSupportedException("Archive format " + ArchiveFormat + " is not supported.");
            }
        }

        private string LevelSwitch()
        {
            // Only Normal and High are mapped; None, Fast, Low and Ultra throw
            // NotSupportedException here, although SevenZipSharp accepts every CompressionLevel
            // value.
            switch (CompressionLevel)
            {
                case CompressionLevel.Normal:
                    return "-mx5";
                case CompressionLevel.High:
                    return "-mx7";
                default:
                    throw new NotSupportedException("Compression level " + CompressionLevel + " is not supported.");
            }
        }

        private string MethodSwitch()
        {
            // Only Default, which leaves the method to 7z, and Ppmd are mapped. Methods
            // SevenZipSharp accepts, such as Lzma, Lzma2, BZip2, Deflate or Copy, throw
            // NotSupportedException here.
            switch (CompressionMethod)
            {
                case CompressionMethod.Default:
                    return null;
                case CompressionMethod.Ppmd:
                    return "-m0=PPMd";
                default:
                    throw new NotSupportedException("Compression method " + CompressionMethod + " is not supported.");
            }
        }

        private static void CheckArchiveName(string archiveName)
        {
            if (string.IsNullOrWhiteSpace(archiveName))
            {
                throw new ArgumentException("The archive name is not given.", nameof(archiveName));
            }
        }

        private static List<InputGroup> GroupByFolder(IEnumerable<string> files)
        {
            var groups = new List<InputGroup>();
            foreach (string file in files)
            {
                string folder = ParentOf(file);
                InputGroup group = groups.FirstOrDefault(g => string.Equals(g.WorkingDirectory, folder, PathComparison));
                if (group == null)
                {
                    group = new InputGroup { WorkingDirectory = folder };
                    groups.Add(group);
                }

                group.Names.Add(Path.GetFileName(file));
            }

            return groups;
        }

        private static string TrimEnd(string fullPath)
        {
            string root = Path.GetPathRoot(fullPath);
            string trimmed = fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return trimmed.Length < root.Length ? root : trimmed;
        }

        /// <summary>The parent folder; a root is its own parent.</summary>
        private static string ParentOf(string fullPath)
        {
            return Path.GetDirectoryName(fullPath) ?? fullPath;
        }

        private static bool IsSameOrBelow(string path, string folder)
        {
            if (string.Equals(path, folder, PathComparison))
            {
                return true;
            }

            string prefix = folder.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)
                ? folder
                : folder + Path.DirectorySeparatorChar;
            return path.StartsWith(prefix, PathComparison);
        }

        private static string RelativeTo(string folder, string path)
        {
            if (string.Equals(path, folder, PathComparison))
            {
                return ".";
            }

            return path.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar);
        }
    }
}
