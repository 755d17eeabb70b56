/*
 * Builds the program's runtime configuration from command-line arguments. ParseCli runs the
 * CommandLine parser. On success, ConfigureContext sets the station id, creates the logger and ALM
 * reporter, and hands both to UnhandledExceptionHandler. AnalyzeCmdLineOptions then validates the
 * addresses and fills the print queues, document folder and intervals into properties that only
 * this class sets. The returned CytaviaExitStatus tells Main whether to start the service
 * (ReadyToStart) or stop, and Logger and AlmReporter must exist before AnalyzeCmdLineOptions runs,
 * since it logs and writes ALM reports.
 */
using System;
using System.Collections.Generic;
using Pelneto.Core;
using CommandLine;
using Pelneto.Config;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Core.Alm;
using Easy.MessageHub;

namespace CytaviaPrint.StartUp
{
   public class CytaviaPrintContext : ProgramContextSimple, ICytaviaPrintContext
   {
      public string DocumentPath { get; private set; }

      public PrintQueueDefinition ReportA3 { get; private set; }
      public PrintQueueDefinition ReportA4 { get; private set; }
      public PrintQueueDefinition ReportA5 { get; private set; }
      public PrintQueueDefinition ReportLabel { get; private set; }

      public TimeSpan DocumentsExpireInterval { get; private set; }
      public int DocumentsToKeep { get; private set; }

      //NetMQ port address
      public string MyNetMqAddress { get; private set; }
      public string ManagerAddress { get; private set; }

      public TimeSpan DeletePrintedDocumentsInterval { get; private set; }
      public bool PingManagerEnabled { get; private set; } = true;


      public CytaviaPrintContext() : base(Programs.CytaviaPrint, Extensions.VersionExtension.CurrentVersion, Extensions.VersionExtension.BranchAndSha, Legion.Teleri) {}
      
      
      /// <summary>
      /// Returns ReadyToStart only when parsing succeeds and every check in AnalyzeCmdLineOptions
      /// passes; otherwise it returns a configuration, parse or help status.
      /// </summary>
      public CytaviaExitStatus ParseCli(string[] args)
      {
         using(Parser parser = new Parser(settings =>
                     {
                        settings.CaseSensitive = true;           //parameter case sensitivity
                        settings.IgnoreUnknownArguments = true;  //ignores e.g. -h parameter for help
                        settings.ParsingCulture = DefaultCultureInfo;
                        settings.AutoHelp = true;                //displays help if cmd line is not corresect
                        settings.AutoVersion = true;             // -v displays version
                        settings.HelpWriter = Console.Out;              //display to console
                     }))
         {
            // MapResult sends parsed options to ConfigureContext and any parse errors to
            // DisplayHelp. The library reports help and version requests as errors too.
            return parser
               .ParseArguments<CommandLineOptions>(args)
               .MapResult(cliOptions => ConfigureContext(cliOptions), errs => DisplayHelp(errs));

         }
      }
      

      private CytaviaExitStatus ConfigureContext(CommandLineOptions cliOptions)
      {
         StationId = cliOptions.StationId.Unquote();
         
         if(string.IsNullOrWhiteSpace(StationId))
         {
            // Startup stops here when no station id is given: LogExitWithConsoleMessage exits the
            // process with this status.
            LogExitWithConsoleMessage($"CLI: nije naveden naziv stanice (-s parametar)." ,  CytaviaExitStatus.Configuration_file_not_found);
         }
         
         // Logger comes into being only here, after the station id check. Every later step,
         // including queue logging, depends on it.
         InitLogger(cliOptions.LogLevel, cliOptions.LogFolder.Unquote());

         UnhandledExceptionHandler.SetLogger(Logger);

         // Built from this context, and needed by AnalyzeCmdLineOptions and GuessDocumentPath to
         // report missing parameters.
         AlmReporter = new AlmReportFileHandler(this);
            
         UnhandledExceptionHandler.SetAlmReporter(AlmReporter);

         CytaviaExitStatus status = AnalyzeCmdLineOptions(cliOptions);
         
         if(status == CytaviaExitStatus.ReadyToStart)
         {
            // The thread pool is set up only when all options were valid, so a failed start leaves
            // it untouched.
            DefaultConfigSimple.ConfigureThreadPool(Logger, 20, 20);
         }

         return status;
      }


      /// <summary>
      /// Checks run in order, and the first failing address check returns
      /// Configuration_file_not_found at once. Properties set after that point keep their defaults.
      /// </summary>
      private CytaviaExitStatus AnalyzeCmdLineOptions(CommandLineOptions cliOptions)
      {
         ManagerAddress = cliOptions.ManagerAddress.Unquote();

         // The option has a default, so this trips only when -m is given a value that is blank
         // after Unquote.
         if(string.IsNullOrWhiteSpace(ManagerAddress))
         {
            AlmReporter.WriteAlmReport($"CLI: nije navedena adresa SyreLia programa (-m managerAddress).", AlmCategory.CliParameterNotFound);
            
            return CytaviaExitStatus.Configuration_file_not_found;
         }

         MyNetMqAddress = cliOptions.MyNetMqAddress.Unquote();

         if(string.IsNullOrWhiteSpace(MyNetMqAddress))
         {
            AlmReporter.WriteAlmReport($"CLI: nije navedena adresa na kojoj treba raditi program (-a myNetMqAddress).", AlmCategory.CliParameterNotFound);

            return CytaviaExitStatus.Configuration_file_not_found;
         }

         // Both addresses are converted only after both have passed the blank checks.
         ManagerAddress = ConfigurationParser.CreateZmqAddress(ManagerAddress, "127.0.0.1");
         MyNetMqAddress = ConfigurationParser.CreateZmqAddress(MyNetMqAddress, "127.0.0.1");
         
         
         DocumentsToKeep = cliOptions.DocumentsToKeep;
         
         // For example, -K -2 ends up as 0 documents to keep.
         if(DocumentsToKeep < 0)
         {
            DocumentsToKeep = 0;
         }

         
         //sve print definicije
         
         PrintQueueDefinitionParser printQueueParser = new PrintQueueDefinitionParser();
         
         // A missing queue option does not stop startup. LogPrintQueueDefinition reports a
         // definition whose PrinterName is blank as not defined.
         ReportA3 = printQueueParser.Parse(cliOptions.ReportA3.Unquote());
         LogPrintQueueDefinition(ReportA3, "A3");
         
         ReportA4 = printQueueParser.Parse(cliOptions.ReportA4.Unquote());
         LogPrintQueueDefinition(ReportA4, "A4");
         
         ReportA5 = printQueueParser.Parse(cliOptions.ReportA5.Unquote());
         LogPrintQueueDefinition(ReportA5, "A5");
         
         ReportLabel = printQueueParser.Parse(cliOptions.ReportLabel.Unquote());
         LogPrintQueueDefinition(ReportLabel, "labele");
         
         

         // A failure here has already been reported as an ALM entry by GuessDocumentPath, so this
         // only returns the status.
         Result<string> documentPathResult = GuessDocumentPath(cliOptions.DocumentPath.Unquote());
         
         if(documentPathResult.Failure)
         {
            return CytaviaExitStatus.Configuration_file_not_found;
         }
         
         DocumentPath = documentPathResult.Value;
         
         
         //-----------------------
         
         StringParser parser                = new StringParser();
         // Each second argument repeats the option's own default string.
         DocumentsExpireInterval            = parser.ParseTimeInterval(cliOptions.DocumentsExpireInterval.Unquote(), "1h");
         DeletePrintedDocumentsInterval     = parser.ParseTimeInterval(cliOptions.DeletePrintedDocumentsInterval.Unquote(), "1m");


         // Ping stays enabled unless -P is given.
         PingManagerEnabled = !cliOptions.PingManagerDisabled;
         
         return CytaviaExitStatus.ReadyToStart;
      }

      private void LogPrintQueueDefinition(PrintQueueDefinition def, string reportType)
      {
         if(string.IsNullOrWhiteSpace(def.PrinterName))
         {
            Logger.LogStatus($"Nije definiran print queue za {reportType}.");
            return;
         }
         
         Logger.LogStatus($"Print queue za {reportType}: queue='{def.PrinterName}' papir='{def.PaperName}' orijentacija={def.Orientation} tray='{def.PaperSourceName}' metod={def.PrintMethod}.");
         
      }
      
      
      /// <summary>
      /// Expands environment variables in the given path and uses it if the folder exists.
      /// Otherwise it falls back to %UserProfile%\Downloads, and if that folder is missing too it
      /// writes an ALM report with an example -D value and fails. A path that is given but does not
      /// exist falls back silently, with nothing logged.
      /// </summary>
      private Result<string> GuessDocumentPath(string documentPath)
      {
         if(!string.IsNullOrWhiteSpace(documentPath))
         {
            documentPath = Environment.ExpandEnvironmentVariables(documentPath);

            if(DirectoryEx.Exists(documentPath))
            {
               return Result.Ok(documentPath);
            }
         }

         documentPath = Environment.ExpandEnvironmentVariables(@"%UserProfile%\Downloads");

         if(DirectoryEx.Exists(documentPath))
         {
            return Result.Ok(documentPath);
         }


         AlmReporter.WriteAlmReport("Molim navedite path koji program treba nadgledati u komandnoj liniji", AlmCategory.CliParameterNotFound, "", "", $@" npr -D ""%UserProfile%\Downloads""");

         return Result.Fail<string>("Nema CLI -D parametar");
      }


      /// <summary>
      /// Joins every error's text with newlines for the console message. IsHelp and IsVersion tell
      /// a requested help or version screen apart from a real parse error, so those map to
      /// HelpAndExit rather than CliParseError.
      /// </summary>
      private CytaviaExitStatus DisplayHelp(IEnumerable<Error> errs)
      {
         List<string> errorStr = new List<string>();
         
         foreach(Error err in errs)
         {
            errorStr.Add(err.ToString());
         }

         bool isHelp = CommandLine.HelpTextExtensions.IsHelp(errs);
         bool isVersion = CommandLine.HelpTextExtensions.IsVersion(errs);

         LogExitWithConsoleMessage(string.Join("\n", errorStr), CytaviaExitStatus.Unknown);


         if(!(isHelp || isVersion))
         {
            return CytaviaExitStatus.CliParseError;
         }

         return CytaviaExitStatus.HelpAndExit;
      }
   }
}
