/*
 * Watches one folder and turns its file events into hub messages. Start checks the folder once,
 * creates a FileSystemWatcher only if the folder is there, then starts a timer that polls for the
 * folder every MonitorPathInterval ms. On each tick MonitorPath compares the result with the
 * stored _pathExists flag and acts only on a change: it starts a fresh watcher when the folder
 * returns, or releases the watcher when it goes. Stop releases the timer first and then the
 * watcher, and Dispose simply calls Stop.
 */
using Pelneto.Extensions;
using Pelneto.Log;
using CytaviaPrint.Infrastructure;
using Easy.MessageHub;
using System;
using System.IO;
using System.Threading;

namespace CytaviaPrint.FileSystem
{
    public enum FsEvent
    {
        Created,
        /// <summary>
        /// Raised for every Changed notification; which attribute changes produce one depends on
        /// the request's ChangesFilters.
        /// </summary>
        ChangedLastWrite,
        Deleted,
        /// <summary>
        /// Published with the folder path both from the watcher's Error handler (when WatchForError
        /// is set) and from a poll that finds the folder gone.
        /// </summary>
        DirectoryInaccessible,
    }

    /// <summary>
    /// Read again on every StartWatcher call; the constructor rejects a null request.
    /// </summary>
    public class FsWatcherRequest
    {
        public bool WatchForError { get; set; }
        public string WatchPath { get; set; }
        /// <summary>
        /// StartWatcher always ORs these with NotifyFilters.FileName.
        /// </summary>
        public NotifyFilters ChangesFilters { get; set; }
        /// <summary>
        /// Only the Created, Changed, Deleted and Renamed flags are tested, each on its own; e.g.
        /// Created | Deleted wires exactly two handlers.
        /// </summary>
        public WatcherChangeTypes WatchesFilters { get; set; }
        public string FileFilter { get; set; }
        /// <summary>how often (ms) the watched folder is checked to exist</summary>
        public int MonitorPathInterval { get; set; }
    }

    /// <summary>
    /// Publishes FsWatcherMessage for the files matching the request in the watched folder (a file
    /// renamed to a matching name counts as created) and PathExistsMessage when the folder goes or
    /// comes back; the watcher is started again when the folder is back.
    /// </summary>
    public class FsWatcher : IDisposable
    {
        private readonly IMessageHub _messageHub;
        private readonly ILogger _logger;
        private readonly FsWatcherRequest _request;
        /// <summary>
        /// Current watcher or null; set by StartWatcher and taken and cleared atomically by
        /// StopWatcher.
        /// </summary>
        private FileSystemWatcher _watcher;
        private Timer _monitorPath;
        /// <summary>
        /// Last known existence of the folder, set by Start and changed only by MonitorPath.
        /// </summary>
        private bool _pathExists;

        /// <summary>
        /// Only the request is null-checked; hub and logger are stored as given and used on every
        /// event. Nothing is watched until Start runs.
        /// </summary>
        public FsWatcher(IMessageHub hub, ILogger logger, FsWatcherRequest request)
        {
            Preconditions.CheckNotNull(request, nameof(request));
            _messageHub = hub;
            _logger = logger;
            _request = request;
        }

        public void Start()
        {
            // If the folder is missing now, no watcher is created here; the first poll that finds
            // it publishes PathExistsMessage true and starts one.
            _pathExists = Directory.Exists(_request.WatchPath);
            if (_pathExists)
            {
                StartWatcher();
            }
            // The first check comes after one interval and the checks then repeat at that
            // interval; e.g. with 1000 the folder is checked once a second, on a thread-pool
            // thread.
            _monitorPath = new Timer(_ => MonitorPath(), null, _request.MonitorPathInterval, _request.MonitorPathInterval);
        }

        /// <summary>
        /// Can be called more than once: the timer is null-checked, and StopWatcher does nothing
        /// when no watcher is held.
        /// </summary>
        public void Stop()
        {
            _monitorPath?.Dispose();
            _monitorPath = null;
            StopWatcher();
        }

        /// <summary>
        /// Called only after Directory.Exists returned true, because the FileSystemWatcher
        /// constructor throws for a folder that does not exist. The watcher does not look into
        /// subfolders.
        /// </summary>
        private void StartWatcher()
        {
            var watcher = new FileSystemWatcher(_request.WatchPath, _request.FileFilter)
            {
                NotifyFilter = _request.ChangesFilters | NotifyFilters.FileName,
                IncludeSubdirectories = false
            };
            var types = _request.WatchesFilters;
            if (types.HasFlag(WatcherChangeTypes.Created))
                watcher.Created += (s, e) => Publish(FsEvent.Created, e.FullPath);
            if (types.HasFlag(WatcherChangeTypes.Changed))
                watcher.Changed += (s, e) => Publish(FsEvent.ChangedLastWrite, e.FullPath);
            if (types.HasFlag(WatcherChangeTypes.Deleted))
                watcher.Deleted += (s, e) => Publish(FsEvent.Deleted, e.FullPath);
            if (types.HasFlag(WatcherChangeTypes.Renamed))
                watcher.Renamed += (s, e) => Publish(FsEvent.Created, e.FullPath);
            // Watcher errors, such as an overflow of its internal buffer, are logged and reported,
            // but the watcher is not restarted here; restarts come only from the existence poll.
            if (_request.WatchForError)
                watcher.Error += (s, e) =>
                {
                    _logger.LogException("FsWatcher " + _request.WatchPath, e.GetException());
                    Publish(FsEvent.DirectoryInaccessible, _request.WatchPath);
                };
            // Events are enabled only after every handler is attached.
            watcher.EnableRaisingEvents = true;
            _watcher = watcher;
            _logger.LogInfo($"FsWatcher '{_request.WatchPath}' {_request.FileFilter} started");
        }

        private void StopWatcher()
        {
            // Taking the watcher and nulling the field in one step means Stop and a poll cannot
            // both dispose the same instance.
            var watcher = Interlocked.Exchange(ref _watcher, null);
            if (watcher != null)
            {
                watcher.EnableRaisingEvents = false;
                watcher.Dispose();
            }
        }

        /// <summary>
        /// E.g. true→false publishes PathExists false, stops the watcher and publishes
        /// DirectoryInaccessible; false→true publishes PathExists true and builds a new watcher,
        /// since the old one was disposed.
        /// </summary>
        private void MonitorPath()
        {
            var exists = Directory.Exists(_request.WatchPath);
            if (exists == _pathExists)
                return;
            // Updated before anything is published, so the next tick compares against the new
            // state.
            _pathExists = exists;
            _messageHub.Publish(new PathExistsMessage { Path = _request.WatchPath, PathExists = exists });
            if (exists)
            {
                StartWatcher();
                return;
            }
            StopWatcher();
            Publish(FsEvent.DirectoryInaccessible, _request.WatchPath);
        }

        private void Publish(FsEvent fsEvent, string fsObject)
        {
            _messageHub.Publish(new FsWatcherMessage(fsEvent, fsObject));
        }

        /// <summary>
        /// Same as Stop; the instance can be started again with Start.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }
    }
}
