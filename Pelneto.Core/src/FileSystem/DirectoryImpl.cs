/*
 * Gives code written against IDirectory real disk behaviour by calling the static
 * System.IO.Directory method with the same name and arguments. No checks, retries or catching are
 * added, so every argument rule and exception of Directory reaches the caller unchanged. Each
 * return value is exactly what Directory returned. Tests can supply a different IDirectory without
 * touching the callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Text;


namespace Pelneto.FileSystem
{
    /// <summary>
    /// Hands every call to System.IO.Directory.
    /// </summary>
    public class DirectoryImpl : IDirectory
    {
        /// <summary>
        /// Creates every missing parent folder as well. For a folder that already exists it returns
        /// that folder's info without error.
        /// </summary>
        public DirectoryInfo CreateDirectory(string path)
        {
            return Directory.CreateDirectory(path);
        }

        /// <summary>
        /// With recursive false this behaves like the one-argument Delete and fails on a non-empty
        /// folder; true removes all files and subfolders first.
        /// </summary>
        public void Delete(string path, bool recursive)
        {
            Directory.Delete(path, recursive);
        }

        /// <summary>
        /// Throws IOException when the folder still has any file or subfolder in it.
        /// </summary>
        public void Delete(string path)
        {
            Directory.Delete(path);
        }

        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public DateTime GetCreationTime(string path)
        {
            return Directory.GetCreationTime(path);
        }

        public DateTime GetCreationTimeUtc(string path)
        {
            return Directory.GetCreationTimeUtc(path);
        }

        /// <summary>
        /// The current directory is state shared by the whole process, and relative paths given to
        /// any method here are resolved against it.
        /// </summary>
        public string GetCurrentDirectory()
        {
            return Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// Returns full paths of folders matching a wildcard such as "*.log".
        /// SearchOption.AllDirectories also searches every nested folder, and TopDirectoryOnly
        /// searches the given folder alone.
        /// </summary>
        public string[] GetDirectories(string path, string searchPattern, SearchOption option)
        {
            return Directory.GetDirectories(path, searchPattern, option);
        }

        public string[] GetDirectories(string path, string searchPattern)
        {
            return Directory.GetDirectories(path, searchPattern);
        }

        public string[] GetDirectories(string path)
        {
            return Directory.GetDirectories(path);
        }

        public string GetDirectoryRoot(string path)
        {
            return Directory.GetDirectoryRoot(path);
        }

        /// <summary>
        /// The Get* listings build the complete array before returning, so a large tree is held in
        /// memory at once.
        /// </summary>
        public string[] GetFiles(string path, string searchPattern, SearchOption option)
        {
            return Directory.GetFiles(path, searchPattern, option);
        }

        public string[] GetFiles(string path, string searchPattern)
        {
            return Directory.GetFiles(path, searchPattern);
        }

        public string[] GetFiles(string path)
        {
            return Directory.GetFiles(path);
        }

        public string[] GetFileSystemEntries(string path, string searchPattern)
        {
            return Directory.GetFileSystemEntries(path, searchPattern);
        }

        public string[] GetFileSystemEntries(string path)
        {
            return Directory.GetFileSystemEntries(path);
        }

        public DateTime GetLastAccessTime(string path)
        {
            return Directory.GetLastAccessTime(path);
        }

        public DateTime GetLastAccessTimeUtc(string path)
        {
            return Directory.GetLastAccessTimeUtc(path);
        }

        public DateTime GetLastWriteTime(string path)
        {
            return Directory.GetLastWriteTime(path);
        }

        public DateTime GetLastWriteTimeUtc(string path)
        {
            return Directory.GetLastWriteTimeUtc(path);
        }

        public string[] GetLogicalDrives()
        {
            return Directory.GetLogicalDrives();
        }

        /// <summary>
        /// Returns null when path is already a root, such as a drive root.
        /// </summary>
        public DirectoryInfo GetParent(string path)
        {
            return Directory.GetParent(path);
        }

        /// <summary>
        /// Fails when destDirName already exists; the folder is not merged into it.
        /// </summary>
        public void Move(string sourceDirName, string destDirName)
        {
            Directory.Move(sourceDirName, destDirName);
        }

        /// <summary>
        /// The non-Utc getters and setters take and return local time, while the *Utc variants take
        /// and return UTC.
        /// </summary>
        public void SetCreationTime(string path, DateTime creationTime)
        {
            Directory.SetCreationTime(path, creationTime);
        }

        public void SetCreationTimeUtc(string path, DateTime creationTime)
        {
            Directory.SetCreationTimeUtc(path, creationTime);
        }

        /// <summary>
        /// Changes the current directory for every thread of the process, not only the caller.
        /// </summary>
        public void SetCurrentDirectory(string path)
        {
            Directory.SetCurrentDirectory(path);
        }

        public void SetLastAccessTime(string path, DateTime lastAccessTime)
        {
            Directory.SetLastAccessTime(path, lastAccessTime);
        }

        public void SetLastAccessTimeUtc(string path, DateTime lastAccessTime)
        {
            Directory.SetLastAccessTimeUtc(path, lastAccessTime);
        }

        public void SetLastWriteTime(string path, DateTime lastWriteTime)
        {
            Directory.SetLastWriteTime(path, lastWriteTime);
        }

        public void SetLastWriteTimeUtc(string path, DateTime lastWriteTime)
        {
            Directory.SetLastWriteTimeUtc(path, lastWriteTime);
        }

        /// <summary>
        /// The Enumerate* methods return a sequence that yields paths while the caller iterates,
        /// instead of first building a whole array as Get* does.
        /// </summary>
        public IEnumerable<string> EnumerateFiles(string path)
        {
            return Directory.EnumerateFiles(path);
        }

        public IEnumerable<string> EnumerateFiles(string path, string searchPattern)
        {
            return Directory.EnumerateFiles(path, searchPattern);
        }

        public IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.EnumerateFiles(path, searchPattern, searchOption);
        }

        public IEnumerable<string> EnumerateDirectories(string path)
        {
            return Directory.EnumerateDirectories(path);
        }

        public IEnumerable<string> EnumerateDirectories(string path, string searchPattern)
        {
            return Directory.EnumerateDirectories(path, searchPattern);
        }

        public IEnumerable<string> EnumerateDirectories(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.EnumerateDirectories(path, searchPattern, searchOption);
        }

        /// <summary>
        /// Entries include both files and folders, each as a full path.
        /// </summary>
        public IEnumerable<string> EnumerateFileSystemEntries(string path)
        {
            return Directory.EnumerateFileSystemEntries(path);
        }

        public IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern)
        {
            return Directory.EnumerateFileSystemEntries(path, searchPattern);
        }

        public IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.EnumerateFileSystemEntries(path, searchPattern, searchOption);
        }
    }
}
