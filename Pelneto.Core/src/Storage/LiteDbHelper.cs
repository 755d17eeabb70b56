/*
 * File naming and connection-string helpers for the storage files used by the repositories.
 * Encrypted and plain stores differ only in their extension. The repositories use these helpers to
 * build paths, find existing files by prefix and suffix, and delete a database together with the
 * files that share its base name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;

namespace Pelneto.Storage
{
    public static class LiteDbHelper
    {
        /// <summary>
        /// Values for the Connection setting. Shared is the default in CreateConnectionString.
        /// </summary>
        public const string ConnectionShared = "shared";
        public const string ConnectionDirect = "direct";
        public const string DefaultEncryptedStorageExtension = "estorage";
        public const string DefaultStorageExtension = "storage";

        /// <summary>
        /// The password is added only when it is non-blank, so repositories that clear it get a
        /// connection string without one.
        /// </summary>
        public static string CreateConnectionString(string fileName, string password = null, bool sharedConnection = true)
        {
            LiteDbConnectionStringBuilder connectionString = new LiteDbConnectionStringBuilder()
            {
                Filename = fileName,
                Connection = sharedConnection ? ConnectionShared : ConnectionDirect
            };
            if (!String.IsNullOrWhiteSpace(password))
            {
                connectionString.Password = password;
            }
            return connectionString.ConnectionString;
        }

        /// <summary>
        /// For example, ("/data", "podaci.X.day") gives "/data/podaci.X.day.storage".
        /// </summary>
        public static string MakeNonEncryptedFileName(string path, string baseFileName)
        {
            return Path.Combine(path, baseFileName + "." + DefaultStorageExtension);
        }

        public static string MakeEncryptedFileName(string path, string baseFileName)
        {
            return Path.Combine(path, baseFileName + "." + DefaultEncryptedStorageExtension);
        }

        /// <summary>
        /// Only the success flag is kept; the failure message is dropped.
        /// </summary>
        public static bool DeleteFile(string fileName)
        {
            return FileSystemWrapper.FileDelete(fileName).Success;
        }

        /// <summary>
        /// Matches prefix and suffix case-sensitively with ordinal comparison, in the top folder
        /// only. A missing folder yields an empty list instead of an error.
        /// </summary>
        public static ReadOnlyCollection<FileInfo> GetFiles(string folder, string prefix, string suffix)
        {
            List<FileInfo> foundFiles = new List<FileInfo>();
            DirectoryInfo di = new DirectoryInfo(folder);
            if (di.Exists)
            {
                FileInfo[] fileList = di.GetFiles();
                foreach (var fi in fileList)
                {
                    if (fi.Name.StartsWith(prefix, System.StringComparison.Ordinal) && fi.Name.EndsWith(suffix, System.StringComparison.Ordinal))
                    {
                        foundFiles.Add(fi);
                    }
                }
            }
            return foundFiles.AsReadOnly();
        }

        public static Result<int> DeleteDatabaseFiles(string inputFile, bool preserveBaseFile = false)
        {
            string folder = Path.GetDirectoryName(inputFile)!;
            // Only the last extension is removed. For example, "podaci.X.day.estorage" gives
            // "podaci.X.day", and files starting with that text are targeted.
            string baseFileName = Path.GetFileNameWithoutExtension(Path.GetFileName(inputFile));
            int count = 0;
            try
            {
                string referenceName = baseFileName + "*";
                var files = DirectoryEx.EnumerateFiles(folder, referenceName, SearchOption.TopDirectoryOnly);
                foreach (string fileName in files)
                {
                    // preserveBaseFile skips a file only when its enumerated name equals inputFile
                    // as a plain string.
                    if (!preserveBaseFile || fileName != inputFile)
                    {
                        var result = FileSystemWrapper.FileDelete(fileName);
                        // Stops at the first failed delete. Files already deleted stay deleted,
                        // and the count so far is not returned.
                        if (result.Failure)
                        {
                            return Result.Fail<int>("ne mogu obrisati " + fileName);
                        }
                        count++;
                    }
                }
            }
            catch (Exception exc)
            {
                // Exceptions from enumeration or deletion become a failure result carrying the
                // message.
                return Result.Fail<int>("ne mogu obrisati log za " + inputFile + ": " + exc.Message);
            }
            return Result.Ok<int>(count);
        }
    }
}
