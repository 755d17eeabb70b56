/*
 * Keeps a single storage file named from a prefix, a file type and an extension chosen by
 * encryption, with no time partitioning. Init creates the data folder, builds the path and
 * connection string for that one file, and can delete the file so the store starts empty.
 */
using System;
using System.IO;
using Pelneto.FileSystem;
using Pelneto.FailureHandling;
using Pelneto.Log;

namespace Pelneto.Storage
{
    /// <summary>
    /// za spremanje malih podataka koji se ne mjenjaju (konstante), za sve ostalo koristiti LiteDbRepositoryBase
    /// </summary>
    public class RepositorySimple : IRepositorySimple
    {
        public string RepoName { get; }
        protected readonly ILogger Logger;
        protected readonly string FileNamePrefix;
        protected readonly string FileType;
        public string DataPath { get; }
        protected readonly string StoragePassword;
        protected readonly bool Encrypt;
        protected readonly bool SharedConnection;
        protected string _connectionString;
        protected string _dbFullPath;

        public RepositorySimple(string repoName, ILogger logger, string password, 
            string dataFolder, string fileNamePrefix, 
            string fileType,  bool encrypt = true, bool sharedConnection = true)
        {
            RepoName = repoName;
            Logger = logger;
            StoragePassword = password;
            FileNamePrefix = fileNamePrefix;
            FileType = fileType;
            Encrypt = encrypt;
            // With encryption off, the password is cleared so the connection string carries none.
            if (!encrypt)
            {
                StoragePassword = string.Empty;
            }
            this.SharedConnection = sharedConnection;

            // A given folder is used as is; otherwise a default under local application data is
            // built.
            if (!String.IsNullOrWhiteSpace(dataFolder))
            {
                DataPath = dataFolder;
            }
            else
            {
                //originalni path ne može sadržavati separatore, jer se koristi kao naziv za file
                DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pelneto", repoName);
            }
        }

        /// <summary>
        /// For example, prefix "konst" and type "cfg" give "konst.cfg", and GetFullPath adds the
        /// extension.
        /// </summary>
        protected string MakeBaseFileName(string fileType)
        {
            string fileName = this.FileNamePrefix + "." + fileType;
            return fileName;
        }


        protected string GetFullPath()
        {
            string baseFileName = MakeBaseFileName(FileType);
            string fullStoragePath = Encrypt ?
                LiteDbHelper.MakeEncryptedFileName(DataPath, baseFileName) :
                LiteDbHelper.MakeNonEncryptedFileName(DataPath, baseFileName);

            return fullStoragePath;

        }



        /// <summary>
        /// The path and connection string are set before the optional delete, so they are in place
        /// even when the delete fails.
        /// </summary>
        public Result Init(bool createNewDb = false)
        {
            string name = this.RepoName + ".Init";
            var dirResult = FileSystemWrapper.DirectoryCreate(DataPath);
            if (dirResult.Failure)
            {
                return dirResult;
            }
            this._dbFullPath = GetFullPath();
            this._connectionString = LiteDbHelper.CreateConnectionString(this._dbFullPath, StoragePassword, SharedConnection);
            Logger.LogInfo(name + " FileName: " + _dbFullPath); 
            if (createNewDb)
            {
                // Deletion leaves the connection string pointing at the same path, so the next
                // open starts with an empty file.
                return FileSystemWrapper.FileDelete(_dbFullPath);
            }

            return Result.Ok();
        }
    }

}
