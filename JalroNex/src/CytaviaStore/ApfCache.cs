/*
 * Keeps a local folder of downloaded update packages so that a package fetched once can be reused
 * instead of downloaded again. ApfCache asks the store proxy for the package details of a local
 * version. It checks any cached copy by size and SHA-512 through the proxy. It then either
 * downloads and copies the proxy's file into the cache, or copies the cached file to the proxy's
 * PackageFileName. Failures are reported through the returned DTO's ErrorMessage, and successes
 * set it to an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Pelneto.Core;
using Pelneto.FileSystem;
using Pelneto.Hash;

namespace JalroNex.CytaviaStore
{
    public class ApfCache : IApfCache
    {
        /// <summary>
        /// Supplies package details, hash checks and downloads, plus the InstallFolder and
        /// PackageFileName paths that GetPackageAsync copies to and from.
        /// </summary>
        private readonly ICytaviaStoreProxy _cytaviaStoreProxy;

        public string RootFolder { get; }

        public ApfCache(string rootFolder, ICytaviaStoreProxy cytaviaStoreProxy)
        {
            RootFolder = rootFolder;
            _cytaviaStoreProxy = cytaviaStoreProxy;
        }


        /// <summary>
        /// Returns the package to install for localVersion. The first failed check returns a DTO
        /// holding only ErrorMessage. On success PackageFileName is the proxy's copy of the
        /// package. When no newer version exists, the DTO carries the details but PackageFileName
        /// is not set.
        /// </summary>
        public async Task<PackageDataDTO> GetPackageAsync(string projectName, DeployTechnology deployTechnology, string localVersion)
        {
            string methodName = "ApfCache.GetPackageAsync";

            // Arguments are checked before any folder is created, so invalid input leaves the disk
            // unchanged.
            if (deployTechnology == DeployTechnology.Unknown)
            {
                var failure = new PackageDataDTO();
                failure.ErrorMessage = $"{methodName} parametar {deployTechnology} is Unknown.";
                return failure;
            }

            if ( String.IsNullOrWhiteSpace(projectName) )
            {
                var failure = new PackageDataDTO();
                failure.ErrorMessage = methodName + " parametar projectName nije naveden.";
                return failure;
            }

            if (string.IsNullOrWhiteSpace(localVersion))
            {
                var failure = new PackageDataDTO();
                failure.ErrorMessage = methodName + " parametar localVersion nije naveden.";
                return failure;
            }

            var dr = FileSystemWrapper.DirectoryCreate(RootFolder);
            if (dr.Failure)
            {
                var failure = new PackageDataDTO();
                failure.ErrorMessage = methodName + " ne mogu napraviti folder " + RootFolder + ".";
                return failure;
            }

            dr = FileSystemWrapper.DirectoryCreate(_cytaviaStoreProxy.InstallFolder);
            if (dr.Failure)
            {
                var failure = new PackageDataDTO();
                failure.ErrorMessage = methodName + " ne mogu napraviti folder " + _cytaviaStoreProxy.InstallFolder + ".";
                return failure;
            }

            var rp = await _cytaviaStoreProxy.GetPacketDetailsAsync(localVersion, deployTechnology).ConfigureAwait(false);
            if (rp.Failure)
            {
                var failure = new PackageDataDTO();
                // The proxy's error text is passed on as it is, without the method name prefix
                // that the other failures carry.
                failure.ErrorMessage = rp.Error;
                return failure;
            }

            IPackageDetails pud = rp.Value;
            if (pud.NewVersion == pud.CurrentVersion)
            {
                // nema novije verzije: ništa se ne preuzima niti kopira
                return new PackageDataDTO() { PackageUpdateData = pud, ErrorMessage = string.Empty };
            }

            var cacheFile = Path.Combine(RootFolder, pud.FileName);
            // The combined path must resolve strictly inside RootFolder. With C:\cache, 'pkg.7z'
            // gives C:\cache\pkg.7z and passes. '..\pkg.7z' resolves to C:\pkg.7z and is rejected,
            // as is an absolute name, which Path.Combine returns unchanged.
            if (!IsInsideFolder(RootFolder, cacheFile))
            {
                var failure = new PackageDataDTO();
                failure.ErrorMessage = methodName + " neispravno ime paketa " + pud.FileName;
                return failure;
            }

            bool err = (!FileEx.Exists(cacheFile));
            if (!err)
            {
                // provjera mora se raditi npr. zbog prekinutog spremanja u prethodnoj sesiji.
                var dictHash = new Dictionary<HashType, string>() { { HashType.Sha512, pud.Sha512 } };
                // Size and SHA-512 from the details must both match; any status other than
                // EC_SUCCESS marks the cached file bad, and err then also means a download is
                // needed.
                err = (_cytaviaStoreProxy.CheckDownoloadedFile(cacheFile, pud.Size, dictHash) != CytaviaExitStatus.EC_SUCCESS);

                // ocigledno je loša, obriši ju
                if (err)
                {
                    // A bad cached file that cannot be deleted ends the call with an error instead
                    // of downloading again.
                    var dr1 = FileSystemWrapper.FileDelete(cacheFile, false);
                    if ( dr1.Failure )
                    {
                        var failure = new PackageDataDTO();
                        failure.ErrorMessage = methodName + " ne mogu obrisati " + cacheFile;
                        return failure;
                    }
                }
            }

            if (err)
            {
                // lokane nema, downloadaj
                var status = await _cytaviaStoreProxy.DownloadAsync(pud).ConfigureAwait(false);
                if ( status != CytaviaExitStatus.EC_SUCCESS )
                {
                    var failure = new PackageDataDTO();
                    failure.ErrorMessage = methodName + " Download failed " + pud.FileName;
                    return failure;
                }

                // After a download the cache is refreshed from the proxy's file, so a later call
                // for the same package can skip the download.
                dr = FileSystemWrapper.FileCopy(_cytaviaStoreProxy.PackageFileName, cacheFile);
                if (dr.Failure)
                {
                    var failure = new PackageDataDTO();
                    failure.ErrorMessage = methodName + " FileCopy failed " + _cytaviaStoreProxy.PackageFileName + " -> " + cacheFile;
                    return failure;
                }
            }
            else
            {
                // A verified cached file is copied to the proxy's PackageFileName, so the result
                // points at the same path whether or not a download happened.
                dr = FileSystemWrapper.FileCopy(cacheFile, _cytaviaStoreProxy.PackageFileName);
                if (dr.Failure)
                {
                    return new PackageDataDTO() { ErrorMessage = "FileCopy failed " + cacheFile + " -> " + _cytaviaStoreProxy.PackageFileName };
                }
            }

            return new PackageDataDTO()
            {
                PackageFileName = _cytaviaStoreProxy.PackageFileName,
                PackageUpdateData = pud,
                ErrorMessage = string.Empty
            };
        }

        /// <summary>
        /// Full paths are compared ignoring case, with a separator appended to the base, so
        /// C:\cache2\x is not inside C:\cache. The base folder itself fails the test, and an empty
        /// baseFolder stands for the current directory.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            var sep = Path.DirectorySeparatorChar.ToString();
            var basePath = Path.GetFullPath(String.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            var baseWithSep = basePath.EndsWith(sep) ? basePath : basePath + sep;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(baseWithSep, StringComparison.OrdinalIgnoreCase);
        }
    }
}
