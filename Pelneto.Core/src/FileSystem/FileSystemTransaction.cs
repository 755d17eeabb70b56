using Pelneto.Extensions;
using Pelneto.Log;
using Pelneto.Util;
using System;
using System.IO;
using System.Threading;

namespace Pelneto.FileSystem
{
    /// <summary>
    /// Wraps simple filesystem file and directory functions and retries the operation
    /// a few times before giving up. If the operation fails, false is returned.
    /// Thus, it transforms the <see cref="IOException"/> into error code.
    /// </summary>
    public class FileSystemTransaction : IFileSystemTransaction
    {
        /// <summary>
        /// Gets the maximum retry count.
        /// </summary>
        /// <value>
        /// The retries.
        /// </value>
        public int MaxRetries { get; protected set; }

        /// <summary>
        /// Gets the retry timeout.
        /// </summary>
        /// <value>
        /// The retry timeout.
        /// </value>
        public int RetryTimeout { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemTransaction" /> class.
        /// </summary>
        /// <param name="maxRetries">The max retries.</param>
        /// <param name="retryTimeout">The retry timeout.</param>
        public FileSystemTransaction(int maxRetries = 20, int retryTimeout = 500)
        {
            MaxRetries = maxRetries;
            RetryTimeout = retryTimeout;
        }

        /// <summary>
        /// Creates a new directory.
        /// </summary>
        /// <param name="dirName">Name of the directory.</param>
        /// <returns></returns>
        public bool DirectoryCreate(string dirName)
        {
            // The do/while runs MaxRetries + 1 attempts and sleeps after every failed attempt, the
            // last included. With the defaults, 20 and 500, that is up to 21 attempts and about
            // 10.5 seconds. Zero or a negative count still makes one attempt.
            int retry = MaxRetries;
            do
            {
                try
                {
                    if (!DirectoryEx.Exists(dirName))
                    {
                        DirectoryEx.CreateDirectory(dirName);
                    }

                    // A folder that already exists counts as success.
                    return true;
                }
                catch
                {
                    Thread.Sleep(RetryTimeout);
                }
            } while (retry-- > 0);

            return false;
        }

        /// <summary>
        /// Copy the file.
        /// </summary>
        /// <param name="sourceFile">The source file.</param>
        /// <param name="destinationFile">The destination file.</param>
        /// <returns>True on success</returns>
        public bool FileCopy(string sourceFile, string destinationFile)
        {
            // Blank names and a missing source fail at once, without retries.
            if (string.IsNullOrWhiteSpace(sourceFile))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(destinationFile))
            {
                return false;
            }

            if (!FileEx.Exists(sourceFile))
            {
                return false;
            }

            bool done = false;
            int retry = MaxRetries;
            do
            {
                try
                {
                    // An existing destination is overwritten.
                    FileEx.Copy(sourceFile, destinationFile, true);
                    done = true;
                    break;
                }
                catch (UnauthorizedAccessException)
                {
                    // file system does not permit copy on this file, break
                    done = false;
                    break;
                }
                catch
                {
                    Thread.Sleep(RetryTimeout);
                }
            } while (retry-- > 0);

            return done;
        }

        /// <summary>
        /// Copy the file to new location with no complaints if not neccesary.
        /// </summary>
        /// <param name="sourceFile">The source file.</param>
        /// <param name="destinationFile">The destination file.</param>
        /// <param name="oldVersionFile">File to move old destination file.</param>
        /// <returns>True on success</returns>
        public bool FileCopy(string sourceFile, string destinationFile, string oldVersionFile)
        {
            // The current destination is copied, not moved, to oldVersionFile and overwrites any
            // earlier backup. If that backup fails, the destination is left untouched. A missing
            // destination skips the backup.
            if (FileEx.Exists(destinationFile))
            {
                if (!FileCopy(destinationFile, oldVersionFile))
                {
                    return false;
                }
            }

            return FileCopy(sourceFile, destinationFile);
        }

        /// <summary>
        /// Moves the file to new location, overwrites if existing.
        /// If the file can not be opened for writing, falls back to copy/delete.
        /// </summary>
        /// <param name="sourceFile">The source file.</param>
        /// <param name="destinationFile">The destination file.</param>
        /// <returns>True on success</returns>
        public bool FileMove(string sourceFile, string destinationFile)
        {
            int retry = MaxRetries;

            do
            {
                try
                {
                    FileEx.Move(sourceFile, destinationFile);
                    return true;
                }
                catch (IOException)
                {
                    // copy, delete
                    if (!FileCopy(sourceFile, destinationFile))
                    {
                        return false;
                    }

                    // The delete result is ignored, so true can be returned while the source still
                    // exists.
                    FileDelete(sourceFile);
                    return true;
                }
                catch
                {
                    Thread.Sleep(RetryTimeout);
                }
            } while (retry-- > 0);

            return false;
        }

        /// <summary>
        /// Deletes a file but not throws when trying.
        /// Retry is done if the first attempt is unsuccessful.
        /// </summary>
        /// <param name="fullPath">Name of the file or directory.</param>
        /// <returns>True if succeeded</returns>
        public bool FileDelete(string fullPath)
        {
            int retry = MaxRetries;

            do
            {
                try
                {
                    FileEx.Delete(fullPath);
                    return true;
                }
                catch
                {
                    Thread.Sleep(RetryTimeout);
                }
            } while (retry-- > 0);

            return false;
        }

        /// <summary>
        /// Deletes all files in directory.
        /// </summary>
        /// <param name="fsf">The FileSystemFolder.</param>
        /// <returns>True if succeeded</returns>
        public bool FilesDelete(FileSystemFolder fsf)
        {
            Preconditions.CheckNotNull(fsf, "fsf");

            bool succ = true;
            // The &= operator does not short-circuit, so every file is attempted even after a
            // failure.
            foreach (FileInfo fi in fsf.Files(true))
            {
                succ &= FileDelete(fi.FullName);
            }

            return succ;
        }

        /// <summary>
        /// Deletes a directory but not throws when trying. 
        /// Retry is done if the first attempt is unsuccessful.
        /// </summary>
        /// <param name="fullPath">The full path to directory.</param>
        /// <returns>True if success.</returns>
        public bool DirectoryDelete(string fullPath)
        {
            int retry = MaxRetries;

            do
            {
                try
                {
                    if (DirectoryEx.Exists(fullPath))
                    {
                        // The delete is recursive, and a folder that is already gone counts as
                        // success.
                        DirectoryEx.Delete(fullPath, true);
                    }

                    return true;
                }
                catch
                {
                    Thread.Sleep(RetryTimeout);
                }
            } while (retry-- > 0);

            return false;
        }

        /// <summary>
        /// Moves the directory.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        /// <returns>True on success</returns>
        public bool DirectoryMove(string source, string destination)
        {
            int retry = MaxRetries;

            do
            {
                try
                {
                    DirectoryEx.Move(source, destination);
                    return true;
                }
                catch (IOException)
                {
                    // copy, delete
                    if (!DirectoryCopy(source, destination))
                    {
                        return false;
                    }

                    // The source delete result is ignored. If the copy fails partway, the files
                    // already copied stay in the destination.
                    DirectoryDelete(source);

                    return true;
                }
                catch
                {
                    Thread.Sleep(RetryTimeout);
                }
            } while (retry-- > 0);

            return false;
        }

        /// <summary>
        /// Copies the directory.
        /// </summary>
        /// <param name="srcFolder">The source folder.</param>
        /// <param name="destFolder">The destination folder.</param>
        /// <returns>True on success.</returns>
        public bool DirectoryCopy(string srcFolder, string destFolder)
        {
            // if source directory does not exists or can not be opened, 
            // or we could not create the destination folder, exit.
            if (!DirectoryEx.Exists(srcFolder))
            {
                return false;
            }

            // An existing destination is merged into, and files of the same name are overwritten
            // by FileCopy.
            if (!DirectoryEx.Exists(destFolder) && !DirectoryCreate(destFolder))
            {
                return false;
            }

            // copy files 
            foreach (string file in DirectoryEx.GetFiles(srcFolder))
            {
                string newName = Path.Combine(destFolder, Path.GetFileName(file));

                if (!FileCopy(file, newName))
                {
                    // The copy stops at the first failing file or subfolder, and everything copied
                    // so far is left in place.
                    return false;
                }
            }

            // copy subfolders
            foreach (string folder in DirectoryEx.GetDirectories(srcFolder))
            {
                string newName = Path.Combine(destFolder, Path.GetFileName(folder));

                if (!DirectoryCopy(folder, newName))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Wait for the file to become ready (wait until we can open the file).
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="maxRetries">The maximum retries.</param>
        /// <param name="retryTimeout">The retry timeout.</param>
        /// <param name="logger">The logger.</param>
        /// <returns>True if file opened before timeout.</returns>
        public bool WaitReady(string fileName, int maxRetries = 20, int retryTimeout = 500, ILogger logger = null)
        {
            // If we just wrote the result file, an application looking for the file may check the file 
            // before the disk buffers are written to disk causing get a exception saying:
            //	"The process can not access this file because it is being used by another process."
            // Because of this, we wait for the file to become available for subsequent processing.
            for (int retry = 0; retry <= maxRetries; retry++)
            {
                try
                {
                    // Opening for ReadWrite succeeds only while no other handle denies write
                    // sharing. A file without write permission fails every attempt until the loop
                    // ends.
                    using (Stream s = FileEx.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        if (s != null)
                        {
                            if (logger != null)
                            {
                                logger.LogDebug("Output file " + fileName + " ready.", null);
                            }
                            
                            return true;
                        }
                    }
                }
                catch (FileNotFoundException ex)
                {
                    if (logger != null)
                    {
                        logger.LogError("WaitReady - Error: Output file " + fileName + " not yet ready (" + ex.Message + ")", null);
                    }
                }
                catch (IOException ex)
                {
                    if (logger != null)
                    {
                        logger.LogError("WaitReady - Error: Output file " + fileName + " not yet ready (" + ex.Message + ")", null);
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    if (logger != null)
                    {
                        logger.LogError("WaitReady - Error: Output file " + fileName + " not yet ready (" + ex.Message + ")", null);
                    }
                }

                Thread.Sleep(retryTimeout);
            }

            return false;
        }
    }
}
