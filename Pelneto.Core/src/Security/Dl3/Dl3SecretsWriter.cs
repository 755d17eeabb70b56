/*
 * Turns secrets, given as separate strings, a dictionary or a Dl3Secrets instance, into KEY=value
 * text and hands it to Dl3FileHandler.EncryptToFile. Every overload fails on a blank file name,
 * appends the .dl3 extension when it is missing, and returns the handler's Result unchanged. The
 * version is not written as a pair, because the handler stores it in the file header.
 */
using System.Collections.Generic;
using System.IO;
using Pelneto.FailureHandling;

namespace Pelneto.Security.Dl3
{
    public static class Dl3SecretsWriter
    {
        /// <summary>
        /// Vrlo je važno da se vrijednost za sekrete piše sa "key=value" kako bi se moglo
        /// pisati više var=name parova
        /// </summary>
        public static Result WriteTo(string encryptedFile,
                                     string serverAddress,
                                     string port,
                                     string useAmqps,
                                     string certFile,
                                     string certPassPhrase,
                                     string caCertPath,
                                     string cezihVHost,
                                     string hzzoWsVHost,
                                     string signerVHost,
                                     string cezihWsVHost,
                                     string cezdlihVHost,
                                     string jaldenoVHost,
                                     string user,
                                     string password,
                                     string pin,
                                     string cardId,
                                     string cardOwner,
                                     string userId)
        {
            if(string.IsNullOrWhiteSpace(encryptedFile))
                return Result.Fail("Dl3SecretsWriter.WriteTo nije naveden encryptedFile");

            // The comparison is case-sensitive, so "secrets.DL3" becomes "secrets.DL3.dl3" and
            // "secrets.txt" becomes "secrets.txt.dl3".
            if(Path.GetExtension(encryptedFile) != ".dl3")
                encryptedFile += ".dl3";

            // Nulls become empty strings so that every key is written. Because each pair includes
            // its key, the content is never blank, and EncryptToFile's empty-content check cannot
            // trigger from this overload.
            return Dl3FileHandler.EncryptToFile(CreateContent(serverAddress ?? string.Empty, port ?? string.Empty, useAmqps ?? string.Empty, certFile ?? string.Empty, certPassPhrase ?? string.Empty, caCertPath ?? string.Empty,
                                                              cezihVHost ?? string.Empty, hzzoWsVHost ?? string.Empty, signerVHost ?? string.Empty, cezihWsVHost ?? string.Empty, cezdlihVHost ?? string.Empty, jaldenoVHost ?? string.Empty, user ?? string.Empty, password ?? string.Empty, pin ?? string.Empty, cardId ?? string.Empty, cardOwner ?? string.Empty, userId ?? string.Empty),
                                                encryptedFile);
        }

        /// <summary>
        /// Builds the eighteen secret pairs without DLVER. The parameter names follow the
        /// convention keys, not the Dl3Secrets property names, so the argument order in the
        /// Dl3Secrets overload is what ties the two together.
        /// </summary>
        private static string CreateContent(string serverAddress,
                                     string port,
                                     string useAmqps,
                                     string certFile,
                                     string certPassPhrase,
                                     string caCertPath,
                                     string cezihVHost,
                                     string hzzoWsVHost,
                                     string signerVHost,
                                     string cezihWsVHost,
                                     string cezdlihVHost,
                                     string jaldenoVHost,
                                     string user,
                                     string password,
                                     string pin,
                                     string cardId,
                                     string cardOwner,
                                     string userId)
        {
            var c = new Dictionary<string, string>()
            {
                [Dl3SecretConvention.RmqServer] = serverAddress,
                [Dl3SecretConvention.RmqPort] = port,
                [Dl3SecretConvention.RmqUseAmqps] = useAmqps,
                [Dl3SecretConvention.RmqCertPath] = certFile,
                [Dl3SecretConvention.RmqCertPassPhrase] = certPassPhrase,
                [Dl3SecretConvention.CAcertPath] = caCertPath,

                [Dl3SecretConvention.FenmeNexVHost] = cezihVHost,
                [Dl3SecretConvention.HzzoWsVHost] = hzzoWsVHost,
                [Dl3SecretConvention.SignerVHost] = signerVHost,
                [Dl3SecretConvention.CezihWsVHost] = cezihWsVHost,
                [Dl3SecretConvention.CezdlihVHost] = cezdlihVHost,
                [Dl3SecretConvention.JaldenoVHost] = jaldenoVHost,

                [Dl3SecretConvention.User] = user,
                [Dl3SecretConvention.Password] = password,
                [Dl3SecretConvention.Pin] = pin,
                [Dl3SecretConvention.CardId] = cardId,
                [Dl3SecretConvention.CardOwner] = cardOwner,
                [Dl3SecretConvention.UserId] = userId,
            };

            // Serialize trims each value, so leading or trailing spaces in a password or
            // passphrase are lost.
            return Dl3SecretContent.Serialize(c);

        }

        /// <summary>
        /// Vrlo je važno da se vrijednost za sekrete piše sa "key=value" kako bi se moglo pisati više var=name parova
        /// </summary>
        public static Result WriteTo(string encryptedFile, Dictionary<string, string> secretContent)
        {
            // Keys are written with their case as given and are upper-cased only when read back.
            // Keys outside the convention are stored too, and Dl3Secrets ignores them. An empty
            // dictionary serializes to an empty string, which EncryptToFile rejects.
            if(string.IsNullOrWhiteSpace(encryptedFile))
                return Result.Fail($"{nameof(Dl3SecretsWriter)}.{nameof(WriteTo)} nije naveden encryptedFile");

            if (secretContent == null)
                return Result.Fail($"{nameof(Dl3SecretsWriter)}.{nameof(WriteTo)} nije naveden secretContent");

            if(Path.GetExtension(encryptedFile) != ".dl3")
                encryptedFile += ".dl3";

            return Dl3FileHandler.EncryptToFile(Dl3SecretContent.Serialize(secretContent), encryptedFile);
        }

        /// <summary>
        /// Copies the properties through CreateContent, so SecretsVersion and SecretsFileName are
        /// not written; the file gets the current SecretsVersion in its header instead.
        /// </summary>
        public static Result WriteTo(string encryptedFile, Dl3Secrets dl3Secrets)
        {
            if(string.IsNullOrWhiteSpace(encryptedFile))
                return Result.Fail("Dl3SecretsWriter.WriteTo nije naveden encryptedFile");

            if(dl3Secrets == null)
                return Result.Fail("Dl3SecretsWriter.WriteTo nije naveden dl3Secrets");

            if(Path.GetExtension(encryptedFile) != ".dl3")
                encryptedFile += ".dl3";

            // The argument order must match CreateContent's parameters. For example, FenmeNexVhost
            // goes into the cezihVHost slot, which is stored under CEZIH_VHOST, the key the
            // constructor reads it back from.
            return Dl3FileHandler.EncryptToFile(
                CreateContent(
                    dl3Secrets.Server, 
                    dl3Secrets.Port, 
                    dl3Secrets.UseAmqps,
                    dl3Secrets.CertPath, 
                    dl3Secrets.CertPassPhrase, 
                    dl3Secrets.CAcertPath,
                    dl3Secrets.FenmeNexVhost, 
                    dl3Secrets.CytaviaHzzoWsVHost, 
                    dl3Secrets.SolteVexVHost,
                    dl3Secrets.FenmeNexWsVHost, 
                    dl3Secrets.BrasaVelVHost, 
                    dl3Secrets.CytaviaJaldenoVHost, 
                    dl3Secrets.Username, 
                    dl3Secrets.Password, 
                    dl3Secrets.Pin,
                    dl3Secrets.CardId, 
                    dl3Secrets.Owner, 
                    dl3Secrets.UserId),
                encryptedFile);
        }
    }
}
