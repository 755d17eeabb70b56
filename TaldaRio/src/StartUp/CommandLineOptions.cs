/*
 * Declares the switches that FenmeNexWsContext.ParseCli binds with the CommandLineParser library.
 * Each property is filled from its short or long name, and a Default applies when the switch is
 * absent. ConfigureContext and AnalyzeCmdLineOptions then unquote and check these raw values and
 * copy them into the context.
 */
using CommandLine;

namespace TaldaRio.StartUp
{
    public sealed class CommandLineOptions
    {
        [Option('a', "address", Required = true, HelpText = "za rpc"
          , Default = "127.0.0.1:20145")]
        public string MyNetMqAddress { get; set; }

        [Option('m', "manager-address", Required = true, HelpText = "rpc adresa SyreLiaa"
            , Default = "127.0.0.1:20140")]
        public string ManagerAddress { get; set; }

        [Option('c', "config", Required = false, HelpText = "prefix naziva config datoteke")]
        public string ConfigFileNamePrefix { get; set; }

        [Option('d', "data", Required = false, HelpText = "folder za podatke")]
        public string DataFolder { get; set; }

        [Option('u', "url", Required = false, HelpText = "URL HZZO OsigInfoweb servisa")]
        public string CezihWsUrl { get; set; }

        [Option('r', "racizv", Required = false, HelpText = "URL RacIzv webservisa")]
        public string RacuniWsUrl { get; set; }

        [Option('e', "environment", Required = false, HelpText = "p (produkcija), c (certifikacija)"
            , Default = "p")]
        public string WorkingEnvironment { get; set; }

        [Option('n', "loglevel", Default = 3, Required = false
               , HelpText = "zapisati: 1:errors, 3:info, 4:debug, 5:ping")]
        public int LogLevel { get; set; }

        [Option('l', "logdir", Required = false, HelpText = "folder za logove")]
        public string LogFolder { get; set; }

        /// <summary>
        /// There is no Default, so a missing -s is reported by the parser as a missing required
        /// option and the run ends in DisplayHelp.
        /// </summary>
        [Option('s', "station", Required = true, HelpText = "naziv stanice")]
        public string StationId { get; set; }

        /// <summary>
        /// A non-blank card id makes ConfigureContext take the smart-card path. Only when it is
        /// blank must UserId be given, and then it is used to find a certificate.
        /// </summary>
        [Option('I', "card_id", Required = false, HelpText = "smartcard id")]
        public string CardId { get; set; }

        [Option('M', "user_id", Required = false, HelpText = "user mbo/oib")]
        public string UserId { get; set; }

        /// <summary>
        /// Stored after unquoting as the text it is, with no parsing here.
        /// </summary>
        [Option('F', "min-file-lifetime", Required = false, Default = "7d"
               , HelpText = "vrijeme koliko ne brisati datoteke")]
        public string MinFileLifetime { get; set; }

        /// <summary>
        /// Stays 0 when absent, because an int option with no Default takes the type's default.
        /// That raw value goes to ConfigurationParser.GetInternetTransferSpeed.
        /// </summary>
        [Option('T', "internet-transfer-speed", Required = false, HelpText = "upload transfer rate Kbps")]
        public int InternetTransferSpeed { get; set; }

        [Option('X', "max_content_size", Required = false, HelpText = "max racizv message size")]
        public int MaxContentSize { get; set; }

        /// <summary>
        /// Inverted into PingManagerEnabled, so leaving the flag out keeps the ping enabled.
        /// </summary>
        [Option('P', "disable_ping", Required = false, HelpText = "disable SyreLia ping")]
        public bool PingManagerDisabled { get; set; }
    }
}
