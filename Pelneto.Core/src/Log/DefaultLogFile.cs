using System;
using System.Globalization;
using System.IO;
using Pelneto.FileSystem;
using Pelneto.Util;

namespace Pelneto.Log
{
    /// <summary>
    /// Imena datoteke i foldera prema konvenciji tvrtke
    /// <br/>
    /// (1)  logFolderPath:
    /// <br/>
    ///  - ako je puna putanja:
    /// <br/>
    ///   - koristi se puna putanja
    /// <br/>
    ///  - ako je relativna putanja:
    /// <br/>
    ///   - prefiksira se startupPath (ako startupPath nije naveden, koristi se putanja programa)
    /// <br/>
    ///  - ako nije navedena:
    /// <br/>
    ///   - ako je tryGuessAlgorthm = true, putanja se određuje heuristički
    /// <br/>
    ///   - inače (ili ako heuristika ne da putanju) koristi se CommonApplicationData\companyName\logs
    /// <br/>
    /// </summary>
    public class DefaultLogFile
    {
        public string LogFolder { get; private set; }

        public string LogFilename { get; private set; }
        
        /// <summary>
        /// Log folder odnosno ime log datoteke prema konvenciji tvrtke
        /// </summary>
        /// <param name="companyName">Kad se utvrdjuje lokacija zajednickih app podataka</param>
        /// <param name="programName">Kad se utvrdjuje lokacija zajednickih app podataka</param>
        /// <param name="logFolderPath">Može biti definirano kao relativna putanja ili puna putanja</param>
        /// <param name="logFilename">Ime log datoteke</param>
        /// <param name="startupPath">Putanja programa</param>
        /// <param name="tryGuessAlgorthm">Ako je logFolderPath == null, onda se putanja određuje heuristički</param>
        public DefaultLogFile(string companyName = "", string programName = "", string logFolderPath = "", string logFilename = "", string startupPath = "", bool tryGuessAlgorthm = true)
        {
            // neka ne bude null
            if (string.IsNullOrWhiteSpace(programName))
                programName = "Pelneto.Core";
            // logFolderPath
            if (string.IsNullOrWhiteSpace(logFolderPath))
            {
                if (string.IsNullOrWhiteSpace(companyName))
                    companyName = "Pelneto";
                // An empty companyName becomes "Pelneto" only on this path. A rooted or relative
                // logFolderPath ignores it.
                SetLogFolder(tryGuessAlgorthm, programName, companyName, startupPath);
            }
            else
            {
                if (Path.IsPathRooted(logFolderPath))
                // pun put (remote target?)
                {
                    LogFolder = logFolderPath;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(startupPath))
                        startupPath = SystemInfo.GetStartupPath();
                    LogFolder = Path.Combine(startupPath, logFolderPath);
                }
            }
            // ime log datoteke
            var timePrefix = DateTime.UtcNow.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
            if (string.IsNullOrWhiteSpace(logFilename))
            {
                // generiraj log datoteku samo prema vremensku i nazivu programa
                if (string.IsNullOrWhiteSpace(programName))
                    logFilename = timePrefix + ".log";
                else
                    logFilename = timePrefix + "_" + programName + ".log";
                LogFilename = Path.Combine(LogFolder, logFilename);
            }
            else
            {
                var tmpLogFilename = Path.GetFileName(logFilename);
                tmpLogFilename = timePrefix + "_" + tmpLogFilename;
                // A name with no extension gets ".log". For example "run" becomes
                // "<prefix>_run.log".
                if (string.IsNullOrWhiteSpace(Path.GetExtension(tmpLogFilename)))
                {
                    tmpLogFilename = Path.GetFileNameWithoutExtension(tmpLogFilename) + ".log";
                }
                var logFolderPart = Path.GetDirectoryName(logFilename);
                if (string.IsNullOrWhiteSpace(logFolderPart))
                    LogFilename = Path.Combine(LogFolder, tmpLogFilename);
                else
                {
                    // A folder part in logFilename applies only when logFolderPath was not given.
                    // Otherwise it is dropped and LogFolder is kept.
                    if (string.IsNullOrWhiteSpace(logFolderPath))
                    {
                        if (Path.IsPathRooted(logFolderPart))
                        {
                            LogFolder = logFolderPart;
                        }
                        else
                        {
                            LogFolder = Path.Combine(LogFolder, logFolderPart);
                        }
                    }
                    LogFilename = Path.Combine(LogFolder, tmpLogFilename);
                }
            }
        }

        /// <summary>
        /// Ako ne postoji folder za log, stvara ga
        /// </summary>
        /// <returns></returns>
        public bool EnsureFolder()
        {
            try
            {
                // CreateDirectory succeeds when the folder already exists. Any failure becomes
                // false.
                Directory.CreateDirectory(LogFolder);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        #region private stuff

        /// <summary>
        /// Odreduje log folder heuristički samo u slucaju tryGuessAlgorthm = true. Ako folder nije odreden,
        /// koristi se folder logs u zajednickim app podacima tvrtke
        /// </summary>
        /// <param name="tryGuessAlgorthm"></param>
        /// <param name="companyName"></param>
        /// <param name="programName"></param>
        /// <param name="startupPath"></param>
        private void SetLogFolder(bool tryGuessAlgorthm, string programName, string companyName, string startupPath)
        {
            if (tryGuessAlgorthm)
            {
                if (string.IsNullOrWhiteSpace(startupPath))
                    startupPath = SystemInfo.GetStartupPath();
                LogFolder = GuessLogFolder(startupPath);
            }
            if (string.IsNullOrWhiteSpace(LogFolder))
            {
                var apkaPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var companyPath = Path.Combine(apkaPath, companyName);
                var productPath = Path.Combine(companyPath, programName);
                // vise se ne stavlja $programName folder u logs
                LogFolder = Path.GetFullPath(Path.Combine(productPath, "..", "logs"));
            }
        }

        /// <summary>
        /// Imena log datoteke i log foldera odredjena prema konvenciji tvrtke
        /// program/bin ili bilo koji drugi; loge se stavlja u rootFromProgram+\logs
        /// </summary>
        /// <param name="fromPath"></param>
        /// <returns></returns>
        private static string GuessLogFolder(string fromPath)
        {
            if (string.IsNullOrWhiteSpace(fromPath))
                return string.Empty;
            // Provjera: $startPath\..\logs
            var logRoot = Path.GetFullPath(Path.Combine(Path.GetFullPath(Path.Combine(fromPath, "..")), "logs"));
            if (DirectoryEx.Exists(logRoot))
                return logRoot;
            // Provjera:$startupPath\..\..\logs (npr. $programFolder\Pelneto\bin\..\..\logs)
            var rootProgDir = Path.GetFullPath(Path.Combine(fromPath, "..", ".."));
            // $programFolder\..\logs (npr. $programFolder\logs)
            var logFolder = Path.GetFullPath(Path.Combine(rootProgDir, "logs"));
            if (DirectoryEx.Exists(logFolder))
                return logFolder;
            // Ako scenarij nije iz developement okoline, onda je $startupPath\..\..\logs, ali $pelneto ne postoji
            if (Path.GetFileNameWithoutExtension(rootProgDir) != "Pelneto")
            {
                var apps = SystemInfo.GetDefaultPelnetoFolder();
                logFolder = Path.Combine(apps, "logs");
                return logFolder;
            }
            // Inače se koristi $startPath\..\logs
            return logRoot;
        }

        #endregion
    }
}
