/*
 * Declares the System.IO.File operations the rest of the code needs as instance methods, with the
 * same names, overloads and parameters. An implementation such as FileImpl can forward them
 * directly, and a test double can replace the real file system. Members that return streams or
 * writers leave their disposal to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Text;


namespace Pelneto.FileSystem
{
    /// <summary>
    /// The File calls that FileEx forwards, so a test can swap the implementation.
    /// </summary>
    public interface IFile
    {
        void AppendAllText(string path, string contents, Encoding encoding);
        void AppendAllText(string path, string contents);
        StreamWriter AppendText(string path);
        /// <summary>
        /// An implementation should keep File's contract: the overload without overwrite fails when
        /// the destination exists.
        /// </summary>
        void Copy(string sourceFilename, string destFilename, bool overwrite);
        void Copy(string sourceFilename, string destFilename);
        FileStream Create(string path, int bufferSize, FileOptions options);
        FileStream Create(string path, int bufferSize);
        FileStream Create(string path);
        StreamWriter CreateText(string path);
        void Delete(string path);
        bool Exists(string path);
        /// <summary>
        /// GetAttributes returns File's flags, such as ReadOnly or Hidden, combined bitwise.
        /// </summary>
        FileAttributes GetAttributes(string path);
        DateTime GetCreationTime(string path);
        DateTime GetCreationTimeUtc(string path);
        DateTime GetLastAccessTime(string path);
        DateTime GetLastAccessTimeUtc(string path);
        DateTime GetLastWriteTime(string path);
        DateTime GetLastWriteTimeUtc(string path);
        void Move(string sourceFilename, string destFilename);
        /// <summary>
        /// The Open overloads mirror File.Open, so a fake should apply the same defaults for
        /// omitted access and share.
        /// </summary>
        FileStream Open(string path, FileMode mode, FileAccess access, FileShare share);
        FileStream Open(string path, FileMode mode, FileAccess access);
        FileStream Open(string path, FileMode mode);
        FileStream OpenRead(string path);
        StreamReader OpenText(string path);
        FileStream OpenWrite(string path);
        byte[] ReadAllBytes(string path);
        string[] ReadAllLines(string path, Encoding encoding);
        string[] ReadAllLines(string path);
        string ReadAllText(string path, Encoding encoding);
        string ReadAllText(string path);
        /// <summary>
        /// destBackupFilename is nullable because File.Replace accepts null to skip the backup
        /// copy.
        /// </summary>
        void Replace(string sourceFilename, string destFilename, string? destBackupFilename, bool ignoreMetadataErrors);
        void Replace(string sourceFilename, string destFilename, string? destBackupFilename);
        void SetAttributes(string path, FileAttributes attributes);
        void SetCreationTime(string path, DateTime creationTime);
        void SetCreationTimeUtc(string path, DateTime creationTime);
        void SetLastAccessTime(string path, DateTime creationTime);
        void SetLastAccessTimeUtc(string path, DateTime creationTime);
        void SetLastWriteTime(string path, DateTime creationTime);
        void SetLastWriteTimeUtc(string path, DateTime creationTime);
        void WriteAllBytes(string path, byte[] bytes);
        void WriteAllLines(string path, string[] contents, Encoding encoding);
        void WriteAllLines(string path, string[] contents);
        void WriteAllText(string path, string contents, Encoding encoding);
        void WriteAllText(string path, string contents);
    }
}
