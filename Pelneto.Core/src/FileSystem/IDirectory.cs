/*
 * Declares the System.IO.Directory operations that callers reach through an interface, so the file
 * system can be swapped in tests. Every signature mirrors a Directory method one to one.
 * DirectoryImpl forwards each member unchanged, so its argument rules and exceptions are those of
 * Directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Text;


namespace Pelneto.FileSystem
{
    /// <summary>
    /// The Directory calls that DirectoryEx forwards, so a test can swap the implementation.
    /// </summary>
    public interface IDirectory
    {
        DirectoryInfo CreateDirectory(string path);
        /// <summary>
        /// recursive true removes all contents; the one-argument overload expects an empty folder.
        /// </summary>
        void Delete(string path, bool recursive);
        void Delete(string path);
        bool Exists(string path);
        DateTime GetCreationTime(string path);
        DateTime GetCreationTimeUtc(string path);
        /// <summary>
        /// The current directory is process-wide, and relative paths passed to the other members
        /// resolve against it.
        /// </summary>
        string GetCurrentDirectory();
        /// <summary>
        /// searchPattern takes wildcards such as *.txt. SearchOption chooses between the top folder
        /// only and all nested folders.
        /// </summary>
        string[] GetDirectories(string path, string searchPattern, SearchOption option);
        string[] GetDirectories(string path, string searchPattern);
        string[] GetDirectories(string path);
        string GetDirectoryRoot(string path);
        string[] GetFiles(string path, string searchPattern, SearchOption option);
        string[] GetFiles(string path, string searchPattern);
        string[] GetFiles(string path);
        string[] GetFileSystemEntries(string path, string searchPattern);
        string[] GetFileSystemEntries(string path);
        DateTime GetLastAccessTime(string path);
        DateTime GetLastAccessTimeUtc(string path);
        DateTime GetLastWriteTime(string path);
        DateTime GetLastWriteTimeUtc(string path);
        string[] GetLogicalDrives();
        /// <summary>
        /// DirectoryImpl returns null for a root path.
        /// </summary>
        DirectoryInfo GetParent(string path);
        void Move(string sourceDirName, string destDirName);
        void SetCreationTime(string path, DateTime creationTime);
        void SetCreationTimeUtc(string path, DateTime creationTime);
        void SetCurrentDirectory(string path);
        void SetLastAccessTime(string path, DateTime lastAccessTime);
        void SetLastAccessTimeUtc(string path, DateTime lastAccessTime);
        void SetLastWriteTime(string path, DateTime lastWriteTime);
        void SetLastWriteTimeUtc(string path, DateTime lastWriteTime);
        /// <summary>
        /// The Enumerate* members return sequences read while iterating, whereas the Get* members
        /// return complete arrays.
        /// </summary>
        IEnumerable<string> EnumerateFiles(string path);
        IEnumerable<string> EnumerateFiles(string path, string searchPattern);
        IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption);
        IEnumerable<string> EnumerateDirectories(string path);
        IEnumerable<string> EnumerateDirectories(string path, string searchPattern);
        IEnumerable<string> EnumerateDirectories(string path, string searchPattern, SearchOption searchOption);
        IEnumerable<string> EnumerateFileSystemEntries(string path);
        IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern);
        IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern, SearchOption searchOption);
    }
}
