/*
 * Runs the external bookmark updater program as a scheduled job. RunAsync checks for cancellation
 * and validates the job configuration, including both URLs. It then writes those URLs to a JSON
 * file in the data folder, puts the file's path into the program arguments, starts the program and
 * increments its stored run count. The order of these steps matters: ConfigureAsync fills
 * _bookmarkConfig and, through CheckConfigAsync, _config and _fullExePath, which the later steps
 * read.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.FailureHandling;

namespace SyreLia.Jobs
{
    /// <summary>
    /// The class lists IScheduledJobRunner again, so calls made through that interface bind to this
    /// class's public members, including the RunAsync below, which hides the base RunAsync rather
    /// than overriding it.
    /// </summary>
    public class BookmarkUpdaterRunner : ScheduledJobRunner, IBookmarkUpdater, IScheduledJobRunner
    {
        /// <summary>
        /// Holds null until ConfigureAsync succeeds.
        /// </summary>
        protected Configuration.IBookmarkUpdaterConfig _bookmarkConfig;
        /// <summary>
        /// 5000 / 50 allows up to 100 checks, about five seconds, compared with one second in the
        /// base runner.
        /// </summary>
        const int MaxWaitToProcessEndsMs = 5000;
        const int CheckProcessEndsEveryMs = 50;

        public string ConfigFilePath { get; protected set; }

        public BookmarkUpdaterRunner(
            ISyreLiaContext context, SyreLia.Storage.ISettingsRepository settingsRepository)
            : base(context, settingsRepository, "CytaviaBookmarkUpdater") { }

        public async Task<Result> RunAsync(CancellationToken ct)
        {
            // Unlike the base RunAsync, this version also publishes cancellationRequested before
            // it fails.
            if (Context.NeedRestart || Context.MainCancellationToken.IsCancellationRequested || ct.IsCancellationRequested)
            {
                Context.MessageHub.Publish(new Infrastructure.ScheduledJobInfo(Name, ScheduledJobRunStatus.cancellationRequested));
                return Result.Fail("CancellationRequested");
            }

            Context.Logger.LogInfo($"BookmarkUpdaterRunner.RunAsync {Name} start");
            Result configResult = await ConfigureAsync();
            if (configResult.Failure) { return configResult; }

            // ConfigFilePath has to be set first, because CreateConfigFile and its failure path
            // read it.
            ConfigFilePath = CreateConfigFilePath();
            Result cfr = CreateConfigFile();
            if (cfr.Failure)
            {
                // A failure to write the file is reported as tryLater, not configError.
                Context.MessageHub.Publish(new Infrastructure.ScheduledJobInfo(Name, ScheduledJobRunStatus.tryLater));
                return cfr;
            }

            string logFolder = Context.Logger.LogFolder;
            // The {configFile} placeholder becomes the JSON path, and every occurrence of the log
            // folder text gets a "/" appended. For example, with LogFolder "C:\logs" the text
            // "C:\logs" becomes "C:\logs/".
            string programArgsModified = _config.ProgramArgs
                .Replace("{configFile}", ConfigFilePath)
                .Replace(logFolder, logFolder + "/");
            Context.Logger.LogDebug($"BookmarkUpdaterRunner.RunAsync: {_fullExePath} {programArgsModified}");

            Result startResult = await StartProcessAsync(
                fullPath: _fullExePath,
                arguments: programArgsModified,
                maxWaitToProcessEndsMs: MaxWaitToProcessEndsMs,
                checkProcessEndsEveryMs: CheckProcessEndsEveryMs
            );

            if (startResult.Failure) { return startResult; }
            // The count is incremented only after the program has started successfully, so if the
            // increment fails, the method returns Fail even though the program ran.
            Result sr = await IncrementRunCountForProgramAsync(Name);
            if (sr.Failure) { return sr; }
            Context.Logger.LogInfo($"BookmarkUpdaterRunner.RunAsync {Name} result OK");
            return Result.Ok();
        }

        async Task<Result> ConfigureAsync()
        {
            string op = "BookmarkUpdaterRunner.ConfigureAsync";
            // Looks up the job by its fixed key instead of Name, although both are
            // "CytaviaBookmarkUpdater".
            if (!Context.PlayConfig.SlimLockedValue.ScheduledJobConfig.SlimLockedValue.TryGetValue("CytaviaBookmarkUpdater", out Configuration.IScheduledJobConfig jobConfig))
            {
                Context.MessageHub.Publish(new Infrastructure.ScheduledJobInfo(Name, ScheduledJobRunStatus.configError));
                return Result.Fail(message: $"{op} ne postoji konfiguracija");
            }

            // Passing the config skips the lookup by Name, but the time window, run count and
            // program path are still checked, and _config and _fullExePath are still set.
            Result checkResult = await CheckConfigAsync(jobConfig);
            if (checkResult.Failure) { return checkResult; }

            // The entry must implement IBookmarkUpdaterConfig; otherwise this cast throws, and
            // nothing in RunAsync catches it.
            _bookmarkConfig = (Configuration.IBookmarkUpdaterConfig) jobConfig;

            if (string.IsNullOrWhiteSpace(_bookmarkConfig.OldUrl))
            {
                Context.MessageHub.Publish(new Infrastructure.ScheduledJobInfo(Name, ScheduledJobRunStatus.configError));
                return Result.Fail(message: $"{op} nije definiran parametar: old_url");
            }

            if (string.IsNullOrWhiteSpace(_bookmarkConfig.NewUrl))
            {
                Context.MessageHub.Publish(new Infrastructure.ScheduledJobInfo(Name, ScheduledJobRunStatus.configError));
                return Result.Fail(message: $"{op} nije definiran parametar: new_url");
            }

            return Result.Ok();
        }

        Result CreateConfigFile()
        {
            return Pelneto.FileSystem.FileSystemWrapper.WriteAllText(
                path: ConfigFilePath,
                text: CreateConfigFileJsonContent()
            );
        }

        string CreateConfigFilePath()
        {
            return System.IO.Path.Combine(Context.DataFolder, "CytaviaBookmarkUpdater.json");
        }

        string CreateConfigFileJsonContent()
        {
            // Writes the two URLs as old_url and new_url on separate CRLF lines. For example, "a"
            // and "b" give {"old_url":"a","new_url":"b"} spread over four lines.
            return "{\r\n\"old_url\":\"" + _bookmarkConfig.OldUrl + "\",\r\n\"new_url\":\"" + _bookmarkConfig.NewUrl + "\"\r\n}";
        }
    }
}
