/*
 * Writes a fatal message, prefixed with the process command line, through the given logger or a
 * fallback file logger. When the exit status is not None, it also prints the message to the
 * console and ends the process with that status as the exit code.
 */
using System;
using System.IO;
using Pelneto.Core;
using Pelneto.Config;
using Pelneto.FileSystem;

namespace Pelneto.Log
{
    public static class FatalLogger
    {
        // error logging at its MOST ROBUST!
        public static void LogExitWithConsoleMessage(string message, string applicationName, Legion legion = Legion.cytavia, CytaviaExitStatus exitStatus = CytaviaExitStatus.None, ILogger logger = null)
        {
            message = string.Join(" ", System.Environment.GetCommandLineArgs()) + "\n\n" + message;
            if (logger == null)
            {
                // Without an install folder the fallback path stays relative,
                // fatal\applicationName; otherwise it becomes
                // installFolder\logs\fatal\applicationName.
                var path = Path.Combine("fatal", applicationName);
                var corePelnetoInstall =
                    DefaultConfigSimple.GetInstallFolder(legion);
                if (!string.IsNullOrWhiteSpace(corePelnetoInstall))
                {
                    path = Path.Combine(corePelnetoInstall, @"logs", path);
                }
                logger = new SimpleLogger("Pelneto", applicationName,
                    LogLevel.Fatal, path);
                logger.LogFatal(message);
            }
            else
            {
                logger.LogFatal(message);
            }
            if (exitStatus != CytaviaExitStatus.None)
            {
                Console.WriteLine(message);
                // Exit ends the process here, so nothing after this call runs for a non-None
                // status.
                System.Environment.Exit((int)exitStatus);
            }
        }
    }
}
