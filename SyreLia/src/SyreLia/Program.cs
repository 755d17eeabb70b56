/*
 * Starts the program: it sets runtime switches, registers a global exception handler, checks the
 * machine GUID, then parses the command line, configures the context and runs the tray application
 * context, going on to each step only while the status is Ok. Afterwards a non-Ok status is shown
 * in a message box, or an Ok run that asks for it is restarted. Then the context is disposed,
 * NetMQ is cleaned up and the process exits with the status as its code.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Forms;
using Pelneto.Core;
using Pelneto.Extensions;
using TorneVan.ExceptionHandlers;
using Pelneto.WinForms;
using SyreLia.Restart;
using CommandLine;

namespace SyreLia
{
    internal static class Program
    {
        /// <summary>
        /// Main entry
        /// </summary>
        [STAThread]
        private static void Main(String[] args)
        {
            // These AppContext switches are set before any other work, ahead of the first
            // certificate or signature code that could read them.
            AppContext.SetSwitch("Switch.System.IdentityModel.DisableCngCertificates", true);
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Xml.UseInsecureHashAlgorithms", true);
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Pkcs.UseInsecureHashAlgorithms", true);
            GlobalExceptionsHandler.AddHandler(Properties.ThisProgram.InternalName,
                Legion.BigFour, true, "00000000-0000-0000-0000-000000000000", false);

            var context = new SyreLiaContext();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            CytaviaExitStatus exitStatus; 
            var pr = context.CheckMachineGuid();
            // A failed GUID check shows its own message and exits at once with
            // MachineGuidCreationError, so the status switch below is not reached from here.
            if (pr.Failure)
            {
                var msg = $"Ne mogu postaviti MachineGuid. Prekidam rad.";
                MsgBox.Show(msg,context.AppTitle, MsgBox.Buttons.OK, MsgBox.IconEnum.Error, 60);
                context.Logger.LogInfo($"SyreLia kraj {msg}");
                context.GuardedDispose();
                Environment.Exit((int)CytaviaExitStatus.MachineGuidCreationError);
                return;
            }

            try
            {
                exitStatus = context.ParseCli(args);
                if (exitStatus == CytaviaExitStatus.Ok)
                {
                    // Waited for here, not awaited: the message loop below must run on this [STAThread]
                    // thread, where the forms library was set up (after an await it would run on a pool
                    // thread and a quit would never end it).
                    exitStatus = context.ConfigureContextAsync().GetAwaiter().GetResult();
                    if (exitStatus == CytaviaExitStatus.Ok)
                    {
                        // Application.Run blocks until the context ends its thread; the using then
                        // disposes it, and only after that is ExitCode read.
                        using (var customContext = new CustomApplicationContext(context))
                        {
                            Application.Run(customContext);
                        }

                        exitStatus = context.ExitCode;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from parsing, configuring or the run maps to
                // StartupHandledException; that status is not Ok and has no case below, so after
                // this box the user sees a second one with the default message.
                exitStatus = CytaviaExitStatus.StartupHandledException;
                context.Logger?.LogException("", e);
                MsgBox.Show(e.Message, context.AppTitle, MsgBox.Buttons.OK, MsgBox.IconEnum.Error, 30);
            }


            if (exitStatus != CytaviaExitStatus.Ok)
            {
                String msg;
                switch (exitStatus)
                {
                    case CytaviaExitStatus.CantCreateTemporaryStationId:
                        msg = $"U local_config.ini nije upisan station_id. Ne mogu napraviti temporary station_id.";
                        break;
                    case CytaviaExitStatus.LocalConfigIniError:
                        msg = $"U local_config.ini nije upisan station_id (upisan je machine_guid)";
                        break;
                    case CytaviaExitStatus.MachineGuidCreationError:
                        msg = $"Ne mogu postaviti MachineGuid. Prekidam rad.";
                        break;
                    case CytaviaExitStatus.Blocked:
                        msg = $"Program je blokiran";
                        // For example, Blocked with BlockMessage "x" gives "Program je blokiran",
                        // a newline, then "x"; a blank BlockMessage leaves only the first line.
                        if (!String.IsNullOrWhiteSpace(context.BlockMessage)) msg = msg + Environment.NewLine + context.BlockMessage;
                        break;
                    default:
                        msg = $"Ne mogu nastaviti rad";
                        break;
                }

                MsgBox.Show(msg, context.AppTitle, MsgBox.Buttons.OK, MsgBox.IconEnum.Error, 30);
            }
            else if ((bool)context.NeedRestart)
            {
                // Reached only when the status is Ok and NeedRestart is true.
                var restartManager = new RestartManager(context.Logger, context);
                restartManager.Execute();
            }

            context.Logger?.LogInfo($"SyreLia kraj {exitStatus}");
            context.GuardedDispose();
            // NetMQ's reaper and I/O threads are ended here: left to Exit, Mono finalizes their
            // sockets while those threads stand suspended, and the exit waits on them.
            NetMQ.NetMQConfig.Cleanup();
            // The process exit code is the numeric value of the status.
            Environment.Exit((int)exitStatus);

        }

    }
}
