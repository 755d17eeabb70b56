/*
 * Implements IFile by passing each argument unchanged to the static System.IO.File method of the
 * same name and overload and returning its result. Behaviour, exceptions and returned streams are
 * therefore exactly those of File. The class keeps no state between calls, and a caller that
 * receives a FileStream, StreamReader or StreamWriter owns it and must dispose it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Text;


namespace Pelneto.FileSystem
{
    /// <summary>
    /// Hands every call to System.IO.File.
    /// </summary>
    public class FileImpl : IFile
    {
        public void AppendAllText(string path, string contents, Encoding encoding)
        {
            File.AppendAllText(path, contents, encoding);
        }

        /// <summary>
        /// Without an encoding, File writes UTF-8 with no byte-order mark.
        /// </summary>
        public void AppendAllText(string path, string contents)
        {
            File.AppendAllText(path, contents);
        }

        public StreamWriter AppendText(string path)
        {
            return File.AppendText(path);
        }

        /// <summary>
        /// When overwrite is false, or when the two-argument overload below is used, an existing
        /// destination makes File.Copy throw IOException.
        /// </summary>
        public void Copy(string sourceFilename, string destFilename, bool overwrite)
        {
            File.Copy(sourceFilename, destFilename, overwrite);
        }

        public void Copy(string sourceFilename, string destFilename)
        {
            File.Copy(sourceFilename, destFilename);
        }

        /// <summary>
        /// bufferSize sets the FileStream buffer, and options such as FileOptions.DeleteOnClose or
        /// Asynchronous are passed through. Every Create overload truncates an existing file.
        /// </summary>
        public FileStream Create(string path, int bufferSize, FileOptions options)
        {
            return File.Create(path, bufferSize, options);
        }

        public FileStream Create(string path, int bufferSize)
        {
            return File.Create(path, bufferSize);
        }

        public FileStream Create(string path)
        {
            return File.Create(path);
        }

        public StreamWriter CreateText(string path)
        {
            return File.CreateText(path);
        }

        /// <summary>
        /// File.Delete raises no error when the file itself is absent, but a missing directory in
        /// the path throws DirectoryNotFoundException.
        /// </summary>
        public void Delete(string path)
        {
            File.Delete(path);
        }

        /// <summary>
        /// Exists returns false instead of throwing for a null, empty or malformed path and when
        /// the caller lacks permission, so false does not prove that the file is absent.
        /// </summary>
        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public FileAttributes GetAttributes(string path)
        {
            return File.GetAttributes(path);
        }

        /// <summary>
        /// For a file that does not exist, the Get*Time methods do not throw but return a fixed
        /// default time. The non-Utc variants convert to local time, so compare the Utc ones when
        /// times are stored or compared across machines.
        /// </summary>
        public DateTime GetCreationTime(string path)
        {
            return File.GetCreationTime(path);
        }

        public DateTime GetCreationTimeUtc(string path)
        {
            return File.GetCreationTimeUtc(path);
        }

        public DateTime GetLastAccessTime(string path)
        {
            return File.GetLastAccessTime(path);
        }

        public DateTime GetLastAccessTimeUtc(string path)
        {
            return File.GetLastAccessTimeUtc(path);
        }

        public DateTime GetLastWriteTime(string path)
        {
            return File.GetLastWriteTime(path);
        }

        public DateTime GetLastWriteTimeUtc(string path)
        {
            return File.GetLastWriteTimeUtc(path);
        }

        /// <summary>
        /// This overload throws IOException when the destination already exists.
        /// </summary>
        public void Move(string sourceFilename, string destFilename)
        {
            File.Move(sourceFilename, destFilename);
        }

        public FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return File.Open(path, mode, access, share);
        }

        public FileStream Open(string path, FileMode mode, FileAccess access)
        {
            return File.Open(path, mode, access);
        }

        /// <summary>
        /// Without access and share arguments, the stream is opened for ReadWrite with
        /// FileShare.None.
        /// </summary>
        public FileStream Open(string path, FileMode mode)
        {
            return File.Open(path, mode);
        }

        public FileStream OpenRead(string path)
        {
            return File.OpenRead(path);
        }

        public StreamReader OpenText(string path)
        {
            return File.OpenText(path);
        }

        /// <summary>
        /// OpenWrite creates the file if needed but does not truncate it, so bytes past what a
        /// caller writes stay in the file.
        /// </summary>
        public FileStream OpenWrite(string path)
        {
            return File.OpenWrite(path);
        }

        public byte[] ReadAllBytes(string path)
        {
            return File.ReadAllBytes(path);
        }

        public string[] ReadAllLines(string path, Encoding encoding)
        {
            return File.ReadAllLines(path, encoding);
        }

        public string[] ReadAllLines(string path)
        {
            return File.ReadAllLines(path);
        }

        public string ReadAllText(string path, Encoding encoding)
        {
            return File.ReadAllText(path, encoding);
        }

        /// <summary>
        /// Without an encoding, ReadAllLines and ReadAllText detect it from a byte-order mark and
        /// otherwise read UTF-8.
        /// </summary>
        public string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Replace needs both files to exist. destBackupFilename may be null for no backup, and the
        /// source file is gone afterwards.
        /// </summary>
        public void Replace(string sourceFilename, string destFilename, string? destBackupFilename, bool ignoreMetadataErrors)
        {
            File.Replace(sourceFilename, destFilename, destBackupFilename, ignoreMetadataErrors);
        }

        public void Replace(string sourceFilename, string destFilename, string? destBackupFilename)
        {
            File.Replace(sourceFilename, destFilename, destBackupFilename);
        }

        public void SetAttributes(string path, FileAttributes attributes)
        {
            File.SetAttributes(path, attributes);
        }

        public void SetCreationTime(string path, DateTime creationTime)
        {
            File.SetCreationTime(path, creationTime);
        }

        public void SetCreationTimeUtc(string path, DateTime creationTime)
        {
            File.SetCreationTimeUtc(path, creationTime);
        }

        public void SetLastAccessTime(string path, DateTime creationTime)
        {
            File.SetLastAccessTime(path, creationTime);
        }

        public void SetLastAccessTimeUtc(string path, DateTime creationTime)
        {
            File.SetLastAccessTimeUtc(path, creationTime);
        }

        public void SetLastWriteTime(string path, DateTime creationTime)
        {
            File.SetLastWriteTime(path, creationTime);
        }

        public void SetLastWriteTimeUtc(string path, DateTime creationTime)
        {
            File.SetLastWriteTimeUtc(path, creationTime);
        }

        public void WriteAllBytes(string path, byte[] bytes)
        {
            File.WriteAllBytes(path, bytes);
        }

        public void WriteAllLines(string path, string[] contents, Encoding encoding)
        {
            File.WriteAllLines(path, contents, encoding);
        }

        public void WriteAllLines(string path, string[] contents)
        {
            File.WriteAllLines(path, contents);
        }

        public void WriteAllText(string path, string contents, Encoding encoding)
        {
            File.WriteAllText(path, contents, encoding);
        }

        /// <summary>
        /// Like AppendAllText, WriteAllText and WriteAllLines without an encoding write UTF-8 with
        /// no byte-order mark, and they overwrite an existing file.
        /// </summary>
        public void WriteAllText(string path, string contents)
        {
            File.WriteAllText(path, contents);
        }
    }
}
