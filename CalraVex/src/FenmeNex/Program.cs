using System;
using System.Threading.Tasks;
using Pelneto.Core;
using Pelneto.Extensions;
using FenmeNex.Startup;
using CalraVex.Properties;
using CezihClient;
using NetMQ;

namespace FenmeNex
{
    internal static class Program
    {
        static async Task Main(string[] args)
        {
            // These switches must be set before any certificate or signing code runs, since the
            // runtime reads them on first use; they keep CAPI certificates and older hash
            // algorithms accepted.
            AppContext.SetSwitch("Switch.System.IdentityModel.DisableCngCertificates", isEnabled: true);
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Xml.UseInsecureHashAlgorithms", true);
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Pkcs.UseInsecureHashAlgorithms", true);

            // UnhandledExceptionWatcher
            UnhandledExceptionHandler.AddHandler(ThisProgram.InternalName, Legion.CalraVex, true,
               ThisProgram.Guid, true);

            FenmeNexContext context = new();
            var status = context.ParseCli(args);
            // A parse failure skips the service and exits with the parse status.
            if(status == CytaviaExitStatus.Ok)
            {
                using var cc = new CallCentre(context);
                status = await cc.CallCentreRunAsync();
            }
            // Status is stored before logging and disposal, so the exit code survives if either
            // throws.
            Environment.ExitCode = (int)status;
            context.Logger?.LogInfo($"{ThisProgram.InternalName} kraj {status}");
            context.GuardedDispose();
            // NetMQ's reaper and I/O threads are ended here: left to Exit, Mono finalizes their
            // sockets while those threads stand suspended in a poll, and the exit waits on them.
            NetMQConfig.Cleanup();
            // Exit is forced with the status code so no leftover foreground threads keep the
            // process alive after disposal.
            Environment.Exit(Environment.ExitCode);
        }
    }
}
