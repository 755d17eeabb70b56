/*
 * Parses INI text into an IniContent and answers lookups on it. Read loads a file, through the
 * IContentFileReader when one was given and otherwise through ContentReader, or it loads a
 * TextReader; either way it replaces any earlier content. MergeIni parses more text into the
 * existing content, so it needs a prior Read. Parse works line by line and tracks the current
 * section, a multi-line value collected until its end marker, and whether a filtered-out section
 * is being skipped. Include lines parse another text, from the supplied readers or from disk, and
 * merge it in, unless its bare file name is on the ignore list.
 */
using System;
using System.Collections.Generic;
using Pelneto.ContentIO;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using System.IO;

namespace Pelneto.Ini
{
  public class IniReader : IIniReader
  {
    #region Public properties

    public string FileName { get; private set; }

    #endregion

    #region IIniReader interface implementation

    /// <summary>
    /// Ignored names are stored upper-cased so IsIgnoredFileName can compare them without regard to
    /// case.
    /// </summary>
    public IniReader(IContentFileReader contentReader,
                       List<string> ignoredFileNames = null)
    {
      _contentReader = contentReader;

      _ignoredFileNames = new List<string>();

      if (ignoredFileNames != null)
      {
        foreach (var s in ignoredFileNames)
        {
          _ignoredFileNames.Add(s.ToUpperInvariant());
        }
      }
    }

    /// <summary>
    /// Without a content reader, Read(string) opens files through ContentReader.CreateFileReader.
    /// </summary>
    public IniReader(List<string> ignoredFileNames = null)
    {
      _ignoredFileNames = new List<string>();

      if (ignoredFileNames != null)
      {
        foreach (var s in ignoredFileNames)
        {
          _ignoredFileNames.Add(s.ToUpperInvariant());
        }
      }
    }

    /// <summary>
    /// Missing content, a blank argument, or a section type or section that does not exist yields
    /// defaultValue. A blank sectionName selects the unnamed section, so GetValue("db", "host")
    /// reads key host from the section of type db with name "".
    /// </summary>
    public string GetValue(string sectionType, string key, string defaultValue = "", string sectionName = "")
    {
      if (_content == null)
      {
        return defaultValue;
      }

      if (string.IsNullOrWhiteSpace(sectionType))
      {
        return defaultValue;
      }

      if (string.IsNullOrWhiteSpace(key))
      {
        return defaultValue;
      }

      var compoundSection = _content.GetCompoundSection(sectionType);

      if (compoundSection == null)
      {
        return defaultValue;
      }

      if (string.IsNullOrWhiteSpace(sectionName))
      {
        sectionName = "";
      }

      var section = compoundSection.GetSection(sectionName);

      if (section == null)
      {
        return defaultValue;
      }

      return section.Get(key, defaultValue);
    }

    /// <summary>
    /// A null sectionNames returns the stored compound section itself. Otherwise a new compound
    /// section holds only the listed names that exist, which may be none.
    /// </summary>
    public CompoundSection GetNamedSubSections(string sectionType, List<string> sectionNames = null)
    {
      if (string.IsNullOrWhiteSpace(sectionType))
      {
        return null;
      }

      var compoundSection = _content.GetCompoundSection(sectionType);

      if (compoundSection == null)
      {
        return null;
      }

      if (sectionNames == null)
      {
        return compoundSection;
      }

      var selectedSections = new CompoundSection(sectionType);

      foreach (var s in sectionNames)
      {
        var section = compoundSection.GetSection(s);

        if (section != null)
        {
          selectedSections.AddSection(s, section);
        }
      }

      return selectedSections;
    }

    /// <summary>
    /// IniReader.Read 
    /// Throws IniException
    /// </summary>
    public void Read(string fileName)
    {
      // Set before parsing so that error messages and relative includes use this name.
      FileName = fileName;

      using (TextReader sourceText = _contentReader != null ? _contentReader.CreateTextReader(FileName) : ContentReader.CreateFileReader(FileName))
      {
        _content = Parse(fileName, sourceText);
      }
    }

    public void Read(TextReader sourceText, string fileName = "", 
                       Dictionary<string, TextReader> includedFiles = null)
    {
      // ReSharper disable once PossibleNullReferenceException
      sourceText.CheckNotNull(nameof(sourceText));

      // With an empty fileName, relative includes not found in includedFiles resolve against the
      // current directory.
      FileName = fileName;
      _content = Parse(fileName, sourceText, null, includedFiles);
    }

    // ReSharper disable once RedundantNameQualifier
    private IniContent Parse(string fileName, 
                               TextReader sourceText, 
                               List<string> useOnlySections = null, 
                               Dictionary<string, TextReader> includedFiles = null
                               )
    {
      var content = new IniContent(Path.GetFileNameWithoutExtension(fileName), fileName);
      Section section = null;
      SectionDefinition sectionDefinition;

      string buffer;
      string parameterName = string.Empty;
      string parameterValue = string.Empty;
      string endMultiline = string.Empty;
      bool readMultiline = false;
      bool skipSection = false;
      int lineNo = 0;

      while ((buffer = sourceText.ReadLine()) != null)
      {
        lineNo++;

        // i ends at the first non-blank character, or at the line length for a blank line.
        int i = 0;
        for (; buffer.Length > i; i++)
        {
          if (!char.IsWhiteSpace(buffer, i))
          {
            break;
          }
        }

        // Blank lines are dropped, except inside a multi-line value, where they become empty lines
        // of that value.
        if (buffer.Length <= i && !readMultiline)
        {
          continue;
        }

        // A ';' starts a comment only when it is the first non-blank character, and never inside a
        // multi-line value.
        if (!readMultiline && buffer[i] == ';')
        {
          continue;
        }

        // While a filtered-out section is being skipped, every line is ignored until the next
        // header with a closing bracket, which is checked against the filter again.
        if (skipSection)
        {
          if (buffer[i] == '[')
          {
            var sectionEnd = buffer.IndexOf(']', i);

            if (sectionEnd > 0)
            {
              var fullSectionName = buffer.Substring(i + 1, sectionEnd - i - 1).Trim();
              skipSection = false;

              // The section named global is always kept, whatever useOnlySections holds.
              if (fullSectionName != "global" && useOnlySections != null && !useOnlySections.Contains(fullSectionName))
              {
                skipSection = true;
                continue;
              }

              sectionDefinition = IniHelper.ParseSectionDefinition(fullSectionName);
              section = content.AddSection(sectionDefinition).GetSection(sectionDefinition.SectionName);
            }
          }
        }
        else
        {
          if (readMultiline)
          {
            // The end marker must match at the very start of the raw line, ignoring case, so an
            // indented marker counts as content. The CRLF after the last line is cut off, so lines
            // a and b before the marker give "a\r\nb".
            if (buffer.StartsWith(endMultiline, StringComparison.InvariantCultureIgnoreCase))
            {
              readMultiline = false;
              section?.Add(parameterName, parameterValue.Length >= 2 ? parameterValue.Substring(0, parameterValue.Length - 2) : parameterValue);
            }
            else
            {
              parameterValue = parameterValue + buffer + "\r\n";
            }
          }
          else
          {
            if (buffer[i] == '[')
            {
              var sectionEnd = buffer.IndexOf(']', i);

              // Outside skip mode, a header without ']' is an error.
              if (sectionEnd == -1)
              {
                throw new IniException($"Red {lineNo} INI datoteke {FileName}: nedostaje {']'}");
              }

              var fullSectionName = buffer.Substring(i + 1, sectionEnd - i - 1).Trim();

              if (fullSectionName != "global" && useOnlySections != null && !useOnlySections.Contains(fullSectionName))
              {
                skipSection = true;
                continue;
              }

              sectionDefinition = IniHelper.ParseSectionDefinition(fullSectionName);
              // The keys that follow are added to the section returned here.
              section = content.AddSection(sectionDefinition).GetSection(sectionDefinition.SectionName);
            }
            else
            {
              // Separators are tried in order: '=', then '<<<' for a multi-line value, then a
              // space. In "k=a<<<b" the '=' wins; in "k value" the name is k.
              var sepLength = 1;

              // ReSharper disable once InvertIf
              var separator = buffer.IndexOf('=', i);
              if (separator == -1)
              {
                separator = buffer.IndexOf("<<<", i,
                  StringComparison.OrdinalIgnoreCase);

                if (separator == -1)
                {
                  separator = buffer.IndexOf(' ', i);
                  if (separator < 0)
                  {
                    throw new IniException($"Red {lineNo} INI datoteke {FileName}: nije dobar format {buffer}");
                  }
                }
                else
                {
                  readMultiline = true;
                  sepLength = "<<<".Length;
                }
              }

              // The name is trimmed. After '<<<', the text that follows becomes the end marker
              // below.
              parameterName = buffer.Substring(i, separator - i).Trim();
              parameterValue = IniHelper.StripComment(buffer.Substring(separator + sepLength));

              if (readMultiline)
              {
                // Without end-marker text the value could never end, so it is an error.
                readMultiline = parameterValue.Length > 0;
                if (readMultiline)
                {
                  endMultiline = parameterValue;
                  parameterValue = string.Empty;
                }
                else
                {
                  throw new IniException("multiline end missing", FileName, lineNo, buffer);
                }
              }
              else
              {
                // Only the exact, lower-case name include triggers inclusion. The value is the
                // path, or the includedFiles key, of the text to include.
                if (parameterName == "include")
                {
                  if (!IsIgnoredFileName(parameterValue))
                  {
                    TextReader sourceText2;

                    // A supplied reader is looked up by the value exactly as written, before any
                    // path is built. Nested includes keep using the same dictionary.
                    if (includedFiles != null && includedFiles.TryGetValue(parameterValue, out sourceText2))
                    {
                      var included = Parse(parameterValue, sourceText2, useOnlySections, includedFiles);
                      content.Merge(included);
                    }
                    else
                    {
                      // A text without a folder of its own (an in-memory include, MergeIni) takes the
                      // top-level file's folder.
                      var baseFile = !string.IsNullOrWhiteSpace(fileName) && !string.IsNullOrEmpty(Path.GetDirectoryName(fileName)) ? fileName : FileName;
                      // A rooted path, or no usable base file, leaves the value as written, so it
                      // resolves against the current directory.
                      if (!Path.IsPathRooted(parameterValue) && !string.IsNullOrWhiteSpace(baseFile))
                      {
                        parameterValue = Path.Combine(Path.GetDirectoryName(baseFile) ?? string.Empty, parameterValue);
                      }

                      using (StreamReader streamReader = new StreamReader(parameterValue))
                      {
                        // Includes read from disk are parsed without includedFiles, so their own
                        // includes are always read from disk.
                        var included = Parse(parameterValue, streamReader, useOnlySections);
                        content.Merge(included);
                      }
                    }
                  }
                }
                else
                {
                  // Keys that appear before any header are dropped, since section is still null.
                  section?.Add(parameterName, parameterValue);
                }
              }
            }
          }
        }
      }

      return content;
    }

    public Result MergeIni(string sourceText, string fileName = "", List<string> useOnlySections = null)
    {
      // Blank text fails without parsing.
      if (string.IsNullOrWhiteSpace(sourceText))
      {
        return Result.Fail("IniReader.MergeIni sourceText je prazan");
      }

      using (var reader = new StringReader(sourceText))
      {
        return MergeIni(reader, fileName, useOnlySections);
      }
    }

    public Result MergeIni(TextReader sourceText, string fileName = "", List<string> useOnlySections = null)
    {
      // Merging needs content from an earlier Read.
      if (_content == null)
      {
        return Result.Fail("IniReader.MergeIni poziv ide nakon parsiranja INI datoteke");
      }

      // ReSharper disable once PossibleNullReferenceException
      if (sourceText == null)
      {
        return Result.Fail("IniReader.MergeIni sourceText je prazan");
      }

      // Only IniException becomes a failed Result. Other exceptions, such as one from opening a
      // missing include file, propagate.
      try
      {
        var iniContent = Parse(fileName, sourceText, useOnlySections);
        _content.Merge(iniContent);
      }
      catch (IniException ex)
      {
        return Result.Fail("IniReader.MergeIni exception " + ex.Message);
      }

      return Result.Ok();
    }

    #endregion

    #region Private methods
    private bool IsIgnoredFileName(string fileName)
    {
      // Compares bare file names ignoring case, so "conf/Local.ini" matches an ignored
      // "local.ini".
      return _ignoredFileNames.Contains(Path.GetFileName(fileName).ToUpperInvariant());
    }

    #endregion

    #region Private fields

    private readonly IContentFileReader _contentReader;
    private readonly List<string> _ignoredFileNames;
    private IniContent _content;

    #endregion
  }
}
