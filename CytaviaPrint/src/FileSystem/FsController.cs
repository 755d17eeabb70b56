using Pelneto.Config;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.Log;
using CytaviaPrint.Infrastructure;
using CytaviaPrint.Print;
using CytaviaPrint.StartUp;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Threading;

namespace CytaviaPrint.FileSystem
{
    public class FsController : IFsController, IDisposable
    {
        #region Fields

        private bool _disposed;
        private volatile bool _stopStarted;

        private readonly CancellationToken _ct;
        private readonly ManualResetEvent _runStopped;
        private readonly AutoResetEvent _fileAdded;

        private readonly ILogger _logger;
        private readonly IPrintTaskDispatcher _selectPrintQueueStrateqy;
        private readonly IMessageHub _messageHub;
        private readonly ICytaviaPrintContext _context;
        private readonly List<Guid> _subscriptions;

        // matching file events: key=file name, value=event raised at
        private readonly Dictionary<string, DateTime> _fileNamesInPrintProcess;

        // collected events for matching file events: key=file name, value=event raised at
        private readonly Dictionary<string, DateTime> _fileOnDiskEvents;
        private readonly object _syncMessagesLock;

        private readonly object _eventsToRemoveLock;

        // file event to remove just from _fileOnDiskEvents;
        // do not remove it directly because we are iterate _fileOnDiskEvents in FsController.Run()
        private readonly List<string> _eventsToRemove;


        #endregion Fields

        public FsController(IPrintTaskDispatcher selectPrintQueueStrateqy, ICytaviaPrintContext context, IMessageHub messageHub, ILogger logger, CancellationToken token)
        {
            Preconditions.CheckNotNull(messageHub, nameof(messageHub));

            _selectPrintQueueStrateqy = selectPrintQueueStrateqy;
            _context = context;
            _messageHub = messageHub;
            _ct = token;
            _logger = logger;

            _syncMessagesLock = new object();
            _fileNamesInPrintProcess = new Dictionary<string, DateTime>();
            _fileOnDiskEvents = new Dictionary<string, DateTime>();

            _runStopped = new ManualResetEvent(false);
            _fileAdded = new AutoResetEvent(false);

            // Messages can arrive before Run starts. Created or changed files are collected in
            // _fileOnDiskEvents and picked up by the first scan.
            _subscriptions = new List<Guid>()
            {
                _messageHub.Subscribe<FsWatcherMessage>(FsWatcherMessageReceived),
                _messageHub.Subscribe<FileDeleteMessage>(FileDeleteMessageReceived),
                _messageHub.Subscribe<UnknownPrintQueueMessage>(UnknownPrintQueueMessageReceived)
            };

            _eventsToRemoveLock = new object();
            _eventsToRemove = new List<string>();
        }

        private void UnknownPrintQueueMessageReceived(UnknownPrintQueueMessage message)
        {
            var fileName = message.FileName;
            lock (_eventsToRemoveLock)
            {
                // Only _eventsToRemoveLock is taken here, so this handler never waits for a
                // running scan. Adding a name twice is harmless because removing an absent key
                // does nothing.
                _eventsToRemove.Add(fileName);
            }
        }

        private void FileDeleteMessageReceived(FileDeleteMessage message)
        {
            var res = false;
            var fileName = message.FileName;
            lock (_syncMessagesLock)
            {
                _fileOnDiskEvents.Remove(fileName);
                res = _fileNamesInPrintProcess.Remove(fileName);
            }
            var method = nameof(FsController) + "." + nameof(FileDeleteMessageReceived);
            // A delete for a file that was never sent to print is logged as an error, unlike the
            // watcher's own Deleted event, which ignores it silently.
            if (!res)
            {
                _logger.LogError(method + $" brisana datoteka '{fileName}' ne postoji u popisu poslanih na ispis.");
                return;
            }
            _logger.LogDebug(method + $" brisana datoteka '{fileName}'");
        }

        private void FsWatcherMessageReceived(FsWatcherMessage msg)
        {
            var method = $"{nameof(FsController)}.{nameof(FsWatcherMessageReceived)}";
            DefaultConfigSimple.SetDefaultCurrentThreadName(method);
            lock (_syncMessagesLock)
            {
                _logger.LogDebug($"{method} msg {msg.FsEventType} {msg.FsObject}");
                if (msg.FsEventType == FsEvent.Created ||
                    msg.FsEventType == FsEvent.ChangedLastWrite)
                {
                    var fileName = msg.FsObject;
                    // Repeated Created/LastWrite events for a file already pending keep its first
                    // timestamp and don't signal again.
                    if (!_fileOnDiskEvents.ContainsKey(fileName))
                    {
                        _fileOnDiskEvents[fileName] = DateTime.UtcNow;
                        _fileAdded.Set();
                        _logger.LogInfo(method + " added " + fileName);
                    }
                }
                else if (msg.FsEventType == FsEvent.Deleted)
                {
                    var fileName = msg.FsObject;
                    if (_fileOnDiskEvents.ContainsKey(fileName))
                    {
                        _fileOnDiskEvents.Remove(fileName);
                    }
                    if (_fileNamesInPrintProcess.Remove(fileName))
                    {
                        _logger.LogDebug(method + $" brisana datoteka '{fileName}'");
                    }
                }
                else if (msg.FsEventType == FsEvent.DirectoryInaccessible)
                {
                    _logger.LogError(method + " DirectoryInaccessible");
                }
            }
        }


        public void Run()
        {
            var method = nameof(FsController) + "." + nameof(Run);
            var fsRequest = new FsWatcherRequest()
            {
                WatchForError = true,
                WatchPath = _context.DocumentPath,
                ChangesFilters = NotifyFilters.LastWrite,
                WatchesFilters = WatcherChangeTypes.Created | WatcherChangeTypes.Changed | WatcherChangeTypes.Renamed,
                FileFilter = "cytavia_*.pdf",
                MonitorPathInterval = 250
            };
            // Run returns immediately. Watching and dispatching happen on this dedicated thread.
            var th = new Thread(new ThreadStart(() =>
            {
                DefaultConfigSimple.SetDefaultCurrentThreadName(method);
                _logger.LogDebug(method + " started");
                using (var fsWatcher = new FsWatcher(_messageHub, _logger, fsRequest))
                {
                    fsWatcher.Start();
                    while (!_ct.IsCancellationRequested)
                    {
                        try
                        {
                            // On a timeout the loop still scans unless cancelled, so files skipped
                            // earlier (locked, empty or not accepted) are retried about every 100
                            // ms. Several Set calls before a wake collapse into one, which is
                            // enough because each pass checks every pending file.
                            if (!_fileAdded.WaitOne(100)) // low value for agilty of exit application
                            {
                                if (_ct.IsCancellationRequested) break;
                            }
                            // in syncMessageslock are fileOnDiskEvents fileNamesInPrintProcess;
                            lock (_syncMessagesLock)
                            {
                                // Entries can't be removed from _fileOnDiskEvents while its keys
                                // are being enumerated, so files with an unknown print queue are
                                // only queued in _eventsToRemove and dropped after this loop ends.
                                foreach (var fileName in _fileOnDiskEvents.Keys)
                                {
                                    if (_ct.IsCancellationRequested) break;
                                    if (!_eventsToRemove.Contains(fileName) && !_fileNamesInPrintProcess.ContainsKey(fileName))
                                    {
                                        IFileInfo finfo = null;
                                        try
                                        {
                                            finfo = new FileInfoEx(fileName);
                                        }
                                        catch (FileNotFoundException)
                                        {
                                            _logger.LogDebug($"{method} FileInfoEx '{fileName}' FileNotFoundException. Skip file.");
                                        }
                                        catch (SecurityException)
                                        {
                                            _logger.LogDebug($"{method} FileInfoEx '{fileName}' SecurityException. Skip file.");
                                        }
                                        catch (UnauthorizedAccessException)
                                        {
                                            _logger.LogDebug($"{method} FileInfoEx '{fileName}' UnauthorizedAccessException. Skip file.");
                                        }
                                        // A locked file or one that FileInfoEx could not open
                                        // stays pending and is retried later.
                                        if (finfo != null && !FileLock.IsFileLocked(finfo))
                                        {
                                            if (finfo.Length == 0)
                                            {
                                                _logger.LogDebug($"{method} SendFileToPrintQueue '{fileName}' Size=0. Skip file.");
                                                // An empty file stays in _fileOnDiskEvents and is
                                                // not marked as in print, so it is checked again on
                                                // the next pass.
                                                continue;
                                            }
                                            // A file is marked as in print only when the
                                            // dispatcher accepts it. The ContainsKey check above
                                            // keeps Add from throwing on a duplicate.
                                            if (_selectPrintQueueStrateqy.SendFileToPrintQueue(finfo))
                                            {
                                                _logger.LogDebug($"{method} SendFileToPrintQueue '{fileName}'");
                                                _fileNamesInPrintProcess.Add(fileName, DateTime.UtcNow);
                                            }
                                        }
                                    }
                                }
                                // Deferred removals are applied after the scan. The lock order is
                                // _syncMessagesLock, then _eventsToRemoveLock. A name queued
                                // during this pass is dropped at the end of the same pass.
                                lock (_eventsToRemoveLock)
                                {
                                    foreach (var rem in _eventsToRemove)
                                    {
                                        _fileOnDiskEvents.Remove(rem);
                                    }
                                    _eventsToRemove.Clear();
                                }
                            }
                        }
                        catch (InvalidOperationException)
                        {
                            break;
                        }
                        catch (OperationCanceledException)
                        {
                            break; // CancellationToken throw
                        }
                    }
                    // Setting _runStopped after Stop releases the wait in StopFsController.
                    fsWatcher.Stop();
                    _runStopped.Set();
                    _logger.LogInfo(method + " stopped");
                }
            }))
            { Name = method + " Thread" };
            th.Start();
        }

        public void StopFsController()
        {
            // A second call returns at once. This method does not cancel anything; it only waits
            // for the run thread, which stops through the token.
            if (_stopStarted)
                return;
            _stopStarted = true;

            var method = nameof(FsController) + "." + nameof(StopFsController);
            _logger.LogDebug(method + " requested");
            var rSignaled = false;
            try
            {
                // It waits at most 5000 ms, then once more for 1000 ms, so it returns within about
                // 6 s even if Run never started.
                rSignaled = _runStopped.WaitOne(5000);
            }
            catch (Exception exr)
            {
                _logger.LogException(method + " RunStopped.WaitOne 1st", exr);
            }
            if (!rSignaled)
            {
                try
                {
                    _runStopped.WaitOne(1000);
                }
                catch (Exception exr)
                {
                    _logger.LogException(method + " RunStopped.WaitOne 2nd", exr);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            // The events are disposed only after the wait, so the run thread normally calls Set
            // before its handle is disposed.
            StopFsController();
            if (disposing)
            {
                // free other managed objects that implement IDisposable only
                var method = $"{nameof(FsController)}.{nameof(Dispose)}";
                _runStopped.GuardedDispose();
                _fileAdded.GuardedDispose();
                _logger.LogInfo($"{method} finished");
                _disposed = true;
            }
        }
    }
}
