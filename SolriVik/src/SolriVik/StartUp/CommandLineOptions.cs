/*
 * Declares the command-line options that ParseCli binds and ConfigureContext reads, with their
 * short and long names, defaults and help text.
 */
using CommandLine;

namespace SolriVik.StartUp
{
    public sealed class CommandLineOptions
    {
        /// <summary>
        /// Both addresses carry a Default, so the stated default applies when the option is left
        /// out (SyreLia gives -a only).
        /// </summary>
        [Option('a', "address", Default = "127.0.0.1:20146", HelpText = "za rpc")]
        public string MyNetMqAddress { get; set; }
        [Option('m', "manager-address", Default = "127.0.0.1:20140", HelpText = "rpc adresa SyreLiaa")]
        public string ManagerAddress { get; set; }
        [Option('c', "config", HelpText = "prefix naziva config datoteke")]
        public string ConfigFileNamePrefix { get; set; }
        [Option('d', "data", HelpText = "folder za podatke")]
        public string DataFolder { get; set; }
        [Option('r', "cezdlih", HelpText = "URL eCezdlih servisa")]
        public string CezdlihUrl { get; set; }
        [Option('R', "cijepih", HelpText = "URL eCijepih servisa")]
        public string CijepihUrl { get; set; }
        [Option('E', "enarucivanje", HelpText = "URL eNarucivanje servisa")]
        public string EnarucivanjeUrl { get; set; }
        [Option('C', "covid-importer", HelpText = "URL Covid Importer servisa")]
        public string CovidImporterUrl { get; set; }
        /// <summary>
        /// Read by ConfigurationParser.GetRuntimeEnvironment with Production as the fallback, and
        /// the result picks the default service URLs.
        /// </summary>
        [Option('e', "environment", Default = "p", HelpText = "p (produkcija), c (certifikacija)")]
        public string WorkingEnvironment { get; set; }
        /// <summary>
        /// Passed to InitLogger as given, and 3 when omitted.
        /// </summary>
        [Option('n', "loglevel", Default = 3, HelpText = "zapisati: 1:errors, 3:info, 4:debug, 5:ping")]
        public int LogLevel { get; set; }
        [Option('l', "logdir", HelpText = "folder za logove")]
        public string LogFolder { get; set; }
        /// <summary>
        /// Required, so leaving out -s makes parsing fail and ParseCli return InvalidArguments
        /// through DisplayHelp.
        /// </summary>
        [Option('s', "station", Required = true, HelpText = "naziv stanice")]
        public string StationId { get; set; } //StationName
        /// <summary>
        /// When set, the smart card path is used and -M is not read, and the value must match the
        /// id of the detected card.
        /// </summary>
        [Option('I', "card_id", HelpText = "smartcard id")]
        public string CardId { get; set; }
        [Option('M', "user_id", HelpText = "user mbo/oib")]
        public string UserId { get; set; }
        /// <summary>
        /// Inverted into PingManagerEnabled, so pings stay on unless -P is given.
        /// </summary>
        [Option('P', "disable_ping", HelpText = "disable SyreLia ping")]
        public bool PingManagerDisabled { get; set; }
    }
}
