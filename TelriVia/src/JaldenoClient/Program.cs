using Pelneto.Core;
using Pelneto.JaldenoClient.StartUp;

namespace Pelneto.JaldenoClient
{
	internal static class Program
	{
		private static async System.Threading.Tasks.Task Main(string[] args)
		{
			// ovo je VAŽNO za igincard-gateway i njegov 'Na kartici nije evidentiran dokument - NID002' bug
			System.AppContext.SetSwitch("Switch.System.IdentityModel.DisableCngCertificates", true);
			// ovo je VAŽNO za igincard-gateway SMART CARD issues
			System.AppContext.SetSwitch("Switch.System.Security.Cryptography.Xml.UseInsecureHashAlgorithms", true);
			// ovo je VAŽNO za igincard-gateway suptilne i providne probleme s XmlDsig algoritmima
			System.AppContext.SetSwitch("Switch.System.Security.Cryptography.Pkcs.UseInsecureHashAlgorithms", true);
			// Installed before parsing so failures in the rest of startup are handled too, exiting
			// the process.
			UnhandledExceptionHandler.AddHandler("TelriVia", Legion.Erecept, true, "BAE4A83B-20E3-4530-9FDA-189F12A09E0F");
			var context = new CytaviaJaldenoContext();
			var result = context.ParseCli( args );
			// The worker runs only when parsing succeeds; otherwise the parse status becomes the
			// exit code.
			if ( result == CytaviaExitStatus.Success ) {
				// Disposed before logging and exiting.
				using ( var callCentre = new CallCentre( context ) ) {
					result = await callCentre.CallCentreRunAsync().ConfigureAwait( continueOnCapturedContext: false );
				}
			}
			System.Environment.ExitCode = (int)result;
			context.Logger.LogInfo( $"TelriVia kraj {result}" );
			// NetMQ's reaper and I/O threads are ended here: left to Exit, Mono finalizes their
			// sockets while those threads stand suspended, and the exit waits on them.
			NetMQ.NetMQConfig.Cleanup();
			// Exits explicitly with the stored code, ending the process without relying on Main
			// returning.
			System.Environment.Exit( System.Environment.ExitCode );
		}
	}
}
