using Pelneto.Extensions;
using Pelneto.FileSystem;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Pelneto.Core
{
  /// <summary>
  /// Klasa za rad s verzijama ALTEVIA programa koji koriste SemanticVersion sustav. 
  /// Podrazumijeva se da se verzije instaliraju u direktorij određen verzionim brojem 
  /// programskih komponenti.
  /// </summary>
  public class ProgramVersions
  {
    /// <summary>
    /// Inicijalna putanja StartDir značajnih za rad programa.
    /// </summary>
    public string StartupPath { get; protected set; }

    /// <summary>
    /// Naziv programa kojeg tražimo u inicijalnoj putanji StartDir u direktorijima koji predstavljaju verzije.
    /// </summary>
    public string ProgramName { get; protected set; }

    /// <summary>
    /// Što god se događa s verzijama vezano je uz StartupPath.
    /// </summary>
    /// <param name="path">Putanja gdje se čuva jedan program s odgovarajućim verzijama.</param>
    public ProgramVersions(string path)
    {
      // Only stores the path; the disk is first read on the first query.
      StartupPath = path;
    }      

    /// <summary>
    /// Što god se događa s verzijama vezano je uz StartupPath.
    /// </summary>
    /// <param name="path">Putanja gdje se čuva jedan program s odgovarajućim verzijama.</param>
    /// <param name="programName">Ime programa za koji se traže verzije.</param>
    public ProgramVersions(string path, string programName)
    {
      StartupPath = path;
      ProgramName = programName;
    }   

    public static string GetAssemblyVersion(string assemblyFullName)
    {
      return FileVersionInfo.GetVersionInfo(assemblyFullName).FileVersion;
    }

    public static string GetAssemblyProductVersion(string assemblyFullName)
    {
      return FileVersionInfo.GetVersionInfo(assemblyFullName).ProductVersion;
    }

    public static string GetAssemblyDescription(string assemblyFullName)
    {
      return FileVersionInfo.GetVersionInfo(assemblyFullName).FileDescription;
    }

    /// <summary>
    /// Cache of versions found under StartupPath, sorted ascending. It is null until the first
    /// query fills it and is never refreshed.
    /// </summary>
    private List<SemanticVersion> _versionsOnDisk;
    /// <summary>
    /// Zadnja verzija direktorija na disku je trenutna.
    /// </summary>
    /// <returns>Zadnja prema SemanticVersion verzija diska, upotrebljava se kao trenutna verzija programa</returns>
    public string GetLastVersion()
    {
      if (_versionsOnDisk == null)
      {
        GetSortedVersionSubdirectories();
      }

      if (_versionsOnDisk.Count < 1)
      {
        return string.Empty;
      }

      return _versionsOnDisk[_versionsOnDisk.Count - 1].ToString();
    }

    public bool Exists(string version)
    {
      // An unreadable string yields null. The cached list never holds null because the scan skips
      // it, so the answer is then false.
      return Exists(SemanticVersionConverter.GuessSemanticVersion(version, true));
    }

    public bool Exists(SemanticVersion version)
    {
      if (_versionsOnDisk == null)
      {
        GetSortedVersionSubdirectories();
      }

      return _versionsOnDisk.Contains(version);
    }

    /// <summary>
    /// Dohvati sve verzije koje imaju isti direktorij kao StartupPath.
    /// </summary>
    private void GetSortedVersionSubdirectories()
    {
      // Assigned only after sorting, so _versionsOnDisk is either null or complete and ordered. If
      // listing throws, it stays null and the next query retries.
      var _localVersionsOnDisk = new List<SemanticVersion>();
      string[] versions = DirectoryEx.GetDirectories(StartupPath);
      foreach (string dirName in versions)
      {
        // izbaciti verziju .z2
        string dirVersion = Path.GetFileName(dirName);
        // Names ending in ".z2" are skipped; the ordinal check is case-sensitive.
        if (!dirVersion.EndsWith(".z2", StringComparison.Ordinal))
        {
          SemanticVersion ver = SemanticVersionConverter.GuessSemanticVersion(dirVersion, false);
          // Folder names GuessSemanticVersion cannot read come back null and are ignored.
          if (ver != null)
          {
            // ovdje dodatno testiramo da postoji direktorij dirName u kojem se nalazi datoteka ProgramName
            if (!string.IsNullOrWhiteSpace(ProgramName))
            {
              // With ProgramName blank, every readable folder counts. Otherwise the folder must
              // hold a file matching ProgramName, used as a search pattern.
              string filePath = Path.Combine(StartupPath, dirVersion);
              string[] files = DirectoryEx.GetFiles(filePath, ProgramName, SearchOption.TopDirectoryOnly);
              if (files == null || files.Length < 1)
              {
                continue;
              }
            }
            _localVersionsOnDisk.Add(ver);
          }
        }
      }
      // Callers depend on ascending order: the last element is the newest, and GetLastVersions
      // takes index ranges.
      _localVersionsOnDisk.Sort();
      _versionsOnDisk = _localVersionsOnDisk;
    }

    /// <summary>
    /// Retrieves an array of string version numbers from StartupPath, executed on a per-copy basis.
    /// </summary>
    /// <param name="maxLastVersions">Get only maxLastVersions versions, default -1, i.e. all versions</param>
    /// <param name="lastVersionString">If maxLastVersions is specified, get only maxLastVersions versions ending with this version</param>
    /// <returns>A list of versions, starting with the lowest</returns>
    public List<SemanticVersion> GetLastVersions(int maxLastVersions = -1, string lastVersionString = "")
    {
      if (_versionsOnDisk == null)
      {
        GetSortedVersionSubdirectories();
      }

      // sve verzije ili samo zadnjih naveden broj
      if (maxLastVersions > 0)
      {
        SemanticVersion lv = SemanticVersionConverter.GuessSemanticVersion(lastVersionString, false);
        if (lv != null)
        {
          int lastVersionIndex = _versionsOnDisk.IndexOf(lv);
          // nema te verzije
          if (lastVersionIndex < 0)
          {
            // A readable version that is not on disk gives null, not an empty list.
            return null;
          }
          // još maxLastVersions unazad
          if (maxLastVersions <= lastVersionIndex)
          {
            // Example: versions v0..v4, lastVersionString v3 (index 3) and maxLastVersions 2 give
            // GetRange(2, 2) = v2, v3. With maxLastVersions 5, v0..v3 is returned.
            return _versionsOnDisk.GetRange(lastVersionIndex - maxLastVersions + 1, maxLastVersions);
          }
          else
          {
            // nema još maxLastVersions unazad, nego od nule
            return _versionsOnDisk.GetRange(0, lastVersionIndex + 1);
          }
        }
        else
        {
          if (_versionsOnDisk.Count > maxLastVersions)
          {
            // dohvati zadnje verzije
            return _versionsOnDisk.GetRange(_versionsOnDisk.Count - maxLastVersions, maxLastVersions);
          }
        }
      }
      // Reached for maxLastVersions <= 0, or for an unparseable lastVersionString with no more
      // than maxLastVersions versions. This is the cached list itself, not a copy; the GetRange
      // results above are new lists.
      return _versionsOnDisk;
    }

    /// <summary>
    /// Retrieves an array of string version numbers from startupPath, executed on a per-copy basis.
    /// </summary>
    /// <param name="fromVersion">Version from where we compute</param>
    /// <returns>An ReadOnlyCollection of string representations of SemanticVersion numbers, newers than passed version, starting with the lowest</returns>
    public ReadOnlyCollection<string> GetNewerVersions(string fromVersion)
    {
      List<string> returnValue = new List<string>();
      if (_versionsOnDisk == null)
      {
        GetSortedVersionSubdirectories();
      }
      // Parsed with the flag true, as in Exists; the directory scan and GetVersions pass false.
      SemanticVersion fromVer = SemanticVersionConverter.GuessSemanticVersion(fromVersion, true);
      if (fromVer == null)
      {
        for (int i = 0; i < _versionsOnDisk.Count; i++)
        {
          returnValue.Add(_versionsOnDisk[i].ToString());
        }
        return returnValue.AsReadOnly();
      }

      // verzije časno vodimo kao objekte verzija, tj. kao SemanticVersion
      for (int i = 0; i < _versionsOnDisk.Count; i++)
      {
        SemanticVersion ver = _versionsOnDisk[i];
        // Strictly newer: a version equal to fromVersion is excluded.
        if (fromVer.CompareTo(ver) < 0)
        {
          returnValue.Add(ver.ToString());
        }
      }
      return returnValue.AsReadOnly();
    }

    /// <summary>
    /// Retrieves an array of string version numbers from startupPath, executed on a per-copy basis.
    /// </summary>
    /// <param name="fromVersion">Version from where we compute, if empty, every version up to "toVersion"</param>
    /// <param name="toVersion">Last version for computation, if empty, every version from "fromVersion" up</param>
    /// <returns>An ReadOnlyCollection of string representations of SemanticVersion numbers, between "fromVerstion" and "toVersion", starting with the lowest</returns>
    public ReadOnlyCollection<string> GetVersions(string fromVersion, string toVersion)
    {
      List<string> returnValue = new List<string>();
      if (_versionsOnDisk == null)
      {
        GetSortedVersionSubdirectories();
      }
      SemanticVersion fromVer = SemanticVersionConverter.GuessSemanticVersion(fromVersion, false);
      SemanticVersion toVer = SemanticVersionConverter.GuessSemanticVersion(toVersion, false);

      bool fromIsOK = fromVer != null;
      bool toIsOK = toVer != null;

      // All versions are returned only when both bounds are unreadable. A single null bound is
      // left open.
      if (!fromIsOK && !toIsOK)
      {
        for (int i = 0; i < _versionsOnDisk.Count; i++)
        {
          returnValue.Add(_versionsOnDisk[i].ToString());
        }
        return returnValue.AsReadOnly();
      }
      // ok, veza između ta dva je sljedeća
      for (int i = 0; i < _versionsOnDisk.Count; i++)
      {
        SemanticVersion ver = _versionsOnDisk[i];
        // The range is (from, to], from exclusive and to inclusive. A null bound is never
        // dereferenced because its OK flag is tested first.
        if ((!fromIsOK || fromVer.CompareTo(ver) < 0)
          && ((!toIsOK)
            || (toIsOK && toVer.CompareTo(ver) >= 0)))
        {
          returnValue.Add(ver.ToString());
        }
      }
      return returnValue.AsReadOnly();
    }

    /// <summary>
    /// Vrati najnoviju verziju iz liste string/verzija (npr. dir listing), prema SemanticVersion
    /// </summary>
    public static string GetLastVersion(List<string> dirListing)
    {
      Preconditions.CheckNotNull(dirListing, nameof(dirListing));
      List<SemanticVersion> versions = new List<SemanticVersion>();
      foreach (string version in dirListing)
      {
        // Unreadable entries are skipped; with none left, the result is string.Empty.
        SemanticVersion sv = SemanticVersionConverter.GuessSemanticVersion(version, false);
        if (sv != null)
        {
          versions.Add(sv);
        }
      }
      if (versions.Count < 1)
      {
        return string.Empty;
      }
      versions.Sort();
      // Returns the parsed version's ToString(), not the listing entry itself.
      return versions[versions.Count - 1].ToString();
    }

    /// <summary>
    /// Vrati najnoviju verziju iz liste string/verzija (npr. dir listing), prema SemanticVersion
    /// </summary>
    public static string GetLastVersion(IDirectoryEntry[] dirListing)
    {
      Preconditions.CheckNotNull(dirListing, nameof(dirListing));
      List<SemanticVersion> versions = new List<SemanticVersion>();
      foreach (IDirectoryEntry dirEntry in dirListing)
      {
        SemanticVersion sv = SemanticVersionConverter.GuessSemanticVersion(dirEntry.Name, false);
        if (sv != null)
        {
          versions.Add(sv);
        }
      }
      if (versions.Count < 1)
      {
        return string.Empty;
      }
      versions.Sort();
      return versions[versions.Count - 1].ToString();
    }

    /// <summary>
    /// Neke verzije .Net Framework sadrže puni naziv koji uključuje i build i revision kao što je "v2.0.50727" dok druge to ne sadrže
    /// kao što je "4.0.30319". Ova funkcija govori da mora postojati točno jedan (1) direktorij koji ima traženu verziju.
    /// Ne jedan direktorij - prazan string, više direktorija - prazan string, inače pronađena (popunjena) verzija direktorija
    /// Ovakva funkcija ima smisla samo prilikom ili prije testiranja uz pomoć ReadFile.
    /// </summary>
    /// <param name="programPath">path which contains the directory</param>
    /// <param name="runtimeVersion">version we are looking for in the directory name</param>
    /// <returns></returns>
    public static string OldVersionWorkaround(string programPath, string runtimeVersion)
    {
      // The exact folder wins. Only if it is missing is a unique prefix match tried, e.g. "v2.0"
      // finding "v2.0.50727".
      string returnValue = Path.Combine(programPath, runtimeVersion);
      if (!DirectoryEx.Exists(returnValue))
      {
        string[] dirs = DirectoryEx.GetDirectories(programPath, runtimeVersion + '*', SearchOption.TopDirectoryOnly);
        // No match or several matches give string.Empty.
        if (dirs.Length != 1)
        {
          return string.Empty;
        }
        returnValue = dirs[0];
      }
      return returnValue;
    }
  }
}
