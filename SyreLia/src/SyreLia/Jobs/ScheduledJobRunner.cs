/*
 * Runs an external program as a scheduled job. RunAsync checks for cancellation and then validates
 * the job configuration: the NotBefore/NotAfter window, the run count limit and the program path.
 * It then starts the process, watches it briefly for an early exit and, on success, increments a
 * run counter stored in the settings repository under "<name>.RunCount". CheckConfigAsync must
 * succeed before StartProcessAsync, because it fills _config and _fullExePath. Most refusals
 * publish a ScheduledJobInfo with a status as well as returning Result.Fail.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SyreLia.Configuration;
using Pelneto.FailureHandling;
using System.Diagnostics;
using Pelneto.FileSystem;

namespace SyreLia.Jobs
{
    public class ScheduledJobRunner : IScheduledJobRunner
    {
        protected readonly ISyreLiaContext Context;
        protected readonly Storage.ISettingsRepository SettingsRepository;
        /// <summary>
        /// This field and _fullExePath are assigned only at the end of a successful
        /// CheckConfigAsync.
        /// </summary>
        protected IScheduledJobConfig _config;
        protected string _fullExePath;
        public string Name { get; }
        /// <summary>
        /// 1000 / 50 gives at most 20 checks, about one second of waiting.
        /// </summary>
        const int MaxWaitToProcessEndsMs = 1000;
        const int CheckProcessEndsEveryMs = 50;

        public ScheduledJobRunner(
            ISyreLiaContext context, SyreLia.Storage.ISettingsRepository settingsRepository,
            string name)
        {
            Context = context;
            SettingsRepository = settingsRepository;
            Name = name;
        }

        public async Task<Result> RunAsync(CancellationToken ct)
        {
            // The token is only examined here; it is not passed to the configuration, process or
            // counter steps.
            if (Context.NeedRestart || Context.MainCancellationToken.IsCancellationRequested || ct.IsCancellationRequested)
            {
                return Result.Fail("CancellationRequested");
            }

            Context.Logger.LogInfo($"ScheduledJobRunner.RunAsync {Name} start");
            Result configResult = await CheckConfigAsync();
            if (configResult.Failure) { return configResult; }

            string programArgs = _config.ProgramArgs;
            Context.Logger.LogDebug($"ScheduledJobRunner.RunAsync: {_fullExePath} {programArgs}");

            Result startResult = await StartProcessAsync(
                fullPath: _fullExePath, 
                arguments: programArgs,
                maxWaitToProcessEndsMs: MaxWaitToProcessEndsMs,
                checkProcessEndsEveryMs: CheckProcessEndsEveryMs
            );
            
            if (startResult.Failure) { return startResult; }
            Result sr = await IncrementRunCountForProgramAsync(Name);
            if (sr.Failure) { return sr; }
            Context.Logger.LogInfo($"ScheduledJobRunner.RunAsync {Name} result OK");
            return Result.Ok();
        }

        /// <summary>
        /// If the process exits within the wait window, its exit code decides the result. If it is
        /// still running, only non-empty stderr counts as failure; otherwise the result is Ok and
        /// the process keeps running after its handle is disposed.
        /// </summary>
        protected async Task<Result> StartProcessAsync(string fullPath, string arguments = "", int maxWaitToProcessEndsMs = MaxWaitToProcessEndsMs, int checkProcessEndsEveryMs = CheckProcessEndsEveryMs)
        {
            // BeginErrorReadLine requires RedirectStandardError set to true and UseShellExecute
            // set to false; stdout is not captured.
            var startInfo = new ProcessStartInfo
            {
                FileName = fullPath,
                Arguments = arguments,
                RedirectStandardOutput = false,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            };

            try
            {
                using (Process process = Process.Start(startInfo))
                {
                    StringBuilder standardError = new StringBuilder();

                    // The handler must be attached before BeginErrorReadLine. At end of stream
                    // Data is null and adds a blank line, which Trim later removes.
                    process.ErrorDataReceived += (s, d) => standardError.AppendLine(d.Data);
                    process.BeginErrorReadLine();

                    // Reading Id throws when the Process object has no associated process, so that
                    // case ends in the catch block.
                    _ = process.Id;

                    await CheckProcessEarlyExit(process, maxWaitToProcessEndsMs, checkProcessEndsEveryMs);

                    string errMsg = standardError.ToString().Trim();
                    if (process.HasExited)
                    {
                        return process.ExitCode == 0 ? 
                            Result.Ok() : 
                            Result.Fail($"{nameof(ScheduledJobRunner)}.{nameof(StartProcessAsync)} failed (exitcode={process.ExitCode}, stdErr={errMsg})");
                    }

                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        return Result.Fail($"{nameof(ScheduledJobRunner)}.{nameof(StartProcessAsync)} failed (stdErr={errMsg})");
                    }
                }
                return Result.Ok();
            }
            catch (Exception e)
            {
                // Every exception, including a failed launch, becomes a Fail that carries the
                // exception's message.
                return Result.Fail($"{nameof(StartProcessAsync)} {e.Message}");
            }
        }

        /// <summary>
        /// Waits until the process exits or the counter runs out. For example, 1000 / 50 gives 20
        /// delays of 50 ms. A step larger than the maximum gives 0 loops, and a step of 0 throws
        /// DivideByZeroException.
        /// </summary>
        protected static async Task CheckProcessEarlyExit(Process p, int maxWaitToProcessEndsMs = MaxWaitToProcessEndsMs, int checkProcessEndsEveryMs = CheckProcessEndsEveryMs)
        {
            int loopCounter = maxWaitToProcessEndsMs / checkProcessEndsEveryMs;
            while (!p.HasExited && loopCounter-- > 0)
            {
                await Task.Delay(checkProcessEndsEveryMs);
            }
        }

        /// <summary>
        /// With a null config, the entry is looked up under Name; subclasses can pass their own
        /// entry instead.
        /// </summary>
        protected async Task<Result> CheckConfigAsync(IScheduledJobConfig config = null)
        {
            string op = $"ScheduledJobRunner.CheckConfigAsync({Name})";

            if (config==null)
            {
                if (!Context.UnlockScheduledJobConfig().TryGetValue(Name, out IScheduledJobConfig jobConfig))
                {
                    Context.MessageHub.Publish(new Infrastructure.ScheduledJobInfo(Name, ScheduledJobRunStatus.configError));
                    return Result.Fail(message: $"{op} ne postoji konfiguracija");
                }

                config = jobConfig;
            }

            DateTimeOffset now = DateTimeOffset.UtcNow;
            // The DateTimeOffset comparisons use absolute instants, so the offsets stored in
            // NotAfter and NotBefore do not shift the window.
            if (now> config.NotAfter)
            {
                Context.MessageHub.Publish(new Infrastructure.ScheduledJobInfo(Name, ScheduledJobRunStatus.notAfterReached));
                return Result.Fail(message: $"{op} program treba pokretati prije: not_after={config.NotAfter}");
            }

            if (now < config.NotBefore)
            {
                Context.MessageHub.Publish(new Infrastructure.ScheduledJobInfo(Name, ScheduledJobRunStatus.notBeforeWaiting));
                return Result.Fail(message: $"{op} program treba pokretati nakon: not_before={config.NotBefore}");
            }

            // A MaxRunCount of 0 or less means there is no limit, and if the stored settings
            // cannot be read, the count check is skipped.
            if (config.MaxRunCount > 0)
            {
                Result<SyreLia.Storage.SimpleSettingsModel> result = await GetRunSettingsByProgramAsync(Name);
                if (result.Success)
                {
                    int runCount = ConvertStringToInt(result.Value.Value);
                    DateTime prevRunTs = result.Value.UpdatedTs;
                    // prevRunTs is the time the counter was last updated. A NotBefore later than
                    // that resets the count to 0 and lets the run go ahead without comparing
                    // against the maximum. A failed reset is only logged.
                    if (config.NotBefore > prevRunTs)
                    {
                        Context.Logger.LogInfo($"{op} NotBefore={config.NotBefore}. Program LastRUn={prevRunTs}, RunCount={runCount}. Resetiram counter");
                        (await SetRunCountForProgramAsync(Name, 0))
                            .OnFailure(r => { Context.Logger.LogError($"{op} {r.Error}"); });

                    }
                    else if (runCount >= config.MaxRunCount)
                    {
                        // For example, with MaxRunCount 3 and a stored count of 3, the run is
                        // refused.
                        Context.MessageHub.Publish(new Infrastructure.ScheduledJobInfo(Name, ScheduledJobRunStatus.runCountReached));
                        return Result.Fail(message: $"{op} run count={runCount}. max_run_count={config.MaxRunCount}");
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(config.ProgramCommand))
            {
                Context.MessageHub.Publish(new Infrastructure.ScheduledJobInfo(Name, ScheduledJobRunStatus.configError));
                return Result.Fail(message: $"{op} nije definiran parametar: path");
            }

            // On failure, fpr is returned as it is, without publishing a ScheduledJobInfo.
            Result<string> fpr = FindFullPath(config.ProgramCommand);
            if (fpr.Failure) { return fpr; }
            _fullExePath = fpr.Value;
            _config = config;
            return Result.Ok();
        }

        /// <summary>
        /// The update function ignores the stored value and always writes newRunCount as text.
        /// </summary>
        protected Task<Result> SetRunCountForProgramAsync(string program, int newRunCount=0)
        {
            return SettingsRepository.ModifySimpleSettingsAsync(
                GetSettingsName(program), 
                updateValueFunc: (runCountString) => newRunCount.ToString()
            );
        }

        protected Task<Result> IncrementRunCountForProgramAsync(string program)
        {
            return SettingsRepository.ModifySimpleSettingsAsync(
                GetSettingsName(program),
                updateValueFunc: SyreLia.Storage.SettingsHelper.IncrementValue
            );
        }

        /// <summary>
        /// Key in the settings store, for example "CytaviaBookmarkUpdater.RunCount".
        /// </summary>
        protected static string GetSettingsName(string program)
        {
            return $"{program}.RunCount";
        }

        protected async Task<int> GetRunCountByProgramAsync(string program)
        {
            return ConvertStringToInt(
                valueFromDb: await SettingsRepository.ReadSimpleValueAsync(GetSettingsName(program))
            );
        }

        /// <summary>
        /// Empty or non-numeric text reads as 0, so "7" gives 7 and "abc" gives 0.
        /// </summary>
        protected static int ConvertStringToInt(string valueFromDb)
        {
            if (string.IsNullOrWhiteSpace(valueFromDb)) { return 0; }
            return int.TryParse(valueFromDb, out int res) ? res : 0;
        }

        protected Task<Result<SyreLia.Storage.SimpleSettingsModel>> GetRunSettingsByProgramAsync(string program)
        {
            return SettingsRepository.ReadSimpleSettingsAsync(GetSettingsName(program));
        }

        /// <summary>
        /// Ako nije zadan full path constructira ga relativno u ovisnosti o working_folder-u.
        /// U svakom slučaju provjerava postojanje datoteke.
        /// </summary>
        /// <param name="command">command linija iz konfiguracije</param>
        /// <returns>Result.Ok(path) ili Result.Fail(message)</returns>
        Result<string> FindFullPath(string command)
        {
            try
            {
                if (!System.IO.Path.IsPathRooted(command))
                {
                    // For example, "x.exe" becomes the full path of WorkingFolder\jobs\x.exe, with
                    // ".." segments resolved by GetFullPath.
                    command = System.IO.Path.GetFullPath(System.IO.Path.Combine(Context.WorkingFolder, "jobs", command));
                }

                return FileExists(command);
            }
            catch (Exception e)
            {
                // Exceptions from path handling, such as invalid characters, are returned as Fail
                // and not thrown.
                return Result.Fail<string>($"FindFullPath {command} {e.Message}");
            }
        }

        /// <summary>
        /// Provjerava da datoteka postoji
        /// </summary>
        /// <param name="path">cijela putanja</param>
        /// <returns>Result.Ok(path) ili Result.Fail(message)</returns>
        Result<string> FileExists(string path)
        {
            if (FileEx.Exists(path))
            {
                return Result.Ok(path);
            }
            else
            {
                return Result.Fail<string>($"FindFullPath ne postoji {path}");
            }
        }
    }
}
