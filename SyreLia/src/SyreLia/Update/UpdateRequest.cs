/*
 * Builds the description of one pending update: the locally installed version of a program and the
 * deploy technology to request for the new build. Create reads the update config and, for the
 * updater core packet, the JalroNexInfo argument. It finds the local version in one of three ways
 * and then asks the policy manager to choose a deploy technology. After Create, the read-only
 * properties describe the request.
 */
using System;

using Pelneto;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Util;

using SyreLia.Configuration;

namespace SyreLia.Update
{
    public class UpdateRequest
    {
        /// <summary>
        /// Fixed title from which Create derives the baseline deploy technology. That baseline is
        /// used whenever no installed executable can be inspected.
        /// </summary>
        private const string LOCK_CAL_MANAGER_NET_FRAMEWORK = "SyreLia.x86.net48";

        private readonly ILogger _logger;
        private readonly UpdateDeployTechnologyPolicyManager _updateNetFrameworkPolicyManager;
        private readonly ILastRunnableLocalVersionFinder _lastRunnableVersionDetector;

        /// <summary>
        /// Create never sets this property, so callers must set it themselves.
        /// </summary>
        public string NewVersion { get; set; }

        public CytaviaUpdatePacket Packet { get; private set; }

        public bool IsReady { get; private set; }

        public string OldLocalVersion { get; private set; }

        public DeployTechnology RequestNetFrameworkBuild { get; private set; }

        /// <summary>
        /// Zadan je u trenu kad je je host dohvatio sve informacije o potrebnim buildovima.
        /// </summary>
        public DateTimeOffset Created { get; private set; }

        public UpdateRequest(ILogger logger, ILastRunnableLocalVersionFinder lastRunnableVersionFinder, UpdateDeployTechnologyPolicyManager updateNetFrameworkPolicyManager)
        {
            _logger = logger;
            _lastRunnableVersionDetector = lastRunnableVersionFinder;
            _updateNetFrameworkPolicyManager = updateNetFrameworkPolicyManager;
        }

        /// <summary>
        /// Both exits set IsReady, OldLocalVersion, RequestNetFrameworkBuild and Created and then
        /// return true. A missing deploy folder takes the early exit.
        /// </summary>
        public bool Create(IUpdateConfig updateConfig, JalroNexInfo jalroNexInfo)
        {
            Preconditions.CheckNotNull(updateConfig, nameof(updateConfig));

            string productName = updateConfig.ProgramName;
            string localEntry = "UpdateRequest.Create(" + updateConfig.ProgramName + ")";

            Packet = updateConfig.UpdatePacket;

            DeployTechnology currentNetFrameworDeployTechnology = DeployTechnologyDetector.DeployTechnologyFromTitle(LOCK_CAL_MANAGER_NET_FRAMEWORK);
            // This first selection starts from the fixed title. It becomes the result when the
            // folder is missing or when later detection cannot improve on it.
            DeployTechnology selectedNetFrameworDeployTechnology = _updateNetFrameworkPolicyManager.SelectDeployTechnology(currentNetFrameworDeployTechnology);

            string localVersion = string.Empty;
            string deployFolder = updateConfig.UpdateFolder;
            string pathToLocalAppExe = string.Empty;

            // The updater core reads its version from jalroNexInfo instead of a deploy folder,
            // so jalroNexInfo must not be null for this packet.
            if (updateConfig.UpdatePacket == CytaviaUpdatePacket.JALRONEX_CORE)
            {
                localVersion = jalroNexInfo.Version;
                pathToLocalAppExe = jalroNexInfo.FullPath;
            }
            else if (!DirectoryEx.Exists(deployFolder))
            {
                _logger.LogDebug(localEntry + " ne postoji folder " + deployFolder);

                // A missing deploy folder means nothing is installed. The request gets an empty
                // old version and the baseline selection.
                IsReady = true;
                RequestNetFrameworkBuild = selectedNetFrameworDeployTechnology;
                OldLocalVersion = string.Empty;
                Created = DateTimeOffset.UtcNow;
                return true;
            }
            else
            {
                // moze biti neshipani EL build
                if (updateConfig.UpdateType == CytaviaUpdateType.EL)
                {
                    // EL builds keep the executable directly in the deploy folder, so the version
                    // is read from that file's assembly.
                    pathToLocalAppExe = System.IO.Path.Combine(deployFolder, productName + ".exe");
                    localVersion = ProgramCalVers.GetAssemblyVersion(pathToLocalAppExe);
                }
                else
                {
                    // Other builds sit in versioned subfolders. For example, the version "2.1" and
                    // the product "App" give deployFolder\2.1\App.exe.
                    localVersion = _lastRunnableVersionDetector.Find(deployFolder);
                    if (string.IsNullOrWhiteSpace(localVersion))
                        localVersion = string.Empty;
                    else
                        pathToLocalAppExe = System.IO.Path.Combine(deployFolder, localVersion, productName + ".exe");
                }
            }

            _logger.LogDebug2(localEntry + " lokalna verzija " + localVersion);

            DeployTechnology currentDeployTechnology = currentNetFrameworDeployTechnology;

            if (string.IsNullOrWhiteSpace(localVersion))
            {
                // With no local version, selection is made again from the baseline technology.
                selectedNetFrameworDeployTechnology = _updateNetFrameworkPolicyManager.SelectDeployTechnology(currentDeployTechnology);
            }
            else if (updateConfig.UpdatePacket != CytaviaUpdatePacket.SYRELIA)
            {

                // Detects the technology of the installed executable. For the updater core packet,
                // this is the path taken from jalroNexInfo.
                currentDeployTechnology = DeployTechnologyDetector.DeployTechnologyFromFile(pathToLocalAppExe);
                // A result of None keeps the baseline selection instead of passing None to the
                // policy manager.
                if (currentDeployTechnology != DeployTechnology.None)
                    selectedNetFrameworDeployTechnology = _updateNetFrameworkPolicyManager.SelectDeployTechnology(currentDeployTechnology);
            }

            IsReady = true;
            OldLocalVersion = localVersion;
            RequestNetFrameworkBuild = selectedNetFrameworDeployTechnology;
            // Created is stamped in UTC only after every lookup has finished.
            Created = DateTimeOffset.UtcNow;
            return true;
        }
    }
}
