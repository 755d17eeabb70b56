/*
 * Holds one INI section: a type, an optional name and a key/value dictionary in which a repeated
 * key overwrites the earlier value. Merge, AddMissingValuesFrom and MergeCommonSection copy keys
 * from another section, with different rules for keys present in both, and each returns this for
 * chaining.
 */
using System.Collections.Generic;

namespace Pelneto.Ini
{
  public class Section
  {
    #region Public methods

    public string SectionType { get; private set; }

    public string SectionName { get; private set; }

    public Section(string sectionType, string sectionName = "")
    {
      SectionType = sectionType;
      SectionName = sectionName;
      Content = new Dictionary<string, string>();
    }

    public Section Add(string key, string value)
    {
      Content[key] = value;
      return this;
    }

    public string Get(string key, string defaultValue = "")
    {
      string value;

      // ReSharper disable once PossibleNullReferenceException
      if (Content.TryGetValue(key, out value))
      {
        return value;
      }

      return defaultValue;
    }

    /// <summary>
    /// Returns a copy of the keys, so the dictionary can change while a caller iterates the list.
    /// </summary>
    public List<string> Keys
    {
      get
      {
        // ReSharper disable once PossibleNullReferenceException
        var keys = Content.Keys;
        var result = new List<string>(keys.Count);

        foreach (var k in keys)
        {
          result.Add(k);
        }

        return result;
      }
    }

    /// <summary>
    /// With overwrite true, incoming values win; with false, it acts like AddMissingValuesFrom. A
    /// null section changes nothing.
    /// </summary>
    public Section Merge(Section newContent, bool overwrite = true)
    {
      if (newContent != null)
      {
        foreach (var k in newContent.Keys)
        {
          if (overwrite || !Content.ContainsKey(k))
          {
            Content[k] = newContent.Get(k);
          }
        }
      }

      return this;
    }

    public Section AddMissingValuesFrom(Section values)
    {
      if (values != null)
      {
        foreach (var k in values.Keys)
        {
          if (!Content.ContainsKey(k))
          {
            Content[k] = values.Get(k);
          }
        }
      }

      return this;
    }

    /// <summary>
    /// Type db with name main gives "db:main"; a blank name gives just "db".
    /// </summary>
    public string Name()
    {
      return string.IsNullOrWhiteSpace(SectionName) ? SectionType : SectionType + ":" + SectionName;
    }

    /// <summary>
    /// Emits key=value lines joined by CRLF, without a section header.
    /// </summary>
    public string IniContent()
    {
      var list = new List<string>();

      // ReSharper disable once PossibleNullReferenceException
      foreach (var pair in Content)
      {
        list.Add($"{pair.Key}{'='}{pair.Value}");
      }

      return string.Join("\r\n", list);
    }

    /// <summary>
    /// Common values win, except for keys in lowerPriorityCommonParams that this section already
    /// has. For example, this {a=1, b=2}, common {a=9, b=8, c=7} and list [b] give {a=9, b=2, c=7}.
    /// </summary>
    public Section MergeCommonSection(Section commonSection, List<string> lowerPriorityCommonParams)
    {
      if (commonSection != null)
      {
        foreach (var k in commonSection.Keys)
        {
          if (Content.ContainsKey(k))
          {
            if (!lowerPriorityCommonParams.Contains(k))
            {
              Content[k] = commonSection.Get(k);
            }
          }
          else
          {
            Content[k] = commonSection.Get(k);
          }
        }
      }

      return this;
    }

    #endregion

    #region Namespace level properties and methods

    private Dictionary<string, string> Content { get; set; }

    #endregion
  }
}
