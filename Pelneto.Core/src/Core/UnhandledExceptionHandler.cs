/*
 * Installs a process-wide handler for unhandled exceptions and can guard the program with a
 * single-instance mutex. AddHandler stores the name, legion and guid in static fields and then
 * subscribes; SetLogger and SetAlmReporter choose where a crash is reported and must run before
 * the crash to take effect. On a crash the handler writes an ALM report if a handler is set,
 * otherwise it logs through the logger, then releases the mutex and sets the process exit code.
 * RemoveHandler undoes the subscription and releases the mutex.
 */
using System;
using System.IO;

using Pelneto.Config;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.Log;

namespace Pelneto.Core
{
    public static class UnhandledExceptionHandler
    {
        /// <summary>
        /// Holds the configure argument of AddHandler; RemoveHandler disposes the mutex only when
        /// it is true.
        /// </summary>
        private static bool s_useSingleInstance = false;

        private static string s_internalName;
        private static string s_myGuid;

        private static ILogger s_logger = null;
        private static Legion s_legion = default;
        private static IAlmReportFileHandler s_almReportHandler = null;
        private static SimpleSingleInstance s_singleInstance = null;

        public static void SetLogger(ILogger logger)
        {
            s_logger = logger;
        }

        /// <summary>Postavlja alm report handler</summary>
        public static void SetAlmReporter(IAlmReportFileHandler almReportHandler)
        {
            s_almReportHandler = almReportHandler;
        }

        /// <summary>Removes unhandled exeception handler and disposes the single instance mutex</summary>
        public static void RemoveHandler()
        {
            if (s_useSingleInstance)
                s_singleInstance?.Dispose();

            AppDomain.CurrentDomain.UnhandledException -= MyUnhandledExceptionHandler;
        }

        public static void AddHandler(string internalName, Legion legion = Legion.cytavia, bool configure = false, string myGuid = null, bool globalMutex = false)
        {
            DefaultConfigSimple.SetDefaultCurrentThreadName("main");
            s_internalName = internalName;
            s_legion = legion;
            s_myGuid = myGuid;
            s_useSingleInstance = configure;
            // The mutex is taken before subscribing, so a second instance is reported through
            // FatalLogger before any handler is in place.
            if (s_useSingleInstance)
            {
                s_singleInstance = new SimpleSingleInstance(s_myGuid, globalMutex);
                if (!s_singleInstance.Start())
                    FatalLogger.LogExitWithConsoleMessage($"Ne mogu pokrenuti {s_internalName}. Mutex {s_myGuid} je zauzet. Najvjerojatnije radi druga instanca programa.", internalName, legion, CytaviaExitStatus.ProgramAlreadyStarted, s_logger);
            }

            AppDomain.CurrentDomain.UnhandledException += MyUnhandledExceptionHandler;
        }

        private static void MyUnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            string cmdl = string.Join(" ", Environment.GetCommandLineArgs());
            if (s_almReportHandler != null)
            {
                // The ALM report and the logger are alternatives: when a report handler is set,
                // nothing is written to the logger here.
                s_almReportHandler.WriteAlmReport(e.ExceptionObject as Exception, AlmCategory.Exception, "", "", cmdl, default, null, AlmReportEnum.fatal);
            } else
            {
                // With no logger set, a fatal-level SimpleLogger is created lazily, under the
                // install folder's logs directory if one is found, otherwise in a relative fatal
                // folder named after the program.
                if (s_logger == null)
                {
                    string fatalLogDir = Path.Combine("fatal", s_internalName);
                    string instDir = DefaultConfigSimple.GetInstallFolder(s_legion);
                    if (!string.IsNullOrWhiteSpace(instDir))
                        fatalLogDir = Path.Combine(instDir, "logs", fatalLogDir);

                    s_logger = new SimpleLogger("Pelneto", s_internalName, LogLevel.Fatal, fatalLogDir, false);
                }

                s_logger.LogError(cmdl);
                LoggerWrite(e);
            }
            // Runs after either reporting path, releasing the single-instance guard and marking
            // the exit as caused by an exception.
            s_singleInstance?.GuardedDispose();
            Environment.ExitCode = (int)CytaviaExitStatus.Exception;
        }

        private static void LoggerWrite(UnhandledExceptionEventArgs e)
        {
            // Errors while logging are swallowed so the handler can still release the mutex and
            // set the exit code; an ExceptionObject that is not an Exception is not logged.
            try
            {
                Exception exc = e.ExceptionObject as Exception;
                if (null != exc)
                {
                    s_logger.LogException("UnhandledException", exc);
                    return;
                }

                AggregateException aggException = e.ExceptionObject as AggregateException;
                if (null != aggException)
                {
                    foreach (var innerException in aggException.InnerExceptions)
                    {
                        if (null != innerException)
                            s_logger.LogException("UnhandledException", innerException);
                    }
                }
            }
            catch (Exception)
            {
                //NOTE: return svejedno
            }
        }
    }
}
