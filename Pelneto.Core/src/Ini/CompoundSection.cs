/*
 * Holds the sections of one section type, keyed by section name, each one a Section built for this
 * type. Sections can be added, read by name (missing ones give null or the default value), listed,
 * and merged in from another instance. In a merge, sections with the same name are merged, and new
 * ones are taken over as the same objects.
 */
using System.Collections.Generic;


namespace Pelneto.Ini
{
  public class CompoundSection
  {
    public string SectionType { get; private set; }

    private Dictionary<string, Section> Sections { get; set; }
    
    public CompoundSection(string sectionType)
    {
      SectionType = sectionType;
      Sections = new Dictionary<string, Section>();
    }
    
    /// <summary>
    /// Replaces any section already stored under sectionName; when no section is given, a new empty
    /// one of this SectionType is stored.
    /// </summary>
    public CompoundSection AddSection(string sectionName, Section section = null)
    {
      Sections[sectionName] = section != null ? section : new Section(SectionType, sectionName);
      return this;
    }

    public Section GetSection(string sectionName = "")
    {
      Section section;
      
      return Sections.TryGetValue(sectionName, out section) ? section : null;
    }
    
    public string GetValue(string key, string defaultValue = "", string sectionName = "")
    {
      var section = GetSection(sectionName);
      
      return section != null ? section.Get(key, defaultValue) : defaultValue;
    }

    public List<string> SectionNames
    {
      get
      {
        var keys = Sections.Keys;
        
        // Returns a new list, so callers can change it without touching the dictionary.
        var result = new List<string>(keys.Count);

        foreach (var key in keys) {
          result.Add(key);
        }

        return result;
      }
    }

    public CompoundSection Merge(CompoundSection newCompoundSection)
    {
      if (newCompoundSection != null) {
        foreach (var sectionName in newCompoundSection.SectionNames) {
          Section section;
          
          if (Sections.TryGetValue(sectionName, out section)) {
            section.Merge(newCompoundSection.GetSection(sectionName), true);
          }
          else {
            Sections[sectionName] = newCompoundSection.GetSection(sectionName);
          }
        }
      }

      return this;
    }

  }
}
