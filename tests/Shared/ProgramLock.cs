using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Tests.Shared
{
  /// <summary>
  /// SyreLia starts a service only when no process of its program runs (by name, as on Windows), so
  /// a SyreLia test run and another test assembly's run of that program (VallaNia, SolteVex) must not
  /// overlap. A lock file per program in the temp folder: the program's own runs hold it shared, a
  /// SyreLia run that installs the program holds it alone (flock: Mono keeps no share modes across
  /// processes). Closing the file lets it go.
  /// </summary>
  public sealed class ProgramLock : IDisposable
  {
    private const int Shared = 1, Exclusive = 2;
    private readonly FileStream _file;

    private ProgramLock(string program, int operation)
    {
      _file = new FileStream(Path.Combine(Path.GetTempPath(), "backend-tests-" + program + ".lock"), FileMode.OpenOrCreate,
        FileAccess.ReadWrite, FileShare.ReadWrite);
      if (flock(_file.SafeFileHandle.DangerousGetHandle().ToInt32(), operation) != 0)
        throw new IOException("flock " + program + ": " + Marshal.GetLastWin32Error());
    }

    /// <summary>A run of the program itself.</summary>
    public static ProgramLock Run(string program) => new ProgramLock(program, Shared);

    /// <summary>A SyreLia run that starts the program.</summary>
    public static ProgramLock Manage(string program) => new ProgramLock(program, Exclusive);

    public void Dispose() => _file.Dispose();

    [DllImport("libc", SetLastError = true)]
    private static extern int flock(int fd, int operation);
  }
}
