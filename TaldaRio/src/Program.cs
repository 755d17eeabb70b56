using Pelneto.CezihWebServices;
using Pelneto.Core;
using Pelneto.FailureHandling;
using AppContext = System.AppContext;

namespace TaldaRio
{
    static class Program
    {
        static void Main(string[] args)
        {
            #region UnhandledExceptionHandler
            // These switches must be set before any certificate or signing code runs, because they
            // only affect code loaded after them.
            AppContext.SetSwitch("Switch.System.IdentityModel.DisableCngCertificates", true);
            // .net uses SHA1 somewhere deep within library internals (cms.dll)
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Xml.UseInsecureHashAlgorithms", true);
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Pkcs.UseInsecureHashAlgorithms", true);
            UnhandledExceptionHandler.AddHandler(nameof(TaldaRio), Legion.Parala, configure: true, "00000000-0000-0000-0000-000000000000", true);
            #endregion

            var fenmeNexWsContext = new StartUp.FenmeNexWsContext();
            var result = fenmeNexWsContext.ParseCli(args);

            if (result == CytaviaExitStatus.Ok)
            {
                var fileCleaner = new FileSystem.FileCleaner(fenmeNexWsContext.Logger);
                // Old cached files are removed before the call centre starts, so the cleaning
                // never overlaps with running transfers.
                fileCleaner.DeleteOldFiles(fenmeNexWsContext.MinFileLifetime, fenmeNexWsContext.CachePath);

                using (var callCentre = new CallCentre(fenmeNexWsContext))
                {
                    // Blocks until the async loop finishes. An exception from it surfaces wrapped
                    // in an AggregateException.
                    result = callCentre.CallCentreRunAsync().Result;
                }
            }
            // The status is written to ExitCode first and then passed to Exit, so the process
            // returns the enum value as its numeric exit code.
            System.Environment.ExitCode = (int)result;
            fenmeNexWsContext.Logger.LogInfo($"{nameof(TaldaRio)} kraj {result}");
            // NetMQ's reaper and I/O threads are ended here: left to Exit, Mono finalizes their
            // sockets while those threads stand suspended, and the exit waits on them.
            NetMQ.NetMQConfig.Cleanup();
            // Exit is forced here so that background threads still running cannot keep the process
            // alive.
            System.Environment.Exit(System.Environment.ExitCode);
        }
    }
}
