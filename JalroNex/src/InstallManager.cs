/*
 * Drives one update run for a locally installed program. It works out the installed version, trims
 * old version folders, gets the package for the next version from a local package cache or by
 * downloading it from the store, passes it to the package installer, and reports the install back
 * to the store. In the multi-folder layout each version lives in its own subfolder of the program
 * folder, and a .disabled marker file in a version folder takes that version out of use. The list
 * of local versions is read once into _cachedLocalVersions and shared by GetLastLocalVersion,
 * DeleteOldVersions and DisableNewerVersions; it is read again after DeleteOldVersions records a
 * change. ExecuteAsync is the entry point and calls the other members in that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.IO;
using Pelneto.FailureHandling;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.Hash;
using Pelneto.Log;
using JalroNex.CytaviaStore;
using JalroNex.Packager;
using JalroNex.StartUp;
using Pelneto.Core.Update;

namespace JalroNex
{
	public class InstallManager : IInstallManager
	{
		private readonly string _projectName;

		private readonly ILogger _logger;
		private readonly IPackageInstaller _packageInstaller;
		private readonly ICytaviaStoreProxy _cytaviaStoreProxy;
		private readonly IApfCache _apfCache;

		/// <summary>
		/// Versions found under the program folder, filled the first time one of the members below
		/// needs them; those members treat the last entry as the newest and walk the list backward.
		/// </summary>
		private List<CalVer> _cachedLocalVersions;

		private const HashType MyHashType = HashType.SHA256;

		public CytaviaUpdatePacket UpdatePacket
		{
			get;
		}

		public CytaviaUpdateType InstallMethod
		{
			get;
		}

		public IJalroNexContext MyContext
		{
			get;
		}

		public string ProtocolVersion
		{
			get;
		}

		/// <summary>
		/// Only context is required, and each missing collaborator is built here. The program name
		/// falls back to the last part of the program folder path, so folder C:\Apps\Foo with no
		/// program name gives Foo. That name decides the update packet and install method, which
		/// must be known before the installer and the store proxy are created. The package cache is
		/// built only when a cache folder is set, and it receives the store proxy, so the proxy
		/// must be assigned first; without a cache folder ExecuteAsync downloads from the store.
		/// </summary>
		public InstallManager(IJalroNexContext context, ICytaviaStoreProxy cytaviaStoreProxy = null, IPackageInstaller packageInstaller = null, IApfCache apfCache = null)
		{
			context.CheckNotNull(nameof(context));
			MyContext = context;
			ProtocolVersion = "7";
			_logger = context.Logger;
			_packageInstaller = packageInstaller;
			_cytaviaStoreProxy = cytaviaStoreProxy;
			_apfCache = apfCache;
			_projectName = Path.GetFileName(MyContext.FolderName);
			string programName = MyContext.ProgramName;
			if (string.IsNullOrWhiteSpace(programName))
			{
				programName = _projectName;
			}

			UpdatePacket = CytaviaUpdateConvention.GetPacketFromProgramName(programName);
			InstallMethod = CytaviaUpdateConvention.GetUpdateTypeFromPacket(UpdatePacket);
			if (packageInstaller == null)
			{
				_packageInstaller = new PackageInstaller(MyContext, InstallMethod, programName, MyHashType);
			}

			if (cytaviaStoreProxy == null)
			{
				_cytaviaStoreProxy = new CytaviaStore.CytaviaStoreProxy(MyContext, _projectName, InstallMethod, MyHashType, MyContext.CytaviaStoreUri, MyContext.CytaviaStoreVersion, MyContext.MainCancellationToken);
			}

			if (apfCache == null)
			{
				var cacheFolder = context.CacheFolder;
				if (!string.IsNullOrWhiteSpace(cacheFolder))
				{
					_apfCache = new ApfCache(cacheFolder, _cytaviaStoreProxy);
				}
			}
		}

		internal void CacheLocalVersions(string folderName)
		{
			var pcv = new ProgramCalVers(folderName);
			_cachedLocalVersions = pcv.GetLastVersions();
		}

		/// <summary>
		/// Returns the installed version as text, or "0.0.0" when nothing usable is found or any
		/// exception occurs. For a single-exe install it reads the file version of the executable
		/// in the program folder, adding .exe when the name has no extension, so Foo becomes
		/// Foo.exe. Otherwise it returns the newest cached version whose folder has no .disabled
		/// marker: with versions 24.1.0, 24.2.0 and 24.3.0, and 24.3.0 disabled, the result is
		/// 24.2.0.
		/// </summary>
		internal string GetLastLocalVersion(string projectName)
		{
			try
			{
				if (InstallMethod == CytaviaUpdateType.SingleExe)
				{
					if (string.IsNullOrWhiteSpace(Path.GetExtension(projectName)))
					{
						projectName += ".exe";
					}

					var fullPath = Path.Combine(MyContext.FolderName, projectName);
					return this.GetVersion(fullPath);
				}

				if (_cachedLocalVersions == null)
				{
					CacheLocalVersions(MyContext.FolderName);
				}

				if (_cachedLocalVersions.Count < 1)
				{
					_logger.LogError("Ne postoji instalacija " + projectName + " u: " + MyContext.FolderName);
					return "0.0.0";
				}

				for (var i = _cachedLocalVersions.Count - 1; i >= 0; i--)
				{
					var result = _cachedLocalVersions[i].ToString();
					var disabledFlagFile = Path.Combine(Path.Combine(MyContext.FolderName, result), ".disabled");
					if (FileEx.Exists(disabledFlagFile))
					{
						continue;
					}

					return result;
				}
			}
			catch (Exception e)
			{
				_logger.LogException("", e);
			}
			return "0.0.0";
		}

		/// <summary>
		/// Removes surplus version folders in the multi-folder layout. It keeps the installed
		/// version plus versionsToKeep - 1 others. Walking from newest to oldest, the installed
		/// version is skipped without being counted, and each other version uses up one of
		/// versionsToKeep. Once that reaches zero, a version is deleted if the installed version
		/// was already passed, making it older, or if it has a .disabled marker. Example with 1 to
		/// 5, installed 4 and versionsToKeep 2: 5 is counted and kept, 4 is skipped, and 3, 2 and 1
		/// are deleted.
		/// </summary>
		internal void DeleteOldVersions(string lastLocalVersion, int versionsToKeep)
		{
			if (InstallMethod != CytaviaUpdateType.MultipleExe)
			{
				// samo za program instalirane u vlastiti folder
				return;
			}

			if (versionsToKeep < 1)
			{
				// ne uklanja niti prethodnu niti tekuću verziju
				return;
			}

			if (lastLocalVersion == "0.0.0")
			{
				return;
			}

			try
			{
				if (_cachedLocalVersions == null)
				{
					CacheLocalVersions(MyContext.FolderName);
				}

				// With no more versions than the keep count there is nothing to trim; the
				// installed version is part of this count.
				if (_cachedLocalVersions.Count <= versionsToKeep)
				{
					return;
				}

				var hasChange = false;
				var currentVerFounded = false;
				for (var i = _cachedLocalVersions.Count - 1; i >= 0; i--)
				{
					var checkingVersion = _cachedLocalVersions[i].ToString();
					if (lastLocalVersion == checkingVersion)
					{
						// brojimo locale - ne nuklanjamo tekuću instalaciju
						currentVerFounded = true;
						continue;
					}

					versionsToKeep--;
					if (versionsToKeep >= 1)
					{
						// sačuvati: tekuću verziju + jednu prethodnu
						continue;
					}

					// obrisati: sve starije
					var pathForDelete = Path.Combine(MyContext.FolderName, checkingVersion);
					if (currentVerFounded || FileEx.Exists(Path.Combine(pathForDelete, ".disabled")))
					{
						// prethodne verzije: ne trebaju
						// obrisati: verzije za koje je kao disabled
						try
						{
							if (DirectoryEx.Exists(pathForDelete))
							{
								DirectoryEx.Delete(pathForDelete, true);
							}
							else
							{
								// ako postoji pathForDelete+".0" to izbrisati
								var x = pathForDelete + ".0";
								if (DirectoryEx.Exists(x))
								{
									DirectoryEx.Delete(x, true);
								}
							}

							// A change is recorded even when neither folder existed, and that
							// still triggers the reload below.
							hasChange = true;
						}
						catch (Exception e)
						{
							_logger.LogException("Ne mogu obrisati " + pathForDelete, e);
						}
					}
				}

				if (hasChange)
				{
					// Reloads the list so later calls in the same run do not see deleted versions.
					CacheLocalVersions(MyContext.FolderName);
				}
			}
			catch (Exception e)
			{
				_logger.LogException("", e);
			}
		}

		/// <summary>
		/// Writes an empty .disabled marker into the folder of each cached version newer than
		/// newVersion, so GetLastLocalVersion on a later run skips those versions; existing markers
		/// are left as they are. It returns how many markers were created, and a failure on one
		/// version is logged while the loop goes on. Example: cached 1, 2 and 3 with newVersion 2
		/// marks only 3. If newVersion cannot be parsed, the exception is logged and 0 is returned.
		/// </summary>
		internal int DisableNewerVersions(string newVersion)
		{
			if (InstallMethod != CytaviaUpdateType.MultipleExe)
			{
				// samo za program instalirane u vlastiti folder
				return 0;
			}

			var createdCount = 0;
			try
			{
				var calVersion = new CalVer(newVersion);
				if (_cachedLocalVersions == null)
				{
					CacheLocalVersions(MyContext.FolderName);
				}

				if (_cachedLocalVersions.Count < 1)
				{
					return 0;
				}
				for (var i = _cachedLocalVersions.Count - 1; i >= 0; i--)
				{
					var checkingVersion = _cachedLocalVersions[i];
					if (checkingVersion <= calVersion)
					{
						// nove verzije treba disable-ati
						continue;
					}

					var disabledFlagFile = Path.Combine(ProgramCalVers.OldVersionWorkaround(MyContext.FolderName, checkingVersion.ToString()), ".disabled");
					if (FileEx.Exists(disabledFlagFile))
					{
						// već je disabled
						continue;
					}

					try
					{
						FileEx.WriteAllText(disabledFlagFile, string.Empty);
						_logger.LogInfo("Napravljen " + disabledFlagFile);
						createdCount++;
					}
					catch (Exception e)
					{
						_logger.LogException("Ne mogu napraviti " + disabledFlagFile, e);
					}
				}
			}
			catch (Exception e)
			{
				_logger.LogException("", e);
			}

			return createdCount;
		}

		/// <summary>
		/// Returns Ok when the program is already current, or when a new version was installed and
		/// reported; any other status ends the run. Getting and installing the package is tried at
		/// most twice. With a package cache, the cache supplies both the package file and its
		/// details; otherwise the store is asked for details relative to lastLocalVersion and the
		/// package is downloaded. The post-install report goes to the store proxy in both cases.
		/// </summary>
		public async Task<CytaviaExitStatus> ExecuteAsync(int versionsToKeep)
		{
			// prije svega
			var prepResult = _packageInstaller.PrepareLocalFolder();
			if (prepResult != CytaviaExitStatus.Ok)
			{
				return prepResult;
			}

			try
			{
				var lastLocalVersion = this.GetLastLocalVersion(_projectName);
				// Trimming happens before any package is fetched, and only when some version is
				// already installed.
				if (InstallMethod == CytaviaUpdateType.MultipleExe && !string.IsNullOrWhiteSpace(lastLocalVersion) && lastLocalVersion != "0.0.0")
				{
					this.DeleteOldVersions(lastLocalVersion, versionsToKeep);
				}

				var retry = 2;
				CytaviaExitStatus status;
				do
				{
					status = CytaviaExitStatus.UnexpectedExceptionInMethodExecute;
					IPackageDetails packageDetails;
					string packageFileName;
					if (_apfCache != null)
					{
						var cacheReply = await _apfCache.GetPackageAsync(_projectName, MyContext.DeployTechnology, lastLocalVersion).ConfigureAwait(false);
						if (!string.IsNullOrWhiteSpace(cacheReply.ErrorMessage))
						{
							return CytaviaExitStatus.ElmeNexurationInvalid;
						}
						
						packageFileName = cacheReply.PackageFileName;
						packageDetails = cacheReply.PackageUpdateData;

						// do never make the update if both version numbers are the same
						if (packageDetails.NewVersion == packageDetails.CurrentVersion)
						{
							_logger.LogInfo("Aktualna verzija za " + _packageInstaller.ProgramName + " je " + packageDetails.NewVersion + ". OK.");
							return CytaviaExitStatus.Ok;
						}
					}
					else
					{
						var packagedUpdateReply = await _cytaviaStoreProxy.GetPacketDetailsAsync(lastLocalVersion, MyContext.DeployTechnology).ConfigureAwait(false);
						if (packagedUpdateReply.Failure)
						{
							return CytaviaExitStatus.CytaviaStoreResponseWithUnkownError;
						}

						packageDetails = packagedUpdateReply.Value;
						if (!string.IsNullOrWhiteSpace(packageDetails.ErrorMessage))
						{
							// while not null, we may not make update (error from CytaviaStore)
							return CytaviaExitStatus.ElmeNexurationInvalid;
						}

						// do never make the update if both version numbers are the same
						if (packageDetails.NewVersion == packageDetails.CurrentVersion)
						{
							_logger.LogInfo("Aktualna verzija za " + _packageInstaller.ProgramName + " je " + packageDetails.NewVersion + ". OK.");
							return CytaviaExitStatus.Ok;
						}

						status = await _cytaviaStoreProxy.DownloadAsync(packageDetails).ConfigureAwait(false);
						if (status != CytaviaExitStatus.Ok)
						{
							return status;
						}

						packageFileName = _cytaviaStoreProxy.PackageFileName;
					}

					status = _packageInstaller.Install(packageFileName, packageDetails);

					if (status == CytaviaExitStatus.Ok)
					{
						// Newer version folders are disabled before the report is sent, so a
						// failed report still leaves the new version as the one
						// GetLastLocalVersion picks on a later run; the returned count is not
						// used.
						this.DisableNewerVersions(packageDetails.NewVersion);

						var postInstallReply = await _cytaviaStoreProxy.PostInstallOkAsync(packageDetails.CurrentVersion, packageDetails.NewVersion, MyContext.DeployTechnology).ConfigureAwait(false);
						if (postInstallReply.Failure)
						{
							_logger.LogError(nameof(InstallManager) + "." + nameof(ExecuteAsync) + ": " + postInstallReply.Error);
							return CytaviaExitStatus.CytaviaStoreResponseWithUnkownError;
						}

						// The store reply is expected to start with "id=", so "id=42" logs
						// delivery id 42. Any other reply is logged as an error, but the run still
						// returns Ok.
						var packageDeliveryId = postInstallReply.Value;
						if (packageDeliveryId.StartsWith("id="))
						{
							var deliveryId = packageDeliveryId.Substring(3);
							_logger.LogInfo("Instalirana nova verzija za " + _packageInstaller.ProgramName + ": " + packageDetails.NewVersion + " deliveryId=" + deliveryId);
						}
						else
						{
							_logger.LogError("Instalirana nova verzija za " + _packageInstaller.ProgramName + ": " + packageDetails.NewVersion + " delivery info=" + packageDeliveryId);
						}

						return CytaviaExitStatus.Ok;
					}

					retry--;
					_logger.LogInfo($"Instalacija nije uspjela ({status}). Ostaje {retry} pokušaj(a).");
					// After a failed install the next pass asks the cache or store for a package
					// relative to 0.0.0, as if nothing were installed; with retry starting at 2,
					// exactly one such extra pass happens.
					lastLocalVersion = "0.0.0";
				}
				while (retry > 0);

				return status;
			}
			catch (Exception e)
			{
				_logger.LogException("", e);
				return CytaviaExitStatus.ElmeNexurationInvalid;
			}
		}

		/// <summary>
		/// Reads the file version resource of the given file; a blank path, a missing file, a file
		/// without a version or an exception all give "0.0.0".
		/// </summary>
		private string GetVersion(string fullPath)
		{
			if (string.IsNullOrWhiteSpace(fullPath))
			{
				return "0.0.0";
			}

			try
			{
				if (FileEx.Exists(fullPath))
				{
					var version = FileVersionInfo.GetVersionInfo(fullPath).FileVersion;
					return version ?? "0.0.0";
				}
			}
			catch (Exception e)
			{
				_logger.LogException("InstallManager.GetVersion('" + fullPath + "')", e);

			}

			return "0.0.0";
		}
	}
}
