/*
 * Wraps a value so that reads and writes go through a ReaderWriterLockSlim, allowing concurrent
 * readers but only one writer at a time; implicit conversions let the wrapper stand in for T.
 */
using System.Threading;

namespace Pelneto.Core.Property
{
    public class SlimLockedProperty<T>
    {
        private T _value;

        private readonly ReaderWriterLockSlim _readWriteLock = new ReaderWriterLockSlim();

        public T SlimLockedValue
        {
            get
            {
                _readWriteLock.EnterReadLock();
                try
                { return _value; }
                finally
                { _readWriteLock.ExitReadLock(); }
            }
            set
            {
                _readWriteLock.EnterWriteLock();
                try
                { _value = value; }
                finally
                { _readWriteLock.ExitWriteLock(); }
            }
        }

        // Implicit convertor no need for .Value
        public static implicit operator T(SlimLockedProperty<T> value)
        {
            return value.SlimLockedValue;
        }

        // Implicit convertor no need for new Wrapper()
        public static implicit operator SlimLockedProperty<T>(T value)
        {
            // Each conversion from T builds a new wrapper with its own lock, so assigning a T to a
            // wrapper variable replaces the wrapper instead of writing through the old lock.
            return new SlimLockedProperty<T> { SlimLockedValue = value };
        }
    }
}
