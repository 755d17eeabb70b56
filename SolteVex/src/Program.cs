using Pelneto.Core;
using SolteVex.FileSystem;
using SolteVex.Properties;
using SolteVex.StartUp;
using System;
using System.Threading.Tasks;

namespace SolteVex
{
    internal static class Program
    {
        private static async Task Main(string[] args)
        {
            AppContext.SetSwitch("Switch.System.IdentityModel.DisableCngCertificates", true);
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Xml.UseInsecureHashAlgorithms", true);
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Pkcs.UseInsecureHashAlgorithms", true);
            UnhandledExceptionHandler.AddHandler(ThisProgram.InternalName, Legion.Miksa, true, ThisProgram.Guid, true);

            var context = new SolteVexContext();
            var status = context.ParseCli(args);
            if (status == CytaviaExitStatus.Success)
            {
                // ISolteVexContext.DataPath: emptied at every start.
                new StorageCleaner(context.DataPath, context.Logger).Run();
                using (var callCentre = new CallCentre(context))
                {
                    status = await callCentre.RunAsync().ConfigureAwait(false);
                }
            }
            Environment.ExitCode = (int)status;
            context.Logger.LogInfo($"{ThisProgram.InternalName} kraj {status}");
            // NetMQ's reaper and I/O threads are ended here: left to Exit, Mono finalizes their
            // sockets while those threads stand suspended, and the exit waits on them.
            NetMQ.NetMQConfig.Cleanup();
            Environment.Exit(Environment.ExitCode);
        }
    }
}
