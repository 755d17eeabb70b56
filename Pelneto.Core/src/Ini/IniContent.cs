/*
 * Models a whole INI document as a map from section type to the CompoundSection that holds every
 * section of that type, e.g. "[db:main]" and "[db:backup]" both sit under "db". Sections are
 * registered from parsed SectionDefinitions and values are looked up by type, name and key.
 * Another document can be merged in type by type through CompoundSection.Merge.
 */
using System.Collections.Generic;


namespace Pelneto.Ini
{
  public class IniContent
  {
    public string IniName { get; set; }
    
    public string IniPath { get; set; }
    
    private readonly Dictionary<string, CompoundSection> _content;

    public IniContent(string iniName, string iniPath = "")
    {
      IniName = iniName;
      IniPath = iniPath;
      _content = new Dictionary<string, CompoundSection>();
    }

    /// <summary>
    /// Unlike CompoundSection.AddSection, an existing section with the same type and name is kept,
    /// not replaced. The container returned is the stored one, so callers can add to it directly.
    /// </summary>
    public CompoundSection AddSection(SectionDefinition sectionDefinition)
    {
      if (_content.TryGetValue(sectionDefinition.SectionType, out var compoundSection)) {
        if (compoundSection.GetSection(sectionDefinition.SectionName) == null) {
          compoundSection.AddSection(sectionDefinition.SectionName);
        }

        return compoundSection;
      }

      compoundSection = new CompoundSection(sectionDefinition.SectionType);
      compoundSection.AddSection(sectionDefinition.SectionName);
      _content.Add(sectionDefinition.SectionType, compoundSection);

      return compoundSection;
    }

    public CompoundSection GetCompoundSection(string sectionType)
    {
      return _content.TryGetValue(sectionType, out var compundSection) ? compundSection : null;
    }
    
    public string GetValue(string key, string sectionType, string defaultValue = "", string sectionName = "")
    {
      // A missing type or name yields null here, so the default value is returned.
      var section = GetCompoundSection(sectionType)?.GetSection(sectionName);

      return section != null ? section.Get(key, defaultValue) : defaultValue;
    }

    public List<string> SectionTypes
    {
      get
      {
        var keys = _content.Keys;
        
        var result = new List<string>(keys.Count);

        foreach (var key in keys) {
          result.Add(key);
        }

        return result;
      }
    }

    public IniContent Merge(IniContent newIniContent)
    {
      if (newIniContent != null) {
        foreach (var sectionType in newIniContent.SectionTypes) {
          if (_content.TryGetValue(sectionType, out var compundSection)) {
            compundSection.Merge(newIniContent.GetCompoundSection(sectionType));
          }
          else {
            // A type absent here adopts the other document's container object itself, so later
            // changes through either document show in both.
            _content[sectionType] = newIniContent.GetCompoundSection(sectionType);
          }
        }
      }

      return this;
    }
  }
}
