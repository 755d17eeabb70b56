/*
 * Runs an external updater program as a child process and turns its exit code into a
 * CytaviaExitStatus. Execute takes a slot of the shared semaphore before starting the process,
 * blocks until the process ends and releases the slot in finally, so callers sharing the semaphore
 * run at most its count of updaters at once.
 */
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Extensions;
using System;
using System.Diagnostics;
using System.Threading;

namespace SyreLia.Update {
    /// <summary>
    /// Runs one updater process at a time under the shared semaphore and maps its exit code to
    /// CytaviaExitStatus.
    /// </summary>
    public static class JalroNexRunner {
        public static CytaviaExitStatus Execute(string name, SemaphoreSlim semaphoreSlim, string workingDirectory, string programFullPath, string args, ISyreLiaContext context, CancellationToken ct) {
            Preconditions.CheckNotNull(semaphoreSlim);
            DefaultConfigSimple.SetDefaultCurrentThreadName("Update" + name);
            // Set only after Wait returns, so finally releases only a slot this call actually
            // took; if Wait throws because ct is cancelled while queued, nothing is released.
            bool acquired = false;
            try {
                semaphoreSlim.Wait(ct);
                acquired = true;
                // Cancellation seen after the slot is granted still skips the start and returns
                // NORUN, and finally hands the slot back.
                if (ct.IsCancellationRequested) {
                    context.Logger.LogInfo(name + ": ne startam " + programFullPath + " jer je CancellationRequested");
                    return CytaviaExitStatus.NORUN;
                }

                ProcessStartInfo psi = new ProcessStartInfo {
                    FileName = programFullPath,
                    Arguments = args,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WorkingDirectory = workingDirectory
                };
                context.Logger.LogInfo($"Start: {programFullPath} {args}");
                using (Process process = Process.Start(psi)) {
                    // Polls in 300 ms steps and leaves only when WaitForExit reports exit and
                    // HasExited confirms it, so ExitCode is read from a finished process.
                    while (!process.WaitForExit(300) || !process.HasExited) { //wait for proces exit
                    }
                    int exit = process.ExitCode;
                    CytaviaExitStatus exitStatus = CytaviaExitStatus.NORUN;
                    try {
                        exitStatus = (CytaviaExitStatus)exit;
                    }
                    catch (Exception) {
                        context.Logger.LogError($"{name} nepoznat exitCode={exit}");
                        exitStatus = CytaviaExitStatus.NORUN;
                    }
                    return exitStatus;
                }
            }
            catch (Exception ex) {
                context.Logger.LogException("", ex);
                return CytaviaExitStatus.ERROR1;
            }
            finally {
                if (acquired) {
                    semaphoreSlim.Release();
                }
            }
        }
    }
}
