/*
 * Builds the secret settings for a DL2 file and writes them encrypted through RijndaelCrypt2. One
 * WriteTo overload takes each setting as a separate string and has CreateContent join them as
 * key=value lines. The other takes a ready dictionary and has SecretContent serialize it. Both add
 * ".dl2" to the path when needed and add the for-program and created-with entries taken from the
 * constructor. They then encrypt the text to the file in one call. GetDefaultFilename is separate:
 * it only suggests a file name from the vhost, user and card id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Pelneto.Extensions;

namespace Pelneto.Security.Dl2
{
    /// <summary>
    /// Writes encrypted DL2 files and stamps them with PROGRAMNAME and CREATEDWITH.
    /// </summary>
    public class SecretsWriter : ISecretsWriter
    {
        /// <summary>
        /// Stored without checks and written untrimmed as the created-with value, unless the
        /// dictionary given to the second WriteTo already holds that key.
        /// </summary>
        private readonly string _createdWithVersion;
        /// <summary>
        /// Written by its enum member name, so the default gives "CalraVex" as the for-program
        /// value.
        /// </summary>
        private readonly ConfigVersion _configVersion;

        public SecretsWriter(string createdWithVersion, ConfigVersion version = ConfigVersion.CalraVex)
        {
            _createdWithVersion = createdWithVersion;
            _configVersion = version;
        }

        /// <summary>
        /// Each checked argument that is null throws before any file work. The content is then
        /// built fully in memory and encrypted in a single call, so nothing is written if building
        /// it fails.
        /// </summary>
        public void WriteTo(string encryptedFile
            , string serverAddress
            , string port
            , string useAmqps
            , string serverCN
            , string certFile
            , string certPassPhrase
            , string cezihVHost
            , string hzzoWsVHost
            , string signerVHost
            , string cezihWsVHost
            , string cezdlihVHost
            , string zdravljeVHost
            , string user
            , string password
            , string pin
            , string cardId
            , string cardOwner
            )
        {
            // useAmqps and cezdlihVHost are not checked here, yet CreateContent trims them.
            encryptedFile.CheckNotNull(nameof(encryptedFile));
            serverAddress.CheckNotNull(nameof(serverAddress));
            port.CheckNotNull(nameof(port));
            serverCN.CheckNotNull(nameof(serverCN));
            certFile.CheckNotNull(nameof(certFile));
            certPassPhrase.CheckNotNull(nameof(certPassPhrase));
            cezihVHost.CheckNotNull(nameof(cezihVHost));
            hzzoWsVHost.CheckNotNull(nameof(hzzoWsVHost));
            signerVHost.CheckNotNull(nameof(signerVHost));
            cezihWsVHost.CheckNotNull(nameof(cezihWsVHost));
            zdravljeVHost.CheckNotNull(nameof(zdravljeVHost));
            user.CheckNotNull(nameof(user));
            password.CheckNotNull(nameof(password));
            pin.CheckNotNull(nameof(pin));
            cardId.CheckNotNull(nameof(cardId));
            cardOwner.CheckNotNull(nameof(cardOwner));

            // The extension is appended, not replaced: "keys.txt" becomes "keys.txt.dl2", while
            // "keys.dl2" stays as is. The comparison is case-sensitive, so "keys.DL2" becomes
            // "keys.DL2.dl2".
            if (Path.GetExtension(encryptedFile) != ".dl2")
            {
                encryptedFile += ".dl2";
            }
            var writer = new RijndaelCrypt2();
            // The numeric arguments passed to EncryptToFile are the same in both writers; files
            // have to use matching values to stay readable by the same decrypt routine.
            var content = CreateContent(serverAddress, port, useAmqps, serverCN, certFile, certPassPhrase, cezihVHost, hzzoWsVHost
                , signerVHost, cezihWsVHost, cezdlihVHost, zdravljeVHost, user, password, pin, cardId, cardOwner, _configVersion.ToString(), _createdWithVersion);
            writer.EncryptToFile(content, encryptedFile, 2048, 256);
        }
        /// <summary>
        /// Null or blank parts are skipped, and the rest are trimmed and joined with dots, with
        /// "dl2" last. For example, " a.b.c ", "User1" and "42" give "a_b_c.user1.42.dl2".
        /// </summary>
        public string GetDefaultFilename(string cezihVHost, string user, string cardId)
        {
            var retList = new List<string>();
            if (!string.IsNullOrWhiteSpace(cezihVHost))
            {
                // Dots in the vhost become underscores, so the vhost stays one dot-separated
                // segment of the name.
                var vhostParts = cezihVHost.Trim().Replace('.', '_');
                retList.Add(vhostParts);
            }
            if (!string.IsNullOrWhiteSpace(user))
            {
                // Lower-cased with the current culture, so the resulting name can differ between
                // machine locales.
                retList.Add(user.Trim().ToLower(CultureInfo.CurrentCulture));
            }
            if (!string.IsNullOrWhiteSpace(cardId))
            {
                // The card id keeps its case; only the user part is lower-cased.
                retList.Add(cardId.Trim());
            }
            if (retList.Count > 0)
            {
                retList.Add("dl2");
                return string.Join(".", retList);
            }
            // When no part is usable, a wildcard pattern is returned instead of a concrete name.
            return "*.dl2";
        }

        /// <summary>
        /// The section name comes first and has no "=". Every setting after it is key=value with
        /// its value trimmed. Only forProgram and createdWithVersion are written without trimming.
        /// </summary>
        private static string CreateContent(string serverAddress, string port, string useAmqps, string serverCN, string certFile, string certPassPhrase
            , string cezihVHost, string hzzoWsVHost, string signerVHost, string cezihWsVHost
            , string cezdlihVHost, string zdravljeVHost, string user, string password, string pin, string cardId, string cardOwner
            , string forProgram, string createdWithVersion)
        {
            // The order here is the line order in the file; the reader does not depend on it.
            var convertList = new List<string>()
            {
                SecretConvention.SectionName,
                SecretConvention.ContentServer + "=" + serverAddress.Trim(),
                SecretConvention.ContentPort + "=" + port.Trim(),
                SecretConvention.ContentUseAmqps + "=" + useAmqps.Trim(),
                SecretConvention.ServerCommonName + "=" + serverCN.Trim(),
                SecretConvention.CertPath + "=" + certFile.Trim(),
                SecretConvention.CertPassPhrase + "=" + certPassPhrase.Trim(),
                SecretConvention.ContentFenmeNexVHost + "=" + cezihVHost.Trim(),
                SecretConvention.ContentHzzoWsVHost + "=" + hzzoWsVHost.Trim(),
                SecretConvention.ContentSignerVHost + "=" + signerVHost.Trim(),
                SecretConvention.ContentCezihWsVHost + "=" + cezihWsVHost.Trim(),
                SecretConvention.ContentZdravljeVHost + "=" + zdravljeVHost.Trim(),
                SecretConvention.ContentCezdlihVHost + "=" + cezdlihVHost.Trim(),
                SecretConvention.ContentUser + "=" + user.Trim(),
                SecretConvention.ContentPassword + "=" + password.Trim(),
                SecretConvention.ContentPin + "=" + pin.Trim(),
                SecretConvention.ContentCardId + "=" + cardId.Trim(),
                SecretConvention.ContentCardOwner + "=" + cardOwner.Trim(),
                SecretConvention.ContentForProgram + "=" + forProgram,
                SecretConvention.ContentCreatedWithVersion + "=" + createdWithVersion
            };
            // The entries are joined with SecretConvention.ItemDelimiter, so no delimiter is added
            // after the last entry.
            return string.Join(SecretConvention.ItemDelimiter, convertList.ToArray());
        }

        public void WriteTo(string encryptedFile
            , Dictionary<string, string> secretContent)
        {
            // Only the path and the dictionary reference are checked; the keys and values inside
            // are passed on as given.
            encryptedFile.CheckNotNull(nameof(encryptedFile));
            secretContent.CheckNotNull(nameof(secretContent));

            if (Path.GetExtension(encryptedFile) != ".dl2")
            {
                encryptedFile += ".dl2";
            }
            var writer = new RijndaelCrypt2();
            // Existing PROGRAMNAME and CREATEDWITH values are kept. This mutates the caller's
            // dictionary.
            if (!secretContent.ContainsKey(SecretConvention.ContentForProgram))
            {
                // This uses the same enum member name as the first overload, so files from both
                // paths carry the same for-program value.
                secretContent[SecretConvention.ContentForProgram] = _configVersion.ToString();
            }

            if (!secretContent.ContainsKey(SecretConvention.ContentCreatedWithVersion))
            {
                secretContent[SecretConvention.ContentCreatedWithVersion] = _createdWithVersion;
            }

            // Unlike the first overload, this path lets SecretContent decide the order and layout
            // of the entries instead of building the lines here.
            var serializer = new SecretContent();
            var content = serializer.SerializeContent(secretContent);
            writer.EncryptToFile(content, encryptedFile, 2048, 256);
        }
    }
}
