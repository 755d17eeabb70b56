/*
 * Extends the server contract with sending a stop that can be limited to a set of services,
 * requesting a stop, reading a service's last event, and listing the clients.
 */
using Pelneto.Core;
using Pelneto.IpcClient;
using Pelneto.Ipc;
using System.Collections.Generic;
using System;

namespace Pelneto.IpcServer
{
    /// <summary>
    /// Interface for the Pelneto Manager message server
    /// </summary>
    public interface ISyreLiaMessageServer : IIpcServer, IDisposable
    {
        void SendStop( HashSet<CytaviaService> onlyToPrograms = null );
        void RequestStop();
        LastEventAnswer GetLastEvent( CytaviaService forService );
        Dictionary<string, SyreLiaMessageClient> IpcClients { get; }
        List<SyreLiaMessageClient> GetLiveClients();
    }
}
