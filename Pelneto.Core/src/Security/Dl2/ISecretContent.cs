/*
 * Converts decrypted secret-file text into a key-value dictionary and builds that text back from a
 * dictionary.
 */
using System.Collections.Generic;

namespace Pelneto.Security.Dl2
{
    public interface ISecretContent
    {
        Dictionary<string, string> DeserializeContent(string decrypted);
        string SerializeContent(Dictionary<string, string> content);
    }
}
