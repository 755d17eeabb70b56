/*
 * Holds the run-wide state for VallaNia and fills it from the command line. ParseCli hands the
 * parsed verb to a handler that records the action. The handler then resolves the station, legion,
 * ALM endpoint and folders, initialises the logger and configures the thread pool. Program reads
 * every later setting from these properties, so ParseCli has to run first.
 */
using Pelneto.Extensions;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.FileSystem;
using Pelneto.FailureHandling;
using CommandLine;
using System;
using System.Collections.Generic;
using System.IO;
using TorneVan.ExceptionHandlers;

namespace VallaNia.Startup
{
    public class VallaNiaContext : ProgramContext, IVallaNiaContext
    {
        #region Command line properties

        /// <summary>
        /// Set to "clean" or "review" by the verb handler. It stays unset when parsing ends in
        /// DisplayHelp.
        /// </summary>
        public string ActionToExecute { get; private set; }

        public string OeGeneratedPdfPath { get; private set; }

        public string CompanyFolder { get; private set; }

        public Uri PostRewievUri { get; private set; }

        public Uri AlmUri { get; private set; }

        public string AlmVersion { get; private set; }
        #endregion

        /// <summary>
        /// Fixed application name, version and build string; the default legion is Cytavia until
        /// the --mod option overrides it.
        /// </summary>
        public VallaNiaContext() : 
            base("VallaNia", "25.02.01", "25.02.01+Branch.main.Sha.9fce0a680819ec379347c776ddbf10a97ff5f388", Legion.Cytavia)
        {
        }

        /// <summary>
        /// Unknown arguments are ignored rather than reported. Only a missing or bad verb, or a
        /// request for help or version, reaches DisplayHelp. The Parser is disposed when parsing
        /// ends.
        /// </summary>
        public CytaviaExitStatus ParseCli(string[] args)
        {
            using (Parser p = new Parser(with =>
            {
                with.CaseSensitive = true;
                with.IgnoreUnknownArguments = true;
                with.ParsingCulture = DefaultCultureInfo;
                with.AutoHelp = true; // parser.display_usage
                with.AutoVersion = true; // parser.display_version
                return;
            }))
            {
                return p.ParseArguments<CleanSubOptions, ReviewSubOptions>(args)
                    .MapResult((CleanSubOptions cliOptions) => CheckCleanSubOptions(cliOptions),
                        (ReviewSubOptions cliOptions) => CheckReviewSubOptions(cliOptions),
                        (errs) => DisplayHelp(errs)
                    );
            }
        }

        /// <summary>
        /// A new MachineGuid is created only when the current one is null or whitespace. Otherwise
        /// the result is Ok with no change.
        /// </summary>
        public Result CheckMachineGuid()
        {
            return string.IsNullOrWhiteSpace(MachineGuid)
                ? CreateNewMachineGuid()
                : Result.Ok();
        }

        private CytaviaExitStatus CheckCleanSubOptions(CleanSubOptions cliOptions)
        {
            ActionToExecute = "clean";
            return CheckCommandLineOptions(cliOptions);
        }

        private CytaviaExitStatus CheckReviewSubOptions(ReviewSubOptions cliOptions)
        {
            ActionToExecute = "review";
            return CheckCommandLineOptions(cliOptions);
        }

        /// <summary>
        /// Options are analysed before the logger exists, and the logger is handed to the global
        /// handler right after it is created. The review id is logged only when
        /// CheckIdFormLastReview succeeds. Every path that reaches the end returns NoError.
        /// </summary>
        private CytaviaExitStatus CheckCommandLineOptions(CommonOptions cliOptions)
        {
            AnalyzeCommonCommandLineOptions(cliOptions);
            InitLogger(cliOptions.LogLevel, cliOptions.LogFolder.Unquote());
            GlobalExceptionsHandler.SetLogger(Logger);
            if( CheckIdFormLastReview().Success)
                LogReviewId();

            // The company folder is always under CommonApplicationData\Pelneto, whatever the
            // arguments say.
            CompanyFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelneto");
            DefaultConfigSimple.ConfigureThreadPool(Logger, 20, 20);
            return CytaviaExitStatus.NoError;
        }

        /// <summary>
        /// The legion must be known before SetAlmOptions, because the default ALM URI depends on
        /// it. AlmReporter and PostRewievUri are created only after the ALM settings are in place.
        /// </summary>
        private void AnalyzeCommonCommandLineOptions(CommonOptions cliOptions)
        {
            StationId = cliOptions.StationId.Unquote();
            if (string.IsNullOrWhiteSpace(StationId))
            {
                LogExitWithConsoleMessage("CLI: nije naveden naziv stanice (-s parametar).", 
                                          CytaviaExitStatus.MissingRequiredPath);
            }

            string modValue = cliOptions.WorkFor.Unquote();
            // "aword" is special-cased to Alaska; any other value is resolved by
            // ConfigurationParser, falling back to Cytavia.
            ThisProgramLegion = modValue == "aword"
                ? Legion.Alaska
                : ConfigurationParser.GetLegion(modValue, Legion.Cytavia);
            SetAlmOptions(cliOptions);
            AlmReporter = new AlmReportFileHandler(this);
            GlobalExceptionsHandler.SetAlmReporter(AlmReporter);

            // For Cytavia, .Value is read without checking success, so a bad ALM URI or version
            // affects this line.
            PostRewievUri = (ThisProgramLegion == Legion.Cytavia)
                ? AlmHelper.CreateUri(AlmUri, "review", AlmVersion).Value
                : new Uri("https://review-service.example/alaska_legion/api_v6/review.php");

            OeGeneratedPdfPath = GuessOeGeneratedPdfPath(cliOptions.OeGeneratedPdfPath.Unquote());
            DataFolder = GuessFoldersLocation(cliOptions.DataFolder.Unquote());
        }

        /// <summary>
        /// Environment variables are expanded first, so "%TEMP%\pdf" is tried as an absolute path.
        /// If that folder does not exist, or none was given, the user's Downloads folder is tried
        /// instead. If neither exists, the result is an empty string.
        /// </summary>
        private static string GuessOeGeneratedPdfPath(string documentPath)
        {
            if (!string.IsNullOrWhiteSpace(documentPath))
            {
                documentPath = Environment.ExpandEnvironmentVariables(documentPath);
                if (DirectoryEx.Exists(documentPath))
                    return documentPath;
            }

            documentPath = Environment.ExpandEnvironmentVariables(@"%UserProfile%\Downloads");
            if (DirectoryEx.Exists(documentPath))
                return documentPath;

            return string.Empty;
        }

        /// <summary>
        /// A blank URL falls back to the legion's default ALM URI. A non-blank one goes to new Uri,
        /// which throws UriFormatException when the text is not a valid absolute URI. A blank
        /// version becomes "1.0.0".
        /// </summary>
        private void SetAlmOptions(CommonOptions cliOptions)
        {
            string aburl = cliOptions.CytaviaAlmUrl.Unquote();
            if (string.IsNullOrWhiteSpace(aburl))
            { 
                AlmUri = (ThisProgramLegion == Legion.Cytavia)
                        ? AlmHelper.CytaviaAlmUri()
                        : AlmHelper.AlaskaAlmUri();
            }
            else
            {
                AlmUri = new Uri(aburl);
            }
            string abver = cliOptions.CytaviaAlmVersion.Unquote();
            if (string.IsNullOrWhiteSpace(abver))
            {
                abver = "1.0.0";
            }
            AlmVersion = abver;
        }

        /// <summary>
        /// Every parser error is joined with newlines and logged with DisplayHelpAndVersion. The
        /// returned status then separates the cases: "--help" or "--version" gives
        /// CommandLineVerbMissing, and any other error gives CommandLineSyntaxError.
        /// </summary>
        private CytaviaExitStatus DisplayHelp(IEnumerable<Error> errs)
        {
            List<string> strs = new List<string>();
            foreach (Error err in errs)
            {
                strs.Add(err.ToString());
            }

            bool printHelp = errs.IsHelp() || errs.IsVersion();
            LogExitWithConsoleMessage(string.Join("\n", strs), CytaviaExitStatus.DisplayHelpAndVersion);
            return printHelp ? CytaviaExitStatus.CommandLineVerbMissing : CytaviaExitStatus.CommandLineSyntaxError;
        }
    }
}
