/*
 * Builds and wires every part of the manager, then drives it. InitAsync creates the stores, IPC
 * server, asset, requirement, service, update, restart and ALM parts in dependency order and
 * subscribes the hub handlers. Start launches the IPC server, the VPN wait, the first update run,
 * the service passes, periodic updates, scheduled jobs and the ALM timer. StopSyreLia shuts
 * everything down once and sets the session end signal. Hub messages arrive on other threads, so
 * handlers that touch the tray menu are posted to the UI synchronization context, and per-service
 * menu state in _statuses survives menu rebuilds.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Easy.MessageHub;
using Pelneto.Core;
using Pelneto.Core.Update;
using Pelneto.Tpl;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Ipc;
using Pelneto.IpcServer;
using Pelneto.WinForms;
using SyreLia.Assets;
using SyreLia.Configuration;
using SyreLia.GUI;
using SyreLia.Infrastructure;
using SyreLia.Manager;
using SyreLia.Services;
using SyreLia.Storage;

namespace SyreLia
{
    /// <summary>
    /// The manager itself, as CustomApplicationContext runs it: builds the stores, the IPC server
    /// the services talk to, the service manager with its pre-start requirements, and the tray menu
    /// (one entry per service of the start sequence with its state, start and stop; the card data
    /// window; exit); starts the IPC server, the service checks, the VPN check and the scheduler;
    /// on stop sends every service quit and signals the end of the session.
    /// </summary>
    internal sealed class SyreLiaService : IDisposable
    {
        private readonly ISyreLiaContext _context;
        private readonly NotifyIcon _notifyIcon;
        private readonly NotifyIconController _notifyIconController;
        private readonly IMessageHub _messageHub;
        /// <summary>
        /// Shared with the caller; StopSyreLia sets it at the end of the stop.
        /// </summary>
        private readonly ManualResetEvent _sessionEndSignal;
        /// <summary>
        /// Created in the constructor: hub handlers post menu work to it, and the VPN wait in Start
        /// sends to it and waits for the answer.
        /// </summary>
        private readonly SynchronizationContext _ui;
        private readonly CancellationTokenSource _cts;
        private readonly List<Guid> _subscriptions = new List<Guid>();
        /// <summary>
        /// The status and the Start/Stop items of each service are created once and reused when the
        /// menu is rebuilt, so a rebuild keeps each service's state.
        /// </summary>
        private readonly Dictionary<CytaviaService, CytaviaServiceStatus> _statuses = new Dictionary<CytaviaService, CytaviaServiceStatus>();
        /// <summary>
        /// Open card data windows, tracked so that CloseForms can close them.
        /// </summary>
        private readonly List<Form> _forms = new List<Form>();

        private SyreLiaRepository? _repository;
        private SyreLiaMessageServer? _ipcServer;
        private AssetManager? _assetManager;
        private ServiceRequireManager? _requireManager;
        private ServiceManager? _serviceManager;
        private CezihVpnManager? _vpnManager;
        private EventJournal? _eventJournal;
        private Update.UpdateManager? _updateManager;
        private Restart.RestartServiceManager? _restartServiceManager;
        private Restart.ScheduledRestartManager? _scheduledRestartManager;
        private Alm.AlmReportCollector? _almReportCollector;
        /// <summary>
        /// 0 until StopSyreLia runs; swapped to 1 so that only the first call stops anything.
        /// </summary>
        private int _stopped;

        public SyreLiaService(ISyreLiaContext context, NotifyIcon notifyIcon, NotifyIconController notifyIconController,
            IMessageHub messageHub, ManualResetEvent sessionEndSignal)
        {
            _context = context;
            _notifyIcon = notifyIcon;
            _notifyIconController = notifyIconController;
            _messageHub = messageHub;
            _sessionEndSignal = sessionEndSignal;
            _ui = new WindowsFormsSynchronizationContext();
            _cts = CancellationTokenSource.CreateLinkedTokenSource(context.MainCancellationToken);
        }

        /// <summary>
        /// Must succeed before Start, because Start and the menu handlers use the fields set here
        /// without null checks. Any exception is logged and returned as a failed Result.
        /// </summary>
        public async Task<Result> InitAsync()
        {
            try
            {
                IManagerConfig managerConfig = _context.UnlockManagerConfig();
                _repository = new SyreLiaRepository(_context.Logger, Path.Combine(_context.ManagerDataFolder, StorageConventions.DefaultHistoryFolderName),
                    StorageConventions.EncryptWith, !_context.IsDontEncrypt, _cts.Token);
                Result init = _repository.Init();
                // A store that fails to open ends the init here, before any part that would write
                // to it exists. The later fields stay null, which Dispose allows for.
                if (init.Failure) return init;
                // The local copy is the non-null journal handed to the parts built below.
                var eventJournal = _eventJournal = new EventJournal(_repository);

                _ipcServer = new SyreLiaMessageServer(_messageHub, _context.Logger, _context.ApplicationName, _context.CurrentRunId,
                    _context.CurrentProcessId, managerConfig.MqPort, _cts.Token);
                _assetManager = new AssetManager(_context, eventJournal, _cts.Token);
                _requireManager = new ServiceRequireManager(_context.DataFolder, managerConfig.SmartCardRetries,
                    TimeSpan.FromMilliseconds(managerConfig.SmartCardCheckIntervalMs), _assetManager, _context, _cts.Token);
                var runProgram = new RunProgram(new BeforeRunRequestHandler(_context.Logger), new LastRunnableLocalCalVerFinder(_context.Logger),
                    _context.Logger, _cts.Token);
                _serviceManager = new ServiceManager(_context, runProgram, _requireManager, _ipcServer, _cts.Token);
                // ConfigAsync runs before the update manager is built around the service manager,
                // so its history and hub subscriptions already exist.
                await _serviceManager.ConfigAsync(_repository);
                _updateManager = new Update.UpdateManager(_context, eventJournal, _serviceManager, _cts.Token);
                await _updateManager.ConfigAsync(_repository);
                _restartServiceManager = new Restart.RestartServiceManager(_context, eventJournal, _ipcServer, _cts.Token);
                _scheduledRestartManager = new Restart.ScheduledRestartManager(_context, eventJournal, _cts.Token);
                var almReports = new AlmRepository.Storage.AlmReportRepository(_context.Logger, Path.Combine(_context.ManagerDataFolder, "alm"),
                    AlmRepository.Storage.AlmStorageConventions.EncryptWith, !_context.IsDontEncrypt, _cts.Token);
                init = almReports.Init();
                if (init.Failure) return init;
                _almReportCollector = new Alm.AlmReportCollector(_context.StationId, _context.MachineGuid, _context.DeployTechnologyName, _context.DataFolder,
                    _context.AlmReporter, almReports, new Alm.AlmProblemReporter(_context, WebHelper.CreateUserAgent(_context.ApplicationName, _context.ApplicationVersion), _cts.Token),
                    _context.Logger, _cts.Token);
                _vpnManager = new CezihVpnManager(managerConfig.CheckVpn, _messageHub, _context.Logger, _cts.Token);

                // Handlers that touch the menu or show dialogs are posted to the UI context; the
                // others run wherever the hub calls them.
                _subscriptions.Add(_messageHub.Subscribe<CytaviaMessage>(m => OnUi(() => IpcMessage(m))));
                _subscriptions.Add(_messageHub.Subscribe<ServiceRunResult>(m => OnUi(() => ServiceRun(m))));
                _subscriptions.Add(_messageHub.Subscribe<ServicesConfigChanged>(m => OnUi(BuildMenu)));
                _subscriptions.Add(_messageHub.Subscribe<ScheduleJobConfigChanged>(m => ScheduleJobs()));
                _subscriptions.Add(_messageHub.Subscribe<ScheduledJobInfo>(m => _context.Logger.LogInfo($"{nameof(SyreLiaService)} job {m.Name}: {m.RunStatus}")));
                _subscriptions.Add(_messageHub.Subscribe<CezihVpnProblem>(m => OnUi(() => VpnProblem(m.Msg, m.VpnName, MessageBoxButtons.AbortRetryIgnore))));
                _subscriptions.Add(_messageHub.Subscribe<CezihVpnNotStartedProblem>(m => OnUi(() => VpnProblem(m.Msg, m.VpnName, MessageBoxButtons.OKCancel))));
                // The certificates of install_certs are refreshed by the asset manager, as the services' assets are.
                _subscriptions.Add(_messageHub.Subscribe<AssetRefreshRequest>(m => _assetManager.IsAssetOkAsync(m, _context.ApplicationName)));
                // A refreshed ca certificate (it checks the card's certificate) goes into CurrentUser Root.
                _subscriptions.Add(_messageHub.Subscribe<AssetRefreshed>(m =>
                {
                    // Only the CommonAccessCardTemplate asset is installed; other refreshed assets
                    // are ignored here.
                    if (m.AssetType == AssetType.CommonAccessCardTemplate) new Pelneto.CezihSupport.CezihCertificate(_context.Logger).Install(m.AssetLocalFileName);
                }));
                // Built last, because its Start and Stop items call the service manager.
                BuildMenu();
                return Result.Ok();
            }
            catch (Exception ex)
            {
                _context.Logger.LogException($"{nameof(SyreLiaService)}.{nameof(InitAsync)}", ex);
                return Result.Fail($"{nameof(SyreLiaService)}.{nameof(InitAsync)} {ex.Message}");
            }
        }

        public void Start()
        {
            // Requires InitAsync to have succeeded. The IPC server starts first so that services
            // launched later can reach it.
            _ipcServer!.Start();
            _context.Logger.LogInfo($"{nameof(SyreLiaService)} IPC {_ipcServer.MyAddress}");
            // The VPN wait, the update run and the service start run off the UI thread, so the
            // dialog has to be sent to the UI context. The loop calls CheckCezihVpn before testing
            // CheckVpn, so the check runs once even when CheckVpn is no; with no, a failed check
            // ends the loop without a dialog.
            Task.Run(() =>
            {
                // The VPN comes first: the start waits for the dialog's answer (Retry checks again,
                // Ignore goes on without it, Abort ends before any service starts).
                while (!_vpnManager!.CheckCezihVpn() && _context.UnlockManagerConfig().CheckVpn != Pelneto.CezihSupport.CezihVpn.no)
                {
                    DialogResult answer = DialogResult.None;
                    // Send rather than Post, because the loop needs the answer before deciding.
                    // recheck is false because the loop itself checks again after Retry.
                    _ui.Send(_ => answer = VpnProblem(GuiConvention.MsgRetryVpnConnected + "\n" + GuiConvention.MsgIgnoreVpnConnection + "\n" + GuiConvention.MsgAbortToExit,
                        _context.UnlockManagerConfig().CheckVpn.ToString(), MessageBoxButtons.AbortRetryIgnore, false), null);
                    // Abort leaves before updates and services start; VpnProblem has already
                    // published the quit request.
                    if (answer == DialogResult.Abort) return;
                }
                // The first update run comes before the services start; then every update_check_interval.
                if (_updateManager!.UpdateIntervalInMs > 0)
                    _updateManager.RunUpdateTasksAsync(true).GetAwaiter().GetResult();
                // Reached only after the first update run, if there is one, has finished.
                _serviceManager!.RunServices();
                // No periodic update task is set up when the interval is zero or less.
                if (_updateManager.UpdateIntervalInMs > 0)
                    PeriodicTaskFactory.Start(() => _updateManager.RunUpdateTasksAsync().GetAwaiter().GetResult(),
                        _updateManager.UpdateIntervalInMs, _updateManager.UpdateIntervalInMs, synchronous: true, cancelToken: _cts.Token);
            });
            // Jobs and the scheduler start at once, without waiting for the VPN check or the
            // service start on the background task.
            ScheduleJobs();
            _context.CytaviaScheduler.RunAsync(_cts.Token);
            // The ALM reports written since: collected into the report store and sent, every alm_report_sleep_period.
            IManagerConfig managerConfig = _context.UnlockManagerConfig();
            // Each tick runs the three steps in order and waits for each, so collection finishes
            // before sending. The manager config is read once here, so the period and expiry stay
            // as they were at start.
            PeriodicTaskFactory.Start(() =>
            {
                _almReportCollector!.OpenNewIntervalIfNeeded();
                _almReportCollector.CollectAllToRepositoryAsync(managerConfig.AlmReportExpiryPeriod).GetAwaiter().GetResult();
                _almReportCollector.SendAllFromRepository(managerConfig.AlmReportExpiryPeriod).GetAwaiter().GetResult();
            }, (int)managerConfig.AlmReportSleepPeriod.TotalMilliseconds, synchronous: true, cancelToken: _cts.Token);
        }

        /// <summary>
        /// Each [job:NAME] section becomes a scheduler job "job:NAME" running its program by the section's
        /// not_before/not_after, cron and repeat_after (the run count is kept by the runner); a changed
        /// configuration replaces them.
        /// </summary>
        private void ScheduleJobs()
        {
            // Only jobs with this prefix are removed, so scheduler jobs added by other parts stay.
            const string prefix = "job:";
            List<string> old = _context.CytaviaScheduler.GetJobs().Select(j => j.Name).Where(n => n.StartsWith(prefix)).ToList();
            if (old.Count > 0) _context.CytaviaScheduler.RemoveJobs(old);
            foreach (KeyValuePair<string, IScheduledJobConfig> job in _context.UnlockScheduledJobConfig())
            {
                // The bookmark updater job has its own runner; every other section gets the
                // generic runner with its section name.
                Jobs.IScheduledJobRunner runner = job.Key == DefaultConfiguration.CytaviaBookmarkUpdaterJob
                    ? new Jobs.BookmarkUpdaterRunner(_context, _context.SettingsRepository)
                    : new Jobs.ScheduledJobRunner(_context, _context.SettingsRepository, job.Key);
                IScheduledJobConfig c = job.Value;
                // A failed AddJob is logged, and the remaining jobs are still added.
                _context.CytaviaScheduler.AddJob(new Pelneto.Scheduler.CytaviaSchedulerJob(prefix + job.Key, null, ct => RunJob(runner, ct),
                        c.NotBefore, c.NotAfter, string.IsNullOrWhiteSpace(c.CronExpressionString) ? null : c.CronExpressionString, c.RepeatAfter, 0))
                    .OnFailure(r => _context.Logger.LogError($"{nameof(ScheduleJobs)} {job.Key} {r.Error}"));
            }
        }

        private async Task<Result> RunJob(Jobs.IScheduledJobRunner runner, CancellationToken ct)
        {
            Result r = await runner.RunAsync(ct);
            _context.Logger.LogInfo($"{nameof(SyreLiaService)} job {runner.Name}: {(r.Success ? "OK" : r.Error)}");
            // A job that cannot run now is not a scheduler failure: the scheduler goes on.
            return Result.Ok();
        }

        public void StopSyreLia()
        {
            // Any later call returns at once, so the stop sequence and the signal happen once.
            if (Interlocked.Exchange(ref _stopped, 1) == 1) return;
            _context.Logger.LogInfo($"{nameof(SyreLiaService)}.{nameof(StopSyreLia)}");
            // The stop runs off the calling thread; the caller learns that it has ended only
            // through the session end signal.
            Task.Run(() =>
            {
                try
                {
                    _updateManager?.StopServices();
                    _almReportCollector?.StopServices();
                    // The services get their quit before the IPC server stops, since the quit
                    // travels over it; the linked token is cancelled last.
                    _serviceManager?.StopServices();
                    _ipcServer?.StopIpcServer();
                    _cts.Cancel();
                }
                catch (Exception ex)
                {
                    _context.Logger.LogException(nameof(StopSyreLia), ex);
                }
                // Outside the try, so the signal is set even when a stop throws.
                _sessionEndSignal.Set();
            });
        }

        public void CloseForms()
        {
            // Iterates a copy, because closing a form raises FormClosed, which removes it from
            // _forms.
            foreach (Form f in _forms.ToList()) f.Close();
        }

        /// <summary>
        /// Post queues the action without waiting, so a hub publisher is not held up by the UI.
        /// </summary>
        private void OnUi(Action action) => _ui.Post(_ => action(), null);

        private void BuildMenu()
        {
            ContextMenuStrip menu = _notifyIcon.ContextMenuStrip;
            // The whole menu is rebuilt so that it follows a changed start sequence; the stored
            // status objects keep their state.
            menu.Items.Clear();
            foreach (CytaviaService service in _context.UnlockManagerConfig().StartSequence)
            {
                if (!_statuses.TryGetValue(service, out CytaviaServiceStatus status))
                {
                    status = NewStatus(service);
                    var start = new ToolStripMenuItem("Start", null, (s, e) => _serviceManager!.StartService(service));
                    var stop = new ToolStripMenuItem("Stop", null, (s, e) => _serviceManager!.StopService(service));
                    status.MenuOptions.AddRange(new ToolStripItem[] { start, stop });
                    _statuses[service] = status;
                }
                // The item's Name is the service name so that SetStatus can find it and update its
                // text.
                var item = new ToolStripMenuItem(StatusText(status)) { Name = service.ToString() };
                item.DropDownItems.AddRange(status.MenuOptions.ToArray());
                menu.Items.Add(item);
            }
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(new ToolStripMenuItem("Podaci s kartice", null, (s, e) => ShowCardForm()));
            menu.Items.Add(new ToolStripMenuItem("Izlaz", null, (s, e) => _messageHub.Publish(new QuitRequestMessage())));
            _context.Logger.LogInfo($"{nameof(SyreLiaService)} menu: {string.Join(" | ", menu.Items.Cast<ToolStripItem>().Select(i => i.Text))}");
        }

        private static CytaviaServiceStatus NewStatus(CytaviaService service)
        {
            switch (service)
            {
                case CytaviaService.CytaviaHzzoWsClient: return CytaviaServiceStatusBuilder.BuildCytaviaHzzoWsClientServiceStatus();
                case CytaviaService.TaldaRio: return CytaviaServiceStatusBuilder.BuildTaldaRioServiceStatus();
                case CytaviaService.SolriVik: return CytaviaServiceStatusBuilder.BuildSolriVikServiceStatus();
                case CytaviaService.TelriVia: return CytaviaServiceStatusBuilder.BuildTelriViaServiceStatus();
                case CytaviaService.CalraVex: return CytaviaServiceStatusBuilder.BuildCalraVexServiceStatus();
                case CytaviaService.CytaviaPrint: return CytaviaServiceStatusBuilder.BuildCytaviaPrintServiceStatus();
                case CytaviaService.SolteVex: return CytaviaServiceStatusBuilder.BuildSolteVexStatus();
                default:
                    // Services without a builder get a plain entry with no Start/Stop items yet;
                    // BuildMenu adds them.
                    return new CytaviaServiceStatus { Name = service.ToString(), MenuOptions = new List<ToolStripItem>(), Status = CytaviaProgramStatus.Unknown };
            }
        }

        private static string StatusText(CytaviaServiceStatus status) => $"{status.Name}: {status.Status}";

        private void SetStatus(CytaviaService service, CytaviaProgramStatus newStatus)
        {
            // An unknown service or an unchanged status does nothing, so repeated messages bring
            // no repeated balloons or log lines.
            if (!_statuses.TryGetValue(service, out CytaviaServiceStatus status) || status.Status == newStatus) return;
            CytaviaProgramStatus old = status.Status;
            status.Status = newStatus;
            // Enabled means Started or Running; any other status clears it.
            status.Enabled = newStatus == CytaviaProgramStatus.Started || newStatus == CytaviaProgramStatus.Running;
            ToolStripItem[] items = _notifyIcon.ContextMenuStrip.Items.Find(service.ToString(), false);
            if (items.Length > 0) items[0].Text = StatusText(status);
            if (newStatus == CytaviaProgramStatus.Running && !string.IsNullOrWhiteSpace(status.StartBallonMessage))
                _notifyIconController.ShowBallon(status.StartBallonMessage, status.Name);
            // The stop balloon shows only when a Running service stops, not when one stops after
            // an error or right after starting.
            if (newStatus == CytaviaProgramStatus.Stopped && old == CytaviaProgramStatus.Running && !string.IsNullOrWhiteSpace(status.StopBallonMessage))
                _notifyIconController.ShowBallon(status.StopBallonMessage, status.Name);
            // The tray icon shows a problem while any service is in Error. Example: one Error
            // among three Running services gives Problem.
            _notifyIconController.SetIcon(_statuses.Values.Any(s => s.Status == CytaviaProgramStatus.Error) ? NotifyIconStatus.Problem : NotifyIconStatus.OK);
            _context.Logger.LogInfo($"{nameof(SyreLiaService)} {service}: {old} -> {newStatus}");
        }

        /// <summary>A message a service sent over IPC (start, ready, problem, stop ...).</summary>
        private void IpcMessage(CytaviaMessage m)
        {
            // Messages whose name is not a CytaviaService value are ignored, and so are unknown
            // message types.
            if (!Enum.TryParse(m.Name, out CytaviaService service)) return;
            switch (m.MsgType)
            {
                case "start": SetStatus(service, CytaviaProgramStatus.Started); break;
                case "ready": SetStatus(service, CytaviaProgramStatus.Running); break;
                case "problem": SetStatus(service, CytaviaProgramStatus.Error); break;
                case "stop": SetStatus(service, CytaviaProgramStatus.Stopped); break;
                case "event":
                    // A missing Version is stored as an empty string; the journal write is not
                    // awaited, and its outcome is only logged.
                    m.Content.TryGetValue("Version", out string version);
                    _eventJournal!.AddEventAsync(m.Name, version ?? string.Empty, new Pelneto.InternalMessages.CytaviaEventMessage(m))
                        .ContinueWith(t => _context.Logger.LogInfo($"{nameof(SyreLiaService)} {service} event {(t.Result.Success ? "zapisan" : t.Result.Error)}"));
                    break;
            }
        }

        /// <summary>The answer of one service check: a start that failed is an error, a program that ended is stopped.</summary>
        private void ServiceRun(ServiceRunResult m)
        {
            // An already running program changes nothing. Example: a failed start gives Error, Ok
            // while the status is Stopped gives Started, and Ok while Running leaves it Running.
            if (m.LastServiceStatus == CytaviaExitStatus.ProcessIsRunning) return;
            if (m.LastServiceStatus != CytaviaExitStatus.Ok)
                SetStatus(m.CytaviaService, CytaviaProgramStatus.Error);
            else if (_statuses.TryGetValue(m.CytaviaService, out var s) && s.Status != CytaviaProgramStatus.Running)
                SetStatus(m.CytaviaService, CytaviaProgramStatus.Started);
        }

        /// <summary>
        /// Shows the warning and acts on the answer. Ignore publishes CezihVpnIgnore, Abort or
        /// Cancel publishes a quit request, and any other answer starts a background VPN check
        /// unless recheck is false. The answer is returned for the start loop.
        /// </summary>
        private DialogResult VpnProblem(string msg, string vpnName, MessageBoxButtons buttons, bool recheck = true)
        {
            DialogResult r = MessageBox.Show(msg, $"{_context.AppTitle} {vpnName}", buttons, MessageBoxIcon.Warning);
            _context.Logger.LogInfo($"{nameof(SyreLiaService)} {vpnName}: {r}");
            if (r == DialogResult.Ignore)
                _messageHub.Publish(new CezihVpnIgnore());
            else if (r == DialogResult.Abort || r == DialogResult.Cancel)
                _messageHub.Publish(new QuitRequestMessage());
            else if (recheck)
                Task.Run(() => _vpnManager!.CheckCezihVpn());
            return r;
        }

        private void ShowCardForm()
        {
            var form = new CezihCardDataForm(_context.Logger, _cts.Token);
            _forms.Add(form);
            // Removed from _forms when it closes, whether the user closed it or CloseForms did.
            form.FormClosed += (s, e) => _forms.Remove(form);
            form.Show();
        }

        public void Dispose()
        {
            // Unsubscribing first keeps hub handlers from reaching parts during disposal; every
            // field may be null after a failed init.
            foreach (Guid s in _subscriptions) _messageHub.Unsubscribe(s);
            _subscriptions.Clear();
            _serviceManager?.Dispose();
            _updateManager?.Dispose();
            _almReportCollector?.Dispose();
            _restartServiceManager?.Dispose();
            _scheduledRestartManager?.Dispose();
            _requireManager?.Dispose();
            _vpnManager?.Dispose();
            _assetManager?.Dispose();
            _ipcServer?.Dispose();
        }
    }
}
