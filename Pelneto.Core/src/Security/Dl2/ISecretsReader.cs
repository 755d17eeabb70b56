/*
 * Exposes the settings read from an encrypted secrets file as string properties, plus operations
 * that locate and load such a file. After a read, the properties hold the values of whichever file
 * was loaded last.
 */
using System.Collections.Generic;

namespace Pelneto.Security.Dl2
{
    public interface ISecretsReader
    {
        string FenmeNexVhost { get; }
        string CytaviaHzzoWsVHost { get; }
        string SolteVexVHost { get; }
        string FenmeNexWsVHost { get; }
        string BrasaVelVHost { get; }
        string CytaviaZdravljeVHost { get; }
        string Server { get; }
        string Port { get; }
        string UseAmqps { get; }
        string Username { get; }
        string Password { get; }
        string ServerCN { get; }
        string CertPath { get; }
        string CertPassPhrase { get; }
        string CardId { get; }
        string Owner { get; }
        string Pin { get; }
        string DataCreatedWithVersion { get; }
        string ForProgram { get; }
        string SecretsFileName { get; }
        /// <summary>
        /// Returns the full path of a secrets file whose stored card id equals insertedCardId, or
        /// an empty string when none is found.
        /// </summary>
        string FindForCardId(string insertedCardId
            , string startupPath
            , string configFileNamePrefix = ""
            , string dataFolder = ""
            );
        /// <summary>
        /// Resolves fileName against startupPath and loads it into the properties.
        /// </summary>
        void ReadFrom(string fileName, string startupPath);
        /// <summary>
        /// Loads the given full path and also returns every key and value it holds.
        /// </summary>
        Dictionary<string, string> ReadFrom(string encryptedFullName);
    }
}
