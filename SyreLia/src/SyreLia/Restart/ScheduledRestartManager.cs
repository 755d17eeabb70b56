/*
 * Decides when the whole SyreLia must restart after a ManagerRestartRequiredMessage, signalling it
 * by setting _context.NeedRestart rather than restarting itself. The first message starts a
 * periodic task that calls CheckRestart each RestartCheckInterval until NeedRestart is set. A
 * restart is signalled right away once GoLiveTs has passed. Otherwise it is signalled only inside
 * the restart period, once no service in the start sequence has logged an event for longer than
 * RestartInactivityMinInterval. Only the most recent message is kept, and later messages replace
 * it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyreLia.Services;
using Pelneto.Extensions;
using Pelneto.Tpl;
using Easy.MessageHub;

namespace SyreLia.Restart
{
  /// <summary>It controls the manager restarting.
  /// Restarts the whole SyreLia, which restarts all the services.
  /// </summary>
  public class ScheduledRestartManager : IScheduledRestartManager, IDisposable
  {
    private bool _disposed;
    private readonly ISyreLiaContext _context;
    private readonly IEventJournal _eventJournal;
    private readonly CancellationToken _ct;
    private readonly IMessageHub _messageHub;
    private readonly List<Guid> _subscriptions;
    /// <summary>
    /// Holds only the latest request; each new message overwrites it and CheckRestart reads it on
    /// every tick.
    /// </summary>
    private ManagerRestartRequiredMessage _restartRequiredMessage;
    private readonly object _checkRestartCandidatesLock;
    /// <summary>
    /// Stops CheckRestart from acting but does not end the periodic task, which runs until the
    /// caller's token is cancelled.
    /// </summary>
    private readonly CancellationTokenSource _stopRequested;

    //--------------
    public Pelneto.Core.Types.ITimePeriod RestartOffTimePeriod { get; private set; }
    public DateTimeOffset RestartPeriodStartUtc { get; private set; }
    public DateTimeOffset RestartPeriodEndUtc { get; private set; }
    public TimeSpan RestartCheckInterval { get; private set; }
    public TimeSpan RestartInactivityMinInterval { get; private set;  } 
    private Task _perdiodicCheckRestartCandidatesTask;
    //-------------------
    /// <summary>ScheduledRestartManager constructor.</summary>
    public ScheduledRestartManager(ISyreLiaContext context, IEventJournal eventJournal, CancellationToken ct)
    {
      Preconditions.CheckNotNull(context, nameof(context));
      _context = context;
      _eventJournal = eventJournal;
      _ct = ct;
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
      _stopRequested = new CancellationTokenSource();
      _messageHub = context.MessageHub;
      _subscriptions = new List<Guid> { _messageHub.Subscribe<ManagerRestartRequiredMessage>(ScheduledRestartManager_RestartRequired)};
    }

    private void ScheduledRestartManager_RestartRequired(ManagerRestartRequiredMessage message)
    {
      // Once NeedRestart is set, further requests are ignored and the stored message is no longer
      // replaced.
      if (_context.NeedRestart)
        return;  //already restarting..

      _restartRequiredMessage = message;
      // The periodic task is started once; later messages only replace _restartRequiredMessage.
      if (_perdiodicCheckRestartCandidatesTask == null)
      {
        _perdiodicCheckRestartCandidatesTask = PeriodicTaskFactory.Start(() =>
        {
          if(!_context.NeedRestart)
          {
            Pelneto.Config.DefaultConfigSimple.SetDefaultCurrentThreadName("ScheduledRestartManager");
            CheckRestart();    //periodic check for an early restart based on the event journal
          }

        }, (int)RestartCheckInterval.TotalMilliseconds, cancelToken: _ct, synchronous: true, taskCreationOptions:TaskCreationOptions.LongRunning);
      }
    }

    //----------
    private TimeSpan GetInactivityInterval()
    {
      // The services checked are those in the configured start sequence, and the newest event
      // among them is used.
      var regSeq = _context.UnlockManagerConfig().StartSequence;
      DateTimeOffset lastInfo = DateTimeOffset.MinValue;
      foreach (var field in regSeq)
      {
        var lastEvent = _eventJournal.GetLastEvent(field.ToString());
        // MaxValue entries are ignored; if no service has an event, lastInfo stays MinValue and
        // the result is very large, so the inactivity check passes.
        if (lastEvent != DateTimeOffset.MaxValue)
        {
          if (lastEvent > lastInfo)
            lastInfo = lastEvent;      //most recent across all services
        }
      }

      // Events 5 and 20 minutes ago give an interval of 5 minutes.
      return DateTimeOffset.UtcNow - lastInfo;      //most recent across all services
    }

    //-------------------------------
    /// <![CDATA[Check the restart request to decide if and when restarting the SyreLia.
    /// * if its GoLive time has passed, then restart it imidiatelly,
    /// * otherwise, within the restart period, look for the SyreLia inactivity to initiate the restart asap.
    /// ]]>
    private void CheckRestart()
    {
      // A tick that finds the lock held simply returns; exceptions propagate to the periodic task
      // after the lock is released.
      if (!Monitor.TryEnter(_checkRestartCandidatesLock))
        return;
      try
      {
        if (_stopRequested.IsCancellationRequested || _ct.IsCancellationRequested)
          return;
        const string memberPath = "ScheduledRestartManager.CheckRestart";
        var ts = DateTimeOffset.UtcNow;
        // A request whose RestartStarted is already earlier than now is ignored, so a restart is
        // not signalled twice.
        if(_restartRequiredMessage.RestartStarted<ts)//super fast, to prevent mistake and restart multiple times, very unlikely
          return;
        if (ts > _restartRequiredMessage.GoLiveTs)
        {
          //service needs to be restarted immediately, just restart syreLia, regardless of ongoig diagnostics
          _context.Logger.LogInfo($"{memberPath} restart imidiatelly");
          _restartRequiredMessage.RestartStarted = ts;
          // Setting NeedRestart also makes the periodic callback skip every later tick.
          _context.NeedRestart = true;
          return;
        }
        
        // Both bounds are exclusive and were fixed in the constructor.
        if (ts > RestartPeriodStartUtc && ts < RestartPeriodEndUtc)
        {
          var inact = GetInactivityInterval();//most recent across all services

          if (inact > RestartInactivityMinInterval)
          {
            _context.Logger.LogInfo($"{memberPath} restart inactivity={inact} RestartInactivityMinInterval={RestartInactivityMinInterval}");
            _restartRequiredMessage.RestartStarted = ts;
            _context.NeedRestart = true;
          }
        }
      }
      finally
      {
        Monitor.Exit(_checkRestartCandidatesLock);
      }
    }

    //-----------------
    /// <summary> Stop.</summary>
    public void StopScheduledRestartManager()
    {
      // Blocks further CheckRestart decisions without cancelling the periodic task's own token.
      _stopRequested.Cancel();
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
      if (_disposed) return;
      if (disposing)
      {
        // Unsubscribing first prevents a new message from starting the periodic task during
        // disposal.
        foreach (var subscription in _subscriptions)
          _messageHub.Unsubscribe(subscription);
        if (!_stopRequested.IsCancellationRequested)
          StopScheduledRestartManager();
      }

      _stopRequested?.GuardedDispose();
      _disposed = true;
    }
  }
}
