using SolriVik.StartUp;
using Pelneto.Core;
using System;
using System.Threading.Tasks;

namespace SolriVik
{
    internal static class Program
    {
        private static async Task Main(string[] args)
        {
            // These switches are process-wide and must be set before any certificate,
            // XML-signature or PKCS code runs, so they stay first in Main.
            AppContext.SetSwitch("Switch.System.IdentityModel.DisableCngCertificates", true);
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Xml.UseInsecureHashAlgorithms", true);
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Pkcs.UseInsecureHashAlgorithms", true);

            UnhandledExceptionHandler.AddHandler("SolriVik",
                Legion.Hit, true, "5585E821-D14B-4D3C-BA1A-7E55D089FB2A", true);
            // The context holds every setting parsed below; CallCentre receives it only after
            // parsing returns Completed.
            BrasaVelContext context = new();

            CytaviaExitStatus status = context.ParseCli(args);
            if (status is CytaviaExitStatus.Completed)
            {
                using CallCentre callCentre = new(context);
                status = await callCentre.CallCentreRunAsync().ConfigureAwait(false);
            }
            // ReSharper disable once RedundantCast
            Environment.ExitCode = (int)status;

            context.Logger.LogInfo($"{context.ApplicationName} kraj {status}");
            // NetMQ's reaper and I/O threads are ended here: left to Exit, Mono finalizes their
            // sockets while those threads stand suspended, and the exit waits on them.
            NetMQ.NetMQConfig.Cleanup();
            // Environment.Exit ends the process even if foreground threads started by the call
            // centre are still alive.
            Environment.Exit(Environment.ExitCode);
        }
    }
}
