/*
 * Moves log files from a given source path into history. By default the target folder is "logs",
 * and the name can be overridden through the constructor.
 */
using Pelneto.FileSystem;
using Pelneto.Log;
using System;

namespace VallaNia.DiskCleaner
{
    public class LogData : DiskCleanerBase
    {
        private const string LogsFolder = "logs";
        private const string LogsPrefix = "";
        private const string LogsSuffix = "log";

        public LogData(ILogger logger, string dataPath, string myFolder, string logsFolder = LogsFolder) : 
            base(logger, dataPath, myFolder, logsFolder)
        {
        }

        public void MoveLogsToHistory(string sourcePath)
        {
            // UtcNow.Date is midnight at the start of the current UTC day. For example, 14:30 UTC
            // gives 00:00 of that same day, and that value is passed to the base as the cutoff.
            var now = DateTime.UtcNow;
            // jučerašnje
            DateTime yestarday = now.Date;
            base.MoveFilesToHistory(sourcePath, LogsPrefix, LogsSuffix, yestarday);
        }
    }
}
