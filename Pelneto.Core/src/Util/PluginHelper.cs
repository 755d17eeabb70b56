/*
 * Loads plugin assemblies from a directory tree. The plugin directory, "plugins" by default and
 * resolved against the startup path when relative, is scanned for files that match the search
 * pattern. Each subdirectory is then reduced to the folder name ProgramVersions.GetLastVersion
 * returns for it, and the scan recurses only into that folder. FindAssemblies starts a new list on
 * each call, and files that fail to load are skipped silently.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

using Pelneto.Core;

namespace Pelneto.Util
{
	public class PluginHelper
	{
		protected internal const string DefaultPluginSearchPattern = "*.dll";
		protected internal const string DefaultDirectory = "plugins";

		private List<Assembly> _assembliesFound;
		private List<string> _ignoredDirNames;

		private string _searchPattern;
		private string _pluginDirectory;

		public PluginHelper()
			: this(DefaultDirectory, DefaultPluginSearchPattern)
		{
		}

		public PluginHelper(string pluginDirectory, string searchPattern)
		{
			SearchPattern = searchPattern;
			PluginDirectory = pluginDirectory;
		}

		public string SearchPattern
		{
			get
			{
				return _searchPattern;
			}
			protected set
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					_searchPattern = DefaultPluginSearchPattern;
				}
				else
				{
					_searchPattern = value;
				}
			}
		}

		public string PluginDirectory
		{
			get
			{
				return _pluginDirectory;
			}
			protected set
			{
				string path;
				if (string.IsNullOrWhiteSpace(value))
				{
					path = DefaultDirectory;
				}
				else
				{
					path = value;
				}

				// A relative directory, including the default, is made absolute against
				// SystemInfo.GetStartupPath().
				if (Path.IsPathRooted(path) == false)
				{
					path = Path.GetFullPath(Path.Combine(SystemInfo.GetStartupPath(), path));
				}

				_pluginDirectory = path;
			}
		}

		public List<Assembly> FindAssemblies()
		{
			_assembliesFound = new List<Assembly>();
			_ignoredDirNames = new List<string>();

			RecursiveAddAssemblies(PluginDirectory);

			return _assembliesFound;
		}

		private void RecursiveAddAssemblies(string directoryName)
		{
			// A missing directory is ignored silently, so FindAssemblies returns an empty list
			// when the plugin folder does not exist.
			if (Directory.Exists(directoryName))
			{
				var pluginDirInfo = new DirectoryInfo(directoryName);

				AddAssembliesFromDirectory(pluginDirInfo);

				var dirs = pluginDirInfo.GetDirectories();
				foreach (var dir in dirs)
				{
					if (_ignoredDirNames.Contains(dir.Name) == false)
					{
						var programVersions = new ProgramVersions(dir.FullName);
						var versionDir = programVersions.GetLastVersion();
						// When the result is empty or whitespace, the subdirectory is not entered
						// at all.
						if (string.IsNullOrWhiteSpace(versionDir) == false)     // ne može dobit dir naziv bez / ili \
						{
							RecursiveAddAssemblies(Path.Combine(dir.FullName, versionDir));
						}
					}
				}
			}
		}

		private void AddAssembliesFromDirectory(DirectoryInfo pluginDirInfo)
		{
			// GetFiles searches only this directory's top level; deeper folders are reached
			// through RecursiveAddAssemblies.
			var dlls = pluginDirInfo.GetFiles(SearchPattern);
			if (dlls != null)
			{
				foreach (var dll in dlls)
				{
					try
					{
						// Assembly.LoadFile loads the exact file path; any load failure, such as a
						// file that is not a managed assembly, is swallowed and the file is
						// skipped.
						Assembly asm = Assembly.LoadFile(dll.FullName);
						_assembliesFound.Add(asm);
					}
					catch
					{
					}
				}
			}
		}
	}
}
