/*
 * Retry loops and small helpers for files and folders. WaitTillFileExists, Open and Create share
 * one pattern: try, swallow only IOException, check cancellation, sleep a fixed interval on the
 * calling thread, and repeat up to maxRetries times. When the tries run out, the first returns
 * false and the other two throw. The remaining methods list and sort directory entries, expand
 * %Name% special-folder tokens, find a file next to the startup path, and wrap folder creation and
 * copying in Result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;

using Pelneto.FailureHandling;
using Pelneto.Util;

namespace Pelneto.FileSystem
{
    public static class FsUtil
    {
        public static bool WaitTillFileExists(string filename, int maxRetries = 20, int waitBeforeRetryMs = 500, CancellationToken ct = default)
        {
            // With the defaults this makes 20 checks and about 10 seconds of sleep, because the
            // loop sleeps after the last failed check too. A maxRetries of 0 or less still gives
            // one check, since the test comes after the body.
            int attempts = 0;
            do
            {
                try
                {
                    // Only IOException counts as not yet; any other exception propagates to the
                    // caller.
                    if (FileEx.Exists(filename)) return true;
                }
                catch (IOException)
                {
                    // no-op
                }
                // Cancellation is seen only here, after a failed try and before the sleep, and it
                // surfaces as OperationCanceledException.
                ct.ThrowIfCancellationRequested();
                Thread.Sleep(waitBeforeRetryMs);  // nemoj koristit async na disk (spin-a 100% cpu)
            } while (++attempts < maxRetries);
            return false;
        } // WaitTillFileExists

        public static FileStream Open(string filename
            , FileMode mode = FileMode.Open, FileAccess access = FileAccess.Read, FileShare share = FileShare.Read
            , int maxRetries = 20, int waitBeforeRetryMs = 500, CancellationToken ct = default)
        {
            // Uses the same loop as WaitTillFileExists; the caller owns the returned stream and
            // has to dispose it.
            int attempts = 0;
            do
            {
                try
                {
                    FileStream fs = FileEx.Open(filename, mode, access, share);
                    if (fs != null) return fs;
                }
                catch (IOException)
                {
                    // no-op
                }

                ct.ThrowIfCancellationRequested();
                Thread.Sleep(waitBeforeRetryMs); // nemoj koristit async na disk (spin-a 100% cpu)
            } while (++attempts < maxRetries);

            // At this point attempts equals maxRetries, so the defaults report 20 tries 500 ms
            // apart; a maxRetries below 1 reports 1.
            throw new Exception($"{attempts} pokušaja s {waitBeforeRetryMs} ms razmaka: ne mogu otvoriti '{filename}'");
        } // Open

        public static FileStream Create(string filename, int maxRetries = 20, int waitBeforeRetryMs = 500, CancellationToken ct = default)
        {
            int attempts = 0;
            do
            {
                try
                {
                    // Create truncates an existing file; a lock held elsewhere shows up as
                    // IOException and is retried.
                    FileStream fs = FileEx.Create(filename);
                    if (fs != null) return fs;
                }
                catch (IOException)
                {
                    // no-op
                }

                ct.ThrowIfCancellationRequested();
                Thread.Sleep(waitBeforeRetryMs);  // nemoj koristit async na disk (spin-a 100% cpu)
            } while (++attempts < maxRetries);

            throw new Exception($"{attempts} pokušaja s {waitBeforeRetryMs} ms razmaka: ne mogu napraviti '{filename}'");
        } // Create

        public static List<string> GetSortedDirectoryFiles(string dirName, string filePattern)
        {
            var result = new List<string>();
            var df = new DirectoryInfo(dirName);
            foreach (FileInfo fi in df.GetFiles(filePattern))
                result.Add(fi.Name);

            // A null comparer means the default string comparer, which is culture-sensitive; only
            // names are returned, not full paths.
            result.Sort(0, result.Count, null);
            return result;
        } // GetSortedDirectoryFiles

        public static List<string> GetSortedSubdirectories(string dirName, string dirPattern)
        {
            var result = new List<string>();
            var df = new DirectoryInfo(dirName);
            // Works the same way for folder names matching dirPattern; a missing dirName throws
            // rather than returning an empty list.
            foreach (DirectoryInfo fi in df.GetDirectories(dirPattern))
                result.Add(fi.Name);

            result.Sort(0, result.Count, null);
            return result;
        } // GetSortedSubdirectories

        public static ReadOnlyCollection<FileInfo> GetFilesStartingWith(string folder, string fileNameStartsWith)
        {
            var result = new List<FileInfo>();
            var dir = new DirectoryInfo(folder);

            // A missing folder yields an empty list instead of an exception; matching is ordinal,
            // so case must agree.
            if (dir.Exists)
                foreach (FileInfo fi in dir.GetFiles())
                {
                    if (fi.Name.StartsWith(fileNameStartsWith, StringComparison.Ordinal))
                        result.Add(fi);
                }
            return result.AsReadOnly();
        } // GetFilesStartingWith

        /// <summary>
        /// Declared as an extension on string, so a folder path can call it directly, as in
        /// folder.GetFilesEndingWith(".log").
        /// </summary>
        public static ReadOnlyCollection<FileInfo> GetFilesEndingWith(this string folder, string fileNameEndsWith)
        {
            var result = new List<FileInfo>();
            var dir = new DirectoryInfo(folder);

            if (dir.Exists)
                foreach (FileInfo fi in dir.GetFiles())
                {
                    if (fi.Name.EndsWith(fileNameEndsWith, StringComparison.Ordinal))
                        result.Add(fi);
                }
            return result.AsReadOnly();
        } // GetFilesEndingWith

        public static Dictionary<string, string> GetSpecialFolders()
        {
            // Some enum members share a value, such as Personal and MyDocuments, and ToString
            // gives only one name for that value; the indexer overwrites a repeated key instead of
            // throwing.
            var specialFolderValues = Enum.GetValues(typeof(Environment.SpecialFolder));
            var files = new Dictionary<string, string>(specialFolderValues.Length);
            foreach (Environment.SpecialFolder folderEnum in specialFolderValues)
                files[folderEnum.ToString()] = Environment.GetFolderPath(folderEnum);

            // Keeps the MyDocuments key available whichever of the two names ToString picked.
            if (!files.ContainsKey("MyDocuments") && files.ContainsKey("Personal"))
                files["MyDocuments"] = files["Personal"];

            return files;
        } // GetSpecialFolders

        public static string ReplaceSpecialFolders(this string s)
        {
            // Null or blank input comes back as an empty string, not as itself.
            if (string.IsNullOrWhiteSpace(s)) return string.Empty;

            // The dictionary is rebuilt on every call. Tokens match case-sensitively, so
            // %Desktop%\out becomes the desktop path followed by \out, while %desktop% is left as
            // it is.
            foreach (KeyValuePair<string, string> folder in GetSpecialFolders())
            {
                string repl = "%" + folder.Key + "%";
                s = s.Replace(repl, folder.Value);
            }
            return s;
        } // ReplaceSpecialFolders

        public static string GetParentPath(this string path)
        {
            // ovo vraća file-path  (cijeli fle-path za parent folder path)
            if (string.IsNullOrWhiteSpace(path)) return string.Empty;

            // Unlike the FileSystemWrapper version, this throws on an invalid path instead of
            // returning a failure.
            return Path.GetFullPath(Path.Combine(path, ".."));
        } // GetParentPath

        public static string GetFullPathIfFileExists(this string fpath)
        {
            // provjeraj postojanje filename-a sa ili bez full-path-a
            if (string.IsNullOrWhiteSpace(fpath)) return string.Empty;

            // The path is checked first as given, so a relative name is tried against the current
            // directory.
            if (FileEx.Exists(fpath)) return fpath;

            // Only a bare name such as app.config gets a second try next to the startup path; a
            // name with any folder part does not.
            if (string.IsNullOrWhiteSpace(Path.GetDirectoryName(fpath)))
            {
                string ffpath = Path.Combine(SystemInfo.GetStartupPath(), fpath);
                if (FileEx.Exists(ffpath)) return ffpath;
            } // if

            return string.Empty;
        } // GetFullPathIfFileExists

        public static Result EnsureFolder(string folder)
        {
            try
            {
                // CreateDirectory also creates missing parents and succeeds if the folder already
                // exists. Only IOException becomes a failure; other exceptions propagate.
                Directory.CreateDirectory(folder);
                return Result.Ok();
            }
            catch (IOException x)
            {
                return Result.Fail($"ne mogu napraviti folder '{folder}': {x.Message} ");
            } // catch
        } // EnsureFolder

        public static Result FileCopy(string src, string dest)
        {
            try
            {
                // An existing destination file is overwritten.
                FileEx.Copy(src, dest, overwrite: true);
                return Result.Ok();
            }
            catch (IOException x)
            {
                return Result.Fail($"ne mogu kopirati '{src}' -> '{dest}': {x.Message} ");
            }
        } // FileCopy
    } // FsUtil
} // Pelneto.FileSystem
