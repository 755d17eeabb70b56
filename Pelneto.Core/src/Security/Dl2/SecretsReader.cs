/*
 * Loads decrypted secret configuration files into string properties, one for each known key. Every
 * read decrypts the file, splits the text into lines, keys each line at its first '=' and routes
 * the uppercased key through _setParamsAction to its property setter. FindForCardId walks an
 * ordered list of candidate folders and reads each candidate file until it finds one whose CARDID
 * matches, leaving that file's values loaded. The properties are shared state: a read overwrites
 * only the keys present in the file, so a key missing from a later file keeps its value from an
 * earlier read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pelneto.Core;
using Pelneto.FileSystem;
using Pelneto.Log;

namespace Pelneto.Security.Dl2
{
    public class SecretsReader : ISecretsReader
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Maps each uppercase key to the setter of its property; a key that is not in this table
        /// is logged as an error and otherwise ignored.
        /// </summary>
        private readonly Dictionary<string, Action<string>> _setParamsAction;
        public string Server { get; private set; } = string.Empty;
        public string Port { get; private set; } = string.Empty;
        /// <summary>
        /// Unlike most properties here, UseAmqps starts as null rather than empty until a file
        /// supplies AMQPS.
        /// </summary>
        public string UseAmqps { get; private set; }

        public string Username { get; private set; } = string.Empty;
        public string Password { get; private set; } = string.Empty;

        public string ServerCN { get; private set; } = string.Empty;
        public string CertPath { get; private set; } = string.Empty;
        public string CertPassPhrase { get; private set; } = string.Empty;
        public string FenmeNexVhost { get; private set; } = string.Empty;
        public string CytaviaHzzoWsVHost { get; private set; } = string.Empty;
        public string SolteVexVHost { get; private set; } = string.Empty;
        public string FenmeNexWsVHost { get; private set; } = string.Empty;
        public string CytaviaZdravljeVHost { get; private set; } = string.Empty;
        public string BrasaVelVHost { get; private set; } = string.Empty;

        public string CardId { get; private set; } = string.Empty;
        public string Owner { get; private set; } = string.Empty;
        public string Pin { get; private set; } = string.Empty;
        public string DataCreatedWithVersion { get; private set; } = string.Empty;
        public string ForProgram { get; private set; } = string.Empty;
        /// <summary>
        /// Set to the path being read before decryption starts, so after a failed read it still
        /// names the file that failed.
        /// </summary>
        public string SecretsFileName { get; private set; }

        /// <summary>
        /// A null logger is replaced by NullLogger, so later logging calls never need a null check.
        /// </summary>
        public SecretsReader(ILogger logger = null)
        {
            if (logger == null)
            {
                _logger = new NullLogger();
            }
            else
            {
                _logger = logger;
            }
            _setParamsAction = new Dictionary<string, Action<string>>
            {
                { SecretConvention.ContentServer          , x => Server = x },
                { SecretConvention.ContentPort            , x => Port = x },
                { SecretConvention.ContentUseAmqps        , x => UseAmqps = x },
                { SecretConvention.ServerCommonName       , x => ServerCN = x },
                { SecretConvention.CertPath               , x => CertPath = x },
                { SecretConvention.CertPassPhrase         , x => CertPassPhrase = x},
                { SecretConvention.ContentFenmeNexVHost  , x => FenmeNexVhost = x },
                { SecretConvention.ContentHzzoWsVHost     , x => CytaviaHzzoWsVHost = x },
                { SecretConvention.ContentSignerVHost     , x => SolteVexVHost = x},
                { SecretConvention.ContentCezihWsVHost    , x => FenmeNexWsVHost = x},
                { SecretConvention.ContentCezdlihVHost    , x => BrasaVelVHost = x},
                { SecretConvention.ContentZdravljeVHost   , x => CytaviaZdravljeVHost = x},
                { SecretConvention.ContentUser            , x => Username = x },
                { SecretConvention.ContentPassword        , x => Password = x },
                { SecretConvention.ContentPin             , x => Pin = x},
                { SecretConvention.ContentCardId          , x => CardId = x},
                { SecretConvention.ContentCardOwner       , x => Owner = x},
                { SecretConvention.ContentForProgram      , x => ForProgram = x},
                { SecretConvention.ContentCreatedWithVersion , x => DataCreatedWithVersion = x}
            };
        }

        /// <summary>
        /// Folder order decides which file wins when several match, and the first match returns at
        /// once. When it returns a path, that file's values are already loaded in the properties,
        /// so a caller does not need to read it again.
        /// </summary>
        public string FindForCardId(string insertedCardId
            , string startupPath
            , string configFileNamePrefix = ""
            , string dataFolder = "")
        {
            // The default order is startupPath\Config, then startupPath, then its parent and
            // grandparent, which are added only when Path.GetDirectoryName returns them. A root
            // path has no parent.
            var foldersForSearch = new List<string>()
                {
                    Path.Combine(startupPath, SecretConvention.DefaultConfigurationFolder),
                    startupPath
                };
            string solutionFolder = Path.GetDirectoryName(startupPath);
            if (!string.IsNullOrWhiteSpace(solutionFolder))
            {
                foldersForSearch.Insert(2, solutionFolder);
                string parentFolder = Path.GetDirectoryName(solutionFolder); ;
                if (!string.IsNullOrWhiteSpace(parentFolder))
                {
                    foldersForSearch.Insert(3, parentFolder);
                }
            }
            // Example: with startupPath C:\app\bin and dataFolder C:\app\bin\data, the list
            // becomes data, then C:\app\bin moved up to index 1, then Config, C:\app and C:\. A
            // data parent that is not already listed goes in front of dataFolder itself.
            if (!string.IsNullOrWhiteSpace(dataFolder))
            {
                if (!foldersForSearch.Contains(dataFolder))
                {
                    foldersForSearch.Insert(0, dataFolder);
                }
                string dataFolderParent = Path.GetFullPath(Path.Combine(dataFolder, ".."));
                if (!string.IsNullOrWhiteSpace(dataFolderParent))
                {
                    // Index 0 means the parent is already first, so it is left where it is.
                    int indexData2 = foldersForSearch.IndexOf(dataFolderParent);
                    if (indexData2 > 0)
                    {
                        foldersForSearch.RemoveAt(indexData2);
                        foldersForSearch.Insert(1, dataFolderParent);
                    }
                    else if (indexData2 < 0)
                    {
                        foldersForSearch.Insert(0, dataFolderParent);
                    }
                }
            }
            // With a prefix, each .dl2 file that starts with the prefix is a candidate; without
            // one, the folder is asked only for names ending in the card id and ".dl2".
            bool searchForConfigFilesWithPrefix = !string.IsNullOrWhiteSpace(configFileNamePrefix);
            foreach (var folder in foldersForSearch)
            {
                System.Collections.ObjectModel.ReadOnlyCollection<System.IO.FileInfo> listOfFiles;
                if (searchForConfigFilesWithPrefix)
                {
                    listOfFiles = FsUtil.GetFilesStartingWith(folder, configFileNamePrefix);
                }
                else
                {
                    var patern = insertedCardId + ".dl2";
                    listOfFiles = FsUtil.GetFilesEndingWith(folder, patern);
                }
                // Candidates whose base name does not end with the card id are deferred to a
                // second pass in the same folder, so files named after the card are tried first.
                var listaProvjereSadrzaja = new List<FileInfo>();
                foreach (var fi in listOfFiles)
                {
                    // This check is ordinal and so case-sensitive: a file named "X.DL2" is
                    // skipped.
                    if (searchForConfigFilesWithPrefix && !fi.Name.EndsWith(".dl2", StringComparison.Ordinal))
                    {
                        continue;
                    }
                    var fileName = Path.GetFileNameWithoutExtension(fi.Name);
                    if (fileName.EndsWith(insertedCardId, StringComparison.Ordinal))
                    {
                        // Only ProgramException is skipped here; any other exception from Read
                        // leaves FindForCardId.
                        try
                        {
                            Read(fi.FullName);
                        }
                        catch (ProgramException)
                        {
                            continue;
                        }

                        // The file name alone is not enough; the CARDID stored inside the file
                        // must equal the inserted id exactly.
                        if (CardId != null && CardId == insertedCardId)
                        {
                            return fi.FullName;
                        }
                    }
                    else
                    {
                        listaProvjereSadrzaja.Add(fi);
                    }
                }

                //ponavljanje za nazive koji po formatu nisu bas na kraju
                foreach (var fi in listaProvjereSadrzaja)
                {
                    // Deferred files are read in full too, so a file whose name does not end with
                    // the card id still matches if its content carries that id.
                    try
                    {
                        Read(fi.FullName);
                    }
                    catch (ProgramException)
                    {
                        continue;
                    }

                    if (CardId != null && CardId == insertedCardId)
                    {
                        return fi.FullName;
                    }
                }
            }
            // When nothing matches, the properties still hold the values of the last file that was
            // read successfully.
            return string.Empty;
        }

        #region core function to read
        /// <summary>
        /// A blank name throws ProgramException before any disk access.
        /// </summary>
        public void ReadFrom(string fileName, string startupPath)
        {
            if (string.IsNullOrWhiteSpace(fileName)) 
            {
                throw new ProgramException("SecretsReader.ReadFrom nije naveden SecretConfigFile u konfiguraciji !");
            }
            var fileNameCfg = fileName;
            // The extension comparison is case-sensitive, so "card.DL2" becomes "card.DL2.dl2"
            // while "card" becomes "card.dl2".
            if (Path.GetExtension(fileName) != ".dl2")
            {
                fileNameCfg = fileName + ".dl2";
            }

            // startupPath is tried before its Config subfolder, which is the reverse of the order
            // in FindForCardId.
            var paths = new[] {
                startupPath,
                Path.Combine(startupPath, SecretConvention.DefaultConfigurationFolder)
            };
            for (int i = 0; i < paths.Length; i++)
            {
                var fn = fileNameCfg;
                // A rooted name is used as it stands, so both loop passes check the same path.
                if (!Path.IsPathRooted(fileNameCfg))
                {
                    fn = Path.Combine(paths[i], fileNameCfg);
                }
                if (File.Exists(fn))
                {
                    Read(fn);
                    return;
                }
            }
            // Reached only when neither location holds the file.
            throw new ProgramException("SecretsReader.ReadFrom Nema konfiguracije " + fileName);
        }

        /// <summary>
        /// Decrypts the file and applies its values to the properties; a decryption failure is
        /// logged and then rethrown unchanged to the caller.
        /// </summary>
        private void Read(string encryptedFullName)
        {
            var context = "SecretsReader.Read " + encryptedFullName;
            SecretsFileName = encryptedFullName;
            ICrypt2 rijndaelCrypt = new RijndaelCrypt2();
            var decrypted = string.Empty;
            try
            {
                decrypted = rijndaelCrypt.DecryptFromFile(encryptedFullName);
            }
            catch (Exception ex)
            {
                _logger.LogException(context, ex);
                throw;
            }
            // Properties change only after decryption succeeds, so a file that cannot be decrypted
            // leaves the earlier values in place.
            SetContent(decrypted);
            _logger.LogInfo(context);
        }

        /// <summary>
        /// Uses the same line rules as SecretContent.DeserializeContent but writes into properties
        /// instead of a dictionary; a null or blank text changes nothing.
        /// </summary>
        private void SetContent(string decrypted)
        {
            if (!string.IsNullOrWhiteSpace(decrypted))
            {
                var contentFileString = decrypted.Split('\n');
                foreach (var rijec in contentFileString)
                {
                    if (rijec == SecretConvention.SectionName) continue;
                    var indexPrvogJednako = rijec.IndexOf("=", StringComparison.Ordinal);
                    // A line with no '=' or with '=' first has no key and is ignored.
                    if (indexPrvogJednako <= 0) continue;
                    var config = rijec.Substring(0, indexPrvogJednako).ToUpperInvariant();
                    var vrijednost = rijec.Substring(indexPrvogJednako + 1);

                    if (_setParamsAction.TryGetValue(config, out var value))
                    {
                        value(vrijednost);
                    }
                    else
                    {
                        _logger.LogError("SecretsReader.SetContent nepoznat key " + config);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike ReadFrom(fileName, startupPath), this takes a full path as given and also returns
        /// the parsed dictionary. That dictionary keeps keys that have no property here, which lets
        /// callers such as Dl3Converter copy every value.
        /// </summary>
        public Dictionary<string, string> ReadFrom(string encryptedFullName)
        {
            var context = "SecretsReader.ReadFrom";
            SecretsFileName = encryptedFullName;
            ICrypt2 rijndaelCrypt = new RijndaelCrypt2();
            var decrypted = string.Empty;
            try
            {
                decrypted = rijndaelCrypt.DecryptFromFile(encryptedFullName);
            }
            catch (Exception ex)
            {
                _logger.LogException(context + ": NE MOGU CITATI '" + encryptedFullName + "'", ex);
                throw;
            }
            var secretContent = new SecretContent();
            // Parsing goes through SecretContent, so the returned keys are already uppercased.
            var content = secretContent.DeserializeContent(decrypted);
            SetContent(content);      
            _logger.LogInfo(context + ": procitana '" + encryptedFullName + "'");
            return content;
        }

        /// <summary>
        /// Dictionary-based counterpart of SetContent(string); keys are uppercased again here, so
        /// lowercase keys from any source still match the table.
        /// </summary>
        private void SetContent(Dictionary<string, string> decryptedContent)
        {
            var context = "SecretsReader.SetContent";
            foreach (var kv in decryptedContent)
            {
                var config = kv.Key.ToUpperInvariant();
                var vrijednost = kv.Value;

                if (_setParamsAction.TryGetValue(config, out var value))
                {
                    value(vrijednost);
                }
                else
                {
                    _logger.LogError(context + " nepoznat key " + config);
                }
            }
        }
        #endregion
    }
}
