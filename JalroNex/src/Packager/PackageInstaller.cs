/*
 * Installs a downloaded package: it extracts the archive into a temporary folder beside the
 * target, carries data over from the currently installed version, and then moves the temporary
 * folder into place. Install is the entry point and calls the other members in that order, so the
 * live install folder is touched only in the final rename. In the multi-folder layout the target
 * is a new version subfolder; otherwise it is the program folder itself.
 */
using System;
using System.IO;
using System.Threading;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.Hash;
using Pelneto.Log;
using JalroNex.CytaviaStore;
using JalroNex.StartUp;
using Pelneto.Core.Update;

namespace JalroNex.Packager
{
	public class PackageInstaller : PackageInstallerBase, IPackageInstaller
	{
		public PackageInstaller(IJalroNexContext context, CytaviaUpdateType installMethod, string programName, HashType hashType) : base(context, installMethod, programName, hashType)
		{

		}

		/// <summary>
		/// In the multi-folder layout InstallFolder C:\Apps\Foo and version 1.2.3 give
		/// C:\Apps\Foo\1.2.3; other layouts return the program folder and ignore the version.
		/// </summary>
		protected internal string GetInstallFolderForVersion(string newVersion)
		{
			if (InstallMethod != CytaviaUpdateType.MultipleExe)
			{
				return MyContext.FolderName;
			}

			return Path.Combine(InstallFolder, newVersion);
		}

		/// <summary>
		/// In the multi-folder layout the target path gets .z2 appended, as in
		/// C:\Apps\Foo\1.2.3.z2; other layouts use ProgramFolder plus .z2 inside InstallFolder,
		/// since their target is not versioned.
		/// </summary>
		protected internal string GetTmpFolder(string installFolder)
		{
			if (InstallMethod != CytaviaUpdateType.MultipleExe)
			{
				return Path.Combine(InstallFolder, ProgramFolder + ".z2");
			}

			return installFolder + ".z2";
		}

		/// <summary>
		/// Deletes first so leftovers of an earlier attempt do not mix with the new extraction.
		/// </summary>
		protected internal CytaviaExitStatus CreateTmpFolder(string tmpFolder)
		{
			if (FileSystemWrapper.DirectoryDelete(tmpFolder).Failure)
			{
				this.Logger.LogError("Ne mogu obrisati folder " + tmpFolder);
				return CytaviaExitStatus.ApplistnoCannotDeleteFolder;
			}

			if (FileSystemWrapper.DirectoryCreate(tmpFolder).Failure)
			{
				this.Logger.LogError("Ne mogu napraviti folder " + tmpFolder);
				return CytaviaExitStatus.ApplistnoCannotCreateFolder;
			}

			return CytaviaExitStatus.Ok;
		}

		/// <summary>
		/// Replaces installFolder with tmpFolder by deleting the target and then moving the temp
		/// folder, and both steps must succeed in the same attempt. It tries up to 51 times with 10
		/// ms pauses, about half a second in all, so a folder locked for a short time can still be
		/// replaced.
		/// </summary>
		protected internal CytaviaExitStatus RenameTmpToInstallFolder(string tmpFolder, string installFolder)
		{
			var retryCount = 50;
			var waitPeriod = 10;
			do
			{
				if (FileSystemWrapper.DirectoryDelete(installFolder).Success && FileSystemWrapper.DirectoryMove(tmpFolder, installFolder).Success)
				{
					return CytaviaExitStatus.Ok;
				}

				if (retryCount < 1)
				{
					break;
				}

				Thread.Sleep(waitPeriod);
			} while (retryCount-- > 0);

			this.Logger.LogError("Ne mogu promijeniti ime foldera " + tmpFolder + " -> " + installFolder);
			return CytaviaExitStatus.ApplistnoCannotRenameFolder;
		}

		/// <summary>
		/// Skipped when no version was installed before. Otherwise the installed folder is merged
		/// into the temp folder by manifest, and then program-specific files are copied; the status
		/// of the first failing step is returned.
		/// </summary>
		protected internal CytaviaExitStatus MergePrevVersion(string currentVersion, string tmpFolder)
		{
			if (string.IsNullOrWhiteSpace(currentVersion) || currentVersion == "0.0.0")
			{
				// No version previously - no need to copy datafiles  
				return CytaviaExitStatus.Ok;
			}

			// later versions
			var installedFolder = InstallMethod == CytaviaUpdateType.MultipleExe ? Path.Combine(MyContext.FolderName, currentVersion) : MyContext.FolderName;
			var status = this.MergeByManifest(installedFolder, tmpFolder, MyHashType);
			if (status != CytaviaExitStatus.Ok)
			{
				return status;
			}

			status = this.CopyFromCurrentVersion(currentVersion, installedFolder, tmpFolder);
			if (status != CytaviaExitStatus.Ok)
			{
				return status;
			}

			return CytaviaExitStatus.Ok;
		}

		internal CytaviaExitStatus CreateRequest(string fromVersion, string fromFolder, string tmpInstallFolder, BeforeRunRequestAction requestAction, string actionParams)
		{
			// Leaves a .request file in the new version's folder, recording the source version and
			// folder and the action to perform once the new version starts; a failed write gives
			// ElmeNexurationInvalid.
			var requestDataFile = Path.Combine(tmpInstallFolder, ".request");
			var req = new BeforeRunRequest(Logger);
			if (!req.SerializeToFile(requestDataFile, fromVersion, fromFolder, requestAction, actionParams))
			{
				return CytaviaExitStatus.ElmeNexurationInvalid;
			}

			return CytaviaExitStatus.Ok;
		}

		/// <summary>
		/// Carries over data the program creates while it runs. For SyreLia only local_config.ini
		/// is copied; for programs matched by IsUsingEntIk, each top-level file matching *APLIK_*
		/// is copied. If those files cannot be listed, the method still returns Ok with nothing
		/// copied. If the program is running, or one copy fails, copying stops and a CopyDatafiles
		/// request is written instead.
		/// </summary>
		protected CytaviaExitStatus CopyFromCurrentVersion(string fromVersion, string fromFolder, string tmpInstallFolder)
		{
			if (ProgramFolder == "SyreLia")
			{
				// odmah treba kopirati local_config.ini
				if (!this.CopyFileFromPrevVersion("local_config.ini", fromFolder, tmpInstallFolder))
				{
					return CytaviaExitStatus.JalronexCannotCopyFromOldVersion;
				}
			}
			else if (IsUsingEntIk(ProgramFolder))
			{
				DirectoryInfo di = null;
				FileInfo[] allRegcodeFiles = null;
				try
				{
					di = new DirectoryInfo(fromFolder);
					allRegcodeFiles = di.GetFiles("*APLIK_*", SearchOption.TopDirectoryOnly);
				}
				catch (Exception e)
				{
					this.Logger.LogException("Ne mogu pronaći datoteke *APLIK_* u " + fromFolder + " koje treba kopirati u " + tmpInstallFolder, e);
				}

				if (allRegcodeFiles != null)
				{
					// Naredne funkcije (CopyFileFromPrevVersion) mogu ukazati da je program u memoriji
					var isRunning = ProcessWrapper.IsProcessRunning(ProgramName);

					var msgPrefix = nameof(PackageInstaller) + nameof(CopyFromCurrentVersion) + " " + fromFolder + " -> " + tmpInstallFolder;
					var errorDetected = false;

					if (!isRunning)
					{
						foreach (var fi in allRegcodeFiles)
						{
							if (!this.CopyFileFromPrevVersion(fi.Name, fromFolder, tmpInstallFolder))
							{
								errorDetected = true;
								break;
							}

							this.Logger.LogInfo(msgPrefix + " Kopirana datoteka " + fi.Name);
						}
					}

					// Ako se ne može kopirati nešto što je program uradio prije JalroNex radi korisnike,
					// što je u ovom slučaju registracija, kreirati .request novoj verziji za kopiranje nakon starta
					if (isRunning || errorDetected)
					{
						this.Logger.LogInfo(msgPrefix + " Ne mogu kopirati datoteke. Radim .request datoteku.");
						return CreateRequest(fromVersion, fromFolder, tmpInstallFolder, BeforeRunRequestAction.CopyDatafiles, "*APLIK_*");
					}
				}
			}

			return CytaviaExitStatus.Ok;
		}

		/// <summary>
		/// The temp folder is recreated and the archive extracted up to four times, waiting 1, 2
		/// and then 3 seconds between attempts; the last failing status is returned. After a
		/// successful extraction the package file is deleted unless deletePackageFileOnSuccess is
		/// false, and a failed delete is only logged. Then the previous version is merged in and
		/// the temp folder is renamed into place.
		/// </summary>
		public CytaviaExitStatus Install(string packageFileName, IPackageDetails packageUpdateData, bool deletePackageFileOnSuccess = true)
		{
			packageUpdateData.CheckNotNull(nameof(packageUpdateData));
			// install folder
			var installFolder = this.GetInstallFolderForVersion(packageUpdateData.NewVersion);

			// temp folder
			var tmpFolder = this.GetTmpFolder(installFolder);

			var retryMaxCount = 3;
			var retryCounter = 1;
			var sleepMilliSeconds = 1000;
			CytaviaExitStatus status;
			while (true)
			{
				status = this.CreateTmpFolder(tmpFolder);
				if (status == CytaviaExitStatus.Ok)
				{
					status = this.Extract(packageFileName, tmpFolder);
					if (status == CytaviaExitStatus.Ok)
					{
						if (!deletePackageFileOnSuccess)
						{
							// ostaviti zip datoteku na disku
							break;
						}

						// check is zip uklonjen s diska
						FileSystemWrapper.WaitReady(packageFileName);
						if (!FileSystemWrapper.FileDelete(packageFileName).Failure)
						{
							break;
						}

						this.Logger.LogError($"Ne mogu obrisati {packageFileName}");
						break;
					}
				}

				if (retryCounter > retryMaxCount)
				{
					return status;
				}

				Thread.Sleep(sleepMilliSeconds * retryCounter);
				retryCounter++;
			}

			// CurrentVersion from the package details decides whether there is anything to merge.
			status = this.MergePrevVersion(packageUpdateData.CurrentVersion, tmpFolder);
			if (status != CytaviaExitStatus.Ok)
			{
				return status;
			}

			return this.RenameTmpToInstallFolder(tmpFolder, installFolder);
		}
	}
}
