/*
 * Writes level-filtered lines to a file through FileLogger, each prefixed with UTC time, the
 * thread and, for errors, a tag. The constructors resolve the file through DefaultLogFile and call
 * Init only when its folder exists; Init creates the FileLogger and sets the level. Each public
 * Log method passes a fixed level to Write, which drops the line unless IsEnabled finds that level
 * in LogLevel, and otherwise formats and writes it. ChangeLogFileName swaps the file, and Dispose
 * releases it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;


namespace Pelneto.Log
{
  public class SimpleLogger : ILogger, IDisposable
  {
    private LogLevel  _logLevel;
    private FileLogger _logger;
    /// <summary>
    /// When true, the text returned by an encryptedOnly callback is appended to the written line.
    /// When false, the callback is never invoked.
    /// </summary>
    private readonly bool _isDontEncrypt;

    public string LogFullPath { get; private set; }

    public string LogFolder { get; private set; }

    /// <summary>
    /// Dodaje uvijek Error i Fatal da se podrazumijeva i da se ne mora dodavati
    /// </summary>
    public LogLevel LogLevel
    {
      get { return _logLevel; }

      set
      {
        // Error and Fatal are OR-ed into any value other than Nothing, so setting Warn stores
        // Warn|Error|Fatal. Nothing stays Nothing and turns off every level.
        _logLevel = value;

        if (_logLevel != LogLevel.Nothing) {
          _logLevel |= LogLevel.Error | LogLevel.Fatal;
        }
      }
    }

    public SimpleLogger(string companyName, string programName, int cliLoglevel, string logFilename = "", string logFolderPath = "", string startupPath = "", bool tryGuessAlgorthm = true, bool isDontEncrypt = false)
    {
      _isDontEncrypt = isDontEncrypt;
      
      // The int goes through ConvertFromCliLogLevel, so an unrecognized value still logs Info
      // through Fatal.
      var log = new DefaultLogFile(companyName, programName, logFolderPath, logFilename, startupPath, tryGuessAlgorthm);

      // If the folder cannot be made, Init never runs and _logger stays null. In that case
      // IsEnabled returns false and every write is skipped, and Dispose and ChangeLogFileName skip
      // the missing logger.
      if (log.EnsureFolder())
        Init(log.LogFilename, LogLevelConverter.ConvertFromCliLogLevel(cliLoglevel));
    }

    public SimpleLogger(string companyName, string programName, LogLevel level, string logFileName = "", bool isDontEncrypt = false)
    {
      _isDontEncrypt = isDontEncrypt;
      
      var log = new DefaultLogFile(companyName, programName, "", logFileName, "", true);

      if (log.EnsureFolder())
        Init(log.LogFilename, level);
    }

    public SimpleLogger(string logFileName, LogLevel level, bool isDontEncrypt = false)
    {
      _isDontEncrypt = isDontEncrypt;
      
      var log = new DefaultLogFile("", "", "", logFileName, "", true);

      if (log.EnsureFolder())
        Init(log.LogFilename, level);
    }

    /// <summary>
    /// Closes the current file, if one is open, before opening the new one.
    /// </summary>
    public void ChangeLogFileName(string logFileName, LogLevel level)
    {
      _logger?.Dispose();
      // Unlike the constructors, this uses the new file name as given, with no DefaultLogFile
      // resolution and no folder check.
      Init(logFileName, level);
    }

    private void Init(string logFileName, LogLevel level)
    {
      _logger = new FileLogger(logFileName);
      LogFullPath = _logger.LogFilename;
      // LogFolder comes from the name passed in, while LogFullPath comes from the name FileLogger
      // reports.
      LogFolder = Path.GetDirectoryName(logFileName);
      
      LogLevel = level;

      if (LogLevel != LogLevel.Nothing) {
        LogLevel |= LogLevel.Error | LogLevel.Fatal;
      }
    }

    public void LogDebug(string value, Func<string> encryptedOnly = null)
    {
      Write(LogLevel.Debug, value, encryptedOnly);
    }
    
    public void LogDebug2(string value, Func<string> encryptedOnly = null)
    {
      Write(LogLevel.Debug2, value, encryptedOnly);
    }

    public void LogDebug3(string value, Func<string> encryptedOnly = null)
    {
      Write(LogLevel.Debug3, value, encryptedOnly);
    }
    
    public void LogException(string value, Exception ex, Func<string> encryptedOnly = null)
    {
      Write(LogLevel.Fatal, value, encryptedOnly, ex);
    }

    public void LogError(string value, Func<string> encryptedOnly = null)
    {
      Write(LogLevel.Error, value, encryptedOnly);
    }

    public void LogFatal(string value, Func<string> encryptedOnly = null)
    {
      Write(LogLevel.Fatal, value, encryptedOnly);
    }
    
    public void LogInfo(string value, Func<string> encryptedOnly = null)
    {
      Write(LogLevel.Info, value, encryptedOnly);
    }

    public void LogWarning(string value, Func<string> encryptedOnly = null)
    {
      Write(LogLevel.Warn, value, encryptedOnly);
    }

    public void LogStatus(string value, Func<string> encryptedOnly = null)
    {
      Write(LogLevel.Status, value, encryptedOnly);
    }
    
    public void LogPing(string value, Func<string> encryptedOnly = null)
    {
      Write(LogLevel.Ping, value, encryptedOnly);
    }

    private static string LinePrefix(LogLevel logLevel)
    {
      var error = string.Empty;
      var managedThreadId = Environment.CurrentManagedThreadId;
      
      // Only an exact Error or Fatal gets a tag. E.g. an error on unnamed thread 7 gives
      // "13:05:07.123456 [7] [ERROR] ", and a named thread shows as "Name.7".
      switch (logLevel) {
        case LogLevel.Error:
          error = "[ERROR] ";
          break;
        
        case LogLevel.Fatal:
          error = "[FATAL] ";
          break;
      }

      var threadName = Thread.CurrentThread.Name;
            
      return DateTime.UtcNow.ToString("HH:mm:ss.ffffff", CultureInfo.InvariantCulture) 
        + (string.IsNullOrWhiteSpace(threadName) ? 
          $" [{managedThreadId}] {error}" : $" [{threadName}.{Environment.CurrentManagedThreadId}] {error}");
    }

    private void Write(LogLevel logLevel, string value, Func<string> encryptedOnly = null, Exception ex = null)
    {
      if (!IsEnabled(logLevel)) {
        return;
      }
      
      var exceptionLine = string.Empty;

      if (ex != null) {
        // The exception's type and message are appended after the value, followed by the stack
        // trace on a new line when there is one.
        exceptionLine = $" {ex.GetType()} {ex.Message}";

        if (!string.IsNullOrWhiteSpace(ex.StackTrace)) {
          exceptionLine += "\n" + ex.StackTrace;
        }
      }

      // If the callback throws, control falls through to the plain write below, so the entry is
      // still logged without the extra text.
      if (this._isDontEncrypt && encryptedOnly != null) {
        try {
          var encryptedOnlyValue = encryptedOnly.Invoke();
          
          this._logger.WriteLine(LinePrefix(logLevel) + value + " " + encryptedOnlyValue + exceptionLine);
          return;
        }
        catch (Exception) {
        }
      } 
      
      this._logger.WriteLine(LinePrefix(logLevel) + value + exceptionLine);
    }

    private bool IsEnabled(LogLevel requested)
    {
      // Every bit of requested must be set in LogLevel, and a missing file logger turns everything
      // off. E.g. with Warn|Error|Fatal, Error passes and Info does not.
      return _logger != null && (LogLevel & requested) == requested;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // Only the FileLogger is released, and one that was never created is skipped.
      _logger?.Dispose();
    }
  }
}
