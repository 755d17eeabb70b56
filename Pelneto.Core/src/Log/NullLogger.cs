/*
 * ILogger that writes nothing: it reports level Nothing and empty paths, and every log method
 * ignores its arguments, so encryptedOnly callbacks are never invoked. It can be passed wherever a
 * logger is required but no output is wanted.
 */
using System;


namespace Pelneto.Log
{
  public class NullLogger : Pelneto.Log.ILogger
  {
    public LogLevel LogLevel => Log.LogLevel.Nothing;

    public string LogFullPath => string.Empty;

    public string LogFolder => string.Empty;

    public void LogDebug(string value, Func<string> encryptedOnly = null) {}
    
    public void LogDebug2(string value, Func<string> encryptedOnly = null) {}
    
    public void LogDebug3(string value, Func<string> encryptedOnly = null) {}

    public void LogException(string value, Exception ex, Func<string> encryptedOnly = null) {}

    public void LogFatal(string value, Func<string> encryptedOnly = null) {}
    
    public void LogError(string value, Func<string> encryptedOnly = null) {}

    public void LogInfo(string value, Func<string> encryptedOnly = null) {}
    
    public void LogWarning(string value, Func<string> encryptedOnly = null) {}
    
    public void LogStatus(string value, Func<string> encryptedOnly = null) {}
    
    public void LogPing(string value, Func<string> encryptedOnly = null) {}
  }
}
