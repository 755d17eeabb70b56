/*
 * Holds one program's settings, read from an INI section on top of the shared keys handled by the
 * base class. Callers construct it, then call ParseProgramHashTable before reading the properties.
 */
using Pelneto.Core;
using Pelneto.Ini;
using Pelneto.Extensions;

namespace SyreLia.Configuration
{
  public class CytaviaProgramConfig : CommonConfig, ICytaviaProgramConfig
  {
    /// <summary>
    /// Unlike the other settings, MqPort has a public setter, so callers can change it after
    /// parsing.
    /// </summary>
    public int MqPort { get; set; }
    public string DataDirectory { get; protected set; }
    public RuntimeEnvironment RunEnvironment { get; protected set; }
    public string SecretsFilePrefix { get; protected set; }

    public CytaviaProgramConfig( string internalProgramName, ConfigurationHelper configurationHelper ) 
    : base( internalProgramName, configurationHelper )
    {
    }

    /// <summary>
    /// Common keys are parsed first. A missing mq_port gives 0, and a missing environment gives
    /// Production.
    /// </summary>
    public void ParseProgramHashTable( Section section )
    {
      Preconditions.CheckNotNull( section, nameof( section ) );

      ParseCommonHashTable( section );

      this.MqPort = ConfigurationParser.GetInt( section.Get( "mq_port", "" ), 0 );
      // A missing data_directory reaches GetPath as an empty string, with no explicit fallback
      // value.
      this.DataDirectory = ConfigurationParser.GetPath( section.Get( "data_directory", "" ) );
      this.RunEnvironment = ConfigurationParser.GetRuntimeEnvironment( section.Get( "environment", "" ), RuntimeEnvironment.Production );
      this.SecretsFilePrefix = ConfigurationParser.GetString( section.Get( "secrets_file_prefix", "" ) );
    }

  }
}
