using System;


namespace Pelneto.Log
{
  /// <summary>
  /// Severity flags a logger writes; the bits are the ones LogLevelConverter combines.
  /// </summary>
  [Flags]
  public enum LogLevel
  {
    Nothing = 0,
    Debug = 1,
    Info = 2,
    Status = 4,
    Warn = 8,
    Error = 16,
    Fatal = 32,
    Debug2 = 64,
    Debug3 = 128,
    Ping = 256,
    Xml = 512,
    SensitiveData = 1024
  }


  /// <summary>
  /// The command-line verbosity number (-n), as ConfigurationParser reads it.
  /// </summary>
  public enum CliLoglevel
  {
    Nothing = 0,
    Error = 1,
    Warn = 2,
    Info = 3,
    Debug = 4,
    Ping = 5,
    Debug2 = 6,
    Debug3 = 7
  }


  public interface IFileLogger
  {
  }
}
