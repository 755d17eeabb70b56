/*
 * Declares the command-line verbs for the CommandLineParser library. "review" and "clean" add no
 * options of their own and inherit everything from CommonOptions. With a case-sensitive parser,
 * short names such as 'P' and 'Q' have to be typed in upper case.
 */
using CommandLine;

namespace VallaNia.Startup
{
    public abstract class CommonOptions 
    {
        /// <summary>
        /// Defaults to 3 when -n is omitted. The help text lists 1 for errors, 3 for info and 4 for
        /// debug.
        /// </summary>
        [Option('n', "loglevel", HelpText = "zapisati: 1:errors, 3:info, 4:debug", Default = 3)]
        public int LogLevel { get; set; }

        [Option('l', "logdir", HelpText = "folder za logove")]
        public string LogFolder { get; set; }

        [Option('s', "station", HelpText = "naziv stanice")]
        public string StationId { get; set; }

        /// <summary>
        /// The value "aword" maps to the Alaska legion. Other values are resolved through
        /// ConfigurationParser in VallaNiaContext.
        /// </summary>
        [Option('m', "mod", HelpText = "cytavia ili alaska")]
        public string WorkFor { get; set; }

        [Option('P', "pdf-path", HelpText = "folder u kojem se brišu OE pdfovi")]
        public string OeGeneratedPdfPath { get; set; }

        [Option('d', "data", HelpText = "folder za podatke")]
        public string DataFolder { get; set; }

        [Option('v', "alm_ver", HelpText = "Verzija CytaviaALM servisa")]
        public string CytaviaAlmVersion { get; set; }

        [Option('Q', "alm", HelpText = "URL CytaviaALM servisa")]
        public string CytaviaAlmUrl { get; set; }
    }

    [Verb("review", HelpText = "Ustanovi status i prijavi ga CytaviaSupport-u.")]
    public class ReviewSubOptions : CommonOptions
    {
    }

    [Verb("clean", HelpText = "Pospremi stanje na disku.")]
    public class CleanSubOptions : CommonOptions
    {
    }
}
