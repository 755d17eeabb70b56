/*
 * Declares the switches that the CommandLine parser binds into this class. Each property pairs a
 * short and a long switch, and defaults cover the two addresses, the environment and the log
 * level. Only the station switch is marked required.
 */
using CommandLine;

namespace SolteVex.StartUp
{
    public sealed class CommandLineOptions
    {
        /// <summary>
        /// Left out (SyreLia gives -a only), the default fills in.
        /// </summary>
        [Option('a', "address", Default = "127.0.0.1:20144", HelpText = "za rpc")]
        public string MyNetMqAddress { get; set; }

        [Option('m', "manager-address", Default = "127.0.0.1:20140",
                HelpText = "rpc adresa SyreLiaa")]
        public string ManagerAddress { get; set; }

        [Option('c', "config", HelpText = "prefix naziva config datoteke")]
        public string ConfigFileNamePrefix { get; set; }

        [Option('d', "data", HelpText = "folder za podatke")]
        public string DataFolder { get; set; }

        [Option('e', "environment", Default = "p", HelpText = "p (produkcija), c (certifikacija)")]
        public string WorkingEnvironment { get; set; }

        [Option('n', "loglevel", Default = 3, HelpText = "zapisati: 1:errors, 3:info, 4:debug, 5:ping")]
        public int LogLevel { get; set; }

        [Option('l', "logdir", HelpText = "folder za logove")]
        public string LogFolder { get; set; }

        [Option('s', "station", Required = true, HelpText = "naziv stanice")]
        public string StationId { get; set; }

        /// <summary>
        /// When given, the context reads a smart card and requires the card's id to equal this
        /// value; when absent, -M becomes mandatory.
        /// </summary>
        [Option('I', "card_id", HelpText = "smartcard id")]
        public string CardId { get; set; }

        [Option('M', "user_id", HelpText = "user mbo/oib")]
        public string UserId { get; set; }

        /// <summary>
        /// Has no default, so leaving it out yields 0; the context only accepts values of at least
        /// 100 and otherwise waits 10,000 ms.
        /// </summary>
        [Option('Q', "rabbitmq-max-wait", HelpText = "Max wait (ms) na odgovor preko RabbitMq servera")]
        public int RabbitMqMaxAnswerWait { get; set; }

        /// <summary>
        /// A presence flag: passing -P turns pinging off, and the context stores its negation.
        /// </summary>
        [Option('P',"disable_ping", HelpText = "disable SyreLia ping")]
        public bool PingManagerDisabled { get; set; }
    }
}
