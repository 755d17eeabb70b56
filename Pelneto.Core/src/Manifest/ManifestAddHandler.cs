using Pelneto.ContentIO;
using System.Collections.Generic;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.Log;
using System;
using System.IO;
using Pelneto.Ini;

namespace Pelneto.Manifest
{
    /// <summary>
    /// Instalacijski dodatak, plug-in osnutak...
    /// </summary>
    public class ManifestAddHandler : IManifestAddHandler
	{
        private readonly ILogger _logger = null;
        private readonly IContentFileReader _contentFileReader = null;

        /// <summary>
        /// Gets the manifest version.
        /// </summary>
        /// <value>
        /// The manifest version.
        /// </value>
        public string ManifestVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// Program name, required to deternime the right manifest file to add.
        /// </summary>
        /// <value>
        /// The name of the program.
        /// </value>
        public string ProgramName
		{
			get; private set;
		}

		/// <summary>
		/// Program version, required to determine the right manifest file to add,
		/// as program can run on various OS and framework versions.
		/// </summary>
		/// <value>
		/// The program version.
		/// </value>
		public string ProgramVersion
		{
			get; private set;
		}

		/// <summary>
		/// Gets the mainfest adds folder.
		/// </summary>
		/// <value>
		/// The mainfest adds folder.
		/// </value>
		public string ManifestAddsFolder
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the program section adds.
		/// </summary>
		/// <value>
		/// The installing reporter section adds.
		/// </value>
		public Dictionary<string, string> ProgramSectionAdds
		{
			get; private set;
		}

		/// <summary>
		/// Gets the manifest section adds.
		/// </summary>
		/// <value>
		/// The publishing reporter section adds.
		/// </value>
		public Dictionary<string, string> ManifestSectionAdds
		{
			get; private set;
		}

		/// <summary>
		/// Gets the files section adds.
		/// </summary>
		public Dictionary<string, string> FilesSectionAdds
		{
			get; private set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ManifestAddHandler" /> class.
		/// </summary>
		/// <param name="contentFileReader">The content file reader.</param>
		/// <param name="logger">The logger.</param>
		/// <param name="programName">Name of the program.</param>
		/// <param name="programVersion">The version.</param>
		/// <param name="manifestVersion">The manifest version.</param>
		public ManifestAddHandler(IContentFileReader contentFileReader, ILogger logger, string programName,
			string programVersion, string manifestVersion = "1.0")
        {
			_contentFileReader = contentFileReader;
            _logger = logger;

            ProgramName = programName;
            ProgramVersion = programVersion;
            ManifestVersion = manifestVersion;
        }

        /// <summary>
        /// Reads manifest addition informations.
        /// </summary>
        /// <param name="addsFolder">The manifest additions folder.</param>
        /// <returns>True on success, false if no adds found.</returns>
        public bool ReadAdds(string addsFolder)
		{
			// Method name used as a prefix in log messages.
			string fn = "ManifestAddHandler.ReadAdds";
			if (string.IsNullOrWhiteSpace(addsFolder))
			{
				// Nothing is logged for an empty folder; a missing folder is logged below.
				return false; // No point to even bother reading...
			}

			if (!DirectoryEx.Exists(addsFolder))
			{
				_logger.LogDebug($"{fn} ne postoji {addsFolder}");
				return false;
			}

            // Lokalna dat folder - tu su random manifest additions
            // Trazi npr. program_1.1.1.manifest.txt...
            foreach (string randomAdd in SearchFiles(ProgramName, ProgramVersion))
			{
				// Imamo putanju na foru u lokalnom folderu
				// ovo je additions.manifest.txt
				string addsPath = Path.Combine(addsFolder, randomAdd);

				// Missing candidate files are skipped silently; only files that exist are read.
				if (FileEx.Exists(addsPath))
				{
                    _logger.LogDebug($"{fn} reading {addsPath}");

					// Imamo izvjesno dodatak
					IniReader iniReader = new IniReader(_contentFileReader);

					try
					{
						// A parse error in any file stops the whole read with false, but entries
						// merged from earlier files stay in the dictionaries.
						iniReader.Read(addsPath);
					}
					catch (IniException ex)
					{
						_logger.LogException(string.Empty, ex);
						return false;
					}

                    CompoundSection subEntry;

                    // [manifest]
                    subEntry = iniReader.GetNamedSubSections("manifest");
                    if (subEntry != null)
                    {
                        // Only the unnamed section under [manifest] is merged.
                        Section manifestSubEntry = subEntry.GetSection(string.Empty);
                        if (manifestSubEntry != null)
                        {
                            // The dictionaries are created only when a matching section is found,
                            // so they stay null when none is read; callers must check for null.
                            if (ManifestSectionAdds == null)
                            {
                                ManifestSectionAdds = new Dictionary<string, string>();
                            }

                            // Dodaj na doljenje kljuceve u broko publishinga
                            foreach (var kv in manifestSubEntry.Keys)
                            {
                                // Indexer assignment lets a duplicate key replace the earlier
                                // value instead of throwing.
                                ManifestSectionAdds[kv] = manifestSubEntry.Get(kv);
                            }
                        }
                    }

					// [program]
					subEntry = iniReader.GetNamedSubSections("program");
					if (subEntry != null)
					{
						Section programSubEntry = subEntry.GetSection(string.Empty);
						if (programSubEntry != null)
						{
                            if (ProgramSectionAdds == null)
							{
								ProgramSectionAdds = new Dictionary<string, string>();
							}

                            // Dodaj na doljenje kljuceve u broko publishinga
                            foreach (var kv in programSubEntry.Keys)
                            {
                                ProgramSectionAdds[kv] = programSubEntry.Get(kv);
                            }
                        }
					}

					// [files]
					CompoundSection filesSubEntry = iniReader.GetNamedSubSections("files");
					if (filesSubEntry != null)
					{
						Section section = filesSubEntry.GetSection(string.Empty);
						if (section != null)
						{
							if (FilesSectionAdds == null)
							{
								FilesSectionAdds = new Dictionary<string, string>();
							}

							// Dodaj na doljenje kljuceve u broko publishinga
							foreach (var kv in section.Keys)
							{
								FilesSectionAdds[kv] = section.Get(kv);
							}
						}
					}
				}
			}

			// Also true when the folder exists but no candidate file was found.
			return true;
		}

        /// <summary>
        /// Builds the candidate manifest addition file names for the program:
        /// "name.manifest.txt", "name_Major.manifest.txt", "name_Major.Minor.manifest.txt",
        /// and, where the version has them, "name_Major.Minor.Build.manifest.txt" and
        /// "name_Major.Minor.Build.Revision.manifest.txt".
        /// </summary>
        /// <param name="programName">Name of the program.</param>
        /// <param name="programVersion">Version of the program.</param>
        /// <returns>The search strings as list.</returns>
        private static List<string> SearchFiles(string programName, string programVersion)
        {
            string file;
            Version ver;
            List<string> programNamesAndVersions;

            // Any extension on the program name is dropped, so "myapp.exe" gives "myapp".
            file = Path.GetFileNameWithoutExtension(programName);
            // Throws if the version string is null or not a valid version with at least two parts,
            // before any file is checked.
            ver = new Version(programVersion);

            // Moguci obrasci manifest fileova su slijedeceg dougleta:
            programNamesAndVersions = new List<string>
            {
                // ... "server.manifest.txt"
                file + ".manifest.txt",

                // ... "myapp_3.manifest.txt"
                file + "_" + ver.Major + ".manifest.txt",

                // ... "myapp_3.4.manifest.txt"
                file + "_" + ver.Major  + "." + ver.Minor + ".manifest.txt",
            };

            // ... "myapp_3.4.512.manifest.txt"
            if (ver.Build >= 0)
            {
                programNamesAndVersions.Add(file + "_" + ver.Major  + "." + ver.Minor + "." + ver.Build + ".manifest.txt");

                // ... "myapp_3.4.512.3.manifest.txt"
                if (ver.Revision >= 0)
                {
                    programNamesAndVersions.Add(file + "_" + ver.Major + "." + ver.Minor + "." + ver.Build + "." + ver.Revision + ".manifest.txt");
                }
            }

            return programNamesAndVersions;
        }
    }
}
