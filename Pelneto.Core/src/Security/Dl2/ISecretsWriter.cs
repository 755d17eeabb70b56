/*
 * Describes writing secret settings to an encrypted file, either from individual named values or
 * from a prepared key-value dictionary.
 */
using System.Collections.Generic;

namespace Pelneto.Security.Dl2
{
    public interface ISecretsWriter
    {
        /// <summary>
        /// Takes the vhost, user and card id that a caller would otherwise pass to WriteTo.
        /// </summary>
        string GetDefaultFilename(string cezihVHost, string user, string cardId);
        void WriteTo(string encryptedFile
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
        );
        /// <summary>
        /// Takes the content as keys and values, in the form that ISecretContent.SerializeContent
        /// turns into text.
        /// </summary>
        void WriteTo(string encryptedFile, Dictionary<string, string> secretContent);

    }
}
