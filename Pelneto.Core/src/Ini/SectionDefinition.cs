/*
 * Value key naming one INI section by type and name, used as a dictionary key. Both parts are
 * compared with case-sensitive ordinal equality, so "db:Main" and "db:main" are different keys.
 */
using System;


namespace Pelneto.Ini
{
  public struct SectionDefinition : IEquatable<SectionDefinition>
  {
    public string SectionType { get; private set; }
    public string SectionName { get; private set; }

    public SectionDefinition(string sectionType, string sectionName)
    {
      SectionType = sectionType;
      SectionName = sectionName;
    }

    public override bool Equals(object obj)
    {
      if (obj is SectionDefinition) {
        var sect = (SectionDefinition) obj;
        return sect.SectionName == SectionName && sect.SectionType == SectionType;
      }

      return false;
    }

    public override int GetHashCode()
    {
      // Both strings must be non-null to hash, and default(SectionDefinition) leaves them null.
      return SectionType.GetHashCode() ^ SectionName.GetHashCode();
    }

    public static bool operator ==(SectionDefinition left, SectionDefinition right)
    {
      return left.Equals(right);
    }

    public static bool operator !=(SectionDefinition left, SectionDefinition right)
    {
      return !(left == right);
    }

    public bool Equals(SectionDefinition other)
    {
      return SectionType == other.SectionType && SectionName == other.SectionName; 
    }
  }
}
