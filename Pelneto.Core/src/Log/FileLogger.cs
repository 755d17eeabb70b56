using System;
using System.IO;
using System.Text;
using System.Threading;
using Pelneto.Extensions;

namespace Pelneto.Log
{
    /// <summary>
    /// Logiranje u datoteke
    /// </summary>
    public class FileLogger : IFileLogger, IDisposable
    {
        #region Instance fields

        public string LogFilename { get; private set; }

        // Thread info: https://levelup.gitconnected.com/dotnet-threading-4-monitor-and-readerwriterlock-beac74ec7704

        /// <summary>
        /// The FileLogger Thread Lock object (single writer/multiple readers)
        /// </summary>
        private readonly ReaderWriterLockSlim _readWriteLock;

        private readonly Encoding _utf8;

        public long LastSize { get; private set; }

        // indicates if class was disposed
        private bool _disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// <br/>creates a new instance of the logfile helper writer used by FileLogger class
        /// </summary>
        /// <param name="logFilename">Ime log datoteke</param>
        public FileLogger(string logFilename)
        {
            LogFilename = logFilename;
            _readWriteLock = new ReaderWriterLockSlim();
            _utf8 = Encoding.UTF8;
        }

        #endregion

        #region public methods

        public void WriteLine(string line)
        {
            // ne provjeravam nista - to je uredeno (string.Empty) na visem nivou
            try
            {
                // single writer/multiple readers lock
                _readWriteLock.EnterWriteLock();
                // The file is opened per line and appended. FileShare.Write lets other processes
                // append concurrently, while the write lock serialises only this instance's
                // threads.
                using (var fs = new FileStream(LogFilename, FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    var bytes2Write = _utf8.GetBytes(line + Environment.NewLine);
                    fs.Write(
                        bytes2Write,
                        0, bytes2Write.Length);
                    // fs.Length is the file size after this append.
                    LastSize = fs.Length;
                }
            }
            catch (Exception)
            {
                // ignore error
            }
            finally
            {
                try
                {
                    // If EnterWriteLock itself failed, for example after dispose, ExitWriteLock
                    // throws. That throw is swallowed here.
                    _readWriteLock.ExitWriteLock();
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion

        #region IDisposable Support

        public void Dispose()
        {
            // Do not change this code. 
            // Put cleanup code in Dispose(bool disposing) below.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            // _disposed prevents a second dispose of the lock. WriteLine does not check the flag.
            _readWriteLock.GuardedDispose();
            _disposed = true;
        }

        #endregion
    }
}
