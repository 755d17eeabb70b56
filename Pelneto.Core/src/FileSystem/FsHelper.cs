using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

using Pelneto.Core.Types;
using Pelneto.Extensions;


namespace Pelneto.FileSystem
{
    public static class FsHelper
    {
        /// <summary>
        /// Lets two timestamps that differ by up to 2 ms count as equal, since timestamps can lose
        /// precision when a file is copied between file systems.
        /// </summary>
        private static readonly TimeSpan s_fsTimeResolution = TimeSpan.FromMilliseconds(2);  // equals 20000 ticks.

        // vraća list naziva fajlova iz sourceFiles koji ne postoje u destinationFiles s istim imenom, veličinom i timestampom
        public static ReadOnlyCollection<string> CompareFiles
            (ReadOnlyCollection<FileInfo> sourceFiles, ReadOnlyCollection<FileInfo> destinationFiles)
        {
            return CompareFiles(sourceFiles, destinationFiles, s_fsTimeResolution);
        } // CompareFiles


        /// <summary>
        /// Returns the full paths of source files that have no destination file with the same name
        /// and length, or whose destination copy is older by more than the tolerance. A newer
        /// destination still counts as a match.
        /// </summary>
        public static ReadOnlyCollection<string> CompareFiles
            (ReadOnlyCollection<FileInfo> sourceFiles, ReadOnlyCollection<FileInfo> destinationFiles, TimeSpan timeResolutionError)
        {
            Preconditions.CheckNotNull(sourceFiles, "sourceFiles");
            Preconditions.CheckNotNull(destinationFiles, "destinationFiles");

            List<string> newCandidates = new List<string>();
            bool fileMatch;

            foreach (FileInfo sourceFile in sourceFiles)
            {
                fileMatch = false;
                foreach (FileInfo destinationFile in destinationFiles)
                {
                    // Names are compared case-sensitively under the current culture, so "A.txt"
                    // and "a.txt" are treated as different files.
                    if (sourceFile.Name.Equals(destinationFile.Name, StringComparison.CurrentCulture))
                    {
                        fileMatch = sourceFile.Length == destinationFile.Length;
                        if (!fileMatch) break;

                        fileMatch = !IsFileNewer(sourceFile, destinationFile, timeResolutionError);
                        // Only the first file with the same name is checked. The search is O(n·m).
                        break;
                    }
                } // foreach destinationFile

                if (!fileMatch) newCandidates.Add(sourceFile.FullName);
            } // foreach sourceFile

            return newCandidates.AsReadOnly();
        } // CompareFiles (static)

        public static bool IsFileNewer(FileSystemInfo source, FileSystemInfo destination)
        {
            return IsFileNewer(source, destination, s_fsTimeResolution);
        } // IsFileNewer

        public static bool IsFileNewer(FileSystemInfo source, FileSystemInfo destination, TimeSpan timeResolutionError)
        {
            Preconditions.CheckNotNull(source, "source");
            Preconditions.CheckNotNull(destination, "destination");

            var delta = (source.LastWriteTimeUtc - destination.LastWriteTimeUtc);
            // The difference must strictly exceed the tolerance. With a 2 ms tolerance, a source 3
            // ms newer counts as newer, and one exactly 2 ms newer does not.
            return delta > timeResolutionError;
        } // IsFileNewer (static)

        public static bool IsFileOlder(FileSystemInfo source, FileSystemInfo destination)
        {
            return IsFileOlder(source, destination, s_fsTimeResolution);
        } // IsFileOlder

        public static bool IsFileOlder(FileSystemInfo source, FileSystemInfo destination, TimeSpan timeResolutionError)
        {
            Preconditions.CheckNotNull(source, "source");
            Preconditions.CheckNotNull(destination, "destination");

            var delta = (destination.LastWriteTimeUtc - source.LastWriteTimeUtc);
            return delta > timeResolutionError;
        } // IsFileOlder (static)


        /// <summary>
        /// Byte-by-byte equality check. Identical path strings return true without opening
        /// anything; differently spelled paths to the same file are opened twice.
        /// </summary>
        public static bool FileCompare(string file1, string file2)
        {
            if (file1 == file2)
            {
                return true;
            }

            int file1byte;
            int file2byte;
            // FileMode.Open uses the default share mode, so opening a file that another process is
            // writing to throws here.
            FileStream f1 = new FileStream(file1, FileMode.Open, FileAccess.Read);
            FileStream f2 = new FileStream(file2, FileMode.Open, FileAccess.Read);

            // Check the file sizes. If they are not the same, the files  
            // are not the same.  
            if (f1.Length != f2.Length)
            {
                // Close the file  
                f1.Close();
                f2.Close();

                // Return false to indicate files are different  
                return false;
            } // if

            // Read and compare a byte from each file until either a  
            // non-matching set of bytes is found or until the end of  
            // file1 is reached.  
            do
            {
                // Read one byte from each file.  
                file1byte = f1.ReadByte();
                file2byte = f2.ReadByte();
            }
            while ((file1byte == file2byte) && (file1byte != -1));

            // Close the files.  
            f1.Close();
            f2.Close();

            // Return the success of the comparison. "file1byte" is  
            // equal to "file2byte" at this point only if the files are  
            // the same.  
            return ((file1byte - file2byte) == 0);
        } // FileCompare


        /// <summary>
        /// Deletes files in each folder that were last written before now minus keepLogsFor, and
        /// also every empty file regardless of age. An empty or unparsable interval deletes
        /// nothing.
        /// </summary>
        public static void DeleteOldLogs(string keepLogsFor, List<string> inFolders)
        {
            Preconditions.CheckNotNull(inFolders, nameof(inFolders));

            if (String.IsNullOrWhiteSpace(keepLogsFor)) return;

            DateTime olderThan = DateTime.MinValue;
            if (TimeInterval.TryParse(keepLogsFor, out var result))
                olderThan = DateTime.UtcNow - result;

            if (olderThan != DateTime.MinValue)
            {
                // DirectoryInfo and FileInfo objects don’t refresh their contents if the files they represent are modified outside their control. Therefore, you should always call the Refresh() method to update the directory and file information

                foreach(string fname in inFolders)
                {
                    try
                    {
                        var fsf = new FileSystemFolder(fname, null, null, -1, -1);
                        // A refresh is needed because cached FileInfo data would show stale times
                        // and sizes for files written elsewhere.
                        var oldList = fsf.Files(true); // refresh!
                        foreach(FileInfo fi in oldList)
                        {
                            // Every file in the folder is a candidate, not only log files; there
                            // is no name filter.
                            if (fi.LastWriteTimeUtc < olderThan || fi.Length == 0)
                                FileSystemWrapper.FileDelete(fi.FullName);
                        } // foreach
                    }
                    catch (Exception)
                    { }
                } // foreach
            } // if
        } // DeleteOldLogs
    } // FsHelper
} // Pelneto.FileSystem
