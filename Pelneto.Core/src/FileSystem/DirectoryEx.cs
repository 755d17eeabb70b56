/*
 * Static facade that mirrors the System.IO.Directory API. Every method only forwards its arguments
 * to the IDirectory held in MyDirectoryImpl and returns that object's result. The static
 * constructor installs a DirectoryImpl before first use, and the public setter lets any code put
 * another implementation in its place. The property is shared static state with no locking, so a
 * replacement applies to every caller in the process from its next call onward.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Pelneto.FileSystem
{
    /// <remarks>
    /// <see href="https://msdn.microsoft.com/en-us/library/system.io.directory(v=vs.110).aspx"/>
    /// </remarks>
    public static class DirectoryEx
    {
        /// <summary>
        /// Runs once before the first member access, so MyDirectoryImpl is set unless code later
        /// assigns null to it. After such an assignment every forwarding method would throw
        /// NullReferenceException.
        /// </summary>
        static DirectoryEx()
        {
            MyDirectoryImpl = new DirectoryImpl();
        }

        /// <summary>
        /// Read on every call and never cached, so each method uses whatever implementation is
        /// assigned when it runs. Behaviour, return values and exceptions all come from that
        /// object.
        /// </summary>
        public static IDirectory MyDirectoryImpl { get; set; }

        /// <summary>
        /// Nothing is validated or caught here: the result and any exception are exactly those of
        /// the current implementation.
        /// </summary>
        public static DirectoryInfo CreateDirectory(string path)
        {
            return MyDirectoryImpl.CreateDirectory(path);
        }

        /// <summary>
        /// The recursive flag is passed through unchanged, and this facade gives it no meaning of
        /// its own.
        /// </summary>
        public static void Delete(string path, bool recursive)
        {
            MyDirectoryImpl.Delete(path, recursive);
        }

        /// <summary>
        /// This overload has no recursive flag, so the implementation decides what happens to a
        /// non-empty directory.
        /// </summary>
        public static void Delete(string path)
        {
            MyDirectoryImpl.Delete(path);
        }

        public static bool Exists(string path)
        {
            return MyDirectoryImpl.Exists(path);
        }

        public static DateTime GetCreationTime(string path)
        {
            return MyDirectoryImpl.GetCreationTime(path);
        }

        public static DateTime GetCreationTimeUtc(string path)
        {
            return MyDirectoryImpl.GetCreationTimeUtc(path);
        }

        /// <summary>
        /// The current directory is also read through the implementation, so a replaced
        /// implementation can report a value other than the process's real one.
        /// </summary>
        public static string GetCurrentDirectory()
        {
            return MyDirectoryImpl.GetCurrentDirectory();
        }

        /// <summary>
        /// The three GetDirectories overloads map one-to-one onto the implementation's overloads.
        /// Defaults for an omitted pattern or search option are whatever the implementation
        /// applies.
        /// </summary>
        public static string[] GetDirectories(string path, string searchPattern, SearchOption option)
        {
            return MyDirectoryImpl.GetDirectories(path, searchPattern, option);
        }

        public static string[] GetDirectories(string path, string searchPattern)
        {
            return MyDirectoryImpl.GetDirectories(path, searchPattern);
        }

        public static string[] GetDirectories(string path)
        {
            return MyDirectoryImpl.GetDirectories(path);
        }

        public static string GetDirectoryRoot(string path)
        {
            return MyDirectoryImpl.GetDirectoryRoot(path);
        }

        /// <summary>
        /// GetFiles returns an array, so the whole listing exists before the caller sees it.
        /// DiskCleanerBase calls this overload with SearchOption.AllDirectories to test whether a
        /// folder tree holds any file.
        /// </summary>
        public static string[] GetFiles(string path, string searchPattern, SearchOption option)
        {
            return MyDirectoryImpl.GetFiles(path, searchPattern, option);
        }

        public static string[] GetFiles(string path, string searchPattern)
        {
            return MyDirectoryImpl.GetFiles(path, searchPattern);
        }

        public static string[] GetFiles(string path)
        {
            return MyDirectoryImpl.GetFiles(path);
        }

        /// <summary>
        /// Only two overloads exist here, so a recursive search over file system entries must use
        /// EnumerateFileSystemEntries with a SearchOption.
        /// </summary>
        public static string[] GetFileSystemEntries(string path, string searchPattern)
        {
            return MyDirectoryImpl.GetFileSystemEntries(path, searchPattern);
        }

        public static string[] GetFileSystemEntries(string path)
        {
            return MyDirectoryImpl.GetFileSystemEntries(path);
        }

        public static DateTime GetLastAccessTime(string path)
        {
            return MyDirectoryImpl.GetLastAccessTime(path);
        }

        public static DateTime GetLastAccessTimeUtc(string path)
        {
            return MyDirectoryImpl.GetLastAccessTimeUtc(path);
        }

        public static DateTime GetLastWriteTime(string path)
        {
            return MyDirectoryImpl.GetLastWriteTime(path);
        }

        public static DateTime GetLastWriteTimeUtc(string path)
        {
            return MyDirectoryImpl.GetLastWriteTimeUtc(path);
        }

        public static string[] GetLogicalDrives()
        {
            return MyDirectoryImpl.GetLogicalDrives();
        }

        public static DirectoryInfo GetParent(string path)
        {
            return MyDirectoryImpl.GetParent(path);
        }

        public static void Move(string sourceDirName, string destDirName)
        {
            MyDirectoryImpl.Move(sourceDirName, destDirName);
        }

        /// <summary>
        /// Each setter forwards the value as given. The local and Utc variants are separate calls
        /// on the implementation, and no conversion between them happens here.
        /// </summary>
        public static void SetCreationTime(string path, DateTime creationTime)
        {
            MyDirectoryImpl.SetCreationTime(path, creationTime);
        }

        public static void SetCreationTimeUtc(string path, DateTime creationTime)
        {
            MyDirectoryImpl.SetCreationTimeUtc(path, creationTime);
        }

        public static void SetCurrentDirectory(string path)
        {
            MyDirectoryImpl.SetCurrentDirectory(path);
        }

        public static void SetLastAccessTime(string path, DateTime lastAccessTime)
        {
            MyDirectoryImpl.SetLastAccessTime(path, lastAccessTime);
        }

        public static void SetLastAccessTimeUtc(string path, DateTime lastAccessTime)
        {
            MyDirectoryImpl.SetLastAccessTimeUtc(path, lastAccessTime);
        }

        public static void SetLastWriteTime(string path, DateTime lastWriteTime)
        {
            MyDirectoryImpl.SetLastWriteTime(path, lastWriteTime);
        }

        public static void SetLastWriteTimeUtc(string path, DateTime lastWriteTime)
        {
            MyDirectoryImpl.SetLastWriteTimeUtc(path, lastWriteTime);
        }

        /// <summary>
        /// The Enumerate methods return the implementation's IEnumerable as is, so when the listing
        /// is actually read depends on that object and on how the caller iterates it.
        /// </summary>
        public static IEnumerable<string> EnumerateFiles(string path)
        {
            return MyDirectoryImpl.EnumerateFiles(path);
        }

        public static IEnumerable<string> EnumerateFiles(string path, string searchPattern)
        {
            return MyDirectoryImpl.EnumerateFiles(path, searchPattern);
        }

        public static IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return MyDirectoryImpl.EnumerateFiles(path, searchPattern, searchOption);
        }

        public static IEnumerable<string> EnumerateDirectories(string path)
        {
            return MyDirectoryImpl.EnumerateDirectories(path);
        }

        public static IEnumerable<string> EnumerateDirectories(string path, string searchPattern)
        {
            return MyDirectoryImpl.EnumerateDirectories(path, searchPattern);
        }

        public static IEnumerable<string> EnumerateDirectories(string path, string searchPattern, SearchOption searchOption)
        {
            return MyDirectoryImpl.EnumerateDirectories(path, searchPattern, searchOption);
        }

        public static IEnumerable<string> EnumerateFileSystemEntries(string path)
        {
            return MyDirectoryImpl.EnumerateFileSystemEntries(path);
        }

        public static IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern)
        {
            return MyDirectoryImpl.EnumerateFileSystemEntries(path, searchPattern);
        }

        public static IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern, SearchOption searchOption)
        {
            return MyDirectoryImpl.EnumerateFileSystemEntries(path, searchPattern, searchOption);
        }
    }
}
