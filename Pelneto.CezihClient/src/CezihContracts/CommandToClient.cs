/*
 * Holds a single command string sent to the client as a data member.
 */
using System.Runtime.Serialization;

namespace CezihContracts
{
    public class CommandToClient
    {
        [DataMember]
        public string Command { get; set; }
    }
}
