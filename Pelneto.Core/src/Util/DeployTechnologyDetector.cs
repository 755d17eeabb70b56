using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Pelneto.Core;
using Pelneto.Extensions;

namespace Pelneto.Util
{
	/// <summary>
	/// Class DeployTechnologyDetector.
	/// </summary>
	public static class DeployTechnologyDetector
	{
		/// <summary>
		/// Deploy technology string from file.
		/// </summary>
		/// <param name="assemblyFullName">Full name of the assembly.</param>
		/// <returns>string.</returns>
		public static string DeployTechnologyStringFromFile(string assemblyFullName)
		{
			var title = FileVersionInfo.GetVersionInfo(assemblyFullName).ProductName;
			return DeployTechnologyStringFromTitle(title);
		}

		/// <summary>
		/// Deploy technology from file.
		/// </summary>
		/// <param name="assemblyFullName">Full name of the assembly.</param>
		/// <returns>DeployTechnology.</returns>
		public static DeployTechnology DeployTechnologyFromFile(string assemblyFullName)
		{
			var title = FileVersionInfo.GetVersionInfo(assemblyFullName).ProductName;
			return DeployTechnologyFromTitle(title);
		}

		/// <summary>
		/// Deploy technology string from title.
		/// </summary>
		/// <param name="title">The title.</param>
		/// <returns>string.</returns>
		/// <exception cref="ArgumentException">Argument null</exception>
		public static string DeployTechnologyStringFromTitle(string title)
		{
			Preconditions.CheckNotNull(title, nameof(title));

			// The framework tag is expected as the last dot-separated part of the product name.
			string[] lastTitleParts = title.Split('.');

			// A name without any dot carries no tag and gives an empty string.
			if (lastTitleParts.Length < 2)
			{
				return string.Empty;
			}

			string lastTitle = lastTitleParts[lastTitleParts.Length - 1];

			// If last is 0 title acc.Core.ie.net40.0 for ie.Core
			if (lastTitle == "0")
			{
				// A trailing "0" belongs to a dotted tag such as net8.0, so the part before it is
				// joined back on: "x.net8.0" gives "net8.0".
				lastTitle = lastTitleParts[lastTitleParts.Length - 2] + "." + lastTitle;
			}

			switch (lastTitle)
			{
				case "net40":
					return "net40";
				case "net45":
				case "net47":
				case "net48":
				case "net461":
				case "net472":
				case "net481":
					// Every .NET Framework 4.5 and later build maps to the one "net45" value.
					return "net45";
				case "net80":
				case "net8.0": return "net8.0";
				case "net90":
				case "net9.0": return "net9.0";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Deploy technology from title.
		/// </summary>
		/// <param name="title">The title.</param>
		/// <returns>DeployTechnology.</returns>
		public static DeployTechnology DeployTechnologyFromTitle(string title)
		{
			return Parse(DeployTechnologyStringFromTitle(title));
		}

		// Signal build configuration
		/// <summary>
		/// Parses the specified build.
		/// </summary>
		/// <param name="build">The build.</param>
		/// <returns>DeployTechnology.</returns>
		public static DeployTechnology Parse(string build)
		{
			// Enum.TryParse is case-sensitive here, and an empty string fails, giving Unknown;
			// dots are removed to match enum names, so "net8.0" is parsed as "net80".
			if (Enum.TryParse(build?.Replace(".", string.Empty), out DeployTechnology configuration))
			{
				return configuration;
			}

			return DeployTechnology.Unknown;
		}

		/// <summary>
		/// Checks the deploy technology.
		/// </summary>
		/// <param name="deployTechnology">The deploy technology.</param>
		/// <returns>string.</returns>
		public static string CheckDeployTechnology(string deployTechnology)
		{
			if (String.IsNullOrWhiteSpace(deployTechnology))
			{
				return string.Empty;
			}
			// Dots are removed to match enum names, so "net8.0" is checked as "net80".
			deployTechnology = deployTechnology.Replace(".", string.Empty);

			// Are there valid values
			var valids = new List<string>(Enum.GetNames(typeof(DeployTechnology)));
			// Unknown is a parse result, not a valid setting, so it is never returned as valid.
			valids.Remove(DeployTechnology.Unknown.ToString());

			if (valids.Contains(deployTechnology))
			{
				return deployTechnology;
			}

			return string.Empty;
		}
	}
}
