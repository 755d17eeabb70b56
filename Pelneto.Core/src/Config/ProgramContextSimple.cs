using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Review;
using Pelneto.Security.Dl3;
using Pelneto.Security.Si1;
using Pelneto.Util;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Pelneto.Config
{
    /// <summary>
    /// Running context of one program, built once at startup. Folder, logger and machine identity
    /// properties are filled by the constructor and by the protected setup methods, and later calls
    /// overwrite earlier values.
    /// </summary>
    public class ProgramContextSimple : IProgramContextSimple
    {
        /// <summary>
        /// Interno ime aplikacije. Ime dll, exe, prijavne datoteke.
        /// </summary>
        public string ApplicationName { get; }
        public string ApplicationVersion { get; }
        public string ApplicationSemver { get; }

        /// <summary>
        /// Ovaj dio konfiguracije se poziva najranije ishodišnoj klasi. Kreiranje ove instance se obavlja u klasi ishodišnoj i u njoj
        /// je definiran ApplicationName i vrijednost za Command.Legion. Ovi paket se smije referencirati samo u exe projektu čija je klasa Program ishodišna.
        /// Kod unit/izolacionih i bilo koji drugih testova bit će potrebno kreirati instancu da preko klase ProgramContextSimple je bude dostupna u kodu
        /// unit testova. Running... i PosLog servirsi upravo takvu instancu i predaju kroz DI u Program.Run metodu.
        /// </summary>
        public ProgramContextSimple(string name, string version, string semver, Legion thisProgramLegion)
        {
            this.ApplicationName = name;
            this.ApplicationVersion = version;
            this.ApplicationSemver = semver;
            this.BuildTechnologyName = "net48";
            this.DeployTechnologyName = "net45";
            this.ProgramStarted = DateTimeOffset.UtcNow;

            this.OsRelease = string.Empty;
            this.LatestInstalledNetVersion = string.Empty;
            this.CurrentProcessId = DefaultConfigSimple.GetCurrentProcessId();
            this.DefaultCultureInfo = new CultureInfo("hr-HR");

            this.MainCancellationTokenSource = new CancellationTokenSource();
            this.MainCancellationToken = this.MainCancellationTokenSource.Token;

            this.ThisProgramLegion = thisProgramLegion;

            this.StartupPath = SystemInfo.GetStartupPath();

            // The order matters. GuessFoldersLocation reads ThisProgramLegion, StartupPath and
            // ApplicationName, which are set above, and it sets InstallFolder as a side effect,
            // which WorkingFolder uses next.
            this.DataFolder = this.GuessFoldersLocation();

            // Only CytaviaLoader has no version subfolder. Example: InstallFolder C:\X, name App,
            // version 1.2 gives C:\X\App\1.2, while CytaviaLoader gives C:\X\CytaviaLoader.
            this.WorkingFolder = name == "CytaviaLoader"
                                    ? Path.Combine(this.InstallFolder, name ?? string.Empty)
                                    : Path.Combine(this.InstallFolder, name ?? string.Empty, version ?? string.Empty);

            this.CurrentRunId = Guid.NewGuid().ToString();

            this.CytaviaApplicationDataFolder = SystemInfo.GetCytaviaApplicationData();
            // This needs CytaviaApplicationDataFolder from the line above. It may also set
            // Si1Secrets, and it yields an empty string when no machine config can be read.
            this.MachineGuid = this.GetMachineGuid();
        }
        public string LastReviewId { get; protected set; }
        public string MachineGuid { get; protected set; }
        public string OsRelease { get; protected set; }
        /// <summary>
        /// Naziv tehnologije na kojoj je izgrađena pelneto.
        /// </summary>
        public string BuildTechnologyName { get; }
        /// <summary>
        /// Naziv tehnologije na kojoj je distribuirana pelneto.
        /// </summary>
        public string DeployTechnologyName { get; }
        public DateTimeOffset ProgramStarted { get; }

        /// <summary>
        /// Ispis naziva najnovije instalirane .net verzije
        /// </summary>
        public string LatestInstalledNetVersion { get; protected set; }

        public int CurrentProcessId { get; }

        public CultureInfo DefaultCultureInfo { get; }

        public CancellationTokenSource MainCancellationTokenSource { get; }
        public CancellationToken MainCancellationToken { get; }

        /// <summary>
        /// Lokacija direktorija gdje se nalazi startni exe.
        /// </summary>
        public string StartupPath { get; }

        public string WorkingFolder { get; }

        /// <summary>
        /// Folder za  /data
        /// </summary>
        public string DataFolder { get; protected set; }

        public string LogFolder { get; private set; } = null!;
        public string InstallFolder { get; private set; } = null!;
        public string CytaviaApplicationDataFolder { get; private set; } = null!;
        public string LogFileName { get; private set; } = null!;

        public string CurrentRunId { get; }

        public ILogger Logger { get; private set; } = null!;

        public Core.Alm.IAlmReportFileHandler AlmReporter { get; protected set; } = null!;

        /// <summary>
        /// Identifikacija računala. U svim datotekama CytaviaKit-a postoji posebna datoteka koja sadrži ovakav zapis vlasništva.
        /// Tako da kod poslovnih procesa postoji rezolucija događaja u odnosu na aplikaciju koja ga je inicirala radi rješavanja
        /// problematike na produkciji.
        /// </summary>
        public string StationId { get; protected set; } = null!;

        public Si1Secrets? Si1Secrets { get; protected set; }

        /// <summary>
        /// A StationId starting with x-dont-encrypt, in any letter case, turns this on. The flag is
        /// passed to SimpleLogger when a logger is created.
        /// </summary>
        public bool IsDontEncrypt => !string.IsNullOrWhiteSpace(this.StationId) && this.StationId.StartsWith("x-dont-encrypt", StringComparison.InvariantCultureIgnoreCase);

        public Legion ThisProgramLegion { get; protected set; }

        /// <summary>
        /// The si1 format takes the GUID from its secrets and keeps them in Si1Secrets. Other
        /// formats read the guid key. A failed parse or a missing key returns an empty string, not
        /// an error.
        /// </summary>
        private string GetMachineGuid()
        {
            MachineConfig machineConfig = new MachineConfig(this.CytaviaApplicationDataFolder);
            var parseResult = machineConfig.ParseMachineConfigFromFile();
            if (parseResult.Success == true)
            {
                if (machineConfig.MachineConfigFormat == "si1")
                {
                    this.Si1Secrets = machineConfig.Si1Secrets;
                    return this.Si1Secrets!.MachineGuid;
                }
                else
                {
                    Result<string> result = machineConfig.GetMachineConfig("guid");
                    if(result.Success == true)
                    {
                        return result.Value;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// A null or whitespace argument generates a new GUID. MachineGuid changes only after the
        /// write succeeds. Logger may still be null if no logger was created yet.
        /// </summary>
        public Result CreateNewMachineGuid(string? newMachineGuid = null)
        {
            if (string.IsNullOrWhiteSpace(newMachineGuid))
            {
                newMachineGuid = MachineConfig.CreateNewMachineGuid();
            }

            MachineConfig machineConfig = new MachineConfig(this.CytaviaApplicationDataFolder);
            Result result = machineConfig.WriteNewMachineGuid(newMachineGuid);
            if (result.Success)
            {
                Logger?.LogInfo($"CreateNewMachineGuid novi MachineGuid={newMachineGuid}");
                this.MachineGuid = newMachineGuid;
            }

            return result;
        }
        /// <summary>
        /// Reads the program's command line into the context; a program with options of its own
        /// overrides it. Nothing to read here.
        /// </summary>
        public virtual CytaviaExitStatus ParseCli(string[] args) => CytaviaExitStatus.Ok;

        /// <summary>
        /// A zero interval, the default, cancels at once, and any other interval schedules the
        /// cancellation. An already disposed source is ignored. A negative interval other than
        /// infinite makes CancelAfter throw ArgumentOutOfRangeException, which is not caught.
        /// </summary>
        public void MainCancel(TimeSpan after = default)
        {
            try
            {
                if (after == default(TimeSpan))
                {
                    this.MainCancellationTokenSource.Cancel();
                }
                else
                {
                    this.MainCancellationTokenSource.CancelAfter(after);
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }
        protected void InitLogger(int cliLoglevel, string logFolder, List<string>? logFoldersToClean = null)
        {
            this.CreateLogger(cliLoglevel, logFolder, string.Empty, logFoldersToClean);
            this.InitLog();
            this.Logger.LogInfo($"Legion {this.ThisProgramLegion.ToString()}");
        }
        /// <summary>
        /// Ovaj paket jedan od rijetkih koji je bio referenciran na jednom mjestu a ima definiranu konstantu za razinu loganja. Bitan je
        /// za stvaranje loggera koji predstavlja centralnu lokaciju ispisa logova.
        /// 
        ///     No logger je potreban i
        /// radi konfiguracije koja im adresira određena svojstva, stoga, iako načelno i po svojoj ulozi logger pripada cross
        /// cutting concern bloku pravilno bi bio da se u cli razredima program konfigurator referencira logger. Međutim
        /// program konfigurator razred stvara instancu ovog razreda koje sadrži stvaranje loggera. To pokreće problem circular
        /// dependency u iCs: Config -> Sys.Log. Rješenje je da se iz Sys paketa premjeste ovi razredi u Config paket.
        /// </summary>
        protected string CreateLogger(int cliLoglevel, string logFolder = "", string keepLogsFor = "", List<string>? logFoldersToClean = null, string fileName = "")
        {
            // A negative level falls back to 3, and level 0 turns logging off. Then LogFileName
            // and LogFolder are empty and the returned folder is empty.
            if (cliLoglevel < 0)
            {
                cliLoglevel = 3;
            }
            if (cliLoglevel < 1)
            {
                this.Logger = new NullLogger();
                this.LogFileName = string.Empty;
                this.LogFolder = string.Empty;
                return this.LogFolder;
            }

            // An explicit folder is unquoted. Otherwise logs go under InstallFolder\logs. If both
            // are empty, SimpleLogger gets the empty value and picks the location.
            if (!string.IsNullOrWhiteSpace(logFolder))
            {
                logFolder = logFolder.Unquote();
            }
            else if(!string.IsNullOrWhiteSpace(this.InstallFolder))
            {
                logFolder = Path.Combine(this.InstallFolder, "logs");
            }

            var logger = new SimpleLogger("Pelneto", this.ApplicationName, cliLoglevel, fileName, logFolder, this.StartupPath, true, this.IsDontEncrypt);
            ((IDisposable)this.Logger)?.GuardedDispose();

            this.LogFileName = logger.LogFullPath;

            // The folders follow the path SimpleLogger actually chose, and DataFolder is moved to
            // a sibling of the log folder. Example: C:\X\logs\app.log gives LogFolder C:\X\logs
            // and DataFolder C:\X\data.
            this.LogFolder = Path.GetDirectoryName(logger.LogFullPath)!;
            this.DataFolder = Path.GetFullPath(Path.Combine(this.LogFolder, "..", "data"));
            this.Logger = logger;

            // Old log files are deleted only when a retention value is given.
            if (string.IsNullOrWhiteSpace(keepLogsFor) == false)
            {
                DefaultConfigSimple.DeleteFiles(this.LogFolder, keepLogsFor, logFoldersToClean);
            }

            return this.LogFolder;
        }
        /// <summary>
        /// Logiranje konteksta i trenutnih vrijednosti svojstava.
        /// </summary>
        protected void InitLog()
        {
            // Logger must already be set. StationId and MachineGuid are written only when they are
            // non-empty.
            this.Logger.LogInfo($"Logging configured at {DateTimeOffsetHelper.HumanIsoDateTimeNowWithZone()}");
            this.Logger.LogInfo(Environment.CommandLine);
            this.Logger.LogInfo($"{this.ApplicationName} ver: {this.ApplicationVersion} technology: {this.BuildTechnologyName}, pid: {this.CurrentProcessId}, id: {this.CurrentRunId}");

            if (string.IsNullOrWhiteSpace(this.LatestInstalledNetVersion) == false)
            {
                this.Logger.LogInfo($"Max installed .Net version={this.LatestInstalledNetVersion}");
            }
            this.Logger.LogInfo($"Full version={this.ApplicationSemver}");
            if (string.IsNullOrWhiteSpace(this.StationId) == false)
            {
                this.LogStationId();
            }
            if (string.IsNullOrWhiteSpace(this.MachineGuid) == false)
            {
                this.LogMachineGuid();
            }
        }
        protected void LogMachineGuid()
        {
            this.Logger.LogInfo($"MachineGuid={this.MachineGuid}");
        }
        protected void LogStationId()
        {
            this.Logger.LogInfo($"StationId={this.StationId}");
        }
        protected void LogReviewId()
        {
            this.Logger.LogInfo($"LastReviewId={this.LastReviewId}");
        }

        /// <summary>
        /// Order of precedence: an explicit data folder that exists, after environment variables
        /// are expanded; then the legion's install folder; then a folder derived from StartupPath;
        /// otherwise empty. Every branch also sets InstallFolder.
        /// </summary>
        protected string GuessFoldersLocation(string dataFolder = "")
        {
            if (!string.IsNullOrWhiteSpace(dataFolder))
            {
                dataFolder = Environment.ExpandEnvironmentVariables(dataFolder);
                if (DirectoryEx.Exists(dataFolder))
                {
                    this.InstallFolder = dataFolder.GetParentPath();
                    return dataFolder;
                }
            }

            string? instalDir = DefaultConfigSimple.GetInstallFolder(this.ThisProgramLegion);
            if (!string.IsNullOrWhiteSpace(instalDir))
            {
                this.InstallFolder = instalDir;
                return Path.Combine(instalDir, "data");
            }

            // Aplikacije koje su .dll-ovi i rade u hostu unutar Aplikacije.Loadera
            if (!string.IsNullOrWhiteSpace(this.StartupPath))
            {
                // Side-by-side packets use the grandparent of StartupPath. If that lookup fails,
                // the code falls through to the parent. Example: StartupPath C:\X\bin gives
                // InstallFolder C:\X and data C:\X\data.
                if (this.ApplicationName.IsSideBySidePacketFromProgramName())
                {
                    var upResult = FileSystemWrapper.GetGrandParentPath(this.StartupPath);
                    if (upResult.Success)
                    {
                        this.InstallFolder = upResult.Value;
                        return Path.Combine(this.InstallFolder, "data");
                    }
                }

                this.InstallFolder = this.StartupPath.GetParentPath();
                return Path.Combine(this.InstallFolder, "data");
            }

            this.InstallFolder = string.Empty;
            return string.Empty;
        }

        /// <summary>
        /// false removes the flag and true sets it with the message. The flag call's own Result is
        /// returned as is.
        /// </summary>
        protected static Result SetBlocked(bool blocked, string blockMessage, ILocalFileSystemFlag localFileSystemFlag)
        {
            if (blocked == false)
            {
                return localFileSystemFlag.RemoveFlag();
            }
            else
            {
                return localFileSystemFlag.SetFlag(blockMessage);
            }
        }
        /// <summary>
        /// A failed read is logged and returned unchanged. On success only the bool value is passed
        /// on.
        /// </summary>
        protected Result<bool> IsBlocked(ILocalFileSystemFlag localFileSystemFlag)
        {
            Result<bool> result = localFileSystemFlag.IsSetFlag();
            if (result.Failure)
            {
                Logger.LogError($"IsBlocked '{result.Error}'");
                return result;
            }

            return Result.Ok(result.Value);
        }

        public void LogExitWithConsoleMessage(string message, CytaviaExitStatus exitStatus = CytaviaExitStatus.BadConfig)
        {
            FatalLogger.LogExitWithConsoleMessage(message, this.ApplicationName, this.ThisProgramLegion, exitStatus, this.Logger);
        }

        public Result CheckIdFormLastReview(string path = "")
        {
            // It is cleared first, so every failure path leaves LastReviewId empty.
            this.LastReviewId = string.Empty;

            // Kod problema s konfiguracijom ne mogu nista napraviti s LastReview
            if (string.IsNullOrWhiteSpace(path))
            {
                path = DataFolder;
                if (string.IsNullOrWhiteSpace(path))
                {
                    // This fallback also overwrites InstallFolder.
                    path = this.GuessFoldersLocation();
                }
            }
            if (string.IsNullOrWhiteSpace(path))
            {
                return Result.Fail($"ProgramContextSimple.CheckIdFormLastReview ne mogu odrediti path za review.");
            }

            ReviewParser rp = new ReviewParser(Logger);
            Result<ReviewData> result = rp.GetLastReviewData(path);
            if (!result.Success)
            {
                Logger.LogError(result.Error);
                return Result.Fail(result.Error);
            }

            ReviewData reviewData = result.Value;
            LastReviewId = reviewData.ReviewId;

            // With no MachineGuid both identity checks are skipped. StationId is compared only
            // when it is set.
            if (!string.IsNullOrWhiteSpace(this.MachineGuid))
            {
                if (this.MachineGuid != reviewData.MachineGuid)
                {
                    LastReviewId = string.Empty;
                    // On a mismatch the review file is deleted, so the next check finds no stale
                    // record for this machine.
                    FileSystemWrapper.FileDelete(reviewData.LastReviewFileName);
                    return Result.Fail($"ProgramContextSimple.CheckIdFormLastReview MachineGuid != onom u LastReview datoteci {reviewData.LastReviewFileName}. Datoteka obrisana.");
                }
                if (!string.IsNullOrWhiteSpace(this.StationId) && this.StationId != reviewData.StationId)
                {
                    LastReviewId = string.Empty;
                    FileSystemWrapper.FileDelete(reviewData.LastReviewFileName);
                    return Result.Fail($"ProgramContextSimple.CheckIdFormLastReview StationId != onom u LastReview datoteci {reviewData.LastReviewFileName}. Datoteka obrisana.");
                }
            }

            return Result.Ok();
        }

        /// <summary>
        /// With a smartcard the card id is tried first and the user id second, and the second
        /// lookup's result is returned whether it succeeds or fails. Without a smartcard only the
        /// user id is used.
        /// </summary>
        protected Result<Dl3Secrets> FindDl3(string configFileNamePrefix, string cardId, string userId, bool workWithSmartcard)
        {
            if (workWithSmartcard == true)
            {
                Result<Dl3Secrets> readKeyResult = Dl3Utils.FindAndReadForUserId(cardId, this.StartupPath, this.Logger, configFileNamePrefix, this.DataFolder);
                if (readKeyResult.Success)
                {
                    return readKeyResult;
                }

                return Dl3Utils.FindAndReadForUserId(userId, this.StartupPath, this.Logger, configFileNamePrefix, this.DataFolder);
            }
            else
            {
                return Dl3Utils.FindAndReadForUserId(userId, this.StartupPath, this.Logger, configFileNamePrefix, this.DataFolder);
            }
                
        }
    }
}
