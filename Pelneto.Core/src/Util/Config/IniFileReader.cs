/*
 * Reads INI text into a two-level table: _configHash maps each section name to a Hashtable that
 * holds string values and, for headers written as [section:sub], nested subsection Hashtables.
 * ParseIniFile or ParseIni must run first, since each creates a fresh table that every getter
 * reads and that replaces any earlier parse. Parse walks the text line by line, skipping blanks
 * and ';' comments, splitting keys from values, collecting multiline blocks and recursing into
 * include files, which write into the same table. GetValue throws on anything missing, while
 * GetValueEx falls back to a supplied default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Pelneto.Extensions;
using Pelneto.Log;

namespace Pelneto.Util.Config
{
    public class IniFileReader : IConfigReader
    {
        private const string MultilineStartSequence = "<<<";
        private const string IncludeFileKeyword = "include";
        private const string DefaultSection = "global";
        private readonly ILogger _logger;
        private Hashtable _configHash;
        /// <summary>
        /// Names are stored upper-cased so IsIgnoredFileName can compare file names without regard
        /// to case.
        /// </summary>
        private readonly List<string> _ignoredFileNames; //uppercase!

        #region public properties

        public string FileName { get; private set; }

        #endregion

        #region constructors
        public IniFileReader(ILogger logger = null,
                           List<string> ignoredFileNames = null)
        {
            FileName = string.Empty;
            _logger = logger;
            // A null logger becomes a NullLogger, so the exceptions below can always be given a
            // logger.
            if (_logger == null)
                _logger = new NullLogger();
            _ignoredFileNames = new List<string>();
            if (ignoredFileNames != null)
            {
                foreach (var fileName in ignoredFileNames)
                {
                    _ignoredFileNames.Add(fileName.ToUpperInvariant());
                }
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// If there is no key and section throw ConfigException with proper message
        /// </summary>
        public string GetValue(string section, string key, string subsection = "")
        {
            // A blank subsection means the value is looked up directly in the section; otherwise
            // the subsection's own table is searched.
            Hashtable hash = (Hashtable)_configHash[section];
            if (hash == null)
            {
                throw new ConfigSectionDoNotExistException("Ne postoji sekcija " + section + " INI datoteke " + FileName, _logger);
            }
            if (!string.IsNullOrWhiteSpace(subsection))
            {
                hash = (Hashtable)hash[subsection];
                if (hash == null)
                {
                    throw new ConfigSectionDoNotExistException($"Ne postoji sekcija {section}:{subsection} INI datoteke {FileName}", _logger);
                }
            }

            if (hash.ContainsKey(key))
            {
                return (string)hash[key];
            }
            throw new ConfigKeyDoNotExistException($"Ne postoji {key} u sekciji {section} INI datoteke {FileName}", _logger);
        }

        /// <summary>
        /// Any missing section, subsection or key yields defaultValue instead of an exception.
        /// </summary>
        public string GetValueEx(string section, string key, string defaultValue, string subsection = "")
        {
            Hashtable hash = (Hashtable)_configHash[section];
            if (hash != null)
            {
                if (!string.IsNullOrWhiteSpace(subsection))
                {
                    hash = (Hashtable)hash[subsection];
                    if (hash == null)
                        return defaultValue;
                }

                if (hash.ContainsKey(key))
                {
                    return ((string)hash[key]);
                }
                return defaultValue;
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns the sections whose names start with one of the given names.
        /// For each matching section the value is the section data.
        /// </summary>
        public Hashtable GetNamedSections(List<string> sectionNames)
        {
            Hashtable namedSections = new Hashtable();
            if (sectionNames == null || sectionNames.Count == 0)
            {
                return namedSections;
            }
            int sectionCount = sectionNames.Count;
            string[] sectionStart = new string[sectionCount];
            int[] sectionLength = new int[sectionCount];
            for (int i = 0; i < sectionCount; i++)
            {
                sectionStart[i] = sectionNames[i];
                sectionLength[i] = sectionNames[i].Length;
            }

            // The test is an ordinal prefix match, so the name "db" selects "db", "db2" and
            // "dbmain". Each result maps the full section name to the section's own Hashtable.
            foreach (string section in _configHash.Keys)
            {
                for (int i = 0; i < sectionCount; i ++)
                {
                    if (section.Length >= sectionLength[i])
                    {
                        string sectionPart = section.Length > sectionLength[i] ? section.Substring(0, sectionLength[i]) : section;
                        if (sectionPart == sectionStart[i])
                        {
                            namedSections[section] = _configHash[section];                            
                        }
                    }                    
                }                
            }
            return namedSections;
        }

        public bool SectionExists(string section, string subsection = "")
        {
            Hashtable hash = (Hashtable)_configHash[section];
            if (hash == null)
                return false;
            if (string.IsNullOrWhiteSpace(subsection))
                return true;
            return hash.Contains(subsection);
        }

        public ReadOnlyCollection<string> GetSubSections(string sectionName)
        {
            List<string> subSections = new List<string>();
            Hashtable section = (Hashtable)_configHash[sectionName];
            if (section != null)
            {
                // Keys and subsections share one table, so subsections are told apart by having a
                // Hashtable as their value.
                foreach (DictionaryEntry pair in section)
                {
                    if (pair.Value is Hashtable)
                        subSections.Add((string)pair.Key);
                }
            }
            return subSections.AsReadOnly();
        }

        public Hashtable GetSection(string sectionName)
        {
            return (Hashtable)_configHash[sectionName];
        }

        public void AddIgnoredFileName(string fileName)
        {
            Preconditions.CheckNotNull(fileName, nameof (fileName));
            _ignoredFileNames.Add(fileName.ToUpperInvariant());
        }

        private bool IsIgnoredFileName(string fileName)
        {
            // Only the file-name part is compared, so "conf/local.ini" and "LOCAL.INI" both match
            // an ignored "local.ini".
            string ignoredFileName = Path.GetFileName(fileName).ToUpperInvariant();
            return _ignoredFileNames.Contains(ignoredFileName);    
        }

        public void ParseIniFile(string fileName)
        {
                // FileName is used in error messages and as the base directory for relative
                // include paths.
                FileName = fileName;
                _configHash = new Hashtable();
                using (StreamReader configFile = new StreamReader(FileName))
                {
                    Parse(configFile, new List<string>());
                }
        }

        /// <summary>
        /// FileName is not changed here, so messages and relative includes still use whatever
        /// FileName held before. includedFiles lets include directives be served from supplied
        /// readers, matched by the exact include value, before the disk is tried.
        /// </summary>
        public void ParseIni(TextReader sourceText, Dictionary<string, TextReader> includedFiles = null)
        {
            Preconditions.CheckNotNull(sourceText, nameof(sourceText));
            _configHash = new Hashtable();
            Parse(sourceText, new List<string>(), includedFiles);
        }

        private void Parse(TextReader sourceText, List<string> useOnlySections, Dictionary<string, TextReader> includedFiles = null)
        {
            Hashtable currentSection = null;
            string line;
            string currentValue = string.Empty;
            string currentKey = string.Empty;
            string multilineFinishSequence = string.Empty;
            bool multiline = false;
            bool ignoreSection = false;
            // Counted per reader, so in an included file the number refers to that file.
            int lineIndex = 0; //da znam za koju liniju je greška

            while ((line = sourceText.ReadLine()) != null)
            {
                lineIndex++;
                int i = 0;

                while (line.Length > i && char.IsWhiteSpace(line[i]))
                {
                    i++;
                }

                // Inside a multiline block, blank lines and lines starting with ';' are kept as
                // content.
                if (line.Length <= i && !multiline)
                    continue; //blank line

                if (!multiline && line[i] == ';')
                {
                    continue; //comment line
                }
                // While a section is being skipped, only headers are examined; a header for the
                // default section or one listed in useOnlySections ends the skip.
                if (ignoreSection)
                {
                    if (line[i] == '[')
                    {
                        int n = line.IndexOf(']', i);
                        if (n <= 0)
                            continue;
                        string sectionName = line.Substring(i + 1, n - i - 1).Trim();
                        ignoreSection = false;
                        if (sectionName != DefaultSection && !useOnlySections.Contains(sectionName))
                        {
                            ignoreSection = true;
                            continue;
                        }
                        AddSection(sectionName);
                    }
                    continue;
                }

                if (multiline)
                {
                    // The terminator is matched from column 0 ignoring case, so an indented
                    // terminator line is stored as content.
                    if (line.StartsWith(multilineFinishSequence, StringComparison.InvariantCultureIgnoreCase))
                    {
                        multiline = false;
                        // Drops the trailing "\r\n" added after the last content line. A value
                        // with no content lines is stored as an empty string.
                        if (currentSection != null) currentSection[currentKey] = currentValue.Length >= 2 ? currentValue.Substring(0, currentValue.Length - 2) : currentValue;
                        continue;
                    }
                    // Each content line gets "\r\n"; for lines "a" and "b" the stored value is
                    // "a\r\nb".
                    currentValue = currentValue + line + "\r\n";
                    continue;
                }

                // Repeated headers reuse the existing section, so its keys merge and later values
                // overwrite earlier ones. Text after ']' is ignored.
                if (line[i] == '[')
                {
                    int n = line.IndexOf(']', i);
                    if (n == -1)
                    {
                        throw new ConfigInvalidInputException($"Red {lineIndex} INI datoteke {FileName}: nedostaje {']'}", _logger);
                    }
                    currentSection = AddSection(line.Substring(i + 1, n - i - 1).Trim());
                }
                else
                {
                    // j is the delimiter length skipped before the value: 1 for '=' or a space, 3
                    // for "<<<".
                    int j = 1;
                    // '=' takes priority, so "k = <<<END" stores the plain value "<<<END" rather
                    // than starting a block; the block form is "k <<<END". Without either, the
                    // first space splits "name value" into key "name" and value "value".
                    int n = line.IndexOf('=', i);
                    if (n == -1)
                    {
                        n = line.IndexOf(MultilineStartSequence, i, StringComparison.OrdinalIgnoreCase);
                        if (n == -1)
                        {
                            // the space is the last fallback delimiter
                            n = line.IndexOf(' ', i);
                            if (n < 0)
                            {
                                throw new ConfigInvalidInputException($"Red {lineIndex} INI datoteke {FileName}: nije dobar format {line}", _logger);
                            }
                        }
                        else
                        {
                            multiline = true;
                            j = MultilineStartSequence.Length;
                        }
                    }

                    currentKey = line.Substring(i, n - i).Trim();
                    currentValue = StripComment(line.Substring(n + j));

                    if (multiline)
                    {
                        // The text after "<<<" (comments stripped) becomes the terminator; an
                        // empty one is rejected as malformed.
                        multiline = currentValue.Length > 0;
                        if (multiline)
                        {
                            multilineFinishSequence = currentValue;
                            currentValue = string.Empty;
                        }
                        else
                        {
                            throw new ConfigInvalidInputException($"Red {lineIndex} INI datoteke {FileName}: nije dobar format {line}", _logger);
                        }
                    }
                    else if (currentKey == IncludeFileKeyword)
                    {
                        if (!IsIgnoredFileName(currentValue))
                        {
                            TextReader textReader;
                            if (includedFiles != null && includedFiles.TryGetValue(currentValue, out textReader))
                            {
                                Parse(textReader, useOnlySections, includedFiles);
                            }
                            else
                            {
                                // Relative paths resolve against the directory of FileName.
                                if (!Path.IsPathRooted(currentValue))
                                {
                                    currentValue = Path.Combine(Path.GetDirectoryName(FileName), currentValue);
                                }
                                using (StreamReader includedFile = new StreamReader(currentValue))
                                {
                                    Parse(includedFile, useOnlySections);
                                }
                            }
                        }
                    }
                    else if (currentSection != null)
                    {
                        currentSection[currentKey] = currentValue;
                    }
                }
            }
        }

        /// <summary>
        /// Cuts the value at the first ';' and then at the first "//" that is not inside a
        /// double-quoted span, and trims the rest. For ' "x;y" ;z' the first ';' falls inside the
        /// quotes and survives, the second is cut, giving '"x;y"' with its quotes kept.
        /// </summary>
        private static string StripComment(string line)
        {
            int comment;
            int startQuote;
            int endQuote = -1;
            while ((comment = line.IndexOf(";", endQuote + 1, StringComparison.InvariantCultureIgnoreCase)) > 0)
            {
                // Skips past every complete quoted span that ends before the comment marker; the
                // loop stops at the first span that reaches past it.
                while ((startQuote = line.IndexOf('"', endQuote + 1)) >= 0
                        && (endQuote = line.IndexOf('"', startQuote + 1)) > 0 && endQuote <= comment)
                {
                }
                // The marker is cut only when no quoted span encloses it; otherwise the outer loop
                // searches again after the closing quote.
                if (startQuote == -1 || endQuote == -1 || startQuote > comment)
                {
                    line = line.Substring(0, comment);
                    break;
                }
            }
            // Reset so the "//" search starts from the beginning of the already shortened text.
            endQuote = -1;
            while ((comment = line.IndexOf("//", endQuote + 1, StringComparison.InvariantCultureIgnoreCase)) > 0)
            {
                while ((startQuote = line.IndexOf('"', endQuote + 1)) >= 0
                        && (endQuote = line.IndexOf('"', startQuote + 1)) > 0 && endQuote <= comment)
                {
                }
                if (startQuote == -1 || endQuote == -1 || startQuote > comment)
                {
                    line = line.Substring(0, comment);
                    break;
                }
            }
            return line.Trim();
        }

        /// <summary>
        /// Splits "section:sub" at the first colon and creates whatever tables are missing,
        /// returning the table that following keys go into. "db:main" yields the "main" table
        /// nested inside "db"; a name with no colon, or one that starts with a colon, is treated as
        /// a whole section name.
        /// </summary>
        private Hashtable AddSection(string currentSectionDefinition)
        {
            string section = currentSectionDefinition;
            string subsection = string.Empty;
            int colonIndex = currentSectionDefinition.IndexOf(":", StringComparison.OrdinalIgnoreCase);
            if (colonIndex > 0)
            {
                section = currentSectionDefinition.Substring(0, colonIndex).Trim();
                subsection = StripComment(currentSectionDefinition.Substring(colonIndex + 1));
            }
            var currentSection = (Hashtable)_configHash[section];
            if (currentSection == null)
            {
                currentSection = new Hashtable();
                _configHash[section] = currentSection;
            }
            if (string.IsNullOrWhiteSpace(subsection))
            {
                return currentSection;
            }
            
            var currentSubSection = (Hashtable)currentSection[subsection];
            if (currentSubSection == null)
            {
                currentSubSection = new Hashtable();
                currentSection[subsection] = currentSubSection;
            }
            return currentSubSection;
        }
    }
        #endregion
}
