/*
 * Splits the text inside an INI section header into a type and a name. Also strips trailing ';' or
 * '//' comments from a line while keeping comment marks that sit inside quoted text.
 */
using System;
using Pelneto.Extensions;


namespace Pelneto.Ini
{
  public static class IniHelper
  {
    // Example "[section_name:section_profil]"

    public static SectionDefinition ParseSectionDefinition(string currentSectionDefinition)
    {
      // With no ':' after the first character, the whole text becomes the type and the name is
      // empty. Otherwise "db:main ; note" gives type "db" and name "main", because only the part
      // after ':' goes through StripComment.
      currentSectionDefinition.CheckNotNull("currentSectionDefinition");

      var sectionType = currentSectionDefinition;
      var sectionName = string.Empty;

      // 1. slučaj [section_name]
      // 2. slučaj [section_name:section_profile]
      var index = currentSectionDefinition.IndexOf(":", StringComparison.OrdinalIgnoreCase);

      if (index > 0) {
        sectionType = currentSectionDefinition.Substring(0, index).Trim();
        
        // Strip comment
        sectionName = StripComment(currentSectionDefinition.Substring(index + 1));
      }

      return new SectionDefinition(sectionType, sectionName);
    }
    
    public static string StripComment(string line)
    {
      if (string.IsNullOrWhiteSpace(line)) {
        return string.Empty;
      }
      
      // ';' is stripped before '//', and the result is trimmed only when text remains after the
      // first pass.
      var s = StripComment(line, ";");
      
      if (s.Length > 0) {
        s = StripComment(s, "//").Trim();
      }
      
      return s;
    }
    
    private static string StripComment(string line, string commentMark)
    {
      var indicesOfPairs = -1;
      var start = 0;
      var loopAgain = false;

      var stringsToDrop = new[] {'"', '\''}; // gnjavaza, "ili '
      
      // 1. Provjeri ima li "ili '      
      // 2.a Ako ima nadi indicies od parnih
      // 2.b Ako su indicies unutar neparnog izbaci komentar
      
      var index = line.IndexOf(commentMark, StringComparison.InvariantCultureIgnoreCase);
           
      // A line with no mark is returned unchanged, and a mark at position 0 makes the whole line a
      // comment.
      if (index < 0) {
        return line;
      }
      
      if (index == 0) {
        return string.Empty;
      }
                
      // For each quote character, quote pairs are scanned, and when a pair encloses the mark the
      // search moves past the closing quote. E.g. in 'a "x;y" ;c' the ';' at 4 lies between quotes
      // 2 and 6, so the ';' at 8 is used and 'a "x;y" ' is kept.
      foreach (var stringToDrop in stringsToDrop) {
        int indexCorrrect;

        do {
          loopAgain = false;

          while ((start = line.IndexOf(stringToDrop, indicesOfPairs + 1)) > -1) {
            indicesOfPairs = line.IndexOf(stringToDrop, start + 1);

            if (indicesOfPairs == -1) {
              break;
            }

            if (indicesOfPairs > index) {
              loopAgain = true;
              break;
            }
          }
        
          if (!loopAgain && (start == -1 || indicesOfPairs == -1 || start > index)) {
            break;
          }

          indexCorrrect = line.IndexOf(commentMark, indicesOfPairs + 1, StringComparison.InvariantCultureIgnoreCase);

          if (indexCorrrect > -1) {
            index = indexCorrrect;
          }
        } while (indexCorrrect > -1);

        
        if (loopAgain) {
          break;
        }
      }
      
      if (!loopAgain) {
        line = line.Substring(0, index);
      }
      
      return line;      
    }
  }
}
