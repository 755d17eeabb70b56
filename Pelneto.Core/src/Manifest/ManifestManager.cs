using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Pelneto.ContentIO;
using Pelneto.Core;
using Pelneto.FileSystem;
using Pelneto.Hash;
using Pelneto.Ini;
using Pelneto.Log;
using Pelneto.Util;

namespace Pelneto.Manifest
{
    /// <summary>
    /// Standardni manifest za programe. 
    /// name = files hash
    /// Koristi se za osiguranje programa (da je integritet datoteka netaknut)
    /// i za update
    /// </summary>
    public class ManifestManager : IManifestManager
    {
        /// <summary>
        /// Only the three-argument overload of WriteManifest uses PackagedFiles as it was collected
        /// during the comparison. Every other write path rebuilds the file list from disk.
        /// </summary>
        private readonly ILogger _logger;
        private string _programShortName;
        private string _addsFolder;
        private IManifestAddHandler _manifestAddHandler;
        private readonly IContentFileReader _contentFileReader;

        public string ManifestVersion { get; private set; }

        // the missing files

        public List<string> MissingFiles { get; private set; }

        // the files for which the hash is wrong

        public List<string> WrongHash { get; private set; }

        // files not in the manifest

        public List<string> LocalFiles { get; private set; }

        // the list of packaged files

        public Dictionary<string, PackagedFile> PackagedFiles { get; private set; }

        public string ProgramName { get; private set; }

        public string ProgramVersion { get; private set; }

        public string ManifestFullPath { get; private set; }

        public string ManifestFileName { get; private set; }

        public Dictionary<string, string> HeaderSection { get; private set; }

        public Dictionary<string, string> ProgramSection { get; private set; }

        /// <summary>
        /// manifestVersion is stored only for ManifestAddHandler. The version written into a
        /// manifest comes from the per-call manifestVersion argument.
        /// </summary>
        public ManifestManager(IContentFileReader contentFileReader, ILogger logger, string manifestVersion = "1.0")
        {
            _contentFileReader = contentFileReader;
            ManifestVersion = manifestVersion;
            _logger = logger;
            MissingFiles = new List<string>();
            WrongHash = new List<string>();
            LocalFiles = new List<string>();
            PackagedFiles = new Dictionary<string, PackagedFile>();
        }

        /// <summary>
        /// Kreira novu manifest datoteku na disku
        /// </summary>
        /// <param name="folderName">C:\projects\Pelneto</param>
        /// <param name="programName">Ime programa ako iz C:\projects\Pelneto ne može biti otkriveno, tj ako folder joj je drugačije nazvan. 
        /// Ako nije navedena ekstenzija onda se radi o EXE.</param>
        /// <param name="addsFolder">Folder objekata koji se dodaju u manifest (dll-ovi, plugini i sl.)</param>
        /// <param name="outputFileName">Ime manifest datoteke</param>
        /// <param name="include">Maske za uključiti datoteke</param>
        /// <param name="exclude">Maske za datoteke za izostaviti (već su postavljene *.manifest.txt i manifest.txt)</param>
        /// <param name="programVersion">Verzija programa</param>
        /// <param name="manifestVersion">Verzija manifest datoteke</param>
        /// <param name="hashType">MD5, SHA1, SHA256, SHA384 i SHA512</param>
        public void CreateFile(string folderName, string programName, string addsFolder, string outputFileName = "",
            IList<string> include = null, IList<string> exclude = null,
            string programVersion = "", string manifestVersion = "1.0", HashType hashType = HashType.SHA512)
        {
            _addsFolder = addsFolder;
            // Prepare must run first. It sets _programShortName, ProgramName, ProgramVersion and
            // ManifestFullPath, and WriteManifest depends on all of them.
            Prepare(folderName, programName, outputFileName, programVersion, manifestVersion);
            // ProgramVersion is passed here, so a version detected from the assembly is written.
            // UpdateFile also writes the version that Prepare resolved.
            WriteManifest(folderName, include, exclude, manifestVersion, ProgramVersion, hashType);
        }

        /// <summary>
        /// Ažurira manifest datoteku
        /// </summary>
        /// <param name="folderName">C:\projects\Pelneto</param>
        /// <param name="programName">Ime programa ako iz C:\projects\Pelneto ne može biti otkriveno, tj ako folder joj je drugačije nazvan. Ako nije navedena ekstenzija onda se radi o EXE.</param>
        /// <param name="addsFolder">Folder objekata koji se dodaju u manifest (dll-ovi, plugini i sl.)</param>
        /// <param name="manifestFile">Ime manifest datoteke</param>
        /// <param name="include">Maske za uključiti datoteke</param>
        /// <param name="exclude">Maske za datoteke za izostaviti (već su postavljene *.manifest.txt i manifest.txt)</param>
        /// <param name="programVersion">Verzija programa</param>
        /// <param name="manifestVersion">Verzija manifest datoteke</param>
        /// <param name="hashType">MD5, SHA1, SHA256, SHA384 i SHA512</param>
        /// <returns>True, ako je datoteka ažurirana</returns>
        public bool UpdateFile(string folderName, string programName, string addsFolder, string manifestFile,
            IList<string> include = null, IList<string> exclude = null, string programVersion = "",
            string manifestVersion = "1.0", HashType hashType = HashType.SHA512)
        {
            _addsFolder = addsFolder;
            Prepare(folderName, programName, manifestFile, programVersion, manifestVersion);
            programVersion = ProgramVersion;
            // ako ga nema onda ga napravi
            if (!FileEx.Exists(ManifestFullPath))
                return WriteManifest(folderName, include, exclude, manifestVersion, programVersion, hashType);
            // uzmi stvarni manifest
            var iniReader = new IniReader(_contentFileReader);

            try
            {
                iniReader.Read(ManifestFullPath);
            }
            catch (IniException e)
            {
                _logger.LogException("", e);
                return false;
            }
            // provjeri ima li standardno zaglavlje
            if (!CheckStandardManifestHeader(iniReader.GetNamedSubSections("manifest")))
            {
                _logger.LogError("Manifest header problem. Radim novi manifest !");
                // A manifest with a broken header, a broken program section or the wrong program
                // is replaced rather than reported. UpdateFile returns true when that replacement
                // is written.
                return WriteManifest(folderName, include, exclude, manifestVersion, programVersion, hashType);
            }
            // provjeri ima li standardnu sekciju za program
            if (!CheckStandardProgramSection(iniReader.GetNamedSubSections("program")))
            {
                _logger.LogError("Program section problem. Radim novi manifest !");
                return WriteManifest(folderName, include, exclude, manifestVersion, programVersion, hashType);
            }
            // da li je drugi manifest
            if (_programShortName != ProgramName)
            {
                _logger.LogError("Manifest nije za program " + _programShortName + ". Radim novi manifest !");
                return WriteManifest(folderName, include, exclude, manifestVersion, programVersion, hashType);
            }
            // očisti listove
            MissingFiles = new List<string>();
            WrongHash = new List<string>();
            LocalFiles = new List<string>();
            PackagedFiles = new Dictionary<string, PackagedFile>();
            // usporedi datoteke s manifestom
            // 1 čitaj datoteke koje nisu uključene od strane `include` maske
            // 2 čitaj datoteke koje su uključene od strane `exclude` maske
            var fileListOk = true;
            // Create PackagedFile dictionary of the manifest
            var files = iniReader.GetNamedSubSections("files");
            var packagedFiles = new List<string>();
            // Provjeri hash datotika u manifestu, dodaj datoteke i hash stavke
            foreach (var pf in GetFileList(folderName, include, exclude, hashType))
            {
                PackagedFiles[pf.Name] = pf;
                packagedFiles.Add(pf.Name);
                // datoteka nije u manifestu
                var hash = files.GetValue(pf.Name, "", "");
                if (string.IsNullOrWhiteSpace(hash))
                {
                    LocalFiles.Add(pf.Name);
                    // Unlike CheckFile, an extra local file counts as a failure here, because the
                    // manifest must list every packaged file.
                    fileListOk = false;
                    _logger.LogWarning("Datoteka nije u manifestu: " + pf.Name);
                    continue;
                }
                // ali je hash promjenjen
                // Manifest je paketni, nikako datotečni. Ako datoteka nije u manifestu ili joj je hash promijenjen,
                // manifest mora biti rekreiran.
                if (pf.Hash != hash)
                {
                    fileListOk = false;
                    WrongHash.Add(pf.Name);
                    _logger.LogError("Hash datoteke ne odgovara: " + pf.Name);
                }
            }
            // Provjeravamo ima li datoteka u manifestu koje ne postoje
            if (fileListOk)
            {
                foreach (var fname in files.GetSection("").Keys)
                {
                    if (!packagedFiles.Contains(fname))
                    {
                        fileListOk = false;
                        MissingFiles.Add(fname);
                        _logger.LogError("Ne postoji datoteka: " + fname);
                        break;
                    }
                }
            }
            if (!fileListOk)
                return WriteManifest(PackagedFiles, manifestVersion, programVersion);
            // This line is reached only when fileListOk is true.
            return fileListOk;
        }

        /// <summary>
        /// Provjera manifest datoteke
        /// </summary>
        /// <param name="folderName">C:\projects\Pelneto</param>
        /// <param name="programName">Ime programa ako iz C:\projects\Pelneto ne može biti otkriveno, tj ako folder joj je drugačije nazvan. Ako nije navedena ekstenzija onda se radi o EXE.</param>
        /// <param name="manifestFile">Ime manifest datoteke</param>
        /// <param name="include">Maske za uključiti datoteke</param>
        /// <param name="exclude">Maske za datoteke za izostaviti (već su postavljene *.manifest.txt i manifest.txt)</param>
        /// <param name="programVersion">Verzija programa</param>
        /// <param name="manifestVersion">Verzija manifest datoteke</param>
        /// <param name="hashType">MD5, SHA1, SHA256, SHA384 i SHA512</param>
        /// <returns>True, ako je lista datoteka ok</returns>
        public bool CheckFile(string folderName, string programName, string manifestFile,
            IList<string> include = null, IList<string> exclude = null, string programVersion = "",
            string manifestVersion = "1.0", HashType hashType = HashType.SHA512)
        {
            Prepare(folderName, programName, manifestFile, programVersion, manifestVersion);
            // ako ga nema, provjera nije uspjela
            if (!FileEx.Exists(ManifestFullPath))
                return false;
            // uzmi stvarni manifest
            var iniReader = new IniReader(_contentFileReader);

            try
            {
                iniReader.Read(ManifestFullPath);
            }
            catch (IniException e)
            {
                _logger.LogException("", e);
                return false;
            }
            // provjeri ima li standardno zaglavlje
            if (!CheckStandardManifestHeader(iniReader.GetNamedSubSections("manifest")))
            {
                throw new PelnetoCoreException("Manifest header problem !");
            }
            // provjeri ima li standardnu sekciju za program
            if (!CheckStandardProgramSection(iniReader.GetNamedSubSections("program")))
            {
                throw new PelnetoCoreException("Program section problem !");
            }
            // da li je drugi manifest
            if (_programShortName != ProgramName)
            {
                throw new PelnetoCoreException("Manifest nije za program " + _programShortName);
            }
            // očisti listove
            MissingFiles = new List<string>();
            WrongHash = new List<string>();
            LocalFiles = new List<string>();
            PackagedFiles = new Dictionary<string, PackagedFile>();
            // usporedi datoteke s manifestom
            // 1 čitaj datoteke koje nisu uključene od strane `include` maske
            // 2 čitaj datoteke koje su uključene od strane `exclude` maske
            var fileListOk = true;
            // Create PackagedFile dictionary of the manifest
            var files = iniReader.GetNamedSubSections("files");
            var packagedFiles = new List<string>();
            // Provjeri hash datotika u manifestu, dodaj datoteke i hash stavke
            foreach (var pf in GetFileList(folderName, include, exclude, hashType))
            {
                PackagedFiles[pf.Name] = pf;
                packagedFiles.Add(pf.Name);
                // datoteka nije u manifestu
                var hash = files.GetValue(pf.Name, "", "");
                // A local file that is absent from the manifest is only recorded in LocalFiles. It
                // does not make the check fail.
                if (string.IsNullOrWhiteSpace(hash))
                {
                    LocalFiles.Add(pf.Name);
                    _logger.LogWarning("Datoteka nije u manifestu: " + pf.Name);
                    continue;
                }
                // ali je hash promjenjen
                if (pf.Hash != hash)
                {
                    fileListOk = false;
                    WrongHash.Add(pf.Name);
                    _logger.LogError("Hash datoteke ne odgovara: " + pf.Name);
                }
            }
            // Provjeravamo ima li datoteka u manifestu koje ne postoje
            foreach (var fname in files.GetSection("").Keys)
            {
                if (!packagedFiles.Contains(fname))
                {
                    fileListOk = false;
                    MissingFiles.Add(fname);
                    _logger.LogError("Ne postoji datoteka: " + fname);
                }
            }
            return fileListOk;
        }

        /// <summary>
        /// Otvara manifest datoteku
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="programName"></param>
        /// <param name="manifestFile"></param>
        /// <returns></returns>
        public bool ReadFile(string folderName, string programName,  string manifestFile = "")
        {
            // Uses the static helpers rather than Prepare. A missing manifest then returns false
            // without touching any state, and the program executable does not have to exist.
            var programShortName = GetProgramShortName(folderName, programName);
            var manifestFullPath = GetManifestFullPath(folderName, programShortName, manifestFile);
            // Da li postoji manifest datoteka
            if (!FileEx.Exists(manifestFullPath))
                return false;
            _programShortName = programShortName;
            ManifestFullPath = manifestFullPath;
            // uzmi stvarni manifest
            var iniReader = new IniReader(_contentFileReader);

            try
            {
                iniReader.Read(ManifestFullPath);
            }
            catch (IniException e)
            {
                _logger.LogException("", e);
                return false;
            }
            // provjeri ima li standardno zaglavlje
            if (!CheckStandardManifestHeader(iniReader.GetNamedSubSections("manifest")))
            {
                throw new PelnetoCoreException("Manifest header problem !");
            }
            // provjeri ima li standardnu sekciju za program
            if (!CheckStandardProgramSection(iniReader.GetNamedSubSections("program")))
            {
                throw new PelnetoCoreException("Program section problem !");
            }
            // da li je drugi manifest
            if (_programShortName != ProgramName)
            {
                throw new PelnetoCoreException("Manifest nije za program " + _programShortName);
            }
            // očisti listove
            MissingFiles = new List<string>();
            WrongHash = new List<string>();
            LocalFiles = new List<string>();
            PackagedFiles = new Dictionary<string, PackagedFile>();
            // pročitaj datoteke
            ManifestFileName = Path.GetFileName(manifestFullPath);
            var files = iniReader.GetNamedSubSections("files").GetSection("");
            foreach (var fname in files.Keys)
            {
                var hash = files.Get(fname, "");
                // Dictionary.Add throws if the same name appears twice. Every entry is marked OK
                // because nothing is hashed here.
                PackagedFiles.Add(fname, new PackagedFile(fname, hash, ManifestFileStatus.OK));
            }
            return true;
        }

        #region private instance methods

        /// <summary>
        /// Zapisuje manifest u datoteku
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="include"></param>
        /// <param name="exclude"></param>
        /// <param name="manifestVersion"></param>
        /// <param name="programVersion"></param>
        /// <param name="hashType"></param>
        /// <returns></returns>
        private bool WriteManifest(string folderName, IList<string> include, IList<string> exclude, 
            string manifestVersion, string programVersion, HashType hashType)
        {
            try
            {
                // Any exception during hashing or writing is logged and becomes a false result.
                // Nothing is rethrown.
                FileEx.WriteAllText(ManifestFullPath,
                    Create(_programShortName, folderName, include, exclude, manifestVersion, programVersion, hashType));
                return true;
            }
            catch (Exception e)
            {
                _logger.LogException("", e);
                return false;
            }
        }

        /// <summary>
        /// Zapisuje manifest koji se nalazi u Dictionary - datoteke se ne računaju (već je računat hash u `files`)
        /// </summary>
        /// <param name="files"></param>
        /// <param name="manifestVersion"></param>
        /// <param name="programVersion"></param>
        /// <returns></returns>
        private bool WriteManifest(Dictionary<string, PackagedFile> files, string manifestVersion, string programVersion)
        {
            try
            {
                FileEx.WriteAllText(ManifestFullPath,
                    Create(_programShortName, files, manifestVersion, programVersion));
                return true;
            }
            catch (Exception e)
            {
                _logger.LogException("", e);
                return false;
            }
        }

        /// <summary>
        /// Kreira manifest datoteku
        /// </summary>
        /// <param name="program">Ime programa za koji se kreira manifest datoteka</param>
        /// <param name="folderName">Folder programa</param>
        /// <param name="include"></param>
        /// <param name="exclude"></param>
        /// <param name="manifestVersion"></param>
        /// <param name="programVersion"></param>
        /// <param name="hashType">MD5, SHA1, SHA256, SHA384 i SHA512</param>
        /// <returns></returns>
        private string Create(string program, string folderName, IList<string> include, IList<string> exclude, string manifestVersion, 
            string programVersion, HashType hashType = HashType.SHA512)
        {
            // učitaj addse ako postoje
            CheckAdds();
            // The output has three sections in a fixed order, [manifest], [program] and [files],
            // separated by a CRLF line.
            return SerializeManifestHeader(manifestVersion) + "\r\n" +
                   SerializeProgramSection(program, programVersion) + "\r\n" +
                   SerializeFilesSection(GetFileList(folderName, include, exclude, hashType));
        }

        /// <summary>
        /// Kreira manifest datoteku. Svi podaci se već nalaze u listi
        /// </summary>
        /// <param name="program"></param>
        /// <param name="files"></param>
        /// <param name="manifestVersion"></param>
        /// <param name="programVersion"></param>
        /// <returns></returns>
        private string Create(string program, Dictionary<string, PackagedFile> files, string manifestVersion,
            string programVersion)
        {
            // The adds are loaded here, but CreateStandardFilesSection does not append
            // FilesSectionAdds. Only the header and program sections receive them.
            CheckAdds();
            return SerializeManifestHeader(manifestVersion) + "\r\n" +
                   SerializeProgramSection(program, programVersion) + "\r\n" +
                   CreateStandardFilesSection(files);
        }

        // priprema sve potrebne nazive datoteka npr. verziju programa i sl.
        private void Prepare(string folderName, string programName, string manifestFile, string programVersion = "", string manifestVersion = "1.0")
        {
            // Both Directory.Exists and the later program-file check throw PelnetoCoreException.
            // Callers cannot tell these failures apart from a bad manifest.
            if (!Directory.Exists(folderName))
            {
                throw new PelnetoCoreException("Ne postoji folder " + folderName);
            }
            _programShortName = string.Empty;
            // ako je programName prazan, onda je ime programa uzeto iz foldera
            var noProgramProvided = string.IsNullOrWhiteSpace(programName);
            if (noProgramProvided)
            {
                // With a trailing separator, as in "C:\x\App\", GetDirectoryName returns
                // "C:\x\App" and the name becomes "App". Without the separator the parent folder's
                // name is taken.
                programName = Path.GetFileName(Path.GetDirectoryName(folderName));
                _programShortName = programName;
            }
            // Ako programName nema ekstenziju onda je to EXE
            if (string.IsNullOrWhiteSpace(Path.GetExtension(programName)))
            {
                _programShortName = programName;
                programName += ".exe";
            }
            else
            {
                _programShortName = Path.GetFileNameWithoutExtension(programName);
            }
            ProgramName = programName;
            // uzmi verziju programa
            var programFileName = string.Empty;
            if (!noProgramProvided)
            {
                programFileName = Path.Combine(folderName, programName);
                // This runs only when a program name was given. A folder-derived name is never
                // checked against disk.
                if (!FileEx.Exists(programFileName))
                {
                    throw new PelnetoCoreException("Ne postoji program " + programFileName);
                }
            }
            // postavi ime manifest datoteke
            ManifestFullPath = string.Empty;
            if (string.IsNullOrWhiteSpace(manifestFile))
            {
                ManifestFileName = _programShortName + ".manifest.txt";
                ManifestFullPath = Path.Combine(folderName, ManifestFileName);
            }
            else
            {
                // A bare file name is placed in folderName. Any path with a directory part is used
                // unchanged, including a relative one.
                if (string.IsNullOrWhiteSpace(Path.GetDirectoryName(manifestFile)))
                {
                    ManifestFileName = manifestFile;
                    ManifestFullPath = Path.Combine(folderName, manifestFile);
                }
                else
                {
                    ManifestFileName = Path.GetFileName(manifestFile);
                    ManifestFullPath = manifestFile;
                }
            }
            ProgramVersion = programVersion;
            if (!noProgramProvided)
            {
                if (string.IsNullOrWhiteSpace(programVersion))
                {
                    // When no version is given, the assembly version of the program file is
                    // required. If none can be read, the call throws.
                    ProgramVersion = ProgramVersions.GetAssemblyVersion(programFileName);
                    if (string.IsNullOrWhiteSpace(ProgramVersion))
                    {
                        throw new PelnetoCoreException("Ne mogu otkriti verziju programa " + programFileName +
                                                          ". Molim, navedite verziju u komandnoj liniji (-v parametar)");
                    }
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(programVersion))
                {
                    // When the folder supplied the name, the last path segment becomes the
                    // version. For example "C:\x\App\1.2" gives version "1.2".
                    ProgramVersion = Path.GetFileName(folderName);
                }
            }
            if (string.IsNullOrWhiteSpace(manifestVersion))
            {
                throw new PelnetoCoreException("Nije navedena verzija manifesta !");
            }
        }
 
        #endregion

        #region private static methods

        /// <summary>
        /// Ime programa bez ekstenzije
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="programName"></param>
        /// <returns></returns>
        private static string GetProgramShortName(string folderName, string programName = "")
        {
            if (string.IsNullOrWhiteSpace(programName))
                programName = Path.GetFileName(Path.GetDirectoryName(folderName));
            if (string.IsNullOrWhiteSpace(Path.GetExtension(programName)))
            {
                return programName;
            }
            return Path.GetFileNameWithoutExtension(programName);
        }

        /// <summary>
        /// Puno ime manifest datoteke
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="programShortName"></param>
        /// <param name="manifestFile"></param>
        /// <returns></returns>
        private static string GetManifestFullPath(string folderName, string programShortName, string manifestFile = "")
        {
            if (string.IsNullOrWhiteSpace(manifestFile))
                // default manifest filename for program
            {
                return Path.Combine(folderName, programShortName + ".manifest.txt");
            }
            if (string.IsNullOrWhiteSpace(Path.GetDirectoryName(manifestFile)))
            {
                return Path.Combine(folderName, manifestFile);
            }
            return manifestFile;
        }

        /// <summary>
        /// Recursive file hashing - excluding manifest.txt
        /// </summary>
        /// <param name="folder">Root folder to start from</param>
        /// <param name="include"></param>
        /// <param name="exclude"></param>
        /// <param name="hashType">MD5, SHA1, SHA256, SHA384 and SHA512</param>
        /// <returns></returns>
        private static IEnumerable<PackagedFile> GetFileList(string folder, IList<string> include, IList<string> exclude, HashType hashType = HashType.SHA512)
        {
            // include files
            Core.Validators.IValidator includeValidator = null;
            if (include != null && include.Count > 0)
                includeValidator = Core.Validators.ValidatorFactory.CreateMatchAnyValidator(include);
            // exclude files
            Core.Validators.IValidator excludeValidator;
            if (exclude != null && exclude.Count > 0)
            {
                // This checks for the literal "manifest.txt" but adds "*manifest.txt". The
                // caller's list is modified, so a reused list keeps gaining the mask, and a
                // read-only list throws.
                if (!exclude.Contains("manifest.txt"))
                {
                    exclude.Add("*manifest.txt");
                }
                excludeValidator = Core.Validators.ValidatorFactory.CreateMatchAnyValidator(exclude);
            }
            else
            {
                // Manifest files are always excluded, so a manifest never hashes itself.
                excludeValidator =
                    Core.Validators.ValidatorFactory.CreateMatchAnyValidator(new List<string> {"*manifest.txt"});
            }
            // create list
            foreach (var pf in GetSubfolderFileList(folder, "", includeValidator, excludeValidator, hashType))
            {
                yield return pf;
            }
        }

        private static List<PackagedFile> GetSubfolderFileList(string rootPath, string relPath, Core.Validators.IValidator includeValidator = null, Core.Validators.IValidator excludeValidator = null, HashType hashType = HashType.SHA512)
        {
            var absPath = rootPath;
            if (!string.IsNullOrWhiteSpace(relPath))
            {
                absPath = Path.Combine(rootPath, relPath);
                // windows->unix forward slash
                relPath += "/";
            }
            var retList = new List<PackagedFile>();
            // files
            var fileSystem = new FileSystemFolder(absPath, includeValidator, excludeValidator);
            foreach (var file in fileSystem.Files())
            {
                // Each file is read fully into memory before hashing.
                var hash = Hasher.ComputeHash(FileEx.ReadAllBytes(file.FullName), hashType);
                retList.Add(new PackagedFile(relPath + file.Name, hash, ManifestFileStatus.OK));
            }
            // subdirs
            foreach (var folder in fileSystem.SubDirs())
            {
                var subRelPath = relPath + Path.GetFileName(folder);
                // Recursion always combines with the root and the accumulated relative path, so
                // nesting depth builds names such as "a/b/c.txt".
                retList.AddRange(GetSubfolderFileList(rootPath, subRelPath, includeValidator, excludeValidator, hashType));
            }
            return retList;
        }

        /// <summary>
        /// Serizalizacija headera manifest datoteke
        /// </summary>
        /// <param name="version"></param>
        /// <param name="created">Klijent može ostaviti datum kreiranja prazan</param>
        /// <param name="added">Dodatni podaci sekcije u obliku key/value</param>
        /// <returns></returns>
        private string SerializeManifestHeader(string version, string created = "", Dictionary<string, string> added = null)
        {
            if (string.IsNullOrWhiteSpace(created))
            {
                // An empty creation time is replaced with the current UTC time.
                created = DateTimeHelper.PyIsoDateTimeUtcNow();
            }
            var adds = SerializeAdds("manifest", added);
            var toSerialize = "[manifest]\r\nversion = "
                  + version + "\r\ncreated = "
                  + created + "\r\n" + adds;
            return toSerialize;
        }

        private string SerializeProgramSection(string name, string version, Dictionary<string, string> added = null)
        {
            var adds = SerializeAdds("program", added);
            var toSerialize = "[program]\r\nname = "
                  + name + "\r\nversion = " + version +  "\r\n" + adds;
            return toSerialize;
        }

        private string SerializeFilesSection(IEnumerable<PackagedFile> files)
        {
            // clear lists
            LocalFiles = new List<string>();
            PackagedFiles = new Dictionary<string, PackagedFile>();

            var sb = new StringBuilder();
            sb.AppendLine("[files]");
            foreach (var pf in files)
            {
                // add to report lists
                PackagedFiles[pf.Name] = pf;
                LocalFiles.Add(pf.Name);
                sb.AppendLine(pf.Name + " = " + pf.Hash);
            }
            // adds
            if (_manifestAddHandler != null && _manifestAddHandler.FilesSectionAdds != null)
            {
                foreach (var add in _manifestAddHandler.FilesSectionAdds)
                {
                    // Entries from FilesSectionAdds never override a hashed file with the same
                    // name.
                    if (!LocalFiles.Contains(add.Key))
                    {
                        sb.AppendLine(add.Key + " = " + add.Value);
                    }
                }
            }
            return sb.ToString();
        }

        // stvara vrstice od dictionary-ja bez efekta na Local/Packaged/LocalFiles
        private string CreateStandardFilesSection(Dictionary<string, PackagedFile> files)
        {
            LocalFiles = new List<string>();
            var sb = new StringBuilder();
            sb.AppendLine("[files]");
            foreach (var pf in files.Values)
            {
                // add to report lists
                LocalFiles.Add(pf.Name);
                sb.AppendLine(pf.Name + " = " + pf.Hash);
            }
            return sb.ToString();
        }

        private bool CheckStandardManifestHeader(CompoundSection header)
        {
            if (header == null)
                return false;
            var headerSection = header.GetSection("");

            // HeaderSection is replaced on every check, even when validation then fails.
            HeaderSection = new Dictionary<string, string>(headerSection.Keys.Count);

            foreach (var key in headerSection.Keys)
            {
                HeaderSection[key] = headerSection.Get(key, "");
            }

            var version = header.GetValue("version");
            var created = header.GetValue("created");
            _logger.LogDebug("ManifestManager.CheckStandardManifestHeader verzija=" + version + ", napravljena=" + created);
            // manifest header mora imati ove naredbe
            return !string.IsNullOrWhiteSpace(version) && !string.IsNullOrWhiteSpace(created);
        }

        private bool CheckStandardProgramSection(CompoundSection programSection)
        {
            if (programSection == null)
                return false;
            var baseSection = programSection.GetSection("");

            ProgramSection = new Dictionary<string, string>(baseSection.Keys.Count);

            foreach (var key in baseSection.Keys)
            {
                ProgramSection[key] = baseSection.Get(key, "");
            }

            // This overwrites ProgramVersion and ProgramName with the manifest's values. Callers
            // compare against them afterwards.
            ProgramVersion = programSection.GetValue("version");
            ProgramName = programSection.GetValue("name");
            _logger.LogDebug("ManifestManager.CheckStandardProgramSection " + ProgramName + " verzija=" +
                             ProgramVersion);
            // program section mora imati ove naredbe
            return !string.IsNullOrWhiteSpace(ProgramVersion) && !string.IsNullOrWhiteSpace(ProgramName);
        }

        /// <summary>
        /// Attempts to load manifest additional data (adds)
        /// </summary>
        private void CheckAdds()
        {
            if (!string.IsNullOrWhiteSpace(_addsFolder))
            {
                var manifestAddHandler = new ManifestAddHandler(_contentFileReader, _logger, ProgramName, ProgramVersion, ManifestVersion);
                // A failed read leaves any earlier handler in place, so adds from a previous call
                // can carry over.
                if (manifestAddHandler.ReadAdds(_addsFolder))
                    _manifestAddHandler = manifestAddHandler;
            }
        }

        /// <summary>
        /// Serializes manifest header/program lines from manifest add handler
        /// </summary>
        /// <param name="section"></param>
        /// <param name="adds"></param>
        /// <returns></returns>
        private string SerializeAdds(string section = "program", Dictionary<string, string> adds = null)
        {
            if (_manifestAddHandler != null)
            {
                Dictionary<string, string> addHandlerAdds = null;
                switch (section)
                {
                    case "program":
                        addHandlerAdds = _manifestAddHandler.ProgramSectionAdds;
                        break;
                    case "manifest":
                        addHandlerAdds = _manifestAddHandler.ManifestSectionAdds;
                        break;
                    case "files":
                        addHandlerAdds = _manifestAddHandler.FilesSectionAdds;
                        break;
                }
                // merge
                if (adds == null)
                    adds = addHandlerAdds;
                else
                {
                    // Handler values override caller values with the same key. If the section is
                    // unknown, addHandlerAdds stays null and this loop throws when caller adds
                    // were supplied.
                    foreach (var a in addHandlerAdds)
                    {
                        adds[a.Key] = a.Value;
                    }
                }
            }
            var add = string.Empty;
            if (adds != null)
                foreach (var a in adds)
                {
                    add += a.Key + " = " + a.Value + "\r\n";
                }
            return add;
        }

        #endregion
    }
}
