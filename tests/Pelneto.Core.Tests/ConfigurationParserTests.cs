/*
 * Tests how ConfigurationParser maps command-line values to log levels and environments, and how
 * LogLevelConverter turns a level into logger flags.
 */
using Pelneto.Log;
using Xunit;

namespace Pelneto.Core.Tests
{
  public class ConfigurationParserTests
  {
    [Theory]
    [InlineData("debug", 4)]
    [InlineData("6", 6)]
    [InlineData("9", 3)]       // not a listed level: the default
    [InlineData("Debug", 3)]   // names are case-sensitive
    public void LogLevelFromTheCommandLine(string value, int expected)
    {
      // A level is given by case-sensitive name or by number, and anything unlisted falls back to
      // 3.
      Assert.Equal(expected, ConfigurationParser.GetLogLevel(value));
    }

    [Fact]
    public void CommandLineLevelsGrowIntoLoggerFlags()
    {
      // Levels accumulate: error also sets Fatal, and debug includes Info but not Debug2.
      Assert.Equal(LogLevel.Nothing, LogLevelConverter.ConvertFromCliLogLevel(ConfigurationParser.GetLogLevel("nothing")));
      Assert.Equal(LogLevel.Error | LogLevel.Fatal, LogLevelConverter.ConvertFromCliLogLevel(ConfigurationParser.GetLogLevel("error")));
      LogLevel debug = LogLevelConverter.ConvertFromCliLogLevel(ConfigurationParser.GetLogLevel("debug"));
      Assert.True(debug.HasFlag(LogLevel.Debug) && debug.HasFlag(LogLevel.Info) && !debug.HasFlag(LogLevel.Debug2));
    }

    [Theory]
    [InlineData("cert", "c")]
    [InlineData("x", "p")]
    public void EnvironmentByItsFirstLetter(string value, string expected)
    {
      // Only the first letter matters, and an unknown letter gives p.
      Assert.Equal(expected, ConfigurationParser.GetEnvironment(value));
    }

    [Fact]
    public void RuntimeEnvironmentFallsBackToProduction()
    {
      Assert.Equal(RuntimeEnvironment.certification, ConfigurationParser.GetRuntimeEnvironment("c"));
      // An unknown value gives production even when certification is passed as the second
      // argument.
      Assert.Equal(RuntimeEnvironment.production, ConfigurationParser.GetRuntimeEnvironment("z", RuntimeEnvironment.certification));
    }
  }
}
