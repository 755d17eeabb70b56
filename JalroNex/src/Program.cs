using System;
using System.Threading.Tasks;
using Pelneto.Core;
using JalroNex.StartUp;

// JalroNex
// Update se ne provodi unutar postojećeg foldera, već se instalacija radi u podfolderu s brojem verzije
namespace JalroNex
{
	internal static class Program
	{
		private static async Task Main(string[] args)
		{
			// Registered first so that failures while parsing and configuring are also caught.
			UnhandledExceptionHandler.AddHandler(nameof(JalroNex), Legion.Pelneto);

			var context = new JalroNexContext();

			// Parse command line options
			var status = context.ParseCli(args);
			if (status == CytaviaExitStatus.Ok)
			{
				// svi parametri vezani za CytaviaStore OK
				if (context.UpdateMethod == CytaviaUpdateType.InvalidDeployTechnology)
				{
					Environment.ExitCode = (int)CytaviaExitStatus.ElmeNexurationInvalid;
					// Exits before any update work because the program name maps to no known
					// update type.
					Environment.Exit(Environment.ExitCode);
				}

				var updateManager = new InstallManager(context);

				// Keeps two versions: the current one and one previous.
				status = await updateManager.ExecuteAsync(2).ConfigureAwait(false);
			}

			Environment.ExitCode = (int)status;
			context.Logger.LogInfo($"{nameof(JalroNex)} kraj {status}");
			Environment.Exit(Environment.ExitCode);
		}
	}
}
