using System;
using System.Collections.Generic;
using System.IO;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;


namespace Pelneto.Ini
{
  public class IniModifier : IIniModifier
  {
    private string _fileName;

    public Result SimpleModifyIni(string fileName, Dictionary<SectionDefinition, Dictionary<string, string>> valuesToSet)
    {
      // 1. writing
      _fileName = fileName;
      var tmpFile = fileName + ".tmp";
      
      if (FileSystemWrapper.FileDelete(tmpFile, false).Failure) {
        return Result.Fail($"IniModifier.SimpleModifyIni cannot delete {tmpFile}");
      }

      // Up to three attempts in total. An exception on the last attempt returns a failure instead
      // of throwing.
      var retryWhenIOException = 2;

      if (!FileEx.Exists(_fileName)) {
        // kreiraj file
      
        do {
          try {
            using (var writerNew = new StreamWriter(tmpFile)) {
              var setResult = SetParams(writerNew, valuesToSet);

              if (setResult.Failure) {
                return setResult;
              }
            }

            break;

          }
          catch (Exception e) {
            if (retryWhenIOException < 1) {
              return Result.Fail($"IniModifier.SimpleModifyIni cannot write {tmpFile} {e.Message}");
            }
          }
        } while (retryWhenIOException-- > 0);
      }
      else {
        // izmjeni postojeći file sa novim vrijednostima
          
        do {
          try {
            using (var writer = new StreamWriter(tmpFile)) {
              using (var reader = new StreamReader(_fileName)) {
                var setResult = SetParams(reader, writer, valuesToSet);
                
                if (setResult.Failure) {
                  return setResult;
                }
              }
            }

            break;

          }
          catch (Exception e) {
            if (retryWhenIOException < 1) {
              return Result.Fail($"IniModifier.SimpleModifyIni cannot write {tmpFile} {e.Message}");
            }
          }
        } while (retryWhenIOException-- > 0);
        
      }

      return FileSystemWrapper.FileMove(tmpFile, fileName);
    }
    
    public Result<string> SimpleModifyString(string inText, Dictionary<SectionDefinition, Dictionary<string, string>> valuesToSet)
    {
      // Cleared so that error messages from a string run do not name the last file that was
      // processed.
      _fileName = string.Empty;
      
      using (var writer = new StringWriter()) {
        using (var reader = new StringReader(inText)) {
          var result = SetParams(reader, writer, valuesToSet);
                
          if (result.Failure) {
            return Result.Fail<string>(result.Error);
          }

          return Result.Ok(writer.ToString());
        }
      }
    }
    
    /// <summary>
    /// Copies the input line by line and replaces the keys listed in valuesToSet. Blank lines, ';'
    /// comments, multi-line blocks of keys that are not replaced, and sections that are not listed,
    /// are written as they are. Listed sections that are never found are appended at the end.
    /// </summary>
    private Result SetParams(TextReader inTextReader, TextWriter outTextWriter, Dictionary<SectionDefinition, Dictionary<string, string>> valuesToSet)
    {
      string line; 
      var sectionDefinition = new SectionDefinition(string.Empty, string.Empty);

      var ignoreMultiLineData = false; 
      var multiLineEnd = string.Empty; 
      var skipWrite = false; // skip cijeli section
      var dropMultiLineData = false; // multi-line block of a replaced key is not written
      var lineno = 0; 
      var wroteSections = new List<SectionDefinition>(); // za snimanje izmjenjenih sekcija
      
      while ((line = inTextReader.ReadLine()) != null) {        
        lineno++;
        var ln = line.Length;
        
        // skip blank line but write it
        var i = 0;   // skip white space
          
        while (ln > i  &&  char.IsWhiteSpace(line[i])) {
          i++;
        }

        if (ln <= i) {
          if (!(ignoreMultiLineData && dropMultiLineData)) {
            outTextWriter.WriteLine(line);
          }
          continue;
        }

        var c = line[i];
        
        // skip comment
        // write comment as is
        if (c == ';'  &&  ignoreMultiLineData == false) {
          outTextWriter.WriteLine(line);
          continue;
        }
    
        // Inside a "key<<<END" block, every line up to and including the one that starts with END
        // is copied (dropped when its key is replaced) without being parsed.
        if (ignoreMultiLineData) {
          // check for end of multiLine definition
          if (line.StartsWith(multiLineEnd, StringComparison.InvariantCultureIgnoreCase)) {
            ignoreMultiLineData = false;
          }

          if (dropMultiLineData) {
            continue;
          }
          
          outTextWriter.WriteLine(line);
          continue;
        }
        
        if (c == '[') {
          var indexSectionEnd = line.IndexOf(']', i);
          
          if (indexSectionEnd == -1) {
            return Result.Fail($"Red {lineno} INI datoteke {_fileName}: nedostaje {']'}"); 
          }
          
          // slozi sekciju
          sectionDefinition = IniHelper.ParseSectionDefinition(line.Substring(i+1, indexSectionEnd - i - 1).Trim());

          // sekcija koja se ne pise, ostaviti kao sto je bilo
          skipWrite = !valuesToSet.ContainsKey(sectionDefinition);
          
          outTextWriter.WriteLine(line);
          continue;
        }
        
        if (skipWrite) {
          // stara sekcija koja se ne mijenja
          outTextWriter.WriteLine(line);
          continue;
        }
        
        // postavljanje postojećih parametara u ini file
        if (string.IsNullOrWhiteSpace(sectionDefinition.SectionType)) {
          return Result.Fail($"Red {lineno} INI datoteke {_fileName}: {sectionDefinition.SectionType} je prazan"); 
        }

        // stara sekcija koja treba mijenjati vrijednosti
        var keysAndValues = valuesToSet[sectionDefinition];

        // All new values for a section are written before its first key line, rather than where
        // the old keys were.
        if (!wroteSections.Contains(sectionDefinition)) {
          // zapisi nove vrijednosti u file        
          foreach (var newKey in keysAndValues.Keys) {
            outTextWriter.WriteLine($"{newKey}={keysAndValues[newKey]}");
          }
          
          wroteSections.Add(sectionDefinition);
        }
        
        var length = 1;
        var indexOfEqual = line.IndexOf('=', i);
        var lineContainsMultiLineString = false;

        // The separator is tried as '=', then '<<<', then a space. A line with none of these fails
        // the whole run.
        if (indexOfEqual == -1) { // no key=value
          indexOfEqual = line.IndexOf("<<<", i, StringComparison.OrdinalIgnoreCase); // no key<<<value

          if (indexOfEqual == -1) {
            indexOfEqual = line.IndexOf(' ', i);

            if (indexOfEqual < 0) {
              return Result.Fail($"Red {lineno} INI datoteke {_fileName}: nije dobar format {line}");
            }
          }
          else {
            lineContainsMultiLineString = true;
            length = "<<<".Length;
          }
        }
        
        var key = line.Substring(i, indexOfEqual - i).Trim();

        // Lines whose keys are being replaced are dropped, because the new values were already
        // written above. A replaced multi-line block is dropped together with its body lines.
        if (!keysAndValues.ContainsKey(key)) {
          // ne želim taj key more!
          var p = IniHelper.StripComment(line.Substring(indexOfEqual + length));

          if (lineContainsMultiLineString) {
            ignoreMultiLineData = p.Length > 0;
            
            if (ignoreMultiLineData) {
              multiLineEnd = p;
              dropMultiLineData = false;
            }
            else {
              return Result.Fail($"Red {lineno} INI datoteke {_fileName}: multiline end missing in {line}");
            }

            outTextWriter.WriteLine(line);
          }
          else {
            outTextWriter.WriteLine(line);
          }
        } else {
          // skip, nova vrijednost već napisana u blocku `foreach (var key in keysAndValues.Keys)` iznad
          if (lineContainsMultiLineString) {
            multiLineEnd = IniHelper.StripComment(line.Substring(indexOfEqual + length));
            ignoreMultiLineData = multiLineEnd.Length > 0;
            dropMultiLineData = true;
          }
        }
      }

      // 2. write missing
      foreach (var section in valuesToSet.Keys) {
        if (!wroteSections.Contains(section)) {
          var keysAndValues = valuesToSet[section];

          // A section with no values is not appended at all, so it gets no header.
          if (keysAndValues.Count >= 1) {
            outTextWriter.WriteLine();
            
            if (string.IsNullOrWhiteSpace(section.SectionName)) {
              outTextWriter.WriteLine($"{'['}{section.SectionType}{']'}");
            }
            else {
              outTextWriter.WriteLine($"{'['}{section.SectionType}{":"}{section.SectionName}{']'}");
            }
          
            foreach (var key in keysAndValues.Keys) {
              outTextWriter.WriteLine($"{key}={keysAndValues[key]}");
            }
          }
        }
      }

      return Result.Ok();
    }
      
    /// <summary>
    /// Used when the file does not exist yet. Every section is written with its header. Unlike the
    /// append step above, keys are written even if the header was skipped, but that loop is empty
    /// in that case.
    /// </summary>
    private Result SetParams(TextWriter outTextWriter, Dictionary<SectionDefinition, Dictionary<string, string>> valuesToSet)
    {
      foreach (var section in valuesToSet.Keys) {
        var keysAndValues = valuesToSet[section];
   
        if (keysAndValues.Count >= 1) {
          outTextWriter.WriteLine();

          if (string.IsNullOrWhiteSpace(section.SectionName)) {
            outTextWriter.WriteLine($"{'['}{section.SectionType}{']'}");
          }
          else {
            outTextWriter.WriteLine($"{'['}{section.SectionType}{":"}{section.SectionName}{']'}");
          }
        }

        foreach (var key in keysAndValues.Keys) {
          outTextWriter.WriteLine(key + "=" + keysAndValues[key]);
        }
      }
      
      return Result.Ok();
    }
  }
}
