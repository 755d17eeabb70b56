/*
 * An in-memory, string-keyed cache that stores each value with the UTC time it was stored. A read
 * returns the value only while the entry is younger than Timeout seconds. A Timeout of zero or
 * less means entries never expire. SetValue always resets an entry's timestamp, and GetValue and
 * TryGetValue apply the same age test. An expired entry is not deleted by a read; it stays in the
 * dictionary until SetValue overwrites it or Clear runs.
 */
namespace Pelneto.Cache
{
    using System;
    using System.Collections.Generic;

    using Pelneto.Extensions;

    public class SimpleCache<T> : ISimpleCache<T>
    {
        /// <summary>
        /// Zero turns expiry off, so the parameterless constructor builds a cache whose entries
        /// never expire.
        /// </summary>
        private const int DefaultCacheTimeout = 0;

        private Dictionary<string, CachedData<T>> _cachedData;

        public SimpleCache(int timeout)
        {
            this._cachedData = new Dictionary<string, CachedData<T>>();

            // Negative values are clamped to 0 (no expiry) here; the read methods also treat any
            // Timeout of 0 or less as no expiry, including one set later through the property.
            if (timeout < 0)
            {
                timeout = 0;
            }

            this.Timeout = timeout;
        }

        public SimpleCache()
            : this(DefaultCacheTimeout)
        {
        }

        public int Timeout { get; set; }

        public void SetValue(string key, T data)
        {
            Preconditions.CheckNotNull(key, nameof(key));

            var cd = new CachedData<T>
            {
                Cached = DateTime.UtcNow,
                Data = data,
            };

            // Removing first lets Add succeed on an existing key, so a second SetValue replaces
            // the data and restarts its age instead of throwing on a duplicate key.
            this._cachedData.Remove(key);
            this._cachedData.Add(key, cd);
        }

        public T GetValue(string key)
        {
            Preconditions.CheckNotNull(key, nameof(key));

            // A missing or expired key yields default(T), so a cached default value looks the same
            // as a miss here; TryGetValue tells them apart.
            T result = default(T);

            if (this._cachedData.TryGetValue(key, out CachedData<T> cachedData))
            {
                if (this.Timeout > 0)
                {
                    var shiftTime = TimeSpan.FromSeconds(this.Timeout);
                    // The entry is fresh only while its store time plus Timeout is strictly later
                    // than now: with Timeout 30, an entry stored at second 100 is returned up to
                    // just before second 130 and missed from second 130 on.
                    if (cachedData.Cached + shiftTime > DateTime.UtcNow)
                    {
                        result = cachedData.Data;
                    }
                }
                else
                {
                    result = cachedData.Data;
                }
            }

            return result;
        }

        public bool TryGetValue(string key, out T data)
        {
            Preconditions.CheckNotNull(key, nameof(key));

            // Every path that returns false leaves data at default(T).
            data = default(T);

            if (this._cachedData.TryGetValue(key, out CachedData<T> dt))
            {
                if (this.Timeout > 0)
                {
                    var shiftTime = TimeSpan.FromSeconds(this.Timeout);
                    if (dt.Cached + shiftTime > DateTime.UtcNow)
                    {
                        data = dt.Data;
                        return true;
                    }
                }
                else
                {
                    data = dt.Data;
                    return true;
                }
            }

            return false;
        }

        public void Remove(string key)
        {
            Preconditions.CheckNotNull(key, nameof(key));

            T data;

            // The key is removed only when TryGetValue finds it fresh under the current Timeout.
            if (this.TryGetValue(key, out data))
            {
                this._cachedData.Remove(key);
            }
        }

        public void Clear()
        {
            // A fresh dictionary replaces the old one, and every entry goes with it.
            this._cachedData = new Dictionary<string, CachedData<T>>();
        }

        /// <summary>
        /// Pairs a value with its UTC store time; this class only ever creates it with X equal to
        /// T.
        /// </summary>
        internal class CachedData<X>
        {
            internal DateTime Cached { get; set; }

            internal X Data { get; set; }
        }
    }
}
