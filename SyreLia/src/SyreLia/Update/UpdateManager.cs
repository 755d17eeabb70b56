/*
 * Runs periodic update checks for a set of configured packets: it asks the ALM proxy for the
 * expected version of each packet, decides which packets are due, and runs the external JalroNex
 * updater once per due packet, in parallel. ConfigAsync must run before RunUpdateTasksAsync,
 * because it builds the semaphore, the packet dictionary and the history manager that the run
 * relies on. Each finished check is recorded in the event journal and the update history. When a
 * new version is installed, a restart is requested or a message is published on the message hub.
 * StopServices and external cancellation share one linked token that stops new work.
 */
using Pelneto.CytaviaEvent;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Core.Property;
using Pelneto.Core.Types;
using Pelneto.ContentIO;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.InternalMessages;
using Pelneto.Manifest;
using Pelneto.Util;
using SyreLia.Configuration;
using SyreLia.Infrastructure;
using SyreLia.Restart;
using SyreLia.Services;
using SyreLia.Storage;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace SyreLia.Update
{
   /// <summary>
   /// Holds the update state shared between RunUpdateTasksAsync and its parallel per-packet tasks:
   /// the packet dictionary, the semaphore, the history manager and the re-entry flag.
   /// </summary>
   public class UpdateManager : IUpdateManager, IDisposable
   {
    
      /// <summary>
      /// Stays 0 until ConfigAsync runs. It is then set to the configured interval, or to -1 when
      /// no update sequence is configured.
      /// </summary>
      public int UpdateIntervalInMs { get; private set; } = 0;

      bool _disposed = false;


      readonly ISyreLiaContext _context;
      readonly IEventJournal       _eventJournal;
      readonly CancellationToken   _ct;
      readonly IMessageHub         _messageHub;
      readonly IResumeableProcess  _serviceLoop;


      /// <summary>
      /// Created only in ConfigAsync when an update sequence exists. While it is null,
      /// config-changed messages are ignored.
      /// </summary>
      UpdateHistoryManager _updateHistoryManager;

      /// <summary>
      /// Replaced wholesale both by ConfigAsync and by each UpdateConfigChanged message.
      /// RunUpdateTasksAsync reads whichever dictionary is current when it starts.
      /// </summary>
      SlimLockedProperty<Dictionary<CytaviaUpdatePacket, IUpdateConfig>> _updatePackets;

      /// <summary>
      /// Re-entry flag: 1 while a run of RunUpdateTasksAsync owns the loop, 0 otherwise. It is
      /// flipped with Interlocked.Exchange, so only one run proceeds at a time.
      /// </summary>
      int _updateJobsRunningDoor = 0;
      /// <summary>
      /// Passed to JalroNexRunner for every packet. It is created in ConfigAsync with
      /// MaxParallelUpdateTasks as both the initial and the maximum count.
      /// </summary>
      SemaphoreSlim _mySemaphoreSlim = null; // null=ne postoji
      /// <summary>
      /// Cancelled by StopServices. Its token is linked with the caller's token into _ct, so either
      /// source stops the update loop.
      /// </summary>
      readonly CancellationTokenSource _internalTokenSource;
      /// <summary>
      /// Incremented on every call, including skipped ones, so each run's log prefix carries its
      /// own number.
      /// </summary>
      long _updateLoopNo = 0;

      /// <summary>
      /// Hub subscription ids, unsubscribed in Dispose.
      /// </summary>
      readonly List<Guid> _subscriptions;

      public UpdateManager(ISyreLiaContext context, IEventJournal eventJournal, IResumeableProcess serviceLoop, CancellationToken ct)
      {
         // Only context is checked. The other dependencies are used without a null check.
         Preconditions.CheckNotNull(context, nameof(context));

         _context      = context;
         _eventJournal = eventJournal;
         _serviceLoop  = serviceLoop;

         _internalTokenSource = new CancellationTokenSource();
         // _ct becomes cancelled when either the external token or _internalTokenSource is
         // cancelled.
         _ct = CancellationTokenSource.CreateLinkedTokenSource(ct, _internalTokenSource.Token).Token;

         _messageHub   = context.MessageHub;
         _subscriptions = new List<Guid>()
         {
            _messageHub.Subscribe<UpdateConfigChanged>  (async (m) => await PlayConfig_UpdateConfigChanged(m)),
         };
      }


      /// <summary>
      /// Reloads the packet configuration and re-initialises the history with it. This only happens
      /// after ConfigAsync has created the history manager; before that, the message has no effect.
      /// </summary>
      async Task PlayConfig_UpdateConfigChanged(UpdateConfigChanged m) // manual play
      {
         if (_updateHistoryManager != null)
         {
            _updatePackets = _context.UnlockUpdaterConfig();
            await _updateHistoryManager.InitAsync(_updatePackets);
            _context.Logger.LogInfo("UpdateManager.PlayConfig_UpdateConfigChanged OK");
         }
      }

      public void StopServices()
      {
         _context.Logger.LogInfo("UpdateManager: StopServices started");
         // Cancels only the linked token. A running loop sees this at its next cancellation check,
         // and tasks already started are not awaited.
         _internalTokenSource.Cancel();
      }

      public async Task ConfigAsync(ISyreLiaRepository updateRepository)
      {
         const string op = "UpdateManager.ConfigAsync";

         // All setup depends on UpdateSequence having at least one entry. A null or empty sequence
         // falls to the else branch.
         var c = _context.UnlockManagerConfig();

         if (c.UpdateSequence?.Count > 0)
         {
            UpdateIntervalInMs = c.UpdateIntervalMs;

            _context.Logger.LogInfo($"{op} start (UpdateInterval={TimeInterval.ToHumanReadable(c.UpdateCheckInterval)})");

            // Initial count equals the maximum, so up to MaxParallelUpdateTasks updater runs can
            // hold it at once.
            _mySemaphoreSlim = new SemaphoreSlim(c.MaxParallelUpdateTasks, c.MaxParallelUpdateTasks);

            // ociscanje starih repository
            StorageCleaner.CleanFolder(Path.Combine(c.DataDirectory, _context.ApplicationName), "estorage", _context.Logger, c.MaxRepositories);

            // The packet dictionary must be loaded before the history manager is initialised with
            // it.
            _updatePackets = _context.UnlockUpdaterConfig();

            _updateHistoryManager = new UpdateHistoryManager(updateRepository);
            await _updateHistoryManager.InitAsync(_updatePackets);

            _context.Logger.LogInfo($"{op} OK");
         }
         else
         {
            // -1 marks that no version checks will run. _updatePackets stays null, so a later
            // RunUpdateTasksAsync returns early.
            UpdateIntervalInMs = -1;
            _context.Logger.LogError($"{op} nije definiran UpdateSequence. Ne radim provjeru verzije !");
         }
      }

      public async Task RunUpdateTasksAsync(bool noServiceStarted = false)
      {
         string op = $"{nameof(UpdateManager)}.{nameof(RunUpdateTasksAsync)}.{++_updateLoopNo}";

         // Exchange returns the previous value. If it was already 1, another run owns the flag and
         // this call leaves it untouched. That is why this early return sits outside the
         // try/finally that resets it.
         if (1 == Interlocked.Exchange(ref _updateJobsRunningDoor, 1))
         {
            _context.Logger.LogDebug2($"{op} in progress. Skipping.");
            return;
         }

         // Returning here happens before the try block, so the flag has to be reset by hand.
         // Otherwise every later run would be skipped.
         if(_context.AlmController.AlmProxy==null)
         {
            _context.Logger.LogDebug2($"{op} AlmProxy communication problem. Skipping.");
            Interlocked.Exchange(ref _updateJobsRunningDoor, 0);
            return;
         }

         var almProxy = _context.AlmController.AlmProxy;

         try
         {
            var startedTs = DateTimeOffset.UtcNow;

            Result<Dictionary<string, string>> resultPackets = await almProxy.GetPacketsInfoAsync();

            // The default TimeSpan format, e.g. 1.5 s gives "00:00:01.5000000".
            string elapsed = (DateTimeOffset.UtcNow - startedTs).ToString();

            // A failed packet query is journaled with the RemotePacketsConfig exit status and the
            // error text. The run then stops before any packet is checked.
            if (resultPackets.Failure)
            {
               _context.Logger.LogError($"{op} nisam dobio packet list");

               CytaviaEventMessage am = new CytaviaEventMessage(_context.CurrentRunId,
                                                          CytaviaEventCategory.PacketUpdate,
                                                          CytaviaEventType.ReturnRemotePacketsConfig,
                                                          startedTs,
                                                          elapsed,
                                                          CytaviaExitStatus.RemotePacketsConfig,
                                                          $"{almProxy.StoreUri} {almProxy.StoreVersion}",
                                                          resultPackets.Error,
                                                          "",
                                                          "");

               await _eventJournal.AddEventAsync(_context.ApplicationName, _context.ApplicationVersion, am);

               return;
            }

            Dictionary<string, string> expectedLocalVersions = resultPackets.Value;

            // The "json" entry carries the raw packet list, which is journaled as a successful
            // query. It is then removed, so every remaining key is a program name mapped to its
            // expected version.
            if (expectedLocalVersions.TryGetValue("json", out string packetsListJson))
            {
               CytaviaEventMessage am = new CytaviaEventMessage(_context.CurrentRunId,
                                                          CytaviaEventCategory.PacketUpdate,
                                                          CytaviaEventType.ReturnRemotePacketsConfig,
                                                          startedTs,
                                                          elapsed,
                                                          CytaviaExitStatus.OK,
                                                          $"{almProxy.StoreUri} {almProxy.StoreVersion}",
                                                          packetsListJson,
                                                          "",
                                                          "");

               await _eventJournal.AddEventAsync(_context.ApplicationName, _context.ApplicationVersion, am);

               expectedLocalVersions.Remove("json"); // vise nemamo 
            }
            else
            {
               _context.Logger.LogError($"{op} nisam dobio json value u packets.Value");
            }

            _context.Logger.LogInfo($"{op} start");

            List<Task> tasks = new List<Task>();

            // Pausing the service loop keeps it idle while updaters run. The finally block resumes
            // it on every exit from the try, including the early returns.
            _serviceLoop.Pause();


            // The locked property is converted to its dictionary. It is null when ConfigAsync
            // found no update sequence.
            var updatePackets = (Dictionary<CytaviaUpdatePacket, IUpdateConfig>)_updatePackets;
            if(updatePackets==null)
            {
               _context.Logger.LogError($"{op} nema programa za koje treba raditi upgrade (on_start_update_sequence je prazan).");
               return;
            }

            foreach (IUpdateConfig updateConfig in updatePackets.Values)
            {
               // Cancellation only stops new packets from being queued. Tasks already added keep
               // running.
               if (_ct.IsCancellationRequested)
               {
                  break;
               }

               var packetName = updateConfig.ProgramName;

               if (updateConfig.ProgramDisabled)
               {
                  _context.Logger.LogInfo($"{op} program disabled: {packetName}. Ne radim provjeru verzije.");
                  continue;
               }

               // provjera je li vrijeme za provjeru

               var interval = updateConfig.UpdateCheckInterval;

               // A zero or negative interval turns off checks for this packet.
               if (interval <= TimeSpan.Zero)
               {
                  _context.Logger.LogInfo($"{op} update disabled: {packetName} (updateInterval < 0). Ne radim provjeru verzije.");
                  continue;
               }

               // Any last status other than OK or CytaviaUpdatNoNewVersion skips the interval wait
               // and checks again on this run.
               var startIt = updateConfig.LastUpdateStatus != CytaviaExitStatus.OK
                             && updateConfig.LastUpdateStatus != CytaviaExitStatus.CytaviaUpdatNoNewVersion;

               // Example for a packet whose last status was OK, interval 1 h, last check 10:00
               // UTC: at 10:30 the next check is at 11:00, which is still ahead, so the packet is
               // skipped. At 11:05 the check starts.
               if (!startIt)
               {
                  var lastCheck = updateConfig.LastUpdateCheck;

                  // MinValue means the packet has never been checked, so the check starts at once.
                  if (lastCheck > DateTimeOffset.MinValue)
                  {
                     var nextCheckIn = lastCheck + interval;
                     if (nextCheckIn > DateTimeOffset.UtcNow)
                     {
                        _context.Logger.LogDebug($"{op} {packetName} treba provjeru nakon " + DateTimeOffsetHelper.HumanIsoDateTimeZulu(nextCheckIn, false));
                     }
                     else
                     {
                        startIt = true;
                        _context.Logger.LogDebug($"{op} {packetName} startam provjeru (zadnja={DateTimeOffsetHelper.HumanIsoDateTimeZulu(lastCheck, false)})");
                     }
                  }
                  else
                  {
                     startIt = true;
                     _context.Logger.LogDebug2($"{op} {packetName} startam provjeru verzije.");
                  }
               }
               else
               {
                  _context.Logger.LogDebug2($"{op} {packetName} startam provjeru (zadnja={DateTimeOffsetHelper.HumanIsoDateTimeZulu(updateConfig.LastUpdateCheck, false)} rezultat={updateConfig.LastUpdateStatus})");
               }

               if (!startIt)
               {
                  continue;
               }

               // pronadji expected local version
               if (!expectedLocalVersions.TryGetValue(updateConfig.ProgramName, out string expectedLocalVersion))
               {
                  _context.Logger.LogError($"{op} ne postoji {updateConfig.ProgramName} u expectedLocal");
               }

               // The config and version are captured per loop iteration, so each task gets its own
               // packet.
               tasks.Add(Task.Run(() => UpdateTaskAsync(almProxy, updateConfig, noServiceStarted, expectedLocalVersion)));
            }

            // The method blocks here until every packet task ends, unless cancellation was
            // requested. In that case the tasks are left running and the finally block runs at
            // once.
            if (!_ct.IsCancellationRequested)
            {
               try
               {
                  Task.WaitAll(tasks.ToArray());
               }
               catch (AggregateException aggEx)
               {
                  ExceptionHelper.SaveException(aggEx, _context.Logger, op);
               }
            }
         }
         catch (OperationCanceledException)
         {
            // ostavljam ovo radi op u LogException...
         }
         catch (Exception ex)
         {
            ExceptionHelper.SaveException(ex, _context.Logger, op);
         }
         finally
         {
            _context.Logger.LogDebug2($"{op} finish");

            // Clearing the flag before resuming lets the next scheduled run start.
            Interlocked.Exchange(ref _updateJobsRunningDoor, 0);
            _serviceLoop.Resume();
         }
      }

      /// <summary>
      /// Runs one packet on a thread-pool thread. It locates the installed updater, builds the
      /// update request, and either records that the expected version is already installed or runs
      /// the updater. Exceptions are logged and never reach Task.WaitAll.
      /// </summary>
      async Task UpdateTaskAsync(IAlmProxy almProxy, IUpdateConfig updateConfig, bool noServiceStarted, string expectedLocalVersion)
      {
         string packetName = updateConfig.ProgramName;
         string op = $"{nameof(UpdateManager)}.{nameof(UpdateTaskAsync)}({packetName})";

         DefaultConfigSimple.SetDefaultCurrentThreadName($"Update{updateConfig.ProgramName}");

         try
         {
            JalroNexInfo updater = FindJalroNex(updateConfig);

            // A blank FullPath means FindJalroNex found no runnable version of the updater in
            // ProgramFolder.
            if (string.IsNullOrWhiteSpace(updater.FullPath))
            {
               _context.Logger.LogError($"{op} ne postoji instalacija {updateConfig.ProgramCommand} u: {updateConfig.ProgramFolder}");
               return;
            }

            // A new policy, finder and request are built per task, so parallel packets share no
            // mutable request state.
            UpdateDeployTechnologyPolicyManager policyManager = new UpdateDeployTechnologyPolicyManager(_context.UnlockManagerConfig().UpdateNetFrameworkPolicy, _context.LatestInstalledNetVersion);
            LastRunnableLocalCalVerFinder v = new LastRunnableLocalCalVerFinder(_context.Logger);
            UpdateRequest updateEnvironment = new UpdateRequest(_context.Logger, v, policyManager);

            // When Create returns false, the task ends without a log entry here.
            if (updateEnvironment.Create(updateConfig, updater))
            {
               // Example: the proxy expects 2.3 and 2.3 is installed. No updater runs, and history
               // records 2.3 to 2.3 with failure counter 0 and status OK. LastUpdateCheck is not
               // changed on this path.
               if (!string.IsNullOrWhiteSpace(expectedLocalVersion) && expectedLocalVersion == updateEnvironment.OldLocalVersion)
               {
                  _context.Logger.LogInfo($"{op} lokalna verzija {expectedLocalVersion} OK");

                  // zapisi update status da se update nije proveo (vec je installiran zeljen)
                  await _updateHistoryManager.AddToHistoryAsync(updateConfig.UpdatePacket, expectedLocalVersion, expectedLocalVersion, 0, CytaviaExitStatus.OK, DateTime.UtcNow);
               }
               else
               {
                  await RunJalroNexAsync(almProxy, updateConfig, updateEnvironment, updater.FullPath, _mySemaphoreSlim, v, noServiceStarted);
               }
            }
         }
         catch (Exception ex)
         {
            ExceptionHelper.SaveException(ex, _context.Logger, op);
         }
      }


      /// <summary>
      /// Builds the updater arguments, runs the updater, classifies the exit status, updates the
      /// failure counter, and journals the outcome. It then reads the installed version back,
      /// records history and may trigger CheckRestart.
      /// </summary>
      async Task RunJalroNexAsync(
                                     IAlmProxy alm,
                                     IUpdateConfig updateConfig,
                                     UpdateRequest updateEnvironment,
                                     string jalroNexFullPath,
                                     SemaphoreSlim semaphoreSlim,
                                     ILastRunnableLocalVersionFinder lastRunnableVersionDetector,
                                     bool noServiceStarted)
      {
         string progName = updateConfig.ProgramName;
         string op = $"{nameof(UpdateManager)}.{nameof(RunJalroNexAsync)}({updateConfig.ProgramName})";

         // Stays empty unless a different version is detected after an OK run. That empty value is
         // what history receives for failures and for unchanged versions.
         string newVersion = string.Empty;

         try
         {
            string originalLocalVersion = updateEnvironment.OldLocalVersion;

            // Pozivam JalroNex kao proces a ne load u  App domain jer mi ovo janje treba u zasebnioj presron appu, vec sam se opekao s thrad i.slicno.

            string args = updateConfig.ProgramArgs;

            // dodajem -B parametar posebno (nije u updateConfig.ProgramArgs) radi mijenjanja tehnologije
            // update konfiguracije i dalje sadrže samo -t url i -v verzija parametre.
            if (updateEnvironment.RequestNetFrameworkBuild != DeployTechnology.None)
            {
               // Example: ProgramArgs "-x" becomes "-x -B <build>". The store uri and version are
               // appended next as quoted -t and -v values.
               args += string.Format(" -B {0}", updateEnvironment.RequestNetFrameworkBuild);
            }

            args += string.Format(" -t \"{0}\" -v \"{1}\"", alm.StoreUri, alm.StoreVersion);

            /** VAZNO:
               došao sam na 2 načina rješavanja deadlocka kod update executed procesa
               1.) povećanjem stoga na thread-u koji namjerava da pozove wait -> nije pomoglo   
               2.) brisanje default handlera: StartedProcess.OutputDataReceived += defaultOnOutputDataReceived; -> pomoglo
            */

            if (_ct.IsCancellationRequested)
            {
               _context.Logger.LogInfo($"{op} CancellationRequested");
               return;
            }

            // The call is synchronous, so this thread blocks until the updater process ends. The
            // semaphore and _ct are handed to the runner.
            CytaviaExitStatus updaterResult = JalroNexRunner.Execute(progName, semaphoreSlim, updateConfig.ProgramFolder, jalroNexFullPath, args, _context, _ct);

            var finished = DateTime.UtcNow;

            // These two fields are what RunUpdateTasksAsync reads on the next pass to decide
            // whether the interval wait applies.
            updateConfig.LastUpdateCheck = finished;
            updateConfig.LastUpdateStatus = updaterResult;

            // Measured from the creation of the update request, so it covers request setup as well
            // as the updater run.
            var elapsed = finished - updateEnvironment.Created;

            var failureCounter = updateConfig.UpdateFailureCounter;

            if (updaterResult != CytaviaExitStatus.OK)
            {
               // NoNewVersion counts as success for the counter. Any other non-OK status is a
               // failure and adds one.
               if (updaterResult != CytaviaExitStatus.CytaviaUpdatNoNewVersion)
               {
                  // failure event
                  this._context.Logger.LogError(string.Format("{0} update failed, existing version={1} (result= {2}).", op, originalLocalVersion, updaterResult));

                  CytaviaEventMessage am = new CytaviaEventMessage(_context.CurrentRunId,
                                                              CytaviaEventCategory.PacketUpdate,
                                                              CytaviaEventType.UpdateFailed,
                                                              updateEnvironment.Created,
                                                              elapsed.ToString(@"dd\.hh\:mm\:ss\.ffffff", CultureInfo.InvariantCulture),
                                                              updaterResult,
                                                              updateConfig.UpdatePacket.ToString(),
                                                              updateEnvironment.NewVersion,
                                                              "prev=" + originalLocalVersion,
                                                              "");

                  await _eventJournal.AddEventAsync(_context.ApplicationName, _context.ApplicationVersion, am);

                  // Example: a counter of 2 becomes 3. It is stored in history and on the config
                  // after the history write.
                  failureCounter++;
               }
               else
               {
                  failureCounter = 0;
                  _context.Logger.LogInfo(op + " server nema noviju verziju (" + originalLocalVersion + ")");
               }
            }
            else // svi OK updateri
            {
               failureCounter = 0;

               // u v18 postoji update i komponenti koje nisu service vec samo 
               // samo instalator ili clipicker i slicno
               // postavljanje novi verzije moram napravit na drukcije nacin
               // KONTAM da package name je IDENTICAN imenu executabla - pa zovu novu metodu koja to cita:

               if (updateConfig.UpdateType == CytaviaUpdateType.StorageUpgrade)
               {
                  updateEnvironment.NewVersion = lastRunnableVersionDetector.Find(updateConfig.UpdateFolder);
               }
               else
               {
                  var ap = Path.Combine(updateConfig.UpdateFolder, progName + ".exe");
                  updateEnvironment.NewVersion = ProgramCalVers.GetAssemblyVersion(ap);
               }

               // An OK exit that leaves the same version installed is logged only. No event or
               // restart check follows.
               if (originalLocalVersion != updateEnvironment.NewVersion)
               {
                  // update event
                  newVersion = updateEnvironment.NewVersion;

                  CytaviaEventMessage am = new CytaviaEventMessage(_context.CurrentRunId,
                                                             CytaviaEventCategory.PacketUpdate,
                                                             CytaviaEventType.UpdateExecuted,
                                                             updateEnvironment.Created,
                                                             elapsed.ToString(@"dd\.hh\:mm\:ss\.ffffff", CultureInfo.InvariantCulture),
                                                             CytaviaExitStatus.OK,
                                                             updateConfig.UpdatePacket.ToString(),
                                                             newVersion,
                                                             "prev=" + originalLocalVersion,
                                                             "");

                  await _eventJournal.AddEventAsync(_context.ApplicationName, _context.ApplicationVersion, am);

                  _context.Logger.LogInfo(op + " update OK, old=" + originalLocalVersion + " new=" + newVersion + ".");

                  // Only reached when the version changed, so CheckRestart's own equality guard
                  // does not trigger on this path.
                  CheckRestart(updateConfig, updateEnvironment, noServiceStarted);
               }
               else
               {
                  _context.Logger.LogInfo(op + " nema novije verzije (" + originalLocalVersion + ")");
               }
            }

            // Every outcome that reaches here is written to history, including failures and
            // unchanged versions.
            await _updateHistoryManager.AddToHistoryAsync(updateConfig.UpdatePacket, originalLocalVersion, newVersion, failureCounter, updaterResult, finished);

            updateConfig.UpdateFailureCounter = failureCounter;
         }
         catch (Exception ex)
         {
            ExceptionHelper.SaveException(ex, _context.Logger, op);
         }
      }


      /// <summary>
      /// Decides what a new installed version means for the running process. It either sets
      /// NeedRestart on the context, or publishes a restart-required or packet-installed message
      /// with the manifest's go-live settings.
      /// </summary>
      void CheckRestart(IUpdateConfig updateConfig, UpdateRequest updateEnvironment, bool noServiceStarted)
      {
         string ver = updateEnvironment.NewVersion;
         string localVer = updateEnvironment.OldLocalVersion;

         if (localVer == ver)
         {
            return;
         }

         string packetName = updateConfig.ProgramName;
         string op = $"{nameof(UpdateManager)}.{nameof(CheckRestart)} {updateConfig.ProgramName}";

         _context.Logger.LogDebug(op + " instalirana verzija " + ver + " (do sada " + localVer + ").");

         // Without a running service, only a new CytaviaAgent requests a restart, and no manifest
         // is read. Other packets return with nothing done.
         if (noServiceStarted)
         {
            // nemam inter proces comm => nista ne requiriram na run-time
            // cim instaliram CytaviaAgent, samim tim sam omogucio novi p57 protocol => requiriram restart cm

            if (updateConfig.UpdatePacket == CytaviaUpdatePacket.CytaviaAgent)
            {
               _context.Logger.LogInfo("Instaliran " + packetName + " verzija " + ver + " (do sada " + localVer + "). Potreban restart.");
               _context.NeedRestart = true;
            }

            return;
         }

         ManifestManager manifestManager = new ManifestManager(new ContentFileReader(), _context.Logger);

         try
         {
            // The manifest is looked up in the folder of the new version, e.g. UpdateFolder\<ver>.
            string manifestBaseDirectory = Path.Combine(updateConfig.UpdateFolder, ver);

            if (!manifestManager.ReadFile(manifestBaseDirectory, packetName))
            {
               _context.Logger.LogError($"{op} ne postoji manifest datoteka u '{manifestBaseDirectory}'");
               return;
            }

            bool goLiveImidiatelly = false;
            // MaxValue stands for no go-live time: a comparison against now never passes.
            DateTimeOffset goLiveTs = DateTimeOffset.MaxValue;

            var progManifest = manifestManager.ProgramSection;

            if (progManifest == null)
            {
               _context.Logger.LogError($"{op} {manifestManager.ManifestFullPath}: ne postoji sekcija program ?!");
            }
            else
            {
               string sValue = string.Empty;
               string tsString = string.Empty;

               if (progManifest.TryGetValue("go_live_imidiatelly", out sValue))
               {
                  // Only the exact lowercase string "true" enables immediate go-live. "True" or
                  // "1" leave it false.
                  goLiveImidiatelly = sValue == "true";
               }

               if (progManifest.TryGetValue("go_live_ts", out tsString))
               {
                  if (!DateTimeOffset.TryParse(tsString, out DateTimeOffset ts))
                  {
                     // An unparsable timestamp is treated as absent, not as an error that stops
                     // the method.
                     goLiveTs = DateTimeOffset.MaxValue;
                     _context.Logger.LogError($"{op} {manifestManager.ManifestFullPath}: format {tsString} nepoznat ?! Ignoriram !");
                  }
                  else
                  {
                     // The parsed time is converted to UTC before it is compared with UtcNow.
                     goLiveTs = ts.UtcDateTime;
                  }
               }

               _context.Logger.LogDebug($"{op} {manifestManager.ManifestFullPath}: go_live_imidiatelly={sValue} go_live_ts={tsString}");
            }

            if (updateConfig.UpdatePacket == CytaviaUpdatePacket.CytaviaAgent)
            {    // potreban odmah restart ili je vrijedeme restarta
               // A missing program section leaves both values at their defaults. In that case the
               // agent path publishes a message with GoLiveTs at MaxValue instead of setting
               // NeedRestart.
               if (goLiveImidiatelly || DateTimeOffset.UtcNow > goLiveTs)
               {
                  _context.Logger.LogInfo("Instaliran " + packetName + " verzija " + ver + " (do sada " + localVer + "). Potreban restart.");
                  _context.NeedRestart = true;
               }
               else
               {
                  // Hands the restart timing to hub subscribers, carrying the go-live time and the
                  // new version.
                  var restartRequiredMessage = new ManagerRestartRequiredMessage()
                  {
                     GoLiveTs = goLiveTs,
                     NewVersion = ver,
                     When = DateTimeOffset.UtcNow
                  };

                  _messageHub.Publish(restartRequiredMessage);
               }
            }
            else
            {
               // nije Agent: na event topic advertajz da je novi packet installiran
               var subMessage = new NewUpdatePacketInstalledMessage()
               {
                  UpdatePacket = updateConfig.UpdatePacket,
                  GoLiveImidiatelly = goLiveImidiatelly,
                  GoLiveTs = goLiveTs,
                  NewVersion = ver,
                  When = DateTimeOffset.UtcNow
               };

               _messageHub.Publish(subMessage);
            }
         }
         catch (PelnetoCoreException ace)
         {
            _context.Logger.LogException(op + " manifest format problem", ace);
         }
         catch (Exception ex)
         {
            _context.Logger.LogException(op + " ne mogu procitati manifest", ex);
         }
      }

      /// <summary>
      /// Asks the finder for the last runnable version of ProgramCommand under ProgramFolder and
      /// builds the path from it. Example: folder C:\p, version v, command x.exe gives
      /// C:\p\v\x.exe. When no version is found, it returns default.
      /// </summary>
      JalroNexInfo FindJalroNex(IUpdateConfig updateConfig)
      {
         LastRunnableLocalCalVerFinder v = new LastRunnableLocalCalVerFinder(_context.Logger);
         string version = v.Find(updateConfig.ProgramFolder, updateConfig.ProgramCommand);

         if (string.IsNullOrWhiteSpace(version))
         {
            return default(JalroNexInfo);
         }

         string fullPath = Path.Combine(updateConfig.ProgramFolder, version, updateConfig.ProgramCommand);

         return new JalroNexInfo()
         {
            FullPath = fullPath,
            Version = version
         };
      }


      #region IDisposable Support
      /// <summary>
      /// Idempotent through _disposed. It unsubscribes from the hub and releases the semaphore and
      /// the internal token source, but it does not cancel running work.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if (_disposed)
         {
            return;
         }

         _context.Logger.LogDebug2($"{nameof(UpdateManager)}.{nameof(Dispose)}");

         foreach (Guid sub in _subscriptions)
         {
            _messageHub.Unsubscribe(sub);
         }

         // The semaphore is null when ConfigAsync never created it, hence the null-conditional
         // call.
         _mySemaphoreSlim?.GuardedDispose();
         _internalTokenSource.GuardedDispose();

         _disposed = true;
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }
      #endregion IDisposable Support
   }
}
