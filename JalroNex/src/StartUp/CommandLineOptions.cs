/*
 * Defines the command-line switches read by the CommandLine parser. -f (program folder) and -s
 * (station) are required, and switch letters are case-sensitive under the parser settings in
 * JalroNexContext, so -A and -a are different switches.
 */
using CommandLine;

namespace JalroNex.StartUp
{
	// cmd example: -s station01 -f C:\APLIK\Program -p Program -n 4
	public sealed class CommandLineOptions
	{

		/// <summary>
		/// Passed as the log level when the logger is created.
		/// </summary>
		[Option(shortName: 'n', longName: "loglevel", Default = 3,  HelpText = "zapisati: 1:errors, 3:info, 4:debug")]
		public int LogLevel
		{
			get; set;
		}

		[Option(shortName: 'l', longName: "logdir", HelpText = "folder za logove")]
		public string LogFolder
		{
			get; set;
		}

		[Option(shortName: 'p', longName: "program", HelpText = "program koji treba ažurirati")]
		public string ProgramName
		{
			get; set;
		}

		[Option(shortName: 'B', longName: "build", HelpText = "koju tehnologiju treba instalirati")]
		public string DeployTechnologyName
		{
			get; set;
		}

		[Option(shortName: 'f', longName: "folder", Required = true, HelpText = "folder programa kojeg treba ažurirati")]
		public string FolderName
		{
			get; set;
		}

		[Option(shortName: 's', longName: "station", Required = true, HelpText = "naziv stanice")]
		public string StationId
		{
			get; set;
		}

		/// <summary>
		/// When left empty, no package cache is used and each package is downloaded from the store.
		/// </summary>
		[Option(shortName: 'A', longName: "apf_cache", HelpText = "path do cache foldera")]
		public string CacheFolderName
		{
			get; set;
		}

		/// <summary>
		/// An empty value falls back to the default store address set in JalroNexContext.
		/// </summary>
		[Option(shortName: 't', longName: "store", HelpText = "URL CytaviaStore servisa")]
		public string CytaviaStoreUrl
		{
			get; set;
		}

		[Option(shortName: 'v', longName: "store_ver", HelpText = "Verzija CytaviaStore servisa")]
		public string CytaviaStoreVersion
		{
			get; set;
		}

		[Option(shortName: 'u', longName: "update_method", HelpText = "Ostavljeno radi kompatibilnosti sa starim verzijama")]
		public string Obsolete
		{
			get; set;
		}
	}
}
