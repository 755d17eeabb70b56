/*
 * Sets process-wide compatibility switches, registers the unhandled-exception handler, parses the
 * command line into a context, and runs CallCentre only when parsing reports AllOk. The final
 * status becomes the process exit code, and NetMQ is cleaned up before the forced exit.
 */
using System;
using System.Runtime;
using System.Threading.Tasks;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.X509;

namespace CytaviaHzzoWsService
{
    internal static class Program
    {
        private static async Task Main(string[] args)
        {
            #region Allow legacy certificates and insecure hash algorithms for XML and PKCS signatures.

            // These AppContext switches are set first, so they are in place before any certificate
            // or signature code runs.
            AppContext.SetSwitch("Switch.System.IdentityModel.DisableCngCertificates", true);
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Xml.UseInsecureHashAlgorithms", true);
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Pkcs.UseInsecureHashAlgorithms", true);
            #endregion

            // Registered before parsing, so failures inside ParseCli are caught too;
            // ConfigureContext later attaches the logger and ALM reporter to this handler.
            UnhandledExceptionHandler.AddHandler("CytaviaHzzoWsClient", Legion.Hzzo, true, "00000000-0000-0000-0000-000000000000", true);

            // Konfiguracija konteksta programa.
            var context = new StartUp.CytaviaHzzoWsContext();
            // Any status other than AllOk skips the service entirely and goes straight to exit.
            var status = context.ParseCli(args);
            if (status == CytaviaExitStatus.AllOk)
            {
                // The using block disposes CallCentre before the exit code is set and NetMQ is
                // cleaned up.
                using (var cc = new CallCentre(context))
                {
                    status = await cc.RunAsync();
                }
            }

            Environment.ExitCode = (int)status;
            context.Logger.LogInfo($"CytaviaHzzoWsClient kraj {status}");
            // NetMQ's reaper and I/O threads are ended here: left to Exit, Mono finalizes their
            // sockets while those threads stand suspended, and the exit waits on them.
            NetMQ.NetMQConfig.Cleanup();
            // Environment.Exit ends the process even if foreground threads are still alive.
            Environment.Exit(Environment.ExitCode);
        }
    }
}
