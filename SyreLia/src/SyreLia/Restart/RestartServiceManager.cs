/*
 * Tracks services that have registered for a restart after a new program version and decides when
 * to publish a RestartRequiredMessage for each. The first registration starts a periodic task, and
 * each tick scans the candidate list. A candidate is restarted right away once its GoLiveTs has
 * passed. Otherwise it is restarted only inside the configured restart period, and only once the
 * service has been quiet for longer than RestartInactivityMinInterval. The hub handler and the
 * periodic check share the candidate list under one lock, and cancellation comes from the caller's
 * token or from StopRestartServiceManager.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyreLia.Services;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.Ipc;
using Pelneto.IpcServer;
using Pelneto.Tpl;
using Easy.MessageHub;

namespace SyreLia.Restart
{
  /// <summary>Handles restart of a service when the program version changes.
  /// If its go-live time has passed, it is restarted directly, otherwise it is restarted only within the
  /// restart period, once no events have been logged for it for long enough.</summary>
  public class RestartServiceManager : IRestartServiceManager, IDisposable
  {
    private bool _disposed;
    private readonly ISyreLiaContext _context;
    private readonly IEventJournal _eventJournal;
    private readonly CancellationToken _ct;
    private readonly IMessageHub _messageHub;
    private readonly List<Guid> _subscriptions;
    /// <summary>
    /// Pending registrations, possibly several for the same service; entries are appended by the
    /// hub handler and removed only at the end of CheckRestartCandidates.
    /// </summary>
    private readonly List<RegisterForRestartMessage> _restartCandidates;
    /// <summary>
    /// Held by the handler while it appends and by CheckRestartCandidates while it scans and
    /// removes entries, so the list never changes during the scan.
    /// </summary>
    private readonly object _checkRestartCandidatesLock;

    private readonly ISyreLiaMessageServer _rpcServer;

    //----
    private Task _perdiodicCheckRestartCandidatesTask;
    private readonly CancellationTokenSource _internalTokenSource;

    //--------------
    public Pelneto.Core.Types.ITimePeriod RestartOffTimePeriod { get; }
    public DateTimeOffset RestartPeriodStartUtc { get; }
    public DateTimeOffset RestartPeriodEndUtc { get; }
    public TimeSpan RestartCheckInterval { get; }
    public TimeSpan RestartInactivityMinInterval { get; }

    //-------------------
    /// <summary>RestartServiceManager constructor.</summary>
    public RestartServiceManager(ISyreLiaContext context, IEventJournal eventJournal,
      ISyreLiaMessageServer rpcServer,
      CancellationToken ct)
    {
      Preconditions.CheckNotNull(context, nameof(context));
      _context = context;
      _eventJournal = eventJournal;
      _rpcServer = rpcServer;
      // Interval and period values are read once here and are not refreshed if the configuration
      // changes later.
      var man = _context.UnlockManagerConfig();
      RestartCheckInterval = man.RestartCheckInterval;
      RestartInactivityMinInterval = man.RestartMinInactivityInterval;
      RestartOffTimePeriod = man.RestartOffTimePeriod;
      // Requires the configured period to be the concrete TimePeriod type; the cast throws
      // otherwise.
      var ndt = (Pelneto.Core.Types.TimePeriod)RestartOffTimePeriod;
      RestartPeriodStartUtc = ndt.Start.UtcDateTime;
      RestartPeriodEndUtc = ndt.End.UtcDateTime;

      _checkRestartCandidatesLock = new object();
      _internalTokenSource = new CancellationTokenSource();
      // _ct fires when either the caller's token or StopRestartServiceManager cancels, and the
      // periodic task and the check both observe it.
      _ct = CancellationTokenSource.CreateLinkedTokenSource(ct, _internalTokenSource.Token).Token;
      _messageHub = context.MessageHub;
      _subscriptions = new List<Guid>();
      _restartCandidates = new List<RegisterForRestartMessage>();
      // The subscription id is kept so Dispose can unsubscribe.
      _subscriptions.Add(_messageHub.Subscribe<RegisterForRestartMessage>(ServiceManager_RegisterForRestart));
    }

    //----------------
    private void ServiceManager_RegisterForRestart(RegisterForRestartMessage message)
    {
      // The lock of the check keeps a registration from changing the list while it is scanned.
      lock (_checkRestartCandidatesLock)
      {
        _restartCandidates.Add(message);
        // The periodic task is created only for the first registration; later registrations just
        // join the list it scans.
        if (_perdiodicCheckRestartCandidatesTask == null)
        {
          _perdiodicCheckRestartCandidatesTask = PeriodicTaskFactory.Start(() =>
          {
            // Skips the tick once stopped, even if the periodic task itself has not ended yet.
            if (_ct.IsCancellationRequested) return;
            Pelneto.Config.DefaultConfigSimple.SetDefaultCurrentThreadName("RestartServiceManager");
            CheckRestartCandidates();
          },
            (int) RestartCheckInterval.TotalMilliseconds, cancelToken: _ct, synchronous: true,
            taskCreationOptions: TaskCreationOptions.LongRunning);
        }
      }
    }

    //----------
    private TimeSpan GetInactivityInterval(CytaviaService service)
    {
      // A MaxValue result from the journal is passed on as TimeSpan.MaxValue, which makes
      // CheckRestartCandidates ask the RPC server instead.
      var ts = _eventJournal.GetLastEvent(service.ToString());
      if (ts == DateTimeOffset.MaxValue)
        return TimeSpan.MaxValue;
      return DateTimeOffset.UtcNow - ts;
    }

    //-------------------------------
    /// <summary>Check for restarting candidates after new version has arrived.
    /// If its GoLive time has passed, then restart it, otherwise
    /// look for the service inactivity to initiate the restart.</summary>
    private void CheckRestartCandidates()
    {
      // Skips this tick rather than waiting if a registration or an earlier check still holds the
      // lock.
      if (!Monitor.TryEnter(_checkRestartCandidatesLock))
        return;
      const string memberPath = "RestartServiceManager.CheckRestartCandidates";
      try
      {
        // Handled entries are collected and removed after the loop, because a List cannot be
        // modified while foreach enumerates it.
        var doneRestarting = new List<RegisterForRestartMessage>();
        var doneServices = new List<CytaviaService>();
        foreach (var field in _restartCandidates)
        {
          if (_ct.IsCancellationRequested)
            break;
          // Only one restart is published per service per check; any later entries for that
          // service are dropped without publishing.
          if (doneServices.Contains(field.CytaviaService))
          {
            //remove other because already started with the first one
            doneRestarting.Add(field);
            continue;
          }

          var ts = DateTimeOffset.UtcNow;
          // A candidate whose RestartStarted is already earlier than now is dropped without
          // publishing again.
          if (field.RestartStarted < ts) //super fast, to prevent mistake and restart multiple times, very unlikely
            doneRestarting.Add(field);
          else if (ts > field.GoLiveTs)
          {
            //service needs to be restarted immediately, regardles of ongoig diagnostics
            field.RestartStarted = ts;
            doneRestarting.Add(field);
            doneServices.Add(field.CytaviaService);
            _messageHub.Publish(new RestartRequiredMessage
            {
              CytaviaService = field.CytaviaService,
              NewVersion = field.NewVersion,
              GoLiveTs = field.GoLiveTs,
              RestartStarted = ts
            });
          }
          else if (ts > RestartPeriodStartUtc && ts < RestartPeriodEndUtc)
          {
            // Inside the restart period the decision rests on inactivity, e.g. a last event 15
            // minutes ago with a 10 minute minimum yields a restart.
            var inact = GetInactivityInterval(field.CytaviaService);
            if (inact == TimeSpan.MaxValue)
            {
              // With no journal entry the RPC server is asked; a null answer leaves the candidate
              // in the list for the next tick.
              var lastEvent = _rpcServer?.GetLastEvent(field.CytaviaService);
              if (_ct.IsCancellationRequested)
                break;
              if (lastEvent == null)
                continue;
              // If the server reports MinValue, inact stays TimeSpan.MaxValue and so exceeds the
              // minimum, restarting the service.
              if ((DateTimeOffset) lastEvent.LastEventTs != DateTimeOffset.MinValue)
                inact = DateTimeOffset.UtcNow - (DateTimeOffset) lastEvent.LastEventTs;
              // A service already reporting the new version needs no restart, so its entry is
              // simply removed.
              if (field.NewVersion == lastEvent.ProgramVersion)
              {
                doneRestarting.Add(field);
                continue;
              }
            }

            if (inact > RestartInactivityMinInterval)
            {
              field.RestartStarted = ts;
              doneRestarting.Add(field);
              doneServices.Add(field.CytaviaService);
              _messageHub.Publish(new RestartRequiredMessage
              {
                CytaviaService = field.CytaviaService,
                NewVersion = field.NewVersion,
                GoLiveTs = field.GoLiveTs,
                RestartStarted = ts
              });
            }
          }
        }

        //----------
        foreach (var field in doneRestarting)
          _restartCandidates.Remove(field);
      }
      catch (OperationCanceledException)
      {
        //do nothing
      }
      catch (Exception exc)
      {
        // Any other exception is logged and the removal loop is skipped, so every entry stays for
        // the next tick.
        _context.Logger.LogException(memberPath, exc);
      }

      finally
      {
        Monitor.Exit(_checkRestartCandidatesLock);
      }
    }

    //-----------------
    /// <summary> Stop.</summary>
    public void StopRestartServiceManager()
    {
      // Cancels only the internal source; _ct, being linked to it, becomes cancelled.
      _internalTokenSource.Cancel();
    }

    //-----------------
    /// <summary>Dispose impl.</summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    //-----------------
    /// <summary>Dispose pattern.</summary>
    protected virtual void Dispose(bool disposing)
    {
      if (_disposed)
        return;
      if (disposing)
      {
        // Unsubscribing first stops new registrations before the periodic work is cancelled.
        foreach (var id in _subscriptions)
          _messageHub.Unsubscribe(id);
        //-------------------
        if (!_ct.IsCancellationRequested)
          StopRestartServiceManager();
      }

      _internalTokenSource?.GuardedDispose();
      _disposed = true;
    }
  }
}
