/*
 * Holds the settings of one run, filled from the command line. ParseCli hands the arguments to the
 * CommandLine parser; on success ConfigureContext copies and checks the options, sets up logging
 * and the thread pool, resolves the store address and installs the report handler. On parse
 * errors, or a help or version request, DisplayHelp writes the messages and returns a status other
 * than Ok, which ends the run in Program. The program name decides the update packet and install
 * method, which InstallManager works out again from the same name.
 */
using System;
using System.Collections.Generic;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.Util;
using CommandLine;

namespace JalroNex.StartUp
{
	public class JalroNexContext : ProgramContextSimple, IJalroNexContext
	{
		public string FolderName
		{
			get; private set;
		}

		public string ProgramName
		{
			get; private set;
		}

		public CytaviaUpdatePacket UpdatePacket
		{
			get; private set;
		}

		public CytaviaUpdateType UpdateMethod
		{
			get; private set;
		}

		public DeployTechnology DeployTechnology
		{
			get; private set;
		}

		public string CacheFolder
		{
			get; private set;
		}

		public Uri CytaviaStoreUri
		{
			get; private set;
		}

		public string CytaviaStoreVersion
		{
			get; private set;
		}

		public JalroNexContext() : base(nameof(JalroNex), "25.02.01", "25.02.01+Branch.main.Sha.64ecb6c6feb11b675b22d5f07316019c6350546f", Legion.Pelneto)
		{

		}

		public CytaviaExitStatus ParseCli(string[] args)
		{
			using (var parser = new Parser
			(
				s =>
				{
					s.CaseSensitive = true;
					// Unknown switches are ignored rather than turned into parse errors.
					s.IgnoreUnknownArguments = true;
					s.ParsingCulture = base.DefaultCultureInfo;
					s.AutoHelp = true;
					s.AutoVersion = true;
					s.HelpWriter = Console.Out;
				}
			))
			{

				return parser.ParseArguments<CommandLineOptions>(args)
					.MapResult(ConfigureContext, DisplayHelp);
			}
		}

		private CytaviaExitStatus ConfigureContext(CommandLineOptions cliOptions)
		{
			StationId = cliOptions.StationId.Unquote();
			if (string.IsNullOrWhiteSpace(StationId))
			{
				LogExitWithConsoleMessage("CLI: nije naveden naziv stanice (-s parametar).", CytaviaExitStatus.AppliManagerConfigurationInvalid);
			}

			AnalyzeCmdLineOptions(cliOptions);

			// Runs after AnalyzeCmdLineOptions because the log file name contains ProgramName, for
			// example JalroNex_Foo.log for program Foo.
			CreateLogger(cliOptions.LogLevel, cliOptions.LogFolder.Unquote(), "", null, nameof(JalroNex) + "_" + ProgramName + ".log");
			UnhandledExceptionHandler.SetLogger(Logger);
			InitLog();

			// a postavke za ThreadPool treba postaviti odmah na početku ovih inicijalizacija
			DefaultConfigSimple.ConfigureThreadPool(Logger);

			SetCytaviaStoreUrls(cliOptions);

			AlmReporter = new AlmReportFileHandler(this);
			UnhandledExceptionHandler.SetAlmReporter(AlmReporter);
			return CytaviaExitStatus.Ok;
		}

		private void AnalyzeCmdLineOptions(CommandLineOptions cliOptions)
		{
			FolderName = cliOptions.FolderName.Unquote();
			if (string.IsNullOrWhiteSpace(FolderName))
			{
				LogExitWithConsoleMessage("CLI: nije naveden path do foldera u kojem je program kojeg treba ažurirati (-f folder).", CytaviaExitStatus.AppliManagerConfigurationInvalid);
			}

			// Expands environment variables such as %ProgramData%, so a path can be passed without
			// being expanded first.
			FolderName = Environment.ExpandEnvironmentVariables(FolderName);

			var bsFolder = System.IO.Path.GetFileName(FolderName);
			// A folder named AwOrdData sets the program name itself, and -p is ignored.
			if (bsFolder == "AwOrdData")
			{
				ProgramName = "AwOrdData";
			}
			else
			{
				ProgramName = cliOptions.ProgramName.Unquote();
				if (string.IsNullOrWhiteSpace(ProgramName))
				{
					LogExitWithConsoleMessage("CLI: nije naveden naziv programa kojeg treba ažurirati (-p program).", CytaviaExitStatus.AppliManagerConfigurationInvalid);
				}
			}

			CacheFolder = cliOptions.CacheFolderName.Unquote();

			if (string.IsNullOrWhiteSpace(cliOptions.DeployTechnologyName))
			{
				// Without -B the deploy technology is derived from a fixed title string.
				DeployTechnology = DeployTechnologyDetector.DeployTechnologyFromTitle("JalroNex.net48");
			}
			else
			{
				DeployTechnology = DeployTechnologyDetector.Parse(cliOptions.DeployTechnologyName);
			}

			UpdatePacket = CytaviaUpdateConvention.GetPacketFromProgramName(ProgramName);
			UpdateMethod = CytaviaUpdateConvention.GetUpdateTypeFromPacket(UpdatePacket);
		}

		private void SetCytaviaStoreUrls(CommandLineOptions cliOptions)
		{
			var url = cliOptions.CytaviaStoreUrl.Unquote();
			if (string.IsNullOrWhiteSpace(url))
			{
				CytaviaStoreUri = AlmHelper.CytaviaAlmUri();
			}
			else
			{
				// new Uri throws UriFormatException for a value that is not an absolute URI.
				CytaviaStoreUri = new Uri(url);
			}

			var version = cliOptions.CytaviaStoreVersion.Unquote();
			CytaviaStoreVersion = string.IsNullOrWhiteSpace(version) ? "1.0.0" : version;
		}

		private CytaviaExitStatus DisplayHelp(IEnumerable<Error> errs)
		{
			var errorTexts = new List<string>();
			foreach (var error in errs)
			{
				errorTexts.Add(error.ToString());
			}

			var isHelpRequested = HelpTextExtensions.IsHelp(errs) || HelpTextExtensions.IsVersion(errs);

			LogExitWithConsoleMessage(string.Join("\n", errorTexts));
			// A help or version request is still not Ok, so Program skips the install in that case
			// too.
			return isHelpRequested ? CytaviaExitStatus.ParsingCommandLineArgumentsSucceded : CytaviaExitStatus.ParsingCommandLineArgumentsFailed; // stop execution
		}
	}
}
