/*
 * Declares manifest types: the outcome of checking one file, and a handler exposing program and
 * manifest metadata plus key/value additions for three sections, read from a folder with a success
 * flag.
 */
using System.Collections.Generic;
using Pelneto.Hash;


namespace Pelneto.Manifest
{
  public enum ManifestFileStatus
  {
    OK,
    Missing,
    WrongHash
  }


  public interface IManifestAddHandler
  {
    string ManifestVersion { get; }
    string ProgramName { get; }
    string ProgramVersion { get; }
    string ManifestAddsFolder { get; }
    Dictionary<string, string> ProgramSectionAdds { get; }
    Dictionary<string, string> ManifestSectionAdds { get; }
    Dictionary<string, string> FilesSectionAdds { get; }
    bool ReadAdds(string addsFolder);
  }


  public interface IManifestManager
  {
  }
}
