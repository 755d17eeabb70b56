/*
 * Declares the logging contract every logger implements: the active LogLevel, the log's folder and
 * full path, and one method per kind of entry, from LogDebug3 up to LogFatal, plus status and ping
 * entries. Each method takes the message text and an optional encryptedOnly delegate, and
 * LogException also takes the exception.
 */
using System;


namespace Pelneto.Log
{
  /// <summary>
  /// The logger contract every part of the program writes through (SimpleLogger, NullLogger).
  /// </summary>
  public interface ILogger
  {
    LogLevel LogLevel { get; }
    string LogFullPath { get; }
    string LogFolder { get; }
    void LogDebug(string value, Func<string> encryptedOnly = null);
    void LogDebug2(string value, Func<string> encryptedOnly = null);
    void LogDebug3(string value, Func<string> encryptedOnly = null);
    void LogException(string value, Exception ex, Func<string> encryptedOnly = null);
    void LogError(string value, Func<string> encryptedOnly = null);
    void LogFatal(string value, Func<string> encryptedOnly = null);
    void LogInfo(string value, Func<string> encryptedOnly = null);
    void LogWarning(string value, Func<string> encryptedOnly = null);
    void LogStatus(string value, Func<string> encryptedOnly = null);
    void LogPing(string value, Func<string> encryptedOnly = null);
  }
}
