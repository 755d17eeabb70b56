/*
 * Exports every top-level .dl3 file in Dl3Path into one smartcards.csv, placed in a new
 * UTC-timestamped subfolder of OutputPath. Run only calls ExportDl3FilesInFolder. That method
 * checks the source folder and prepares the run folder. It then reads each file with
 * Dl3SecretsReader, splits the owner into name and surname, and appends one row built from the
 * ExportDl3ToCsvConventions constants. Any failure logs an error and returns before the CSV write,
 * so no CSV is written in that case.
 */
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Security.Dl3;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ElmeNex.CliExportDl3
{
  class ExportDl3Manager
  {
    private readonly ILogger _logger;
    public string Dl3Path { get; private set; }
    public string OutputPath { get; private set; }
    public string AppAdminUid { get; private set; }

    public ExportDl3Manager(string dl3Path, string outputPath, ILogger logger)
    {
      Dl3Path = dl3Path;
      OutputPath = outputPath;
      _logger = logger;

      // Fixed value written into the owner column of every exported row.
      AppAdminUid = "bec603d0-7877-4c8b-b5e7-f3bf3811dea7";
    }

    public void Run()
    {
      ExportDl3FilesInFolder();
    }

    private void ExportDl3FilesInFolder()
    {
      var met = $"{nameof(ExportDl3Manager)}.{nameof(ExportDl3FilesInFolder)}";

      if (!DirectoryEx.Exists(Dl3Path))
      {
        _logger.LogError($"{met} Dl3Path na postoji.");
        return;
      }

      var now = DateTime.UtcNow;
      // The folder name has one-second resolution, so two runs started in the same second resolve
      // to the same folder.
      var runFolder = now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
      var res = FsUtil.EnsureFolder(Path.Combine(OutputPath, runFolder));
      if (res.Failure)
      {
        _logger.LogError(res.Error);
        return;
      }

      string searchPattern = "*.dl3"; 
      string[] files = DirectoryEx.GetFiles(Dl3Path, searchPattern, SearchOption.TopDirectoryOnly);
      // An empty source folder stops the export only after the run folder has already been
      // prepared.
      if (files.Length == 0)
      {
        _logger.LogError(met + $" nema {searchPattern} datoteka u folderu '{Dl3Path}'");
        return;
      }

      var rows = new List<string> { ExportDl3ToCsvConventions.SmartCardsTopRow };
      foreach (var v in files)
      {
        var file = Path.GetFileName(v);
        var source = Path.Combine(Dl3Path, file);
        Dl3SecretsReader p = new Dl3SecretsReader(_logger);
        Result<Dl3Secrets> r = p.Read(source);
        // One unreadable file aborts the whole export, and the rows gathered for earlier files are
        // discarded.
        if (r.Failure)
        {
          _logger.LogError(r.Error);
          return;
        }
        var kod = r.Value;

        string[] tokens = kod.Owner.Split(' ');
        string sm_name = String.Empty;
        string sm_surname = String.Empty;

        // Split(' ') keeps empty tokens, so double spaces change the case. For example, 'A  B'
        // gives three tokens and becomes name 'A ' with surname 'B'. Otherwise 'A B C' gives name
        // 'A B' and surname 'C', four tokens split two and two, and five or more keep only the
        // last token as the surname.
        switch (tokens.Length)
        {
          case 0:
            sm_name = kod.Owner;
            break;
          case 1:
            sm_name = kod.Owner;
            break;
          case 2:
            sm_name = tokens[0];
            sm_surname = tokens[1];
            break;
          case 3:
            sm_name = tokens[0] + " " + tokens[1];
            sm_surname = tokens[2];
            break;
          case 4:
            sm_name = tokens[0] + " " + tokens[1];
            sm_surname = tokens[2] + " " + tokens[3];
            break;
          default:
            sm_name = String.Join(" ", tokens, 0, tokens.Length - 1);
            sm_surname = tokens[tokens.Length - 1];
            break;
        }

        // The ten fields follow the order of SmartCardsTopRow and are concatenated without
        // quoting. The user_id field is the literal text, not a value read from the file.
        string csv_row = AppAdminUid + "," +
                         ExportDl3ToCsvConventions.MaxDateTime + "," +
                         ExportDl3ToCsvConventions.MinDateTime + "," +
                         ExportDl3ToCsvConventions.MaxDateTime + "," +
                         "user_id" + "," +
                         kod.CardId + "," +
                         kod.Pin + "," +
                         sm_name + "," +
                         sm_surname + "," +
                         ExportDl3ToCsvConventions.UnknownCardHzzoNumber;
        rows.Add(csv_row);
      }

      var csvFile = Path.Combine(OutputPath, runFolder, ExportDl3ToCsvConventions.SmartCardsFileName);
      // Writes the header plus one row per file, in the order GetFiles returned the files.
      FileEx.WriteAllLines(csvFile, rows.ToArray());
      _logger.LogInfo($"{met} napravljena {csvFile}");

      return;
    }
  }
}
