/*
 * Declares the INI reading contract. A reader loads a file, or text with optional included files
 * keyed by name, and looks up values by section type, key and optional section name, falling back
 * to a default. It can also merge further INI text, from a string or a TextReader, limited to
 * chosen sections, and reports the merge as a Result.
 */
using System.Collections.Generic;
using System.IO;
using Pelneto.FailureHandling;


namespace Pelneto.Ini
{
  public interface IIniReader
  {
    string FileName { get; }
    string GetValue(string sectionType, string key, string defaultValue = "", string sectionName = "");
    CompoundSection GetNamedSubSections(string sectionType, List<string> sectionNames = null);
    void Read(string fileName);
    void Read(System.IO.TextReader sourceText, string fileName = "", Dictionary<string, System.IO.TextReader> includedFiles = null);
    Result MergeIni(string sourceText, string fileName = "", List<string> useOnlySections = null);
    Result MergeIni(TextReader sourceText, string fileName = "", List<string> useOnlySections = null);
  }


  public interface IIniModifier
  {
  }
}
