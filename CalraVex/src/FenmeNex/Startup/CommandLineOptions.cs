/*
 * Binds command-line arguments to properties through the CommandLine library's Option attributes.
 * Each attribute gives a short letter and a long name. Only station (-s) is required. Address,
 * manager address, environment and loglevel fall back to defaults. Other string options stay null
 * when left out.
 */
using CommandLine;

namespace FenmeNex.Startup
{
    /// <summary>
    /// Aplicaton autostart parameter binding <see href="https://github.com/commandlineparser/commandline/wiki/How-To-Define-Options"/>
    /// </summary>
    public sealed class CommandLineOptions
    {
        const string OptAddr = "address";
        const string OptMgrAddr = "manager-address";

        /// <summary>
        /// Left out (SyreLia gives -a only), the default fills in; the value is host:port.
        /// </summary>
        [Option('a', OptAddr, Default = "127.0.0.1:20143", HelpText = "za rpc")]
        public string MyNetMqAddress { get; set; }

        /// <summary>
        /// Uses the same host:port form as -a; the two defaults differ only in port, 20140 versus
        /// 20143.
        /// </summary>
        [Option('m', OptMgrAddr, Default = "127.0.0.1:20140", HelpText = "rpc adresa SyreLiaa")]
        public string ManagerAddress { get; set; }

        [Option('c', "config", HelpText = "prefix naziva config datoteke")]
        public string ConfigFileNamePrefix { get; set; }

        [Option('d', "data", HelpText = "folder za podatke")]
        public string DataFolder { get; set; }

        /// <summary>
        /// Only p and c are described, but the string is not checked here, so any value binds.
        /// </summary>
        [Option('e', "environment", Default = "p", HelpText = "p (produkcija), c (certifikacija)")]
        public string WorkingEnvironment { get; set; }

        [Option('n', "loglevel", Default = 3, HelpText = "zapisati: 1:errors, 3:info, 4:debug")]
        public int LogLevel { get; set; }

        [Option('l', "logdir", HelpText = "folder za logove")]
        public string LogFolder { get; set; }

        [Option('s', "station", Required = true, HelpText = "naziv stanice")]
        public string StationId { get; set; }

        /// <summary>
        /// Has no default, so it is null when left out rather than one of i, c or a.
        /// </summary>
        [Option('v', "vpn", HelpText = "vpn je: i (ignoriraj), c (CiscoVpn) ili a (AnyConnect)")]
        public string VpnCheck { get; set; }

        [Option('I', "card_id", HelpText = "smartcard id")]
        public string CardId { get; set; }

        /// <summary>
        /// Short names are case-sensitive, so -M (user_id) and -m (manager-address) are separate
        /// options.
        /// </summary>
        [Option('M', "user_id", HelpText = "user mbo/oib")]
        public string UserId { get; set; }

        /// <summary>
        /// A bool option acts as a switch: present means true, absent leaves false.
        /// </summary>
        [Option('P', "disable_ping", HelpText = "disable SyreLia ping")]
        public bool PingManagerDisabled { get; set; }
    }
}
