/*
 * Offers a static set of file operations that does no file work itself: each public method passes
 * its arguments unchanged to the IFile object held in MyFileImpl and returns that object's result.
 * The static constructor puts a FileImpl in place before first use, so callers need no setup.
 * MyFileImpl is one settable static, so replacing it redirects every later call through this
 * class, process-wide, until it is set again.
 */
using System;
using System.IO;
using System.Text;

namespace Pelneto.FileSystem;

public static class FileEx
{
    /// <summary>
    /// Runs once, before the first access to any static member, so MyFileImpl already holds a
    /// FileImpl when a forwarding method first reads it.
    /// </summary>
    static FileEx()
    {
        MyFileImpl = new FileImpl();
    }

    /// <summary>
    /// The setter accepts any value, null included; after null is assigned, every forwarding method
    /// throws NullReferenceException because none checks it. The property is read afresh on each
    /// call, so a new value takes effect on the very next call.
    /// </summary>
    public static IFile MyFileImpl { get; set; }

    /// <summary>
    /// Overloads with and without an Encoding map one-to-one onto the matching IFile overloads; the
    /// encoding the shorter form uses is chosen by the implementation, not here.
    /// </summary>
    public static void AppendAllText(string path, string contents, Encoding encoding)
    {
        MyFileImpl.AppendAllText(path, contents, encoding);
    }

    public static void AppendAllText(string path, string contents)
    {
        MyFileImpl.AppendAllText(path, contents);
    }

    /// <summary>
    /// This class keeps no reference to the returned writer, so disposing it is left to the caller;
    /// the same holds for every stream and reader returned below.
    /// </summary>
    public static StreamWriter AppendText(string path)
    {
        return MyFileImpl.AppendText(path);
    }

    /// <summary>
    /// No method here catches exceptions, so whatever the implementation throws, such as for a
    /// missing source or an existing destination, reaches the caller unchanged.
    /// </summary>
    public static void Copy(string sourceFilename, string destFilename, bool overwrite)
    {
        MyFileImpl.Copy(sourceFilename, destFilename, overwrite);
    }

    public static void Copy(string sourceFilename, string destFilename)
    {
        MyFileImpl.Copy(sourceFilename, destFilename);
    }

    /// <summary>
    /// The three Create overloads stay separate rather than filling in defaults here, so each lands
    /// on its own IFile member.
    /// </summary>
    public static FileStream Create(string path, int bufferSize, FileOptions options)
    {
        return MyFileImpl.Create(path, bufferSize, options);
    }

    public static FileStream Create(string path, int bufferSize)
    {
        return MyFileImpl.Create(path, bufferSize);
    }

    public static FileStream Create(string path)
    {
        return MyFileImpl.Create(path);
    }

    public static StreamWriter CreateText(string path)
    {
        return MyFileImpl.CreateText(path);
    }

    public static void Delete(string path)
    {
        MyFileImpl.Delete(path);
    }

    /// <summary>
    /// The answer comes entirely from the current implementation; swapping MyFileImpl can change it
    /// for the same path.
    /// </summary>
    public static bool Exists(string path)
    {
        return MyFileImpl.Exists(path);
    }

    public static FileAttributes GetAttributes(string path)
    {
        return MyFileImpl.GetAttributes(path);
    }

    public static DateTime GetCreationTime(string path)
    {
        return MyFileImpl.GetCreationTime(path);
    }

    public static DateTime GetCreationTimeUtc(string path)
    {
        return MyFileImpl.GetCreationTimeUtc(path);
    }

    public static DateTime GetLastAccessTime(string path)
    {
        return MyFileImpl.GetLastAccessTime(path);
    }

    public static DateTime GetLastAccessTimeUtc(string path)
    {
        return MyFileImpl.GetLastAccessTimeUtc(path);
    }

    public static DateTime GetLastWriteTime(string path)
    {
        return MyFileImpl.GetLastWriteTime(path);
    }

    public static DateTime GetLastWriteTimeUtc(string path)
    {
        return MyFileImpl.GetLastWriteTimeUtc(path);
    }

    public static void Move(string sourceFilename, string destFilename)
    {
        MyFileImpl.Move(sourceFilename, destFilename);
    }

    /// <summary>
    /// Mode, access and share values pass through untouched; this class does not check that they
    /// form a valid combination.
    /// </summary>
    public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
    {
        return MyFileImpl.Open(path, mode, access, share);
    }

    public static FileStream Open(string path, FileMode mode, FileAccess access)
    {
        return MyFileImpl.Open(path, mode, access);
    }

    public static FileStream Open(string path, FileMode mode)
    {
        return MyFileImpl.Open(path, mode);
    }

    public static FileStream OpenRead(string path)
    {
        return MyFileImpl.OpenRead(path);
    }

    public static StreamReader OpenText(string path)
    {
        return MyFileImpl.OpenText(path);
    }

    public static FileStream OpenWrite(string path)
    {
        return MyFileImpl.OpenWrite(path);
    }

    public static byte[] ReadAllBytes(string path)
    {
        return MyFileImpl.ReadAllBytes(path);
    }

    public static string[] ReadAllLines(string path, Encoding encoding)
    {
        return MyFileImpl.ReadAllLines(path, encoding);
    }

    public static string[] ReadAllLines(string path)
    {
        return MyFileImpl.ReadAllLines(path);
    }

    public static string ReadAllText(string path, Encoding encoding)
    {
        return MyFileImpl.ReadAllText(path, encoding);
    }

    public static string ReadAllText(string path)
    {
        return MyFileImpl.ReadAllText(path);
    }

    /// <summary>
    /// A null destBackupFilename is passed on as null; what it means is decided by the
    /// implementation.
    /// </summary>
    public static void Replace(string sourceFilename, string destFilename, string? destBackupFilename, bool ignoreMetadataErrors)
    {
        MyFileImpl.Replace(sourceFilename, destFilename, destBackupFilename, ignoreMetadataErrors);
    }

    public static void Replace(string sourceFilename, string destFilename, string? destBackupFilename)
    {
        MyFileImpl.Replace(sourceFilename, destFilename, destBackupFilename);
    }

    public static void SetAttributes(string path, FileAttributes attributes)
    {
        MyFileImpl.SetAttributes(path, attributes);
    }

    /// <summary>
    /// Each time setter forwards its DateTime as given, whatever the parameter is called; Utc and
    /// non-Utc variants go to distinct IFile members, so this class converts nothing between local
    /// time and UTC.
    /// </summary>
    public static void SetCreationTime(string path, DateTime creationTime)
    {
        MyFileImpl.SetCreationTime(path, creationTime);
    }

    public static void SetCreationTimeUtc(string path, DateTime creationTime)
    {
        MyFileImpl.SetCreationTimeUtc(path, creationTime);
    }

    public static void SetLastAccessTime(string path, DateTime creationTime)
    {
        MyFileImpl.SetLastAccessTime(path, creationTime);
    }

    public static void SetLastAccessTimeUtc(string path, DateTime creationTime)
    {
        MyFileImpl.SetLastAccessTimeUtc(path, creationTime);
    }

    public static void SetLastWriteTime(string path, DateTime creationTime)
    {
        MyFileImpl.SetLastWriteTime(path, creationTime);
    }

    public static void SetLastWriteTimeUtc(string path, DateTime creationTime)
    {
        MyFileImpl.SetLastWriteTimeUtc(path, creationTime);
    }

    /// <summary>
    /// The bytes argument is handed on without a null check here.
    /// </summary>
    public static void WriteAllBytes(string path, byte[] bytes)
    {
        MyFileImpl.WriteAllBytes(path, bytes);
    }

    public static void WriteAllLines(string path, string[] contents, Encoding encoding)
    {
        MyFileImpl.WriteAllLines(path, contents, encoding);
    }

    public static void WriteAllLines(string path, string[] contents)
    {
        MyFileImpl.WriteAllLines(path, contents);
    }

    public static void WriteAllText(string path, string contents, Encoding encoding)
    {
        MyFileImpl.WriteAllText(path, contents, encoding);
    }

    /// <summary>
    /// Like every method above, this one adds no behaviour of its own beyond selecting the matching
    /// IFile overload.
    /// </summary>
    public static void WriteAllText(string path, string contents)
    {
        MyFileImpl.WriteAllText(path, contents);
    }
}
