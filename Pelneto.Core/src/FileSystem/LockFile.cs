/*
 * Coordinates readers and a writer, possibly on different machines, that share one directory
 * through lock files. A master file held open with FileShare.None serializes lock operations. A
 * reader keeps its own per-transaction read-lock file open until DeleteReadLock. A writer first
 * waits until every read-lock file in the directory can be deleted, then records its station name
 * and UTC start time in the write-lock file. After a successful CreateWriteLock the master stays
 * held until DeleteWriteLock, so no read lock can start meanwhile, while CreateReadLock releases
 * it at once.
 */
using System;
using System.IO;
using System.Threading;
using System.Globalization;

namespace Pelneto.FileSystem
{
	public class LockFile : IDisposable
	{
		#region private constants

		/// <summary>
		/// Milliseconds slept between attempts, one second by default.
		/// </summary>
		private const int DefaultRetryTimeout = 1 * 1000;
		private const int DefaultMaxRetries = 10;
		/// <summary>
		/// One hour: a write lock from another station that is older than this counts as abandoned.
		/// </summary>
		private const int DefaultMaxLockedSeconds = 3600;
		private const string DefaultMasterLockFileName = "directory.lock";
		private const string DefaultWriteLockFileName = "write.lock";
		/// <summary>
		/// Read-lock files are named from the transaction id plus this suffix, and
		/// ReadLocksFinished finds them by the suffix.
		/// </summary>
		private const string DefaultReadLockExtension = "read.lock";
		/// <summary>
		/// Matches the master, write and read lock file names alike.
		/// </summary>
		internal protected const string LockFilesPattern = "*.lock";

		#endregion

		#region private properties

		private string _stationName;
		private string _transactionId;
		private string _directoryName;
		private string _masterLockName;
		private string _writeLockName;
		private string _readLockName;

		private readonly Log.ILogger _logger;
		#endregion

		#region private variables

		/// <summary>
		/// Both start at -1 because the setters ignore non-positive values, so a constructor
		/// argument of zero or less leaves -1 in place.
		/// </summary>
		private int _maxRetries = -1;
		private int _retryTimeout = -1;
		private FileStream _masterLockStream;
		private FileStream _readLockStream;

		#endregion

		#region constructor

		public LockFile(string directoryName, string transactionId)
			: this(directoryName, transactionId, new Log.NullLogger(), DefaultMaxRetries, DefaultRetryTimeout)
		{
		}

		public LockFile(string directoryName, string transactionId, Log.ILogger logger)
			: this(directoryName, transactionId, logger, DefaultMaxRetries, DefaultRetryTimeout)
		{
		}

		public LockFile(string directoryName, string transactionId, Log.ILogger logger, int maxRetries, int retryTimeout)
		{
			DirectoryName = directoryName;
			TransactionId = transactionId;
			_logger = logger;
			MaxRetries = maxRetries;
			RetryTimeout = retryTimeout;

			// These run after DirectoryName and TransactionId because each setter combines its
			// value with DirectoryName and the read-lock name includes the transaction id; in any
			// other order Path.Combine would get a null directory.
			MasterLockName = DefaultMasterLockFileName;
			ReadLockName = TransactionId + "." + DefaultReadLockExtension;
			WriteLockName = DefaultWriteLockFileName;

			// Identifies this machine in the write-lock file; CreateWriteLock treats a lock that
			// carries this same name as its own.
			StationName = Environment.MachineName;
			MaxLockedTime = TimeSpan.FromSeconds(DefaultMaxLockedSeconds);
		}
		#endregion

		#region properties

		public string StationName
		{
			get
			{
				return _stationName;
			}
			protected set
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					throw new LockFileException("LockFile: Nije naveden naziv stanice");
				}

				_stationName = value;
			}
		}

		public string TransactionId
		{
			get
			{
				return _transactionId;
			}
			protected set
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					throw new LockFileException("LockFile: Nije naveden Transaction Id");
				}

				_transactionId = value;
			}
		}

		public string DirectoryName
		{
			get
			{
				return _directoryName;
			}
			protected set
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					throw new LockFileException("LockFile: Nije naveden folder u koji treba staviti lock");
				}

				// A missing directory is created on assignment, and a failure to create it throws,
				// so construction fails instead of leaving a LockFile without its directory.
				if (Directory.Exists(value) == false && FileSystemWrapper.DirectoryCreate(value).Failure)
				{
					throw new LockFileException("LockFile: Ne mogu napraviti folder u koji treba staviti lock");
				}

				_directoryName = value;
			}
		}

		public string MasterLockName
		{
			get
			{
				return _masterLockName;
			}
			protected set
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					throw new LockFileException("LockFile: Nije naveden naziv lock mastera");
				}

				_masterLockName = Path.Combine(DirectoryName, value);
			}
		}

		public string WriteLockName
		{
			get
			{
				return _writeLockName;
			}
			protected set
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					throw new LockFileException("LockFile: Nije naveden naziv write lock-a");
				}

				_writeLockName = Path.Combine(DirectoryName, value);
			}
		}

		public string ReadLockName
		{
			get
			{
				return _readLockName;
			}
			protected set
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					throw new LockFileException("LockFile: Nije naveden naziv read lock-a");
				}

				_readLockName = Path.Combine(DirectoryName, value);
			}
		}

		public int MaxRetries
		{
			get
			{
				return _maxRetries;
			}
			set
			{
				// Each retry loop makes MaxRetries + 1 attempts because maxRetries-- > 0 is tested
				// after every attempt: the default of 10 gives 11 attempts, and -1 gives a single
				// attempt.
				if (value > 0)
				{
					_maxRetries = value;
				}
			}
		}

		public int RetryTimeout
		{
			get
			{
				return _retryTimeout;
			}
			set
			{
				if (value > 0)
				{
					_retryTimeout = value;
				}
			}
		}

		public TimeSpan MaxLockedTime { get; set; }

		#endregion

		#region public methods

		public bool CreateWriteLock()
		{
			var result = false;

			// The master is taken first, so no other instance can create a read lock or begin
			// another write lock while the read locks are being checked.
			if (!LockMaster())
			{
				_logger.LogWarning($"CreateWriteLock {DirectoryName} LockMaster failed");
			}
			else
			{
				var maxRetries = MaxRetries;
				do
				{
					// When read locks remain after ReadLocksFinished's own retries, this pass ends
					// without a further sleep and the loop tries again.
					if (ReadLocksFinished())
					{
						try
						{
							var isSafeToWriteLock = true;

							using (var stream = File.Open(WriteLockName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
							using (var sr = new StreamReader(stream))
							{
								//ovaj file je za informaciju koja je stanica i kada zadnja pisala
								var fileContent = new LockFileContent();
								try
								{
									// An empty file leaves StationName null, and the check below
									// treats that as a free lock.
									fileContent.Read(sr);

									//ovo znaci da je ovu datoteku zauzela druga stanica i da nije od tada prošlo dovoljno vremena da se unlocka...
									if (string.IsNullOrWhiteSpace(fileContent.StationName) == false &&
										fileContent.StationName != StationName && DateTime.UtcNow - fileContent.LockStarted < MaxLockedTime)
									{
										_logger.LogInfo($"CreateWriteLock {DirectoryName}, write lock je zauzet na stanici {fileContent.StationName} u {fileContent.LockStarted}");
										isSafeToWriteLock = false;
									}
								}
								catch (LockFileException)
								{
									// A malformed file is treated as free and gets overwritten.
									isSafeToWriteLock = true;
									_logger.LogWarning($"CreateWriteLock {DirectoryName}, format starog write locka nije dobar");
								}

								// When the lock belongs to another station and is not stale,
								// nothing is written and the attempt is retried.
								if (isSafeToWriteLock)
								{
									// A lock written by this station, or one older than
									// MaxLockedTime, is overwritten with a fresh start time.
									var wrf = new LockFileContent(StationName, DateTime.UtcNow);
									// The file is truncated first because the read left the
									// position at the end, and shorter new content must not leave
									// old bytes behind.
									stream.SetLength(0);
									wrf.Save(stream);

									_logger.LogDebug($"CreateWriteLock {DirectoryName}, dobio write lock na stanici {wrf.StationName} u {wrf.LockStarted}");
								}
							}
							result = isSafeToWriteLock;
							if (!result)
							{
								Thread.Sleep(RetryTimeout);
							}
						}
						catch (LockFileException ex)
						{
							_logger.LogWarning(ex.Message);
							Thread.Sleep(RetryTimeout);
						}
						catch (Exception ex)
						{
							_logger.LogWarning($"CreateWriteLock {DirectoryName} error {ex.Message}");
							Thread.Sleep(RetryTimeout);
						}
					}

					if (result)
					{
						break;
					}
				} while (maxRetries-- > 0);

				// Only a failed attempt releases the master; after a success it stays open until
				// DeleteWriteLock calls UnLockMaster.
				if (!result)
				{
					UnLockMaster();
				}
			}

			return result;
		}

		public bool DeleteWriteLock()
		{
			var result = true;

			// A closed stream reports CanSeek false, so the master is taken again whenever this
			// instance no longer holds it, for example when no CreateWriteLock succeeded.
			if (_masterLockStream == null || _masterLockStream.CanSeek == false)
			{
				result = LockMaster();
			}

			if (result)
			{
				var maxRetries = MaxRetries;
				// The loop ends once the file is gone; the last File.Exists check decides the
				// result.
				while ((result = File.Exists(WriteLockName)) && maxRetries-- > 0)
				{
					try
					{
						var isSafeToUnWriteLock = true;

						using (var stream = File.Open(WriteLockName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
						{
							var fileContent = new LockFileContent();
							try
							{
								// This check has no empty-name test: an empty file leaves
								// LockStarted at DateTime.MinValue, so its age exceeds
								// MaxLockedTime and the file is deleted.
								fileContent.Read(stream);

								//ovo znaci da je ovu datoteku zauzela druga stanica i da nije od tada prošlo dovoljno vremena da se unlocka...
								if (fileContent.StationName != StationName && DateTime.UtcNow - fileContent.LockStarted < MaxLockedTime)
								{
									_logger.LogInfo($"DeleteWriteLock {DirectoryName}, write lock je zauzet na stanici {fileContent.StationName} u {fileContent.LockStarted}");
									isSafeToUnWriteLock = false;
								}
							}
							catch (LockFileException)
							{
								isSafeToUnWriteLock = true;
								_logger.LogWarning($"DeleteWriteLock {DirectoryName}, format starog write locka nije dobar");
							}
						}

						if (isSafeToUnWriteLock)
						{
							// The delete runs only after the using block has closed the exclusive
							// handle, which would otherwise make it fail.
							File.Delete(WriteLockName);
							_logger.LogDebug($"DeleteWriteLock {WriteLockName}, obrisan write lock");
						}
					}
					catch
					{
						Thread.Sleep(RetryTimeout);
					}
				}

				// If write.lock never existed, the loop body never runs and the call reports
				// success.
				result = !result;
				// Releases the master held since CreateWriteLock, or the one taken above.
				UnLockMaster();
			}

			return result;
		}

		public bool CreateReadLock()
		{
			var result = false;

			if (!LockMaster())
			{
				_logger.LogWarning($"CreateReadLock {DirectoryName} LockMaster failed");
			}
			else
			{
				var maxRetries = MaxRetries;
				do
				{
					var fileContent = new LockFileContent(StationName, DateTime.UtcNow);
					try
					{
						//datoteka read.lock treba da stoji dok se čita datoteka pa se briše
						//purpose: ne dopustiti da se sistem napuni read-lock-ovim
						_readLockStream = File.Open(ReadLockName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
						// The writer is flushed but not disposed, because disposing it would close
						// _readLockStream, and that open exclusive handle is what stops
						// ReadLocksFinished from deleting this file.
						var sr = new StreamWriter(_readLockStream);
						fileContent.Save(sr);
						sr.Flush();

						_logger.LogDebug($"CreateReadLock {ReadLockName} postavljen read lock");
						result = true;
					}
					catch (LockFileException ex)
					{
						_logger.LogWarning(ex.Message);
					}
					catch (Exception ex)
					{
						_logger.LogDebug($"CreateReadLock {ReadLockName} error: {ex.Message}");
					}

					if (result)
					{
						break;
					}
					// Any failure, such as this transaction's read-lock file still being open,
					// leads to a sleep and another attempt.
					Thread.Sleep(RetryTimeout);
				} while (maxRetries-- > 0);

				//pelneto koja postavi read-lock ga i mora obrisati
				UnLockMaster();
			}

			return result;
		}

		public bool DeleteReadLock()
		{
			var maxRetries = MaxRetries;
			do
			{
				try
				{
					// The handle is closed first because the exclusive handle this instance holds
					// would make the delete fail.
					if (_readLockStream != null && _readLockStream.CanSeek)
					{
						_readLockStream.Close();
						_readLockStream.Dispose();
						_readLockStream = null;
					}

					if (FileSystemWrapper.FileDelete(ReadLockName, false).Success)
					{
						_logger.LogDebug($"DeleteReadLock obrisan read lock {ReadLockName}");
						return true;
					}
				}
				catch
				{
					// An exception is retried with a sleep until the counter has reached zero.
					if (maxRetries < 1)
					{
						_logger.LogDebug("DeleteReadLock ne mogu obrisati: {ReadLockName} read lock (Retries={Retries})");
						return false;
					}

					Thread.Sleep(RetryTimeout);
				}
			} while (maxRetries-- > 0);
			return false;
		}

		#endregion

		#region private methods

		private bool ReadLocksFinished()
		{
			var maxRetries = MaxRetries;
			do
			{
				bool isLocked = false;
				// Matches the read-lock files of every transaction, so the loop also removes
				// leftover files whose owners closed them without deleting them.
				string[] files = Directory.GetFiles(DirectoryName, $"*.{DefaultReadLockExtension}");
				foreach (string item in files)
				{
					try
					{
						//ovako se provjerava je li pelneto koja je locked promijenila staus u finished...
						File.Delete(item);
					}
					catch
					{
						_logger.LogDebug("ReadLocksFinished: read lock " + item + " zaključan");
						// A delete fails while a reader still holds its file open, so a failure
						// means an active reader; each locked file adds one RetryTimeout sleep
						// before the directory is scanned again.
						isLocked = true;
						Thread.Sleep(RetryTimeout);
					}
				}

				if (!isLocked)
				{
					return true;
				}
			} while (maxRetries-- > 0);

			_logger.LogDebug("ReadLocksFinished: postoji read lock u " + DirectoryName);
			return false;
		}

		private bool LockMaster()
		{
			var maxRetries = MaxRetries;
			bool result = false;
			do
			{
				try
				{
					// OpenOrCreate lets the first caller create the file, and FileShare.None makes
					// the open fail while any other instance holds it.
					_masterLockStream = File.Open(MasterLockName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);

					result = true;
				}
				catch
				{
					_logger.LogDebug($"LockMaster {MasterLockName} nije zaključan: {maxRetries}");
					Thread.Sleep(RetryTimeout);
				}

				if (result)
				{
					break;
				}
			} while (maxRetries-- > 0);
			return result;
		}

		private bool UnLockMaster()
		{
			// When no master is held, there is nothing to release, and that counts as success.
			if (_masterLockStream == null)
			{
				return true;
			}

			var maxRetries = MaxRetries;
			bool result = false;
			do
			{
				try
				{
					_masterLockStream.Close();
					// The field is cleared so that DeleteWriteLock's null check takes the master
					// again next time.
					_masterLockStream = null;

					result = true;
				}
				catch
				{
					_logger.LogDebug($"LockMaster {MasterLockName} nije otključan: {maxRetries}");
					Thread.Sleep(RetryTimeout);
				}

				if (result)
				{
					break;
				}
			} while (maxRetries-- > 0);

			return result;
		}

		#endregion

		#region private class LockFileContent

		/// <summary>
		/// The two-line text content of a lock file: the station name, then the start time in the
		/// sortable "s" format. The setters throw LockFileException on a blank name or on a start
		/// time before their fixed cut-off, and callers treat that exception like a malformed file.
		/// </summary>
		private class LockFileContent
		{
			private string _stationName;
			private DateTime _lockStarted;

			public LockFileContent()
			{ }

			public LockFileContent(string stationName, DateTime lockStarted)
			{
				StationName = stationName;
				LockStarted = lockStarted;
			}

			public string StationName
			{
				get
				{
					return _stationName;
				}
				protected set
				{
					if (string.IsNullOrWhiteSpace(value))
					{
						throw new LockFileException("LockFileContent: nije poznat StationName");
					}

					_stationName = value;
				}
			}

			public DateTime LockStarted
			{
				get
				{
					return _lockStarted;
				}
				protected set
				{
					if (value < new DateTime(2009, 1, 1))
					{
						throw new LockFileException("LockFileContent: najraniji LockStarted je 2009-01-01");
					}

					_lockStarted = value;
				}
			}

			public void Read(FileStream readStream)
			{
				// jer ne ostavljamo write lock stream
				using (StreamReader sr = new StreamReader(readStream))
				{
					Read(sr);
				}
			}

			public void Read(TextReader tr)
			{
				// Reads from the current position to the end; blank content returns with the
				// fields left at their defaults, a null name and DateTime.MinValue.
				var fileContent = tr.ReadToEnd();
				if (string.IsNullOrWhiteSpace(fileContent))
				{
					return;
				}

				//propusti prazne redove i unutar i na krajevima
				var fileLines = fileContent.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				// A single line throws, and any lines after the second are ignored.
				if (fileLines.Length < 2)
				{
					throw new LockFileException("LockFileContent: neispravan format " + fileContent);
				}

				StationName = fileLines[0].Trim();
				// A malformed date is reported as a bad format with a LockFileException.
				DateTime lockStarted;
				// Parsing without time-zone styles gives a value of Unspecified kind; subtracting
				// it from DateTime.UtcNow ignores kind, so ages stay correct as long as every
				// writer saves UTC, as this class does.
				if (!DateTime.TryParse(fileLines[1], CultureInfo.InvariantCulture, DateTimeStyles.None, out lockStarted))
				{
					throw new LockFileException("LockFileContent: neispravan format " + fileContent);
				}
				LockStarted = lockStarted;
			}

			public void Read(string fileName)
			{
				using (FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read))
				{
					Read(stream);
				}
			}

			public void Save(FileStream writeStream)
			{
				//otvori stream da ne ostavljaš write lock
				using (StreamWriter sw = new StreamWriter(writeStream))
				{
					Save(sw);
				}
			}

			public void Save(TextWriter tw)
			{
				tw.WriteLine(StationName);
				// The "s" format drops fractional seconds, so a saved start time reads back up to
				// a second earlier than it was written.
				tw.WriteLine(LockStarted.ToString("s", CultureInfo.InvariantCulture));
			}

			public void Save(string fileName)
			{
				// FileMode.Open requires the file to exist already; Save(FileStream) closes the
				// stream when its writer is disposed.
				using (FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Write))
				{
					Save(stream);
				}
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Both streams are closed but no files are deleted; a read-lock file left behind this
			// way can be deleted by the next ReadLocksFinished.
			if (_masterLockStream != null)
			{
				_masterLockStream.Close();
			}

			if (_readLockStream != null)
			{
				_readLockStream.Close();
			}
		}

		#endregion
	}
}
