/*
 * Process entry point that parses the command line into an ElmeNexContext and runs the one action
 * it names. The "change" action opens the ConfigForm window, while the refresh, set and export
 * actions each run a manager object on the dl3 paths from the context. Success sets exit code 0.
 * Any exception is logged, shown in a message box and mapped to the exception exit status.
 * Environment.Exit then ends the process with that code.
 */
using Pelneto.Core;
using Pelneto.FileSystem;
using ElmeNex.CliChangeDl3;
using ElmeNex.CliExportDl3;
using ElmeNex.Presentation.WinForms;
using ElmeNex.Startup;
using TorneVan.ExceptionHandlers;
using System;
using System.Linq;
using System.Windows.Forms;

namespace ElmeNex
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            GlobalExceptionsHandler.AddHandler("ElmeNex", Legion.Rt, false, "00000000-0000-0000-0000-000000000000", false);

            var elmeNexContext = new ElmeNexContext();

            try
            {
                elmeNexContext.ParseCli(args);
                // An action that matches no case does nothing and still exits with code 0.
                switch (elmeNexContext.ActionToExecute)
                {
                    case "change":
                        EditDl3(elmeNexContext);

                        break;
                    
                    case "refresh_dl3":
                        RefreshDl3(elmeNexContext);
                        break;
                    
                    case "set_dl3":
                        SetDl3(elmeNexContext);
                        break;
                    
                    case "export_dl3":
                        ExportDl3(elmeNexContext);
                        break;
                }

                Environment.ExitCode = 0;

                elmeNexContext.Logger.LogStatus("ElmeNex kraj");
            }
            catch (Exception ex)
            {
                // The null-conditional keeps a missing logger from raising a second exception
                // inside the catch.
                elmeNexContext.Logger?.LogException("", ex);
                MessageBox.Show(ex.Message, "ElmeNex.x86.net48", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.ExitCode = (int)CytaviaExitStatus.Exception;
            }

            Application.Exit();
            // Environment.Exit ends the process with the chosen code even if other foreground
            // threads are still running.
            Environment.Exit(Environment.ExitCode);
        }

        private static void EditDl3(IElmeNexContext elmeNexContext)
        {
            // Visual styles and text rendering must be set before the first form is created, and
            // only this branch shows a form.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (!string.IsNullOrWhiteSpace(elmeNexContext.UserId))
            {
                // For a UserId of 42 the search suffix is ".42.dl3".
                var fileName = $".{elmeNexContext.UserId}.dl3";

                var files = elmeNexContext.DataFolder.GetFilesEndingWith(fileName);

                // Only an exact single match opens a file directly; no match or several matches
                // open an empty form and load it through Ucitaj with the user id instead.
                if (files.Count == 1)
                {
                    var actualFileName = files.First().FullName;

                    using (var configForm = new ConfigForm(elmeNexContext, actualFileName))
                    {
                        Application.Run(configForm);
                    }
                }
                else
                {
                    using (var configForm = new ConfigForm(elmeNexContext, string.Empty))
                    {
                        configForm.Ucitaj(elmeNexContext.UserId);
                        Application.Run(configForm);
                    }
                }
            }
            else
            {
                var fullPathDl3 = elmeNexContext.Dl3File.GetFullPathIfFileExists();

                using (var configForm = new ConfigForm(elmeNexContext, fullPathDl3))
                {
                    Application.Run(configForm);
                }
            }
        }

        private static void RefreshDl3(IElmeNexContext elmeNexContext)
        {
            // dl3path stays empty when Dl3Path is given; only a blank Dl3Path falls back to the
            // full path of Dl3File. The manager receives both values.
            var dl3path = string.Empty;

            if (string.IsNullOrWhiteSpace(elmeNexContext.Dl3Path))
            {
                dl3path = elmeNexContext.Dl3File.GetFullPathIfFileExists();
            }

            var manager = new Dl3RefreshManager(elmeNexContext.Dl3Path, elmeNexContext.BackupDl3Path, dl3path, elmeNexContext.Logger);

            manager.Run();
        }

        private static void SetDl3(IElmeNexContext elmeNexContext)
        {
            var dl3path = string.Empty;

            if (string.IsNullOrWhiteSpace(elmeNexContext.Dl3Path))
            {
                dl3path = elmeNexContext.Dl3File.GetFullPathIfFileExists();
            }

            var manager = new Dl3SetManager(elmeNexContext.Dl3Path, elmeNexContext.BackupDl3Path, dl3path, elmeNexContext.SetValues, elmeNexContext.Logger);

            manager.Run();
        }

        /// <summary>
        /// Unlike refresh and set, export uses Dl3Path as given, with no fallback to Dl3File.
        /// </summary>
        private static void ExportDl3(IElmeNexContext elmeNexContext)
        {
            var manager = new ExportDl3Manager(elmeNexContext.Dl3Path, elmeNexContext.OutputPath, elmeNexContext.Logger);

            manager.Run();
        }

    }
}
