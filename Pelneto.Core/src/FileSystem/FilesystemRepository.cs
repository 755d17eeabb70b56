using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.Repository;
using Pelneto.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Pelneto.FileSystem
{
    /// <summary>
    /// Filesystem based <see cref="IFileRepository"/> implementation 
    /// </summary>
    public class FilesystemRepository : IFileRepository
    {
        /// <summary>
        /// Name of the default data subfolder of a filesystem repository.
        /// </summary>
        private const string DefaultDataFolderName = "data";

        /// <summary>
        /// Name of the default deleted subfolder of a filesystem repository.
        /// </summary>
        private const string DefaultDeletedFolderName = "deleted";

        /// <summary>
        /// Gets or sets the root folder of the repository.
        /// </summary>
        /// <value>
        /// The root folder.
        /// </value>
        protected string RootFolder { get; set; }

        /// <summary>
        /// Gets or sets the data folder.
        /// </summary>
        /// <value>
        /// The data folder.
        /// </value>
        protected string DataFolder { get; set; }

        /// <summary>
        /// Gets or sets the deleted folder.
        /// </summary>
        /// <value>
        /// The deleted folder.
        /// </value>
        protected string DeletedFolder { get; set; }

        /// <summary>
        /// Gets or sets the comparer.
        /// </summary>
        /// <value>
        /// The comparer.
        /// </value>
        protected IFilenameComparer Comparer { get; set; }

        /// <summary>
        /// Gets or sets the compressor.
        /// </summary>
        /// <value>
        /// The compressor.
        /// </value>
        protected IFileCompressor Compressor { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilesystemRepository"/> class with default values for data end deleted subfolders.
        /// </summary>
        /// <param name="rootFolder">The root folder.</param>
        /// <param name="comparer">The comparer.</param>
        /// <param name="compressor">The compressor.</param>
        public FilesystemRepository(string rootFolder, IFilenameComparer comparer, IFileCompressor compressor)
            : this(rootFolder, comparer, compressor, DefaultDataFolderName, DefaultDeletedFolderName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilesystemRepository" /> class with provided root/data/deleted folders.
        /// </summary>
        /// <param name="rootFolder">The root  repository folder.</param>
        /// <param name="comparer">The comparer.</param>
        /// <param name="compressor">The compressor.</param>
        /// <param name="dataFolder">The data subfolder.</param>
        /// <param name="deletedFolder">The deleted subfolder.</param>
        /// <exception cref="PelnetoCoreException">Repository root folder cannot be relative path</exception>
        public FilesystemRepository(string rootFolder, IFilenameComparer comparer, IFileCompressor compressor, string dataFolder, string deletedFolder)
        {
            // Only the root must be absolute; the data and deleted folders may be relative and are
            // resolved against it.
            if (!Path.IsPathRooted(rootFolder))
            {
                throw new PelnetoCoreException("Repository root folder cannot be relative path");
            }

            // turn relative into rooted path
            if (!Path.IsPathRooted(dataFolder))
            {
                // Path.Combine would return dataFolder unchanged if it were rooted, so only
                // relative names get the root prefix.
                dataFolder = Path.Combine(rootFolder, dataFolder);
            }

            // skip test for null or empty here - we might not want to delete files
            if (!string.IsNullOrWhiteSpace(deletedFolder) && !Path.IsPathRooted(deletedFolder))
            {
                deletedFolder = Path.Combine(rootFolder, deletedFolder);
            }

            RootFolder = rootFolder;
            DataFolder = dataFolder;
            DeletedFolder = deletedFolder;

            Compressor = compressor;
            Comparer = comparer;
        }

        /// <summary>
        /// Move a file. On error try to copy and delete
        /// </summary>
        /// <param name="source">The source file.</param>
        /// <param name="destination">The destination file.</param>
        /// <returns>true if succeeded</returns>
        protected static bool MoveFile(string source, string destination)
        {
            bool succeeded = false;

            string currentFilename = Path.GetFileName(destination);
            string destinationPath = Path.GetDirectoryName(destination);

            try
            {
                // The loop ends only when the destination name is free or holds a byte-identical
                // file. The new name is 14 timestamp digits, an underscore and the original name,
                // for example "yyyyMMddHHmmss_a.xml". It has one-second resolution, so if that
                // name also holds different content the loop repeats until the clock moves on.
                while (File.Exists(destination))
                {
                    if (FsHelper.FileCompare(source, destination))
                    {
                        // delete source and done
                        File.Delete(source);
                        succeeded = true;
                        break;
                    }
                    else
                    {
                        // change the name
                        string addition = DateTimeHelper.IsoDateTimeUtcNow("yyyyMMddHHmmss");
                        destination = Path.Combine(destinationPath, addition + "_" + currentFilename);
                    }
                }

                // move file
                if (!succeeded)
                {
                    File.Move(source, destination);
                    succeeded = true;
                }
            }
            catch
            {
                // one more attempt to copy - delete source
                try
                {
                    File.Copy(source, destination);
                    File.Delete(source);
                    succeeded = true;
                }
                catch
                {
                }
            }

            return succeeded;
        }

        /// <summary>
        /// Deletes the file
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>True on succes</returns>
        protected static bool DeleteFile(string source)
        {
            bool succeeded = false;

            try
            {
                File.Delete(source);
                succeeded = true;
            }
            catch
            {
                // ignored
            }

            return succeeded;
        }
        /// <summary>
        /// Ensures that the repository folders are present and all 
        /// files are present on every location.
        /// In case of failure, it should not change the content.
        /// </summary>
        /// <returns>True if everything is ok.</returns>
        public bool IsRepositoryStructureOk()
        {
            try
            {
                if (!Directory.Exists(RootFolder))
                {
                    Directory.CreateDirectory(RootFolder);
                }

                if (!Directory.Exists(DataFolder))
                {
                    Directory.CreateDirectory(DataFolder);
                }

                // null or empty folder - if omitted explicitly by user by not providing the value
                if (!string.IsNullOrWhiteSpace(DeletedFolder) && !Directory.Exists(DeletedFolder))
                {
                    Directory.CreateDirectory(DeletedFolder);
                }

                CheckConsistency();

                return true;
            }
            catch (IOException ex)
            {
                throw new PelnetoCoreException("Repository IsRepositoryStructureOk cannot ensure paths", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new PelnetoCoreException("Repository IsRepositoryStructureOk cannot ensure paths", ex);
            }
            catch (ArgumentException ex)
            {
                throw new PelnetoCoreException("Repository IsRepositoryStructureOk cannot ensure paths", ex);
            }
        }

        /// <summary>
        /// Moves the file to the repository and generates new unique filename if required.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns>
        /// True if succeeded.
        /// </returns>
        public bool MoveFileTo(string filename)
        {
            // Only the file name is kept, so any subfolder of the source is flattened into the
            // root of the data folder.
            string destFilename = Path.Combine(DataFolder, Path.GetFileName(filename));

            return MoveFile(filename, destFilename);
        }

        /// <summary>
        /// Removes the content, moving it to the deleted folder if one is set.
        /// </summary>
        /// <param name="source">The file or pattern (pattern may contain more or zero files).</param>
        /// <returns>True on success</returns>
        public bool Remove(string source)
        {
            bool succeeded = true;
            try
            {
                // find files
                string[] files = Directory.GetFiles(DataFolder, Path.GetFileName(source), SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    if (!string.IsNullOrWhiteSpace(DeletedFolder))
                    {
                        // move
                        foreach (string file in files)
                        {
                            // Files from different subfolders land flat in the deleted folder.
                            // Name clashes are resolved by MoveFile's rename or identical-content
                            // check.
                            string deletedFilename = Path.Combine(DeletedFolder, Path.GetFileName(file));

                            if (!MoveFile(file, deletedFilename))
                            {
                                succeeded = false;
                                // A failed move does not stop the loop. The remaining files are
                                // still processed, and the result reports the failure.
                                continue;
                            }

                            bool compressed = Compressor.Compress(deletedFilename);
                            if (compressed)
                            {
                                // delete moved file
                                DeleteFile(deletedFilename);
                            }
                            else
                            {
                                succeeded = false;
                            }
                        }
                    }
                    else
                    {
                        // delete
                        foreach (string file in files)
                        {
                            if (!DeleteFile(file))
                            {
                                succeeded = false;
                            }
                        }
                    }
                }
            }
            catch
            {
                succeeded = false;
            }

            return succeeded;
        }

        /// <summary>
        /// Gets the list of content ids.
        /// </summary>
        /// <returns>
        /// Collection of ids.
        /// </returns>
        public ReadOnlyCollection<string> GetContentIdList()
        {
            List<string> ids = GetContentList("*");
            return ids.AsReadOnly();
        }

        /// <summary>
        /// Gets the content ids.
        /// </summary>
        /// <param name="pattern">The contentIdStart.</param>
        /// <returns>
        /// Iterator of string ids matching the patter.
        /// </returns>
        public Queue<string> GetContentIdLike(string pattern)
        {
            List<string> content = GetContentList(pattern);
            var ids = new Queue<string>(content.Count);

            // cleanup file path
            foreach (string file in content)
            {
                // Ids are full paths that include the data folder, with separators normalised. For
                // example, "C:\r\data\a\b.xml" becomes "C:/r/data/a/b.xml". Queue order follows
                // Sort, so the first dequeued id sorts lowest by the comparer.
                ids.Enqueue(file.Replace('\\', '/'));
            }

            return ids;
        }

        /// <summary>
        /// Gets the content ids.
        /// </summary>
        /// <param name="pattern">The contentIdStart.</param>
        /// <param name="ignoreContent">The ignore content.</param>
        /// <returns>
        /// Iterator of string ids matching the patter.
        /// </returns>
        public Queue<string> GetContentIdLike(string pattern, ExcludeContentFilter ignoreContent)
        {
            List<string> content = GetContentList(pattern, ignoreContent);
            var ids = new Queue<string>(content.Count);

            // cleanup file path
            foreach (string file in content)
            {
                ids.Enqueue(file.Replace('\\', '/'));
            }

            return ids;
        }

        /// <summary>
        /// Gets the content ids.
        /// </summary>
        /// <param name="pattern">The contentIdStart.</param>
        /// <returns>
        /// Last content Id that is like the pattern.
        /// </returns>
        public string GetLastContentIdLike(string pattern)
        {
            
            List<string> files = GetContentList(pattern);


            // no id - we are empty
            if (files.Count == 0)
            {
                // Callers get an empty string, not null, when nothing matches.
                return string.Empty;
            }

            // only first file
            if (files.Count == 1)
            {
                return files[0].Replace('\\', '/');
            }

            // last file is required
            return files[files.Count - 1].Replace('\\', '/');
        }

        /// <summary>
        /// Checks the consistency of the filesystem repository.
        /// </summary>
        /// <returns>
        /// True if consistent.
        /// </returns>
        public bool CheckConsistency()
        {
            return true;
        }

        /// <summary>
        /// Remove the content from deleted subfolder.
        /// </summary>
        /// <param name="olderThan">Discard all content older than parameter.</param>
        /// <param name="dateDiscloser">The file disclosure delegate.</param>
        /// <returns>
        /// True if removed with no error.
        /// </returns>
        public bool RemoveFromDeletedFoder(DateTime olderThan, IDateDiscloser dateDiscloser)
        {
            Preconditions.CheckNotNull(dateDiscloser, "dateDiscloser");

            bool succeeded = true;

            // null or empty folder - if omitted explicitly by user by not providing the value
            if (!string.IsNullOrWhiteSpace(DeletedFolder))
            {
                try
                {
                    string[] files = Directory.GetFiles(DeletedFolder, "*", SearchOption.AllDirectories);

                    foreach (string file in files)
                    {
                        // disclose the date, test if older, delete.
                        if (!dateDiscloser.Disclose(file) || dateDiscloser.Date >= olderThan || DeleteFile(file))
                        {
                            continue;
                        }

                        succeeded = false;
                    }
                }
                catch
                {
                    succeeded = false;
                }
            }

            return succeeded;
        }

        /// <summary>
        /// Sorts the specified file names.
        /// </summary>
        /// <param name="fileNames">The file names.</param>
        /// <returns>List of sorted filenames</returns>
        protected List<string> Sort(List<string> fileNames)
        {
            Preconditions.CheckNotNull(fileNames, "fileNames");
            // The list is sorted in place, and the same instance is returned. Only file names are
            // compared, so folder paths do not affect order. List.Sort is unstable, so equal names
            // from different subfolders may come out in any order.
            fileNames.Sort(delegate(string f1, string f2)
            {
                return Comparer.Compare(Path.GetFileName(f1), Path.GetFileName(f2));
            });

            return fileNames;
        }

        /// <summary>
        /// Gets the sorted list of content matching the pattern.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        /// <returns>Sorted list of files from the content folder.</returns>
        protected List<string> GetContentList(string pattern)
        {
            // Directory.GetFiles uses wildcard rules. In .NET Framework, a pattern with a
            // three-character extension such as "*.xml" also matches longer extensions that start
            // with it.
            var files = new List<string>(Directory.GetFiles(DataFolder, pattern, SearchOption.AllDirectories));

            return Sort(files);
        }

        /// <summary>
        /// Gets the sorted list of content matching the pattern, without the excluded content.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        /// <param name="ignoreContent">The ignore content.</param>
        /// <returns>Filtered list of files from the content folder.</returns>
        protected List<string> GetContentList(string pattern, ExcludeContentFilter ignoreContent)
        {
            Preconditions.CheckNotNull(ignoreContent, "ignoreContent");

            string[] files = Directory.GetFiles(DataFolder, pattern, SearchOption.AllDirectories);
            var filtered = new List<string>();

            foreach (string file in files)
            {
                // only non-excluded
                if (ignoreContent(file))
                {
                    continue;
                }

                filtered.Add(file);
            }

            return Sort(filtered);
        }
    }
}
