using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Pelneto.Config
{
    /// <summary>
    /// Contains a default simple configuration for master programs that use data/log folders.
    /// </summary>
    public static class DefaultConfigSimple
    {
        /// <summary>
        /// Deletes all files older than keepLogsFor in given logFolders.
        /// </summary>
        /// <param name="logFolder">Folder in which the log file is found.</param>
        /// <param name="keepLogsFor">Number of days to keep files for.</param>
        /// <param name="logFoldersToClean">
        /// Additional folders where you need to delete the old files, thus the number of days to keep files for set in keepLogsFor are applied.
        /// </param>
        public static void DeleteFiles(string logFolder, string keepLogsFor, List<string> logFoldersToClean = null)
        {
            // With no list only logFolder is cleaned; with a list, logFolder is appended to the
            // caller's own list, which stays changed afterwards, and Contains compares
            // case-sensitively.
            if (logFoldersToClean == null)
            {
                //delete only the old logs in the log folder
                FsHelper.DeleteOldLogs(keepLogsFor, new List<string> { logFolder });
                return;
            }
            //If logFolder is not yet in the list, add it.
            if (!string.IsNullOrWhiteSpace(logFolder) && !logFoldersToClean.Contains(logFolder))
                logFoldersToClean.Add(logFolder);

            //delete only the old logs in the given old folders
            FsHelper.DeleteOldLogs(keepLogsFor, logFoldersToClean);
        }

        /// <summary>
        /// Gets the ID of the current process.
        /// </summary>
        /// <returns>An ID of the current process.</returns>
        public static int GetCurrentProcessId()
        {
            // Process holds an operating system handle; the using block releases it once the Id
            // has been read.
            using (Process thisProc = Process.GetCurrentProcess())
            {
                return thisProc.Id;
            }
        }

        /// <summary>
        /// Configures the minimum number of worker thread and IO threads of the ThreadPool.
        /// </summary>
        /// <param name="logger">
        /// The logger to be used to log messages.
        /// </param>
        /// <param name="defaultMinWorkerThreads">
        /// Default number of minimum worker threads.
        /// </param>
        /// <param name="defaultMinIOCThreads">
        /// Default number of minimum IO threads.
        /// </param>
        public static void ConfigureThreadPool(ILogger logger, int defaultMinWorkerThreads = 20, int defaultMinIOCThreads = 20)
        {
            logger.CheckNotNull(nameof(logger));
            int minWorker, minIOC;
            ThreadPool.GetMinThreads(out minWorker, out minIOC);

            int maxWorker, maxIOC;
            ThreadPool.GetMaxThreads(out maxWorker, out maxIOC);
            // SetMinThreads returns false when a minimum exceeds the matching maximum, so the
            // targets are capped at the current maximums first.
            if (defaultMinWorkerThreads > maxWorker)
                defaultMinWorkerThreads = maxWorker;
            if (defaultMinIOCThreads > maxIOC)
                defaultMinIOCThreads = maxIOC;

            // SetMinThreads is called when either minimum is below its target, and it sets both,
            // so the other can drop: current (32, 4) with targets (20, 20) becomes (20, 20).
            if (minWorker < defaultMinWorkerThreads || minIOC < defaultMinIOCThreads)
            {
                // A false result leaves the pool unchanged and is only logged as a warning.
                if (ThreadPool.SetMinThreads(defaultMinWorkerThreads, defaultMinIOCThreads))
                    logger.LogDebug("Changed minimum threads from (" + minWorker + ", " + minIOC + ") to (" + defaultMinWorkerThreads + ", " + defaultMinIOCThreads + ")");
                else
                {
                    logger.LogWarning("Cannot change minimum threads from (" + minWorker + ", " + minIOC + ") to (" + defaultMinWorkerThreads + ", " + defaultMinIOCThreads + ")");
                }
            }
            else
            {
                logger.LogDebug("Minimum threads (" + minWorker + ", " + minIOC + ")");
            }
        }

        /// <summary>
        /// Creates a file name by composing file name parts.
        /// </summary>
        /// <param name="dataFolder">Data folder in which the file is located.</param>
        /// <param name="baseFileName">Base file name.</param>
        /// <param name="suffix">File name extension.</param>
        /// <param name="forDay">A 'yyyy.MM.dd' string that suffixes the file name, before the suffix.</param>
        /// <returns>A file name by composing file name parts.</returns>
        /// <exception cref="ArgumentException">When one of the parameters is not valid.</exception>
        /// <example>
        /// CytaviaLegion.Data.ErrorLog.log
        /// </example>
        /// <example>
        /// CytaviaLegion.LogData.Debug.2012.11.26.log
        /// </example>
        public static string MakeFileName(string dataFolder, string baseFileName, string suffix, string forDay)
        {
            // No part is checked here: an empty forDay yields "base..suffix", and a null
            // dataFolder makes Path.Combine throw.
            return Path.Combine(dataFolder, baseFileName + "." + forDay + "." + suffix);
        }

        /// <summary>
        /// Names <see cref="Thread.CurrentThread"/> with the given name, only if it is not already named.
        /// </summary>
        /// <param name="name">The default name of the current thread, unless it was named before.</param>
        /// <returns>The name of the current thread.</returns>
        public static string SetDefaultCurrentThreadName(string name)
        {
            var threadName = Thread.CurrentThread.Name;
            // Thread.Name can be assigned only once per thread on .NET Framework, so an existing
            // non-blank name is returned rather than overwritten; null, empty or whitespace counts
            // as unnamed.
            if (string.IsNullOrWhiteSpace(threadName))
            {
                Thread.CurrentThread.Name = name;
                return name;
            }
            return threadName;
        }

        /// <summary>
        /// Gets the installation folder of the given program legion by finding the data folder.
        /// </summary>
        /// <param name="thisProgramLegion"><see cref="Legion"/></param>
        /// <returns>The installation folder of the given program legion.</returns>
        /// <example>c:\Program Files\Pelneto\Cytavia, if the data folder is in c:\Program Files\Pelneto\Cytavia\Data.</example>
        public static string GetInstallFolder(Legion thisProgramLegion)
        {
            string instDir;
            switch (thisProgramLegion)
            {
                case Legion.cytavia:
                    instDir = Environment.GetEnvironmentVariable("CytaviaLegionLocation");
                    break;
                case Legion.alaska:
                    instDir = Environment.GetEnvironmentVariable("AlaskaLegionLocation");
                    break;
                default:
                    instDir = Environment.GetEnvironmentVariable("CytaviaLegionLocation"); //default to Cytavia
                    break;
            }
            // The environment variable is accepted only when it names a folder with a "data"
            // subfolder.
            if (!string.IsNullOrWhiteSpace(instDir) && DirectoryEx.Exists(Path.Combine(instDir, "data")))
                return instDir;

            //try executable location
            const string dataDir = "data";
            // Fallbacks are tried in order, each needing a "data" subfolder: the folder derived
            // from the startup path, the folder above it, then the default Pelneto folder.
            var installDir = FsUtil.GetParentPath(SystemInfo.GetStartupPath());
            if (DirectoryEx.Exists(Path.GetFullPath(Path.Combine(installDir, dataDir))))
                return installDir;

            //try location above executable
            var installDirUp = FsUtil.GetParentPath(installDir);
            if (DirectoryEx.Exists(Path.GetFullPath(Path.Combine(installDirUp, dataDir))))
                return installDirUp;

            //if not in Pelneto, try the default Pelneto folder
            if (Path.GetFileNameWithoutExtension(installDirUp) != "Pelneto")
            {
                // Reached only when installDirUp is not itself named "Pelneto".
                instDir = SystemInfo.GetDefaultPelnetoFolder();
                if (DirectoryEx.Exists(Path.Combine(instDir, dataDir)))
                    return instDir;
            }

            // An empty string, never null, means no install folder was found; callers must test
            // for it.
            return string.Empty;
        }
    }
}
