/*
 * Keeps an on/off marker as a file at Folder combined with Name. The file's existence is the
 * flag's state, and its text is an optional payload. SetFlag creates the folder and writes the
 * file, RemoveFlag deletes it, and IsSetFlag tests whether it exists. Each of the three catches
 * every exception and returns a failed Result holding the method name, the path and the exception
 * message, so callers check the Result instead of catching.
 */
using System;
using System.IO;
using Pelneto.FailureHandling;

namespace Pelneto.Core
{
    /// <summary>
    /// A flag kept as a file (Folder\Name); the file's text is the flag's content.
    /// </summary>
    public class LocalFileSystemFlag : ILocalFileSystemFlag
    {
        public string Folder { get; }
        public string Name { get; }
        /// <summary>
        /// Path.Combine returns Name alone when Name is a rooted path, so such a flag lives outside
        /// Folder.
        /// </summary>
        public string FullName => Path.Combine(Folder, Name);
        /// <summary>
        /// The file is read on every access, and an absent flag gives an empty string. Content
        /// therefore cannot tell an unset flag from one set with empty text; use IsSetFlag for
        /// that.
        /// </summary>
        public string Content => File.Exists(FullName) ? File.ReadAllText(FullName) : string.Empty;

        public LocalFileSystemFlag(string folder, string name)
        {
            Folder = folder;
            Name = name;
        }

        public Result SetFlag(string content = "")
        {
            try
            {
                // CreateDirectory does nothing for an existing folder, so setting a flag twice
                // just overwrites its text.
                Directory.CreateDirectory(Folder);
                // A null content is written as an empty file, so the flag still counts as set.
                File.WriteAllText(FullName, content ?? string.Empty);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                return Result.Fail($"SetFlag {FullName} {ex.Message}");
            }
        }

        public Result RemoveFlag()
        {
            try
            {
                // File.Delete does not throw for a file that does not exist, so removing an unset
                // flag returns Ok.
                File.Delete(FullName);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                return Result.Fail($"RemoveFlag {FullName} {ex.Message}");
            }
        }

        public Result<bool> IsSetFlag()
        {
            try
            {
                // File.Exists returns false instead of throwing on invalid or inaccessible paths,
                // so such errors usually show up as Ok(false) rather than a failure.
                return Result.Ok(File.Exists(FullName));
            }
            catch (Exception ex)
            {
                return Result.Fail<bool>($"IsSetFlag {FullName} {ex.Message}");
            }
        }
    }
}
