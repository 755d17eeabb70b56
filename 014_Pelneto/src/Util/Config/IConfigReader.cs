namespace Pelneto.Util.Config
{
  public interface IConfigReader
  {
    string FileName { get; }
    string GetValue(string section, string key, string subsection = "");
    string GetValueEx(string section, string key, string defaultValue, string subsection = "");
    bool SectionExists(string section, string subsection = "");
  }
}
