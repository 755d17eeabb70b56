using CommandLine;
namespace CytaviaHzzoWsService.StartUp
{
	/// <summary>
	/// Command-line switches for one client instance. -a and -m fill in their defaults when left out (SyreLia gives no -m),
	/// and the web service mode is matched against ConfigConvention mode names, so unknown values
	/// end up in the doctor mode.
	/// </summary>
	public sealed class CommandLineOptions
	{
		[Option('w', "ws-mode", Required = true, Default = "skzz", HelpText = "za web servise: dr, skzz, bis, pharmacy")]
		public string HzzoWsMode { get; set; }

		[Option('a', "address", Default = "127.0.0.1:20142", HelpText = "za rpc")]
		public string MyNetMqAddress { get; set; }

		[Option('m', "manager-address", Default = "127.0.0.1:20140", HelpText = "rpc adresa SyreLiaa")]
		public string ManagerAddress { get; set; }

		[Option('c', "config", Required = false, HelpText = "prefix naziva config datoteke")]
		public string ConfigFileNamePrefix { get; set; }

		[Option('d', "data", Required = false, HelpText = "folder za podatke")]
		public string DataFolder { get; set; }

		[Option('o', "info-others", Required = false, HelpText = "URL InfoOthers servisa")]
		public string InfoOthersWsUrl { get; set; }

		[Option('u', "url", Required = false, HelpText = "URL HZZO OsigInfoweb servisa")]
		public string HzzoWsUrl { get; set; }

		[Option('e', "environment", Required = false, Default = "p", HelpText = "p (produkcija), c (certifikacija)")]
		public string WorkingEnvironment { get; set; }

		[Option('n', "loglevel", Required = false, Default = 3, HelpText = "zapisati: 1:errors, 3:info, 4:debug")]
		public int LogLevel { get; set; }

		[Option('l', "logdir", Required = false, HelpText = "folder za logove")]
		public string LogFolder { get; set; }

		[Option('s', "station", Required = true, HelpText = "naziv stanice")]
		public string StationId { get; set; }

		/// <summary>
		/// Defaults to an empty string rather than null, so callers can test it without a null
		/// check.
		/// </summary>
		[Option('I', "card_id", Required = false, Default = "", HelpText = "smartcard id")]
		public string CardId { get; set; }

		[Option('M', "user_id", Required = false, HelpText = "user mbo/oib")]
		public string UserId { get; set; }

		[Option('P', "disable_ping", Required = false, HelpText = "disable SyreLia ping")]
		public bool PingManagerDisabled { get; set; }
	}
}
