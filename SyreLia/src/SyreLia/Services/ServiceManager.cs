/*
 * Runs periodic passes over the manager's start sequence and starts each due service through
 * IRunProgram once IServiceRequireManager confirms its requirements. The per-service state in
 * IServiceConfig is shared with the menu actions and the hub handlers, which reset a service's
 * last check and queue an extra pass. ConfigAsync must run before RunServices, so that the run
 * history and the hub subscriptions exist. StopServices and Dispose cancel only the manager's own
 * linked token.
 */
#nullable enable
using Easy.MessageHub;
using Pelneto.Core;
using Pelneto.IpcServer;
using Pelneto.Tpl;
using SyreLia.Configuration;
using SyreLia.Infrastructure;
using SyreLia.Restart;
using SyreLia.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SyreLia.Tests")]

namespace SyreLia.Services
{
    /// <summary>
    /// Starts and watches the services of on_start_service_sequence: every service_check_interval
    /// (of the manager) each service whose own check interval has passed is started from the
    /// install layout when it is not running, after its pre-start requirements; stops them with
    /// the IPC quit (on exit every service registered with the IPC server gets it); keeps the run history. A service the user stopped from the menu is left
    /// alone until started again.
    /// </summary>
    internal sealed class ServiceManager : IServiceManager
    {
        private readonly ISyreLiaContext _context;
        private readonly IRunProgram _runProgram;
        private readonly IServiceRequireManager _requireManager;
        private readonly ISyreLiaMessageServer _ipcServer;
        private readonly IMessageHub _messageHub;
        /// <summary>
        /// Linked to the caller's token so that this manager can be cancelled on its own; every
        /// pass checks it before each service.
        /// </summary>
        private readonly CancellationTokenSource _cts;
        private readonly List<Guid> _subscriptions = new List<Guid>();
        /// <summary>
        /// Serialises passes: the timer, StartService and RestartServices can each start one, and
        /// StopServices takes the lock to wait for a running pass.
        /// </summary>
        private readonly object _checkLock = new object();
        private ServiceRunHistoryManager? _history;
        private bool _paused;

        public ServiceManager(ISyreLiaContext context, IRunProgram runProgram, IServiceRequireManager requireManager,
            ISyreLiaMessageServer ipcServer, CancellationToken ct)
        {
            _context = context;
            _runProgram = runProgram;
            _requireManager = requireManager;
            _ipcServer = ipcServer;
            _messageHub = context.MessageHub;
            _cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        }

        public async Task<bool> ConfigAsync(ISyreLiaRepository serviceRepository)
        {
            _history = new ServiceRunHistoryManager(serviceRepository);
            await _history.InitAsync(_context.UnlockServiceConfig().Values.ToList());
            // A restart is a quit over IPC followed by an immediate check, which starts the
            // service again (see RestartServices).
            _subscriptions.Add(_messageHub.Subscribe<RestartRequiredMessage>(m => RestartServices(new HashSet<CytaviaService> { m.CytaviaService })));
            _subscriptions.Add(_messageHub.Subscribe<NewUpdatePacketInstalledMessage>(NewUpdatePacketInstalled));
            _subscriptions.Add(_messageHub.Subscribe<RequestToStopServices>(m => _ipcServer.SendStop(m.ServicesToStop)));
            _subscriptions.Add(_messageHub.Subscribe<RequestToRestartServices>(m => RestartServices(m.ServicesToRestart)));
            // A smart card request restarts the whole start sequence, whether or not each service
            // is running.
            _subscriptions.Add(_messageHub.Subscribe<SmartCardRequestRestartServices>(m => RestartServices(RunningServices())));
            return true;
        }

        public void RunServices()
        {
            IManagerConfig managerConfig = _context.UnlockManagerConfig();
            PeriodicTaskFactory.Start(CheckServices, (int)managerConfig.ServiceInterval.TotalMilliseconds,
                synchronous: true, cancelToken: _cts.Token);
        }

        /// <summary>One pass over the start sequence: each due service is started if it is not running.</summary>
        public void CheckServices()
        {
            // A pause only skips whole passes; a pass that is already past this check runs to its
            // end.
            if (_paused || _cts.IsCancellationRequested) return;
            lock (_checkLock)
            {
                Dictionary<CytaviaService, IServiceConfig> services = _context.UnlockServiceConfig();
                foreach (CytaviaService service in _context.UnlockManagerConfig().StartSequence)
                {
                    if (_cts.IsCancellationRequested) return;
                    if (!services.TryGetValue(service, out IServiceConfig config))
                    {
                        _context.Logger.LogError($"{nameof(ServiceManager)} nema [service:{service}] konfiguracije");
                        continue;
                    }
                    if (config.ProgramDisabled || config.ServiceUserDisabled
                        || DateTimeOffset.UtcNow - config.LastServiceCheck < config.ServiceCheckInterval) continue;
                    CheckService(service, config);
                }
            }
        }

        private void CheckService(CytaviaService service, IServiceConfig config)
        {
            DateTime start = DateTime.UtcNow;
            // Stamped before the run, so the next interval counts from the start of this attempt,
            // whatever its result.
            config.LastServiceCheck = DateTimeOffset.UtcNow;
            StartRequirement requirement = _requireManager.RequiresSatisfied(config.ProgramName, config.ProgramRequire, config.SecretsFilePrefix);
            RunResult run;
            if (!requirement.Satisfied)
            {
                _context.Logger.LogError($"{nameof(ServiceManager)} {config.ProgramName} nije zadovoljen uvjet {requirement.Requirement}");
                // An unmet requirement is recorded as ErrProcessing without running the program,
                // so it counts as a failure.
                run = new RunResult { Name = config.ProgramName, Result = CytaviaExitStatus.ErrProcessing };
            }
            else
            {
                run = _runProgram.Execute(config.ProgramName, config.ProgramCommand, config.ProgramFolder, ServiceArgs(config));
            }

            // ProcessIsRunning means the program was already running, so it goes neither into
            // history nor into the counter. Example: a counter of 2 and ErrProcessing give 3; Ok
            // gives 0.
            if (run.Result != CytaviaExitStatus.ProcessIsRunning)
            {
                config.ServiceFailureCounter = run.Result == CytaviaExitStatus.Ok ? 0 : config.ServiceFailureCounter + 1;
                _history?.AddToHistory(service, run.Version, start, run.Result);
            }
            config.LastServiceStatus = run.Result;
            // An empty version, as after a failed requirement, keeps the last known one.
            if (!string.IsNullOrWhiteSpace(run.Version)) config.RunningVersion = run.Version;
            _messageHub.Publish(new ServiceRunResult
            {
                CytaviaService = service,
                RunningVersion = config.RunningVersion,
                LastServiceCheck = config.LastServiceCheck,
                LastServiceStatus = run.Result,
                NextCheck = config.LastServiceCheck + config.ServiceCheckInterval
            });
        }

        /// <summary>
        /// The configured command line; a service that needs the user's certificate gets the
        /// manager's -M user id, so it takes the same certificate instead of a smart card.
        /// </summary>
        public string ServiceArgs(IServiceConfig config)
        {
            if (string.IsNullOrWhiteSpace(_context.UserId)
                || !config.ProgramRequire.HasFlag(StartRequirementEnum.smartCardIfNoUserCertificate))
                return config.ProgramArgs;
            // Example: ProgramArgs "-a" and user id "42" give "-a", then the UserMboParam value,
            // then "42", joined by spaces.
            return $"{config.ProgramArgs} {ManagerConfigConvention.UserMboParam} {_context.UserId}";
        }

        /// <summary>Menu start: the service is checked again at once.</summary>
        public void StartService(CytaviaService service)
        {
            if (!_context.UnlockServiceConfig().TryGetValue(service, out IServiceConfig config)) return;
            config.ServiceUserDisabled = false;
            // MinValue makes the service due in the queued pass; if the manager is paused, that
            // pass returns at once.
            config.LastServiceCheck = DateTimeOffset.MinValue;
            Task.Run(CheckServices);
        }

        /// <summary>Menu stop: the service gets quit and is not started again until the menu starts it.</summary>
        public void StopService(CytaviaService service)
        {
            if (!_context.UnlockServiceConfig().TryGetValue(service, out IServiceConfig config)) return;
            // The flag is set before the quit so that a pass running meanwhile skips the service
            // instead of starting it again.
            config.ServiceUserDisabled = true;
            _ipcServer.SendStop(new HashSet<CytaviaService> { service });
        }

        private void RestartServices(HashSet<CytaviaService> services)
        {
            if (services.Count == 0) return;
            // The quit goes out before the checks are reset. ServiceUserDisabled is left
            // unchanged, so a service the user stopped stays stopped.
            _ipcServer.SendStop(services);
            foreach (var config in _context.UnlockServiceConfig().Where(kv => services.Contains(kv.Key)))
                config.Value.LastServiceCheck = DateTimeOffset.MinValue;
            Task.Run(CheckServices);
        }

        private void NewUpdatePacketInstalled(NewUpdatePacketInstalledMessage m)
        {
            // Packets with no mapped service, or mapped to None, are ignored.
            if (!CytaviaUpdateConvention.UpdatePacketToServiceMap.TryGetValue(m.UpdatePacket, out CytaviaService service)
                || service == CytaviaService.None) return;
            _messageHub.Publish(new RegisterForRestartMessage
            {
                CytaviaService = service,
                GoLiveTs = m.GoLiveImidiatelly ? DateTimeOffset.MinValue : m.GoLiveTs,
                NewVersion = m.NewVersion,
                When = m.When
            });
        }

        private HashSet<CytaviaService> RunningServices() => new HashSet<CytaviaService>(_context.UnlockManagerConfig().StartSequence);

        public void StopServices()
        {
            // Cancelling first stops new passes and makes a running pass leave before its next
            // service. The lock then waits for that pass, so the quit is sent after any start it
            // made.
            _cts.Cancel();
            lock (_checkLock)
            {
                _ipcServer.SendStop();
            }
        }

        /// <summary>
        /// A plain flag set without the lock; it takes effect on the next pass.
        /// </summary>
        public void Pause() => _paused = true;
        public void Resume() => _paused = false;
        public bool IsPaused() => _paused;

        public void Dispose()
        {
            // Unsubscribing first keeps hub messages from reaching the manager while it is
            // disposed; no quit is sent here.
            foreach (Guid s in _subscriptions) _messageHub.Unsubscribe(s);
            _subscriptions.Clear();
            _cts.Cancel();
        }
    }
}
