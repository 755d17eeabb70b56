/*
 * Turns the command line into the program's run state. The parsed verb selects a handler that
 * first records ActionToExecute, then validates its options into properties, then starts logging.
 * The order matters because the log file name is built from ActionToExecute, and a
 * ProgramException for a missing required value is thrown before the logger exists. A call with no
 * verb falls back to 'change' with default logging. Any other parse error shows the generated help
 * in a message box and ends the process.
 */
using Pelneto.Config;
using Pelneto.Core;
using CommandLine;
using System;
using System.Collections.Generic;
using System.IO;
using TorneVan.ExceptionHandlers;
using Pelneto.Security.Dl3;
using Pelneto.WinForms;
using CommandLine.Text;
using static Pelneto.Security.Dl3.Dl3SecretConvention;
using System.Diagnostics.CodeAnalysis;
using Pelneto.Extensions;

namespace ElmeNex.Startup
{
  public class ElmeNexContext : ProgramContextSimple, IElmeNexContext
  {
    /// <summary>
    /// Holds the verb text, which also names the log file.
    /// </summary>
    public string ActionToExecute { get; private set; }
    public string Dl3Path { get; private set; }
    public string BackupDl3Path { get; private set; }
    public string Dl3File { get; private set; }
    public string UserId { get; private set; }
    /// <summary>
    /// Filled only by set_dl3 and left null for the other verbs. Keys are fixed upper-case names,
    /// and values are the unquoted option texts.
    /// </summary>
    public Dictionary<string, string> SetValues { get; private set; }
    public string OutputPath { get; private set; }

    public ElmeNexContext()
      : base("ElmeNex", "25.02.01", "25.02.01+Branch.main.Sha.8852239f33d200c3acc7cfaa521dad97b4e2bd7c", Pelneto.Core.Legion.Center)
    {
    }

    public void ParseCli(string[] args)
    {
      using (var parser = new Parser(with =>
      {
        // Case sensitivity keeps pairs such as -f and -F apart. Unknown arguments are ignored
        // instead of failing the parse, while --help and --version come back as errors that
        // DisplayHelp handles.
        with.CaseSensitive = true;
        with.IgnoreUnknownArguments = true;
        with.ParsingCulture = DefaultCultureInfo;
        with.AutoHelp = true;
        with.AutoVersion = true;
      }))
      {
        // Only the handler for the verb actually parsed runs; WithNotParsed runs when parsing
        // failed.
        var result = parser.ParseArguments<ChangeDl3SubOptions, RefreshDl3SubOptions,SetDl3SubOptions, ExportDl3SubOptions>(args);
        result
          .WithParsed<ChangeDl3SubOptions>(options => CheckChangeDl3SubOptions(options))
          .WithParsed<RefreshDl3SubOptions>(options => CheckRefreshDl3SubOptions(options))
          .WithParsed<SetDl3SubOptions>(options => CheckSetDl3SubOptions(options))
          .WithParsed<ExportDl3SubOptions>(options => CheckExportDl3SubOptions(options))
          .WithNotParsed(errs => DisplayHelp(result, errs));
      }
    }

    private void CheckExportDl3SubOptions(ExportDl3SubOptions options)
    {
      ActionToExecute = "export_dl3";
      CheckExportDl3Options(options);
      CheckCommandLineOptions(options);
    }

    private void CheckExportDl3Options(ExportDl3SubOptions o)
    {
      // An empty option falls back to DataFolder, so the exception fires only when that is blank
      // too.
      Dl3Path = GuessLocalDataPath(o.Dl3Path.Unquote());
      if (string.IsNullOrWhiteSpace(Dl3Path))
        throw new ProgramException("Nije naveden parametar Dl3Path");

      // Without an output folder, the CSV run folder goes inside the .dl3 folder.
      OutputPath = o.OutputPath.Unquote();
      if (string.IsNullOrWhiteSpace(OutputPath))
        OutputPath = Dl3Path;
     }

    private void CheckSetDl3SubOptions(SetDl3SubOptions options)
    {
      ActionToExecute = "set_dl3";
      CheckRefreshDl3Options(options);
      CheckCommandLineOptions(options);

      SetValues = new Dictionary<string, string>();

      // Each option is stored only when its unquoted value is not null, so options left out are
      // absent from the map. An empty string would still be stored.
      var s = options.CezihVHost.Unquote();
      if (s != null)
        SetValues["CEZIH_VHOST"] = s;

      s = options.CezihWsVHost.Unquote();
      if (s != null)
        SetValues["CEZIHWS_VHOST"] = s;

      s = options.CezdlihVHost.Unquote();
      if (s != null)
        SetValues["CEZDLIH_VHOST"] = s;

      s = options.SignerVHost.Unquote();
      if(s != null)
        SetValues["SIGNER_VHOST"] = s;

      s = options.HzzoWsVHost.Unquote();
      if (s != null)
        SetValues["HZZOWS_VHOST"] = s;

      s = options.CertPath.Unquote();
      if (s != null)
        SetValues["CERTPATH"] = s;
      
      s = options.CertPassPhrase.Unquote();
      if (s != null)
        SetValues["CERTPASSPHRASE"] = s;
      
      s = options.RmqServer.Unquote();
      if (s != null)
        SetValues["RMQ_SERVER"] = s;
      
      s = options.Port.Unquote();
      if (s != null)
        SetValues["RMQ_PORT"] = s;
      
      s = options.CardId.Unquote();
      if (s != null)
        SetValues["CARDID"] = s;
      
      s = options.CardOwner.Unquote();
      if (s != null)
        SetValues["OWNER"] = s;
      
      s = options.Pin.Unquote();
      if (s != null)
        SetValues["PIN"] = s;
      
      s = options.User.Unquote();
      if (s != null)
        SetValues["USER"] = s;

      s = options.Password.Unquote();
      if (s != null)
        SetValues["PASSWORD"] = s;

      s = options.UseAmqps.Unquote();
      if (s != null)
      {
        // The raw flag text is rewritten into Bool2String's form, so the stored value can differ
        // from what was typed.
        s = Bool2String(s.ConvertCharToBool());
        SetValues["AMQPS"] = s;
      }

      s = options.UserId.Unquote();
      if (s != null)
        SetValues["USERID"] = s;
    }
    
    private void CheckRefreshDl3SubOptions(RefreshDl3SubOptions options)
    {
      ActionToExecute = "refresh_dl3";
      CheckRefreshDl3Options(options);
      CheckCommandLineOptions(options);
    }

    private void CheckChangeDl3SubOptions(ChangeDl3SubOptions options)
    {
      ActionToExecute = "change";
      CheckChangeDl3Options(options);
      CheckCommandLineOptions(options);
    }

    private void CheckCommandLineOptions(CommonOptions options)
    {
      int cliLoglevel = options.LogLevel;
      // Zero or negative levels, including an explicit -n 0, become the default 3. Levels above 4
      // pass through unchanged.
      if (cliLoglevel < 1)
        cliLoglevel = 3;
      InitLogger(options.LogFolder.Unquote(), cliLoglevel);
    }

    private void InitLogger(string logFolder = "", int cliLoglevel = 3)
    {
      // A verb such as "set_dl3" gives the log file "ElmeNex_set_dl3.log"; dashes would also
      // become underscores.
      var logFile = $"ElmeNex_{ActionToExecute.Replace('-','_')}.log";
      CreateLogger(cliLoglevel, logFolder, "", null, logFile);
      InitLog();
      // The global exception handler receives the logger only after it has been created and
      // initialised.
      GlobalExceptionsHandler.SetLogger(Logger);

      DefaultConfigSimple.ConfigureThreadPool(Logger, 20, 20);
    }

    /// <summary>
    /// With a single file, Dl3Path stays unset and the backup defaults to history\data under
    /// DataFolder. Without one, Dl3Path is required, falling back to DataFolder, and the backup
    /// defaults to a path under it. The default backup paths use Windows backslash separators.
    /// </summary>
    private void CheckRefreshDl3Options(RefreshDl3Options o)
    {
      Dl3File = o.Dl3File.Unquote();
      if (string.IsNullOrWhiteSpace(Dl3File))
      {
        //ako nije naveden File, tada je Path obavezan
        //i backup ce biti Path/history/data
        Dl3Path = GuessLocalDataPath(o.Dl3Path.Unquote());
        if (string.IsNullOrWhiteSpace(Dl3Path))
          throw new ProgramException($"Nije naveden parametar Dl3File ili Dl3Path");
        BackupDl3Path = o.BackupDl3Path.Unquote();
        if(string.IsNullOrWhiteSpace(BackupDl3Path))
          BackupDl3Path = Path.Combine(Dl3Path, @"history\data");
      }
      else
      {
        BackupDl3Path = o.BackupDl3Path.Unquote();
        if (string.IsNullOrWhiteSpace(BackupDl3Path))
          BackupDl3Path = Path.Combine(DataFolder, @"history\data");
      }
    }

    /// <summary>
    /// UserId is kept only if it is non-blank, and the file is taken if given. The exception fires
    /// only when both are blank; giving both sets both properties.
    /// </summary>
    private void CheckChangeDl3Options(ChangeDl3SubOptions o)
    {
      var ui = o.UserId.Unquote();
      if(!string.IsNullOrWhiteSpace(ui))
        UserId = ui;

      var d3 = o.Dl3File.Unquote();
      if (!string.IsNullOrWhiteSpace(d3))
      {
        Dl3File = d3;
      }
      else if (string.IsNullOrWhiteSpace(UserId))
      { 
        throw new ProgramException("Za edit datoteke treba navesti UserId (-M) i/ili Dl3File (-f)");
      }
    }

    /// <summary>
    /// Returns the argument unchanged unless it is blank, in which case DataFolder is used.
    /// </summary>
    private string GuessLocalDataPath(string localDataPath)
    {
      if (string.IsNullOrWhiteSpace(localDataPath))
        localDataPath = DataFolder;
      return localDataPath;
    }

    /// <summary>
    /// A missing verb is treated as 'change' with default logging and returns without showing help.
    /// No Check method runs in that case, so UserId and Dl3File stay null.
    /// </summary>
    private void DisplayHelp<T>(ParserResult<T> result, IEnumerable<Error> errs)
    {
      foreach (var error in errs)
      {
        if (error.Tag == ErrorType.NoVerbSelectedError)
        {
          ActionToExecute = "change";
          InitLogger();
          
          return;
        }
      }

      // Help and version requests exit with -4, and every other parse error exits with -1102, once
      // the message box call returns.
      bool isExitEvent = errs.IsHelp() || errs.IsVersion();

      var helpText = HelpText.AutoBuild(result);

      MsgBox.Show(helpText, "ElmeNex", MsgBox.Buttons.OK, MsgBox.IconEnum.Info);
      Environment.Exit(isExitEvent ? -4 : -1102);
    }
  }
}
