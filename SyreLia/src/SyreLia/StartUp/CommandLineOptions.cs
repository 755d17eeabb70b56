/*
 * Defines the command-line switches the program accepts, using the CommandLine parser library's
 * Option attributes. The parser fills a CommandLineOptions instance, and the program reads the
 * config file, working environment, mode, log folder, user id and log level from it.
 */
using CommandLine;

namespace SyreLia.StartUp
{
    public sealed class CommandLineOptions
    {
        [Option('c', "config", HelpText = "path config datoteke (npr 'local_config.ini')")]
        public string ConfigFileName { get; set; }

        [Option('e', "environment", HelpText = "p (produkcija), c (certifikacija) ili s (skzz)")]
        public string WorkingEnvironment { get; set; }

        /// <summary>
        /// alaska ili cytavia, moze biti null
        /// </summary>
        [Option('m', "mod", HelpText = "cytavia ili alaska")]
        public string WorkFor { get; set; }

        [Option('l', "logdir", HelpText = "folder za logove")]
        public string LogFolder { get; set; }

        [Option('M', "user_id", HelpText = "user mbo/oib")]
        public string UserId { get; set; }

        /// <summary>
        /// The initializer leaves -1 when the switch is absent, so callers can tell "not given"
        /// apart from the listed levels 1, 3, 4 and 5.
        /// </summary>
        [Option('n', "loglevel", HelpText = "zapisati: 1:errors, 3:info, 4:debug, 5:ping")]
        public int LogLevel { get; set; } = -1;
    }
}
