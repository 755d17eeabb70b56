/*
 * Hands out SQLite repositories, one per partition interval, and caches each opened one under its
 * interval text. Init must run first to set CurrentRepository. The lookups find a cached
 * repository by interval name or by a timestamp inside its range. Otherwise they build a new
 * repository and open the interval, returning null when opening fails.
 */
using System;
using System.Collections.Generic;
using Pelneto.Core.Types;
using Pelneto.Log;
using CezihSqlite;
using CezihSqlite.Repository;

namespace CezihClient.Infrastructure.Storage
{
    public class StorageManager : IStorageManager
    {
        private const string DefaultPartitionInterval = "1M";

        private readonly Dictionary<string, IRepository> _myRepos;
        private readonly ILogger _logger;
        private readonly string _dataPath;
        private readonly string _fileNamePrefix;
        private readonly string _configFileNamePrefix;
        private readonly string _partitionInterval; //upredstvu expirationInterval
        private readonly string _programVersion;
        private readonly bool _encrypt;

        public IRepository CurrentRepository { get; private set; }


        public StorageManager(string programVersion, ILogger logger, string dataPath, string fileNamePrefix, string configFileNamePrefix, bool encrypt = true, string partitionInterval = DefaultPartitionInterval)
        {
            _programVersion = programVersion;
            _logger = logger;
            _dataPath = dataPath;
            _fileNamePrefix = fileNamePrefix;
            _configFileNamePrefix = configFileNamePrefix;
            _encrypt = encrypt;
            _partitionInterval = partitionInterval;
            _myRepos = new Dictionary<string, IRepository>();
        }

        public bool Init()
        {
            CurrentRepository = GetRepository();
            // CurrentRepository is not put in the cache, so a later lookup of its interval builds
            // and caches a second instance.
            return CurrentRepository.Init();
        }

        /// <summary>
        /// Dohvat reposityory-a upravo za interval 
        /// </summary>
        public IRepository GetRepository(string forInterval)
        {
            if (_myRepos.TryGetValue(forInterval, out IRepository repo))
                return repo;
            else
            {
                repo = GetRepository();
                // A failed open is not cached, so the next call for the same interval tries again.
                if (repo.OpenInterval(forInterval))
                {
                    _myRepos[forInterval] = repo;
                    return repo;
                }
            }
            return null;
        }

        public IRepository GetRepository(DateTime forTimeStamp)
        {
            foreach (var repo in _myRepos.Values)
            {
                // Both bounds are strict, so a timestamp exactly at a partition's start or end
                // misses here. It falls through to the open path below, which caches under the
                // computed interval text.
                if (repo.StartPartitionTs < forTimeStamp && repo.EndPartitionTs > forTimeStamp)
                    return repo;
            }

            // The partition is computed with _partitionInterval (default "1M"), the same interval
            // the repositories are built with.
            var isoInterval = new DateInterval(forTimeStamp, _partitionInterval).IsoFormat;

            var repo2 = GetRepository();
            if (repo2.OpenInterval(isoInterval))
            {
                _myRepos[isoInterval] = repo2;
                return repo2;
            }

            return null;
        }

        private IRepository GetRepository()
        {
            return new SqliteRepository(_programVersion, _logger, "", _partitionInterval, 3, _dataPath, _fileNamePrefix, _configFileNamePrefix, _encrypt);
        }
    }
}
