using System;
using System.Threading;


namespace Pelneto.Core
{
  /// <summary>
  /// Guards a program against a second instance through a named mutex.
  /// </summary>
  public class SimpleSingleInstance : IDisposable
  {
    private readonly string _mutexName;
    private Mutex _mutex;

    public SimpleSingleInstance(string guid, bool globalMutex)
    {
      _mutexName = (globalMutex ? "Global\\" : "") + guid;
    }

    /// <summary>
    /// False when another instance already holds the mutex.
    /// </summary>
    public bool Start()
    {
      _mutex = new Mutex(true, _mutexName, out bool createdNew);
      if (!createdNew) {
        _mutex.Dispose();
        _mutex = null;
      }
      return createdNew;
    }

    public void Dispose()
    {
      if (_mutex == null) {
        return;
      }
      _mutex.ReleaseMutex();
      _mutex.Dispose();
      _mutex = null;
    }
  }
}
