/*
 * Turns numeric log settings into LogLevel flag sets. One method reads a CLI verbosity value and
 * returns a cumulative set of levels; the other reads a bit mask in which each bit switches on one
 * level.
 */
using System;


namespace Pelneto.Log
{
  public static class LogLevelConverter
  {
    public static LogLevel ConvertFromCliLogLevel(int cliLoglevel)
    {
      var level = CliLoglevel.Nothing;
      try {
        level = (CliLoglevel)cliLoglevel;
      }
      catch (Exception) {}
      
      // Each CLI level adds to the ones below it. Debug2 leaves Ping out while Ping and Debug3
      // include it, and Nothing is the only case that gives no levels.
      switch (level) {
        case CliLoglevel.Error:
          return LogLevel.Error | LogLevel.Fatal;
          
        case CliLoglevel.Warn:
          return LogLevel.Warn | LogLevel.Error | LogLevel.Fatal;
          
        case CliLoglevel.Info:
          return LogLevel.Info | LogLevel.Status | LogLevel.Warn | LogLevel.Error | LogLevel.Fatal;
          
        case CliLoglevel.Debug:
          return LogLevel.Info | LogLevel.Status | LogLevel.Warn | LogLevel.Error | LogLevel.Fatal | LogLevel.Debug;
          
        case CliLoglevel.Ping:
          return LogLevel.Ping | LogLevel.Info | LogLevel.Status | LogLevel.Warn | LogLevel.Error | LogLevel.Fatal | LogLevel.Debug;
          
        case CliLoglevel.Debug2:
          return LogLevel.Info | LogLevel.Status | LogLevel.Warn | LogLevel.Error | LogLevel.Fatal | LogLevel.Debug | LogLevel.Debug2;
          
        case CliLoglevel.Debug3:
          return LogLevel.Ping | LogLevel.Info | LogLevel.Status | LogLevel.Warn | LogLevel.Error | LogLevel.Fatal | LogLevel.Debug | LogLevel.Debug2 | LogLevel.Debug3;
          
        case CliLoglevel.Nothing:
          return LogLevel.Nothing;
          
        // Any value not matched above ends up here and gives Info through Fatal.
        default:
          return LogLevel.Info | LogLevel.Status | LogLevel.Warn | LogLevel.Error | LogLevel.Fatal;
      }
    }

    public static LogLevel Convert(int level)
    {
      // Zero and negative values give Nothing, bits above 128 are ignored, and no bit maps to
      // Ping. E.g. 24 (8+16) gives Warn|Error, and 1 gives Debug alone.
      if (level < 1) {
        return LogLevel.Nothing;
      }

      var logLevel = LogLevel.Nothing;

      if ((level & 1) == 1) {
        logLevel |= LogLevel.Debug;
      }

      if ((level & 2) == 2) {
        logLevel |= LogLevel.Info;
      }

      if ((level & 4) == 4) {
        logLevel |= LogLevel.Status;
      }

      if ((level & 8) == 8) {
        logLevel |= LogLevel.Warn;
      }

      if ((level & 16) == 16) {
        logLevel |= LogLevel.Error;
      }

      if ((level & 32) == 32) {
        logLevel |= LogLevel.Fatal;
      }

      if ((level & 64) == 64) {
        logLevel |= LogLevel.Debug2;
      }

      if ((level & 128) == 128) {
        logLevel |= LogLevel.Debug3;
      }

      return logLevel;
    }
  }
}
