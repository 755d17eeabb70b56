using System;
using Pelneto.Extensions;

namespace Pelneto.Ipc
{
    /// <summary>
    /// Ostalo potrebno za korištenje IPC
    /// </summary>
    public static class IpcHelper
    {
        /// <summary>
        /// Vraća adresu servera za NetMQ na zadanom portu
        /// </summary>
        public static string GetNetMqAdress(this string port, string host = "127.0.0.1")
        {
            return "tcp://" + host + ":" + port;
        }
    
        /// <summary>
        /// Ako address nema :// ispred, mozda je samo locka i port
        /// </summary>
        public static string PrepareTcpAddress(this string address)
        {
            Preconditions.CheckNotNull(address, nameof(address));
            if (!address.Contains("://"))
                return "tcp://" + address;
            
            return address;
        }

        /// <summary>
        /// Return prefered port, none is not prefered port
        /// </summary>
        public static int GetPreferedPort(this string myNetMqAddress)
        {
            Preconditions.CheckNotNull(myNetMqAddress, nameof(myNetMqAddress));
            // ako je zadan port od prošlog puta, probaj njime
            int ix = myNetMqAddress.LastIndexOf(":", StringComparison.Ordinal);
            if (ix>0 && int.TryParse(myNetMqAddress.Substring(ix + 1), out var portInt) 
                         && portInt>0 && portInt<65536)
                return portInt;

            return 0;
        }
    }
}
