/*
 * Declares the command-line switches that the CommandLine parser maps onto these properties.
 * CytaviaPrintContext.ParseCli fills one instance and copies its values, unquoted and checked,
 * into the context. Because the parser runs case-sensitive, -l (log folder) and -L (label queue)
 * are separate switches, as are -D and the other capitals.
 */
using CommandLine;

namespace CytaviaPrint.StartUp
{
   public sealed class CommandLineOptions
   {
      /// <summary>
      /// Left out (SyreLia gives -a only), the default fills in.
      /// </summary>
      [Option('a', "address", Default = "127.0.0.1:20141",  HelpText = "za rpc")]
      public string MyNetMqAddress { get; set; }

      [Option('m', "manager-address", Default = "127.0.0.1:20140",  HelpText = "rpc adresa SyreLiaa")]
      public string ManagerAddress { get; set; }

      [Option('D', "docs-path", HelpText = "folder koji se nadgleda")]
      public string DocumentPath { get; set; }


      [Option("a3", HelpText = "print queue za A3")]
      public string ReportA3 { get; set; }
      
      [Option("a4", HelpText = "print queue za A4")]
      public string ReportA4 { get; set; }
      
      [Option("a5", HelpText = "print queue za A5")]
      public string ReportA5 { get; set; }
      
      [Option('L', "label", HelpText = "print queue za labele")]
      public string ReportLabel { get; set; }
      
      
      
      /// <summary>
      /// Negative values are not rejected here; the context clamps them to 0.
      /// </summary>
      [Option('K', "docs-to-keep", Default = 3, HelpText = "koliko dokumenata treba ostaviti")]
      public int DocumentsToKeep { get; set; }
      
      /// <summary>
      /// The context parses this string with StringParser.ParseTimeInterval, passing the same "1h"
      /// as fallback. The -C interval below is handled the same way with "1m".
      /// </summary>
      [Option('E', "docs-expire", Default = "1h", HelpText = "vrijeme nakon kojeg dokumente treba brisati")]
      public string DocumentsExpireInterval { get; set; }
      
      [Option('C', "docs-delete-interval", Default = "1m", HelpText = "vrijeme prije brisanja isprintanih dokumenata")]
      public string DeletePrintedDocumentsInterval { get; set; }



      [Option('n', "loglevel", Default = 3,  HelpText = "zapisati: 1:errors, 3:info, 4:debug")]
      public int LogLevel { get; set; }

      [Option('l', "logdir",  HelpText = "folder za logove")]
      public string LogFolder { get; set; }
      
      /// <summary>
      /// Required makes the parser report an error when -s is missing, which sends parsing to
      /// DisplayHelp instead of ConfigureContext.
      /// </summary>
      [Option('s', "station", Required = true,   HelpText = "naziv stanice")]
      public string StationId { get; set; } = null;
      
      
      /// <summary>
      /// A bare flag: present means true. The context stores its inverse as PingManagerEnabled.
      /// </summary>
      [Option('P', "disable_ping",   HelpText = "disable SyreLia ping")]
      public bool PingManagerDisabled { get; set; }
   }
}
