/*
 * Holds the install steps shared for one program's update packages: preparing the install folder,
 * archiving the context folder with 7-Zip, extracting a package, pruning old version folders, and
 * carrying files over from the current version. The constructor fixes InstallFolder from the
 * install method. It also picks the 7z.dll that matches the process bitness, and CompressFolder
 * and Extract load that library on every call. CopyFromCurrentVersion fills a temporary install
 * folder from the current version folder by fixed file names, and MergeByManifest does so by the
 * new package's manifest. Both stop at the first failed file.
 */
using System;
using System.IO;
using SevenZip;
using Pelneto.Core;
using JalroNex.StartUp;
using Pelneto.Log;
using Pelneto.FileSystem;
using Pelneto.Manifest;
using Pelneto.Hash;
using Pelneto.Extensions;
using Pelneto.ContentIO;

namespace JalroNex.Packager
{
    public class PackageInstallerBase : IPackageInstallerBase
    {
        public string ProgramFolder { get; }
        public string ProgramName { get; }
        public HashType MyHashType { get; }
        public CytaviaUpdateType InstallMethod { get; }
        public string InstallFolder { get; }

        protected IJalroNexContext MyContext { get; }
        protected ILogger Logger { get; }
        protected string Dll7zPath { get; }

        public PackageInstallerBase(IJalroNexContext context, CytaviaUpdateType installMethod, string programName, HashType hashType)
        {
            context.CheckNotNull(nameof(context));
            MyContext = context;
            Logger = context.Logger;
            InstallMethod = installMethod;
            // Only the last name of the context folder is kept, e.g. 'SyreLia' for ...\SyreLia. It
            // names archives and selects the carry-over rules in CopyFromCurrentVersion.
            ProgramFolder = Path.GetFileName(MyContext.FolderName);
            ProgramName = programName;
            MyHashType = hashType;

            // PelnetoFolder installs into the context folder itself, and PelnetoSubFolder
            // into its parent. Any other method leaves InstallFolder null, and the folder
            // operations below then get a null path.
            if (installMethod == CytaviaUpdateType.PelnetoFolder)
            {
                InstallFolder = MyContext.FolderName;
            }
            else if (installMethod == CytaviaUpdateType.PelnetoSubFolder)
            {
                InstallFolder = Path.GetDirectoryName(MyContext.FolderName);
            }


            // A 64-bit process loads StartupPath\x64\7z.dll and a 32-bit one
            // StartupPath\x86\7z.dll, so the native library always matches the process.
            string platform = "x86";
            if ( Environment.Is64BitProcess )
            {
                platform = "x64";
            }
            Dll7zPath = Path.Combine(context.StartupPath, platform, "7z.dll");
        }


        /// <summary>
        /// Only a failure to create InstallFolder is reported. Cleanup problems are logged and the
        /// result is still EC_SUCCESS.
        /// </summary>
        public CytaviaExitStatus PrepareLocalFolder()
        {
            var methodName = "PrepareLocalFolder";
            var dr = FileSystemWrapper.DirectoryCreate(InstallFolder);
            if ( dr.Failure )
            {
                Logger.LogError(methodName + " Ne mogu napraviti folder '" + InstallFolder + "'");
                return CytaviaExitStatus.EC_DIRECTORY_CREATE_FAILED;
            }

            // Files matching *.z1 are deleted first, then folders matching *.z2.
            DeleteBrokenInstallFiles();
            DeleteBrokenInstallDirs();

            return CytaviaExitStatus.EC_SUCCESS;
        }

        private void DeleteBrokenInstallDirs()
        {
            var methodName = $"DeleteBrokenInstallDirs InstallFolder={this.InstallFolder}";
            // Any exception while listing or deleting is logged and swallowed, so
            // PrepareLocalFolder still returns success.
            try
            {
                // Only top-level *.z2 folders are matched. Each is deleted with its content; a
                // failure is only logged.
                var brokenDirs = DirectoryEx.GetDirectories(InstallFolder, "*.z2");
                foreach (var brokenItem in brokenDirs)
                {
                    var dr = FileSystemWrapper.DirectoryDelete(brokenItem, false);
                    if (dr.Success)
                    {
                        Logger.LogInfo(methodName + " brisan dir '" + brokenItem + "'");
                    }
                    else
                    {
                        Logger.LogError(methodName + " ne mogu obrisati dir '" + brokenItem + "'");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(methodName, ex);
            }
        }

        private void DeleteBrokenInstallFiles()
        {
            var methodName = $"DeleteBrokenInstallFiles InstallFolder={this.InstallFolder}";
            try
            {
                // Each matching file is deleted on its own; a failed delete is logged and the loop
                // moves on to the next file.
                var brokenFiles = DirectoryEx.GetFiles(InstallFolder, "*.z1");
                foreach (var brokenItem in brokenFiles)
                {
                    var dr = FileSystemWrapper.FileDelete(brokenItem, false);
                    if (dr.Success)
                    {
                        Logger.LogInfo(methodName + " brisana '" + brokenItem + "'");
                    }
                    else
                    {
                        Logger.LogError(methodName + " ne mogu obrisati '" + brokenItem + "'");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(methodName, ex);
            }
        }


        public void Archive(string localVersion, string archiveFileName = "")
        {
            // spremi postojecu verziju
            if ( String.IsNullOrWhiteSpace(archiveFileName) )
            {
                archiveFileName = Path.Combine(InstallFolder, ProgramFolder + "_" + localVersion + ".7z");
            }

            // prvo ocisti arhivu
            FileSystemWrapper.FileDelete(archiveFileName, false);

            bool rc = CompressFolder(MyContext.FolderName, archiveFileName, true);
            if (!rc)
            {
                Logger.LogError("Archive ne mogu spremiti staru verziju iz foldera " + MyContext.FolderName + " -> " + archiveFileName);
            }
        }


        /// <summary>
        /// Writes folder into a 7z archive using PPMd at high compression. Returns true only when
        /// CompressDirectory finishes. SevenZipCompressionFailedException gives false, while any
        /// other exception reaches the caller.
        /// </summary>
        public bool CompressFolder(string folder, string archiveName, bool recurse = true)
        {
            bool rc = false;


            try
            {
                SevenZipCompressor.SetLibraryPath(Dll7zPath);
                SevenZipCompressor sz7Compressor = new SevenZipCompressor();
                sz7Compressor.ArchiveFormat = OutArchiveFormat.SevenZip;
                sz7Compressor.CompressionLevel = CompressionLevel.High;
                sz7Compressor.CompressionMethod = CompressionMethod.Ppmd;
                sz7Compressor.CompressDirectory(folder, archiveName, recurse);
                rc = true;
            }
            catch (SevenZipCompressionFailedException)
            {
            }

            return rc;
        }

        /// <summary>
        /// Unpacks packageFileName into tmpFolder in two passes. Every entry name is checked first,
        /// and extraction starts only if all of them resolve inside tmpFolder, so one bad entry
        /// leaves nothing extracted. An exception during extraction is logged and yields
        /// EC_EXTRACT_PACKAGE_FAILED, but files written before it stay in place.
        /// </summary>
        protected internal CytaviaExitStatus Extract(string packageFileName, string tmpFolder)
        {
            var methodName = "PackageInstallerBase.Extract " + packageFileName + " -> " + tmpFolder;

            try
            {
                SevenZipBase.SetLibraryPath(Dll7zPath);

                using (var extr = new SevenZipExtractor(packageFileName))
                {
                    // mora biti definiran EventHandler u slucaju da se pitanje vec raspakovana datoteka
                    extr.FileExists += (o, e) => e.Cancel = false;

                    for (int i = 0; i < extr.ArchiveFileData.Count; i++)
                    {
                        // A null entry name is treated as empty. It then resolves to tmpFolder
                        // itself, which IsInsideFolder accepts.
                        var entryName = extr.ArchiveFileData[i].FileName ?? string.Empty;
                        if (!IsInsideFolder(tmpFolder, Path.Combine(tmpFolder, entryName)))
                        {
                            Logger.LogError(methodName + " neispravna putanja u arhivi '" + entryName + "'");
                            return CytaviaExitStatus.EC_EXTRACT_PACKAGE_FAILED;
                        }
                    }

                    for (int i = 0; i < extr.ArchiveFileData.Count; i++)
                    {
                        // Entries are extracted one at a time by their archive index, into
                        // tmpFolder.
                        extr.ExtractFiles(tmpFolder, extr.ArchiveFileData[i].Index);
                    }
                }

                Logger.LogInfo(methodName + " raspakirano OK");
                return CytaviaExitStatus.EC_SUCCESS;
            }
            catch (Exception e)
            {
                Logger.LogException(methodName + " ne mogu raspakirati", e);
            }

            return CytaviaExitStatus.EC_EXTRACT_PACKAGE_FAILED;
        }

        /// <summary>
        /// Unlike the check in ApfCache, the base folder itself also counts as inside. With base
        /// C:\t, 'C:\t' passes through the second test and 'C:\t\a.txt' through the first. '..\x'
        /// resolves to C:\x and fails. Case is ignored.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            var sep = Path.DirectorySeparatorChar.ToString();
            var basePath = Path.GetFullPath(String.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            var baseWithSep = basePath.EndsWith(sep) ? basePath : basePath + sep;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(baseWithSep, StringComparison.OrdinalIgnoreCase)
                || (fullPath.EndsWith(sep) ? fullPath : fullPath + sep).Equals(baseWithSep, StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Deletes version folders under InstallFolder, taking them from the start of pv's version
        /// list and leaving the last versionsToKeep. With 5 versions and versionsToKeep 2, indices
        /// 0 to 2 are removed. When versionsToKeep is at least the count, nothing is deleted.
        /// Failed deletes are only logged.
        /// </summary>
        public void DeleteOldVersions(ProgramCalVers pv, int versionsToKeep)
        {
            var methodName = "DeleteOldVersions";

            pv.CheckNotNull(nameof(pv));

            var versions = pv.GetVersions();

            // brisu se najstarije verzije, preskacu se one koje ce ostati
            for (int i = 0; i < (versions.Count - versionsToKeep); i++)
            {
                var deleteVersion = versions[i];
                var folder = Path.Combine(InstallFolder, deleteVersion);
                // DirectoryDelete always removes the folder with its files; false: a folder already
                // gone counts as deleted.
                var dr = FileSystemWrapper.DirectoryDelete(folder, false);
                if (dr.Success)
                {
                    Logger.LogInfo(methodName + " brisan folder " + folder);
                }
                else
                {
                    Logger.LogError(methodName + " Ne mogu obrisati folder " + folder);
                }
            }
        }


        /// <summary>
        /// Carries per-installation settings into the new version. SyreLia keeps
        /// local_config.ini, and the programs listed in IsUsingEntIk keep their top-level *APLIK_*
        /// files. The first failed copy stops the install.
        /// </summary>
        protected CytaviaExitStatus CopyFromCurrentVersion(string currentVersionFolder, string tmpInstallFolder)
        {
            if (ProgramFolder == "SyreLia")
            {
                bool rc = CopyFileFromPrevVersion("local_config.ini", currentVersionFolder, tmpInstallFolder);
                if (!rc)
                {
                    return CytaviaExitStatus.EC_FILE_COPY_FAILED;
                }
            }
            else if (IsUsingEntIk(ProgramFolder))
            {
                // If listing the current folder throws, the error is logged and fileInfoArr stays
                // null. Nothing is then copied, and the method still returns EC_SUCCESS.
                FileInfo[] fileInfoArr = null;
                try
                {
                    DirectoryInfo di = new DirectoryInfo(currentVersionFolder);
                    // Only top-level files whose names contain APLIK_ are matched, and each is
                    // copied by its bare name to the top of tmpInstallFolder.
                    fileInfoArr = di.GetFiles("*APLIK_*", SearchOption.TopDirectoryOnly);
                }
                catch (Exception e)
                {
                    Logger.LogException(
                        "CopyFromCurrentVersion ne postoje datoteke *APLIK_* u " + currentVersionFolder + " koje treba kopirati u " + tmpInstallFolder, e);
                }

                if ( fileInfoArr != null )
                {
                    foreach (var fi in fileInfoArr)
                    {
                        bool rc = CopyFileFromPrevVersion(fi.Name, currentVersionFolder, tmpInstallFolder);
                        if (!rc)
                        {
                            return CytaviaExitStatus.EC_FILE_COPY_FAILED;
                        }
                    }
                }
            }

            return CytaviaExitStatus.EC_SUCCESS;
        }


        /// <summary>
        /// Exact, case-sensitive match against the two program names.
        /// </summary>
        protected static bool IsUsingEntIk(string programName)
        {
            return (programName == "CalraVex" || programName == "EmuNet");
        }


        /// <summary>
        /// Copies filename, which may hold a relative subfolder, from prevVersionFolder to the same
        /// relative place in newVersionFolder. A missing source counts as success. False comes only
        /// from a failed subfolder creation or a failed copy, and each is logged.
        /// </summary>
        protected bool CopyFileFromPrevVersion(string filename, string prevVersionFolder, string newVersionFolder)
        {
            var methodName = "CopyFileFromPrevVersion";
            // PELNETO_Update/local_config.ini <= PELNETO_Update/1.2.0/local_config.ini

            var filenameWithPath = Path.Combine(prevVersionFolder, filename);
            if (!FileEx.Exists(filenameWithPath))
            {
                // sve ok, primjerice u prvoj verziji nema niti jedna datoteka
                Logger.LogInfo(methodName + " ne postoji " + filenameWithPath + ". Ignoriram.");
                return true;
            }

            var newFilenameWithPath = Path.Combine(newVersionFolder, filename);

            // For 'cfg\a.ini' the folder cfg is created inside newVersionFolder first, so that the
            // target folder exists before the copy.
            var subdir = Path.GetDirectoryName(filename);
            if (!String.IsNullOrWhiteSpace(subdir))
            {
                var newSubdirWithPath = Path.Combine(newVersionFolder, subdir);
                var dr = FileSystemWrapper.DirectoryCreate(newSubdirWithPath);
                if (dr.Failure)
                {
                    Logger.LogError(methodName + " ne mogu napraviti folder: " + newSubdirWithPath + ". Prekidam instalaciju !");
                    return false;
                }
            }

            var fr = FileSystemWrapper.FileCopy(filenameWithPath, newFilenameWithPath);
            if (fr.Success)
            {
                return true;
            }

            Logger.LogError(methodName + " ne mogu kopirati: " + filenameWithPath + " => " + newFilenameWithPath + ". Prekidam instalaciju !");
            return false;
        }


        /// <summary>
        /// Fills in every file the manifest lists but tmpInstallFolder lacks, using the manifest
        /// read from tmpInstallFolder for ProgramName. A listed file already present must match its
        /// manifest hash. A missing one must exist in currentVersionFolder with a matching hash,
        /// and is then copied. The first mismatch, missing source or failed copy returns
        /// EC_MANIFEST_FILE_CHANGED.
        /// </summary>
        protected CytaviaExitStatus MergeByManifest(
            string currentVersionFolder,
            string tmpInstallFolder,
            HashType hashType = HashType.Sha512)
        {
            var methodName = "MergeByManifest currentVersionFolder='" + currentVersionFolder + "' tmpInstallFolder='" + tmpInstallFolder + "'";
            string localFileHash;

            var mm = new ManifestManager(new ContentFileReader(), Logger, "1.0");

            try
            {
                // A false from ReadFile gives EC_READ_MANIFEST_FAILED, a PelnetoCoreException
                // gives EC_MANIFEST_FORMAT_FAILED, and any other exception gives
                // EC_PROCESS_MANIFEST_FAILED.
                if (!mm.ReadFile(tmpInstallFolder, ProgramName))
                {
                    return CytaviaExitStatus.EC_READ_MANIFEST_FAILED;
                }
            }
            catch (PelnetoCoreException cec)
            {
                Logger.LogException(methodName + " manifest format problem", cec);
                return CytaviaExitStatus.EC_MANIFEST_FORMAT_FAILED;
            }
            catch (Exception e)
            {
                // IO error on directory info check == 'ERROR_ACCESS_DENIED'.
                Logger.LogException(methodName + " ne mogu procitati manifest", e);
                return CytaviaExitStatus.EC_PROCESS_MANIFEST_FAILED;
            }

            Logger.LogInfo(methodName + " kopiram datoteke iz " + currentVersionFolder + " u " + tmpInstallFolder);
            foreach (var kvp in mm.PackagedFiles)
            {
                var filenameKey = kvp.Key;
                var hashFile = kvp.Value.Hash;

                var filenameWithPath = Path.Combine(tmpInstallFolder, filenameKey);
                if (FileEx.Exists(filenameWithPath))
                {
                    // Each file is read whole into memory and hashed with hashType. Hashes are
                    // compared as exact strings, so the manifest must hold them in the same form
                    // and letter case that Hasher produces.
                    localFileHash = Hasher.ComputeHash(FileEx.ReadAllBytes(filenameWithPath), hashType);
                    if (hashFile == localFileHash)
                    {
                        // ok - lokani ima identican hash, kao datoteka u novoj verziji
                        //      ovo se desava, ukoliko pelneto nije stopirana.
                        Logger.LogDebug2(methodName + " datoteka " + filenameWithPath + " odgovara manifestu");
                    }
                    else
                    {
                        // prekini instalaciju - lokalna datoteka je modificirana
                        Logger.LogError(methodName + " datoteka " + filenameWithPath + " NE odgovara manifestu. Prekidam instalaciju !");
                        return CytaviaExitStatus.EC_MANIFEST_FILE_CHANGED;
                    }
                }
                else
                {
                    var currentVersionFilenameWithPath = Path.Combine(currentVersionFolder, filenameKey);
                    if (!FileEx.Exists(currentVersionFilenameWithPath))
                    {
                        // prekini instalaciju - lokalni datotečnik ne postoji. Nesto sa strane je sigurno obrisalo !
                        Logger.LogError(methodName + " ne postoji datoteka " + currentVersionFilenameWithPath + ". Prekidam instalaciju !");
                        return CytaviaExitStatus.EC_MANIFEST_FILE_CHANGED;
                    }

                    // The source in the current version is checked against the manifest before
                    // copying, so a file changed locally is never carried into the new version.
                    localFileHash = Hasher.ComputeHash(FileEx.ReadAllBytes(currentVersionFilenameWithPath), hashType);
                    if (hashFile != localFileHash)
                    {
                        Logger.LogError(methodName + " datoteci " + currentVersionFilenameWithPath + " ne odgovara hash. Prekidam instalaciju !");
                        return CytaviaExitStatus.EC_MANIFEST_FILE_CHANGED;
                    }

                    if (!CopyFileFromPrevVersion(filenameKey, currentVersionFolder, tmpInstallFolder))
                    {
                        Logger.LogError(methodName + " ne mogu kopirati datoteku " + filenameKey + " iz " + currentVersionFolder + " u " + tmpInstallFolder + ". Prekidam instalaciju !");
                        return CytaviaExitStatus.EC_MANIFEST_FILE_CHANGED;
                    }

                    Logger.LogInfo(methodName + " kopirana datoteka " + filenameKey);
                }
            }

            return CytaviaExitStatus.EC_SUCCESS;
        }


    }
}
