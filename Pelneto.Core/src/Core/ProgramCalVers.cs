using Pelneto.FailureHandling;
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
  /// Klasa za rad s verzijama ALTEVIA programa koji koriste verzioni sustav po CalVer. 
  /// Podrazumijeva se da se verzije instaliraju u direktorij određen verzionim brojem 
  /// programskih komponenti.
  /// </summary>
  public class ProgramCalVers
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
    public ProgramCalVers(string path)
    {
      // Only stores the path; the disk is first read on the first query. ProgramName stays null,
      // so every parseable folder counts.
      StartupPath = path;
    }

    /// <summary>
    /// Što god se događa s verzijama vezano je uz StartupPath.
    /// </summary>
    /// <param name="path">Putanja gdje se čuva jedan program s odgovarajućim verzijama.</param>
    /// <param name="programName">Ime programa za koji se traže verzije.</param>
    public ProgramCalVers(string path, string programName)
    {
      StartupPath = path;
      ProgramName = programName;
    }

    /// <summary>
    /// Reads the file's version resource through FileVersionInfo, not the loaded assembly's
    /// metadata.
    /// </summary>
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
    /// query fills it and is never refreshed, so folders added or removed later are not seen by
    /// this instance.
    /// </summary>
    private List<CalVer> _versionsOnDisk;

    /// <summary>
    /// Zadnja verzija direktorija na disku je trenutna.
    /// </summary>
    /// <returns>Zadnja  versija diska, upotrebljava se kao trenutna verzija programa</returns>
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
      // An unparseable string gives false without reading the disk.
      Result<CalVer> semanticVersion = CalVer.Create(version);

      if (semanticVersion.Failure)
      {
        return false;
      }

      return Exists(semanticVersion.Value);
    }

    public bool Exists(CalVer version)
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
      // The list is built locally and assigned only after sorting, so _versionsOnDisk is either
      // null or complete and ordered. If listing throws, it stays null and the next query retries.
      var _localVersionsOnDisk = new List<CalVer>();
      string[] versions = DirectoryEx.GetDirectories(StartupPath);

      foreach (string dirName in versions)
      {
        // izbaciti verziju .z2
        string dirVersion = Path.GetFileName(dirName);

        // Folder names ending in ".z2" are skipped. The check is ordinal, so it is case-sensitive.
        if (!dirVersion.EndsWith(".z2", StringComparison.Ordinal))
        {
          Result<CalVer> res = CalVer.Create(dirVersion);

          if (res.Success)
          {
            CalVer ver = res.Value;

            // ovdje dodatno testiramo da postoji direktorij dirName u kojem se nalazi datoteka ProgramName
            if (!string.IsNullOrWhiteSpace(ProgramName))
            {
              // With ProgramName blank, every folder whose name parses counts. Otherwise the
              // folder must hold a file matching ProgramName, which is a search pattern and may
              // contain wildcards.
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
      // Callers depend on this ascending order: the last element is the newest, and
      // GetLastVersions takes index ranges from it.
      _localVersionsOnDisk.Sort();
      _versionsOnDisk = _localVersionsOnDisk;
    }

    /// <summary>
    /// Retrieves an array of string version numbers from StartupPath, executed on a per-copy basis.
    /// </summary>
    /// <param name="maxLastVersions">Get only maxLastVersions versions, default -1, i.e. all versions</param>
    /// <param name="lastVersionString">If maxLastVersions is specified, get only maxLastVersions versions ending with this version</param>
    /// <returns>A list of versions, starting with the lowest</returns>
    public List<CalVer> GetLastVersions(int maxLastVersions = -1, string lastVersionString = "")
    {
      if (_versionsOnDisk == null)
      {
        GetSortedVersionSubdirectories();
      }

      // sve verzije ili samo zadnjih naveden broj
      if (maxLastVersions > 0)
      {
        Result<CalVer> lv = CalVer.Create(lastVersionString);
        if (lv.Success)
        {
          // IndexOf uses CalVer equality. A parseable version that is not on disk gives null, not
          // an empty list.
          int lastVersionIndex = _versionsOnDisk.IndexOf(lv.Value);
          // nema te verzije
          if (lastVersionIndex < 0)
          {
            return null;
          }
          // još maxLastVersions unazad
          if (maxLastVersions <= lastVersionIndex)
          {
            // Example: versions v0..v4, lastVersionString v3 (index 3) and maxLastVersions 2 give
            // GetRange(2, 2) = v2, v3. With maxLastVersions 5, the range starts at zero: v0..v3.
            return _versionsOnDisk.GetRange(lastVersionIndex - maxLastVersions + 1, maxLastVersions);
          }
          // nema još maxLastVersions unazad, nego od nule
          return _versionsOnDisk.GetRange(0, lastVersionIndex + 1);
        }
        else if (_versionsOnDisk.Count > maxLastVersions)
        {
          // dohvati zadnje verzije
          return _versionsOnDisk.GetRange(_versionsOnDisk.Count - maxLastVersions, maxLastVersions);
        }
      }
      // Reached for maxLastVersions <= 0, or for an unparseable lastVersionString when there are
      // no more than maxLastVersions versions. This is the cached list itself, not a copy, while
      // the GetRange results above are new lists.
      return _versionsOnDisk;
    }

    /// <summary>
    /// Retrieves an array of string version numbers from startupPath, executed on a per-copy basis.
    /// </summary>
    /// <param name="fromVersion">Version from where we compute</param>
    /// <returns>An ReadOnlyCollection of string representations of CalVer numbers, newers than passed version, starting with the lowest</returns>
    public ReadOnlyCollection<string> GetNewerVersions(string fromVersion)
    {
      List<string> returnValue = new List<string>();

      if (_versionsOnDisk == null)
      {
        GetSortedVersionSubdirectories();
      }

      Result<CalVer> fromVer = CalVer.Create(fromVersion);

      // An unparseable fromVersion returns every version.
      if (fromVer.Failure)
      {
        for (int i = 0; i < _versionsOnDisk.Count; i++)
        {
          returnValue.Add(_versionsOnDisk[i].ToString());
        }

        return returnValue.AsReadOnly();
      }

      CalVer fromVerObj = fromVer.Value;
      // verzije časno vodimo kao objekte verzija, tj. kao CalVer
      for (int i = 0; i < _versionsOnDisk.Count; i++)
      {
        CalVer ver = _versionsOnDisk[i];
        // Strictly newer: a version equal to fromVersion is excluded.
        if (fromVerObj.CompareTo(ver) < 0)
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
    /// <returns>An ReadOnlyCollection of string representations of CalVer numbers, between "fromVerstion" and "toVersion", starting with the lowest</returns>
    public ReadOnlyCollection<string> GetVersions(string fromVersion = "", string toVersion = "")
    {
      List<string> returnValue = new List<string>();

      if (_versionsOnDisk == null)
      {
        GetSortedVersionSubdirectories();
      }

      Result<CalVer> fromVer = CalVer.Create(fromVersion);
      Result<CalVer> toVer = CalVer.Create(toVersion);

      bool fromIsOK = fromVer.Success;
      bool toIsOK = toVer.Success;   

      // All versions are returned only when both bounds fail to parse. A single unparseable bound
      // is left open.
      if(!fromIsOK && !toIsOK)
      {
        for (int i = 0; i < _versionsOnDisk.Count; i++)
          returnValue.Add(_versionsOnDisk[i].ToString());

        return returnValue.AsReadOnly();
      }
      CalVer fromVerObj = fromVer.Value;
      CalVer toVerObj = toVer.Value;

      // ok, veza između ta dva je sljedeća
      for (int i = 0; i < _versionsOnDisk.Count; i++)
      {
        CalVer ver = _versionsOnDisk[i];
        // The range is (from, to]: from is exclusive and to is inclusive. Example: disk v1..v4,
        // from v1, to v3 gives v2, v3.
        if((!fromIsOK || fromVerObj.CompareTo(ver) < 0) && (!toIsOK || (toIsOK && toVerObj.CompareTo(ver) >= 0)))
        {
          returnValue.Add(ver.ToString());
        }
      }
      return returnValue.AsReadOnly();
    }

    /// <summary>
    /// Vrati najnoviju verziju iz liste string/verzija (npr. dir listing), prema CalVer
    /// </summary>
    public static string GetLastVersion(List<string> dirListing)
    {
      if (dirListing == null)
      {
        throw new ArgumentNullException(nameof(dirListing));
      }

      List<CalVer> versions = new List<CalVer>();

      foreach (string version in dirListing)
      {
        // Entries that do not parse are skipped; with none left, the result is string.Empty.
        Result<CalVer> semanticVersion = CalVer.Create(version);

        if (semanticVersion.Success)
        {
          versions.Add(semanticVersion.Value);
        }
      }

      if (versions.Count < 1)
      {
        return string.Empty;
      }

      versions.Sort();

      // Returns the parsed CalVer's ToString(), not the listing entry itself.
      return versions[versions.Count - 1].ToString();
    }

    /// <summary>
    /// Vrati najnoviju verziju iz liste string/verzija (npr. dir listing), prema CalVer
    /// </summary>
    public static string GetLastVersion(IDirectoryEntry[] dirListing)
    {
      if (dirListing == null)
      {
        throw new ArgumentNullException(nameof(dirListing));
      }

      List<CalVer> versions = new List<CalVer>();

      foreach (IDirectoryEntry dirEntry in dirListing)
      {
        Result<CalVer> semanticVersion = CalVer.Create(dirEntry.Name);

        if (semanticVersion.Success)
        {
          versions.Add(semanticVersion.Value);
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
        string[] dirs = DirectoryEx.GetDirectories(programPath, runtimeVersion + "*", SearchOption.TopDirectoryOnly);

        // No match or several matches give string.Empty, never a guess.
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
