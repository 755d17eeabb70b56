/*
 * Stores web-service requests and responses in a LiteDB file under DataPath, named per date
 * partition, and lets callers insert, update and look them up by Id or as the first unsent entry.
 * Init must run first: it picks the newest existing messages file, or names a new one for the
 * current UTC interval, then sets the partition properties and builds the connection string that
 * every later call uses. Each data call opens a fresh LiteDatabase through OpenDb inside a Polly
 * retry policy, one policy for requests and one for responses, retrying on LiteException. When the
 * retries are used up, the exception is logged and returned as a failed Result rather than thrown.
 */
using Pelneto.FailureHandling;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using Pelneto.Core.Types;
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Storage;
using Polly.Contrib.WaitAndRetry;
using LiteDB;
using Polly;
using Polly.Retry;

namespace Pelneto.CezihWsStorage
{

	/// <summary>
	/// No database stays open between calls; the path, connection string and partition state set by
	/// Init are the only state the methods share.
	/// </summary>
	public sealed class CezihWsRepository : ICezihWsRepository
	{
		private readonly ILogger _logger;
		private readonly string _fileNamePrefix;
		private readonly int _keepMaxPartitions;
		private readonly string _partitionInterval;
		/// <summary>
		/// Empty when encryption is off; with encryption on and no password given, it falls back to
		/// StorageConventions.EncryptWith.
		/// </summary>
		private readonly string _storagePassword;
		private readonly bool _encrypt;
		private readonly bool _sharedConnection;
		/// <summary>
		/// The partition the active file belongs to, always updated together with
		/// CurrentIsoInterval and the two partition timestamps.
		/// </summary>
		private DateInterval _currentDateInterval;
        /// <summary>
        /// Null until Init runs; OpenDb opens every database from it, so data calls made before
        /// Init have no file to open.
        /// </summary>
        private string _connectionString;
        /// <summary>
        /// Full path of the active database file; OpenDb also hands it to
        /// LiteDbHelper.DeleteDatabaseFiles when opening fails.
        /// </summary>
        private string _dbFullPath;
        /// <summary>
        /// Each request- or response-collection call runs inside one of these, so a LiteException
        /// is retried before the method's own catch sees it.
        /// </summary>
        private readonly Policy _requestPolicy;
        private readonly Policy _responsePolicy;

		// public
		public string DataPath { get; private set; }
		public DateTimeOffset StartPartitionTs { get; private set; }
		public DateTimeOffset EndPartitionTs { get; private set; }
		public string CurrentIsoInterval { get; private set; }

		/// <summary>
		/// Only stores settings and builds default policies; it touches no files, which is left to
		/// Init.
		/// </summary>
		public CezihWsRepository(
			ILogger logger,
			string password = "",
			string partitionInterval = "1M",
			int keepMaxPartitions = 3,
			string dataPath = "",
			string fileNamePrefix = "CezihWsStorage",
            bool encrypt = true,
			bool sharedConnection = true,
			Policy requestPolicy = null,
			Policy responsePolicy = null)
		{
			_logger = logger;
			_storagePassword = password;
			_partitionInterval = partitionInterval;
			_keepMaxPartitions = keepMaxPartitions;
			_encrypt = encrypt;
            _sharedConnection = sharedConnection;
			if (_encrypt)
			{
                if (string.IsNullOrWhiteSpace(password))
                {
                    _storagePassword = StorageConventions.EncryptWith;
                }
			}
			else
			{
				_storagePassword = string.Empty;
			}

            // A blank path falls back to Pelneto/CezihWsRepository under the user's local
            // application data folder.
            if (string.IsNullOrWhiteSpace(dataPath))
            {
                dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "Pelneto"  + Path.DirectorySeparatorChar + "CezihWsRepository");
            }

            DataPath = dataPath;
            _fileNamePrefix = fileNamePrefix;
			if (requestPolicy == null)
			{
				// Decorrelated jitter backoff with a 50 ms median first delay and 3 retries for
				// requests (10 for responses below); passing false for fastFirst makes the first
				// retry wait as well.
				IEnumerable<TimeSpan> requestDelays = Backoff.DecorrelatedJitterBackoffV2(TimeSpan.FromMilliseconds(StorageConventions.WaitOnRequestError), StorageConventions.MaxRequestRetries, null, false);
				requestPolicy = Policy.Handle<LiteException>().WaitAndRetry(requestDelays);
			}
			_requestPolicy = requestPolicy;
			if (responsePolicy == null)
			{
				IEnumerable<TimeSpan> responseDelays = Backoff.DecorrelatedJitterBackoffV2(TimeSpan.FromMilliseconds(StorageConventions.WaitOnResponseError), StorageConventions.MaxResponseRetries, null, false);
				responsePolicy = Policy.Handle<LiteException>().WaitAndRetry(responseDelays);
			}
			_responsePolicy = responsePolicy;
        }

		// private
		private string GetLastRepository(string path, string fileType)
		{
			// Looks for files with the prefix, given a leading dot, and a second extension such as
			// .messages.estorage or .messages.storage, chosen by _encrypt.
			string extension = _encrypt ? ".estorage" : ".storage";
            string secondExtension = "." + fileType + extension;
			string fileNamePrefix = _fileNamePrefix[0] == '.' ? _fileNamePrefix : "." + _fileNamePrefix;
            ReadOnlyCollection<FileInfo> jsonDbFiles = LiteDbHelper.GetFiles(path, fileNamePrefix, secondExtension); 
			// With no file found, Init starts a new partition from the current time.
			if (jsonDbFiles.Count < 1)
			{
				return string.Empty;
			}
			if (jsonDbFiles.Count == 1)
			{
				return jsonDbFiles[0].Name;
			}
			List<string> fileNames = new List<string>(jsonDbFiles.Count);
			foreach (FileInfo fileInfo in jsonDbFiles)
			{
				fileNames.Add(fileInfo.Name);
			}

			// With several files the names differ in the interval part after the prefix, so the
			// last name in sorted order is returned as the current partition.
			fileNames.Sort();
			return fileNames[fileNames.Count - 1];
        }
		/// <summary>
		/// For example, prefix CezihWsStorage and type messages give
		/// CezihWsStorage.&lt;interval&gt;.messages; ExtractIntervalInfo later reads the interval
		/// back as the second dot-separated part.
		/// </summary>
		private string MakeBaseFileName(string isoInterval, string fileType) =>
			_fileNamePrefix + '.' + isoInterval + '.' + fileType;
		/// <summary>
		/// Returns false only when the name has no dot; otherwise the text between the first and
		/// second dot is parsed as the partition interval.
		/// </summary>
		private bool ExtractIntervalInfo(string fileName)
		{
			fileName = Path.GetFileName(fileName);

			string[] tmp = fileName.Split('.');
			if (tmp.Length < 2)
			{
				return false;
			}
			SetIntervalFromString(tmp[1]); // 0 je prefiks imena, 1 je interval

			return true;
		}
		/// <summary>
		/// This setter and SetIntervalFromString keep _currentDateInterval, CurrentIsoInterval and
		/// the partition start and end in step; this one takes a built interval, the other parses
		/// the ISO string with _partitionInterval.
		/// </summary>
		private void SetInterval(DateInterval dateInterval)
		{
			_currentDateInterval = dateInterval;
			CurrentIsoInterval = dateInterval.IsoFormat;
			StartPartitionTs = dateInterval.StartPartitionTs;
			EndPartitionTs = dateInterval.EndPartitionTs;
		}

		private void SetIntervalFromString(string isoInterval)
		{
			_currentDateInterval = new DateInterval(isoInterval, _partitionInterval, false);
			CurrentIsoInterval = isoInterval;
			StartPartitionTs = _currentDateInterval.StartPartitionTs;
			EndPartitionTs = _currentDateInterval.EndPartitionTs;
		}

		// public
		public Result Init()
		{
			const string contextMessage = nameof(CezihWsRepository) + "." + nameof(Init);
			// Init must succeed before any read or write, because it sets _dbFullPath and
			// _connectionString; it fails first if DataPath cannot be created.
			if (FileSystemWrapper.DirectoryCreate(DataPath).Failure)
			{
				return Result.Fail(contextMessage + " ne mogu napraviti " + DataPath);
			}

            // open or create last JSON database file
            string jsonDbFileName = GetLastRepository(DataPath, StorageConventions.MessagesFileType);
			if (string.IsNullOrWhiteSpace(jsonDbFileName))
			{
                // The partition comes from the current UTC time, and SetInterval runs only when it
                // differs from the interval already held.
                DateInterval dateInterval = new DateInterval(DateTimeOffset.UtcNow, _partitionInterval, null, false);
				if (CurrentIsoInterval != dateInterval.IsoFormat)
				{
					SetInterval(dateInterval);
				}
                string fileName = MakeBaseFileName(CurrentIsoInterval, StorageConventions.MessagesFileType);
				_dbFullPath = _encrypt 
					? LiteDbHelper.MakeEncryptedFileName(DataPath, fileName) 
					: LiteDbHelper.MakeNonEncryptedFileName(DataPath, fileName);
			}
			else
			{
                // An existing newest file is reused whatever the current date, and its interval is
                // read back from its name.
                _dbFullPath = Path.Combine(DataPath, jsonDbFileName); 
                if (!ExtractIntervalInfo(jsonDbFileName))
				{
					return Result.Fail(contextMessage +
					                   " ne mogu odrediti interval datoteke " + _dbFullPath);
				}
			}

			// Built once here and reused by every OpenDb call.
			_connectionString = LiteDbHelper.CreateConnectionString(_dbFullPath, _storagePassword, true);
			_logger.LogInfo(contextMessage + " FileName: " + _dbFullPath);

            return Result.Ok();
		}

		/// <summary>
		/// Not found is an ordinary failed Result and is not retried; only a LiteException from
		/// opening or reading goes through the policy and then the catch.
		/// </summary>
		public Result<Request> FindRequestById(string id)
        {
            try
            {
                return _requestPolicy.Execute(() =>
                {
                    using (LiteDatabase db = OpenDb())
                    {
                        ILiteCollection<Request> collection = db.GetCollection<Request>(StorageConventions.RequestCollectionName);
                        Request request = collection.FindById(id);
                        if (request == null)
                        {
                            return Result.Fail<Request>("FindRequestById Ne postoji request id=" + id);
                        }

                        return Result.Ok(request);
                    }
                });
            }
            catch (LiteException exc)
            {
                // Reached only after the policy has used up its retries.
                _logger.LogException("FindRequestById(id=" + id + ")", exc);
                return Result.Fail<Request>(exc.Message);
            }
        }

        /// <summary>
        /// Same pattern as FindRequestById, on the response collection and under the response
        /// policy, which retries more.
        /// </summary>
        public Result<Response> FindResponseById(string id)
        {
            try
            {
                return _responsePolicy.Execute(() =>
                {
                    using(LiteDatabase db = OpenDb())
                    {
                        ILiteCollection<Response> collection = db.GetCollection<Response>(StorageConventions.ResponseCollectionName);
                        Response response = collection.FindById(id);
                        if (response == null)
                        {
                            return Result.Fail<Response>("FindResponseById Ne postoji response id=" + id);
                        }

                        return Result.Ok(response);
                    }
                });
            }
            catch (LiteException exc)
            {
                _logger.LogException("FindResponseById(id=" + id + ")", exc);
                return Result.Fail<Response>(exc.Message);
            }
        }

        /// <summary>
        /// A failed Result means either that no request is waiting or that the database could not
        /// be read; the message tells which.
        /// </summary>
        public Result<Request> FindUnsentRequest()
        {
            try
            {
                return _requestPolicy.Execute(() =>
                {
                    using(LiteDatabase db = OpenDb())
                    {
                        ILiteCollection<Request> collection = db.GetCollection<Request>(StorageConventions.RequestCollectionName);
                        // Of the requests whose RequestSentTs equals NotSentMark, takes the one
                        // with the smallest ServerRequestTs, so the order is string comparison of
                        // the stored timestamp text.
                        Request request = collection.Find(x => x.RequestSentTs == StorageConventions.NotSentMark).OrderBy(x=>x.ServerRequestTs).FirstOrDefault();
                        if (request == null)
                        {
						    return Result.Fail<Request>("FindUnsentRequest Ne postoji unsent request");
					    }

                        return Result.Ok(request);
                    }
                });
            }
			catch (LiteException exc)
			{
				_logger.LogException("FindUnsentRequest", exc);
				return Result.Fail<Request>(exc.Message);
			}
        }

        /// <summary>
        /// Same as FindUnsentRequest for responses, ordered by ResponseReceivedTs and keyed on
        /// SentToOeTs; responses whose Id is in passOver are passed over.
        /// </summary>
        public Result<Response> FindUnsentResponse(ICollection<string> passOver = null)
        {
            try
            {
                return _responsePolicy.Execute(() =>
                {
                    using(LiteDatabase db = OpenDb())
                    {
                        ILiteCollection<Response> collection = db.GetCollection<Response>(StorageConventions.ResponseCollectionName);
						// The NotSentMark test runs as the LiteDB query, while the passOver
						// exclusion and the ordering run in memory on its results; a null passOver
						// excludes nothing.
						Response response = collection
							.Find(r => r.SentToOeTs == StorageConventions.NotSentMark)
							.Where(r => passOver == null || !passOver.Contains(r.Id))
							.OrderBy(x => x.ResponseReceivedTs)
							.FirstOrDefault();
                        if (response == null)
                        {
							return Result.Fail<Response>("FindUnsentResponse Ne postoji unsent response");
						}

                        return Result.Ok(response);
                    }
                });
            }
			catch (LiteException exc)
			{
				_logger.LogException("FindUnsentResponse", exc);
				return Result.Fail<Response>(exc.Message);
			}
        }

        public Result UpdateRequest(Request request)
        {
            if (request == null)
            {
                return Result.Fail("UpdateRequest request je null ?!");
            }

            try
            {
                return _requestPolicy.Execute(() =>
                {
                    using(LiteDatabase db = OpenDb())
                    {
                        ILiteCollection<Request> collection = db.GetCollection<Request>(StorageConventions.RequestCollectionName);
                        // Update replaces the stored document with the same Id and returns false
                        // when there is none, which is reported as a failure instead of inserting.
                        if (collection.Update(request))
						{
							return Result.Ok();
						}
						return Result.Fail("UpdateRequest ne postoji (id=" + request.Id + ")");
                    }
                });
            }
            catch (LiteException exc)
            {
                _logger.LogException("UpdateRequest(id=" + request.Id + ")", exc);
                return Result.Fail(exc.Message);
            }
		}

        /// <summary>
        /// Mirror of UpdateRequest for the response collection, under the response policy.
        /// </summary>
        public Result UpdateResponse(Response response)
        {
            if (response == null)
            {
                return Result.Fail("UpdateResponse response je null ?!");
            }

            try
            {
                return _responsePolicy.Execute(() =>
                {
                    using(LiteDatabase db = OpenDb())
                    {
                        ILiteCollection<Response> collection = db.GetCollection<Response>(StorageConventions.ResponseCollectionName);
                        if (collection.Update(response))
						{
							return Result.Ok();
						}
						return Result.Fail("UpdateResponse ne postoji (id=" + response.Id + ")");
                    }
                });
            }
            catch (LiteException exc)
            {
                _logger.LogException("UpdateResponse(id=" + response.Id + ")", exc);
                return Result.Fail(exc.Message);
            }
		}

        public Result WriteRequest(Request request)
        {
            if (request == null)
            {
                return Result.Fail("WriteRequest request je null !?");
            }

            try
            {
                return _requestPolicy.Execute(() =>
                {
                    using(LiteDatabase db = OpenDb())
                    {
                        ILiteCollection<Request> collection = db.GetCollection<Request>(StorageConventions.RequestCollectionName);
                        // Inserting an Id already in the collection raises a LiteException, which
                        // the policy retries before the catch reports it with the Id.
                        collection.Insert(request);

                        return Result.Ok();
                    }
                });
            }
            catch (LiteException exc)
			{
                _logger.LogException("WriteRequest(id=" + request.Id + ")", exc);
				return Result.Fail("WriteRequest(id=" + request.Id + ") " + exc.Message);
			}
        }

		/// <summary>
		/// Mirror of WriteRequest for the response collection, under the response policy.
		/// </summary>
		public Result WriteResponse(Response response)
        {
            if (response == null)
            {
                return Result.Fail("WriteResponse response je null !?");
            }

            try
            {
                return _responsePolicy.Execute(() =>
                {
                    using(LiteDatabase db = OpenDb())
                    {
                        ILiteCollection<Response> collection = db.GetCollection<Response>(StorageConventions.ResponseCollectionName);
                        collection.Insert(response);

                        return Result.Ok();
                    }
                });
            }
            catch (LiteException exc)
			{
                _logger.LogException("WriteResponse(id=" + response.Id + ")", exc);
                return Result.Fail("WriteResponse(id=" + response.Id + ") " + exc.Message);
			}
        }

		/// <summary>
		/// On any exception it treats the files as possibly damaged: it calls
		/// LiteDbHelper.DeleteDatabaseFiles with true, and if that reports 0 it calls it again with
		/// false, then waits and tries to open again.
		/// </summary>
		private LiteDatabase OpenDb()
		{
			int retryCounter = 3;
			while (true)
			{
				try
				{
					// UtcDate makes LiteDB return stored dates as UTC.
					return new LiteDatabase(_connectionString) { UtcDate = true };
				}
				catch (Exception exc)
				{
					Thread.Sleep(10);
					// možda je oštećen index ili sl
					Result<int> res = LiteDbHelper.DeleteDatabaseFiles(_dbFullPath, true);
					if (res.Failure)
					{
						_logger.LogError(nameof(CezihWsRepository) + "." + nameof(OpenDb) + " " + res.Error);
					}
					else
					{
						if (res.Value == 0)
						{
							res = LiteDbHelper.DeleteDatabaseFiles(_dbFullPath, false);
							if (res.Failure)
							{
								_logger.LogError(nameof(CezihWsRepository) + "." + nameof(OpenDb) + " " + res.Error);
							}
						}
					}

					// Post-decrement: failures see 3, 2, 1 and 0 and retry, and the fifth sees -1
					// and rethrows, so there are up to five opens; a rethrown LiteException then
					// counts as one attempt of the caller's retry policy.
					if (retryCounter-- < 0)
					{
						_logger.LogException(nameof(CezihWsRepository) + "." + nameof(OpenDb) + " ne mogu otvoriti " +
						                     _dbFullPath, exc);
						throw; // baci originalni exception
					}
					Thread.Sleep(100);
				}
			}
		}

	}
}
