/*
 * Starts the newest runnable local version of a program as a hidden process and reports the
 * outcome as a RunResult. Execute expands environment variables and special folders in the base
 * folder, asks the version finder for a version subfolder, and stops if a process with the same
 * name is already running. It then lets the before-run handler act, checks cancellation, and
 * starts folder/version/command with the base folder as working directory. After a short wait in
 * CheckProcessEarlyExit, only a process that has already exited with a nonzero code changes
 * Result. Any exception becomes ErrProcessingUnhandled.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.Update;
using JetBrains.Annotations;

// ReSharper disable AccessToStaticMemberViaDerivedType
// ReSharper disable ClassNeverInstantiated.Global
// ReSharper disable UnusedMember.Global
namespace SyreLia.Services
{
    public class RunProgram: IRunProgram
    {
        private readonly IBeforeRunRequestHandler _beforeRunRequestHandler;
        private readonly ILastRunnableLocalVersionFinder _lastRunnableLocalVersionFinder;
        private readonly Pelneto.Log.ILogger _logger;
        /// <summary>
        /// The token is checked only once, just before the process starts; it does not stop the
        /// early-exit wait or the started process.
        /// </summary>
        private readonly CancellationToken _ct;

        public RunProgram(IBeforeRunRequestHandler beforeRunRequestHandler, ILastRunnableLocalVersionFinder lastRunnableLocalVersionFinder, 
            Pelneto.Log.ILogger logger, CancellationToken ct)
        {
            _beforeRunRequestHandler = beforeRunRequestHandler;
            _lastRunnableLocalVersionFinder = lastRunnableLocalVersionFinder;
            _logger = logger;
            _ct = ct;
        }

        public RunResult Execute(string name, string command, string folder, string args)
        {
            DefaultConfigSimple.SetDefaultCurrentThreadName("Service" + name);
            var func = $"{nameof(RunProgram)}.{nameof(Execute)} {name}";
            // Version stays empty and Result stays default until a step sets them, so each early
            // return carries only what has been filled in so far.
            var runResult = new RunResult
            {
                Name = name,
                Version = string.Empty,
                Result = default(CytaviaExitStatus)
            };

            _logger.LogDebug3($"{func}: prepare...");

            try
            {
                folder = Environment.ExpandEnvironmentVariables(folder);
                folder = Pelneto.FileSystem.FsUtil.ReplaceSpecialFolders(folder);

                // The result names a version subfolder under folder; an empty or whitespace result
                // means there is nothing to run.
                var runnableVersion = _lastRunnableLocalVersionFinder.Find(folder, command);

                if (string.IsNullOrWhiteSpace(runnableVersion))
                {
                    _logger.LogError($"{func} ne postoji instalacija {command} u: {folder}");
                    runResult.Result = CytaviaExitStatus.ErrCoreProgramExeNotFound;
                    return runResult;
                }
                runResult.Version = runnableVersion;
                // The check uses the file name without its extension, e.g. "tool.exe" becomes
                // "tool", so a running process of any version blocks the start.
                if (ProcessWrapper.IsProcessRunning(Path.GetFileNameWithoutExtension(command)))
                {
                    _logger.LogDebug2($"{func} proces radi.");
                    runResult.Result = CytaviaExitStatus.ProcessIsRunning;
                    return runResult;
                }

                // The handler is reached only when no instance is running, and a false return
                // aborts the start with ErrProcessing.
                if (!_beforeRunRequestHandler.HandleBeforeRunRequests(runnableVersion, folder))
                {
                    _logger.LogError($"{func} ne mogu pokrenuti {command} u: {folder}");
                    runResult.Result = CytaviaExitStatus.ErrProcessing;
                    return runResult;
                }

                // For example, folder C:\apps, version 1.2.0 and command tool.exe give
                // C:\apps\1.2.0\tool.exe, while the working directory stays C:\apps.
                var exeFileName = Path.Combine(Path.Combine(folder, runnableVersion), command);
                var procStartInfo = new ProcessStartInfo(exeFileName)
                {
                    Arguments = args,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WorkingDirectory = folder,
                };

                if (_ct.IsCancellationRequested)
                {
                    _logger.LogInfo($"{func}: ne startam {exeFileName} radi CancellationRequested");
                    runResult.Result = CytaviaExitStatus.ErrProcessingCancel;
                    return runResult;
                }
                _logger.LogDebug2($"{func}: prije starta {exeFileName} {args}");
                using (var res = Process.Start(procStartInfo))
                {
                    // ProcessId is set right after the start, so it is reported even when the
                    // process is still running when Execute returns.
                    runResult.ProcessId = res.Id;
                    CheckProcessEarlyExit(res);

                    // hasExited?
                    if (res.HasExited)
                    {
                        runResult.ExitCode = res.ExitCode;
                        // A zero exit code, or a process still running after the wait, leaves
                        // Result at the default CytaviaExitStatus.
                        if (res.ExitCode != 0)
                        {
                            // A nonzero exit code is mapped onto CytaviaExitStatus only when the enum
                            // defines that value; any other code becomes UnknownError, and the raw
                            // code stays in ExitCode.
                            if (!Enum.IsDefined(typeof(CytaviaExitStatus), res.ExitCode))
                                runResult.Result = CytaviaExitStatus.UnknownError;
                            else
                                runResult.Result = (CytaviaExitStatus)res.ExitCode;

                            return runResult;
                        }
                    }
                }
                return runResult;
            }
            catch (Exception ex)
            {
                _logger.LogException(func, ex);
                // This covers failures from every step, including Process.Start. Version and
                // ProcessId keep whatever values were set before the failure.
                runResult.Result = CytaviaExitStatus.ErrProcessingUnhandled;
                return runResult;
            }
        }

        /// <summary>
        /// Polls until the process exits or the step budget runs out. With the defaults, maxSteps =
        /// 1000 / 50 = 20 sleeps of 50 ms, about one second at most. An iterSleepInMs larger than
        /// maxWait gives zero steps and no wait.
        /// </summary>
        private static void CheckProcessEarlyExit(Process res, int maxWait = 1000, int iterSleepInMs = 50)
        {
            var maxSteps = maxWait / iterSleepInMs;
            while (!res.HasExited && maxSteps-- > 0)
                Thread.Sleep(iterSleepInMs);
        }
    }
}
