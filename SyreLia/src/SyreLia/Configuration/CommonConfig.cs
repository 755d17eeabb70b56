/*
 * Holds the settings shared by configured programs: station id, unit name, install and log paths,
 * log level and program arguments. ParseCommonHashTable reads these from an INI section. The
 * program name fixed by the constructor is combined with the install path to form ProgramFolder.
 * Parsing also appends station-id, log-level and log-folder switches to ProgramArgs, so it must
 * run before those arguments are used. CheckCommonConfig runs after parsing and returns a message
 * for each missing or invalid value instead of throwing.
 */
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Ini;
using Pelneto.Support;
using System.Collections.Generic;
using System.IO;

namespace SyreLia.Configuration
{
	public class CommonConfig : ICommonConfig
	{
		public string InstallPath { get; protected set; }
		public string StationId { get; protected set; }
		public string OuName { get; protected set; }
		public string CytaviaAlmUri { get; protected set; }
		public int LogLevel { get; protected set; }
		public string LogFolder { get; protected set; }
		public string ProgramName { get; protected set; }
		public bool ProgramDisabled { get; protected set; }
		public string ProgramCommand { get; protected set; }
		public string ProgramFolder { get; protected set; }
		public string ProgramArgs { get; set; }
		public Legion Legion { get; set; }
		protected ConfigurationHelper MyHelper { get; set; }

		public CommonConfig(string internalProgramName, ConfigurationHelper configurationHelper)
		{
			ProgramName = internalProgramName;
			MyHelper = configurationHelper;
		}

		public void ParseCommonHashTable(Section section)
		{
			Preconditions.CheckNotNull(section, "section");

			StationId = ConfigurationParser.GetString(section.Get("station_id", ""), "");
			// OuName is set only when the station id yields one. Otherwise it keeps its earlier
			// value, and CheckCommonConfig reports it if that value is empty.
			Result<string> ouNameResult = StationIdParser.GetOuName(StationId);

			if (ouNameResult.Success)
			{
				OuName = ouNameResult.Value;
			}

			CytaviaAlmUri = ConfigurationParser.GetString(section.Get("cytavia_alm_uri", ""), "");
			InstallPath = ConfigurationParser.GetPath(section.Get("install_path", ""), "");
			LogLevel = ConfigurationParser.GetLogLevel(section.Get("log_level", ""), "info");
			LogFolder = ConfigurationParser.GetPath(section.Get("log_directory", ""), "");
			ProgramArgs = ConfigurationParser.GetString(section.Get("program_args", ""), "");
			ProgramFolder = Path.Combine(InstallPath, ProgramName);
			Legion = ConfigurationParser.GetLegion(ConfigurationParser.GetString(section.Get("legion", ""), ""), Legion.None);

			// In both branches the standard switches end the string. For example, station 12,
			// level 3 and folder C:\logs give -s 12 -n3 -l "C:\logs".
			if (string.IsNullOrWhiteSpace(ProgramArgs))
			{
				ProgramArgs = $"-s {StationId} -n{LogLevel} -l \"{LogFolder}\"";
			}
			else
			{
				ProgramArgs += $" -s {StationId} -n{LogLevel} -l \"{LogFolder}\"";
			}
		}

		/// <summary>
		/// Ispis nevaljanih parametara
		/// </summary>
		public List<string> CheckCommonConfig()
		{
			List<string> errorList = new List<string>();

			if (string.IsNullOrWhiteSpace(StationId) || StationId == "")
			{
				errorList.Add("nije definiran parametar station_id");
			}

			if (string.IsNullOrWhiteSpace(OuName))
			{
				errorList.Add("u stationId nije naveden prefix ou");
			}

			if (string.IsNullOrWhiteSpace(InstallPath))
			{
				errorList.Add("nije definiran parametar install_path");
			}
			else if (!DirectoryEx.Exists(ProgramFolder))
			{
				errorList.Add("ne postoji ProgramFolder '" + ProgramFolder + "'");
			}

			return errorList;
		}
	}
}
