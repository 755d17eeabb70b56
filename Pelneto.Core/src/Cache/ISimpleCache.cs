/*
 * Generic cache keyed by string, with a settable Timeout, set, get, try-get, removal of one key
 * and a full clear.
 */
using Pelneto.FailureHandling;

namespace Pelneto.Cache
{
    public interface ISimpleCache<T>
    {
        int Timeout { get; set; }
        void SetValue(string key, T data);
        T GetValue(string key);
        bool TryGetValue(string key, out T data);
        void Remove(string key);
        void Clear();
    }
}
