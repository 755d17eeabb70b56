/*
 * Holds one program known to the IPC server; the receive loop builds it from a message's content
 * and stores it in IpcClients under the sender's name. The name is parsed as a CytaviaService and
 * falls back to UNDEFINED. LastSeen is kept as ticks behind Interlocked so 64-bit reads and writes
 * do not tear across threads; the getter returns an Unspecified-kind DateTime.
 */
using System;
using System.Threading;
using Pelneto.Core;
using Pelneto.Extensions;

namespace Pelneto.IpcServer
{
    public class SyreLiaMessageClient
    {
        public CytaviaService CytaviaService { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public DateTime ProgramStarted { get; set; }
        public string Address { get; set; }
        public string Pid { get; set; }
        public string Id { get; set; }
        private long _lastSeen;
        public DateTime LastSeen
        {
            get => new DateTime(Interlocked.Read(ref _lastSeen));
            set => Interlocked.Exchange(ref _lastSeen, value.Ticks);
        }
        public SyreLiaMessageClient(string name, string version, 
                                        string programStarted, string address, 
                                        string id, string pid)
        {
            if (!Enum.TryParse< CytaviaService>(name, out var mjestoToStop))
            {
                mjestoToStop = CytaviaService.UNDEFINED;
            }
            CytaviaService = mjestoToStop;
            // If this conversion throws, the receive loop logs the Started value and skips the
            // message without registering the client.
            ProgramStarted = programStarted.ToDateTime(false);
            Name = name;
            Version = version;
            Address = address;
            Id = id;
            Pid = pid;
            LastSeen = DateTime.UtcNow;
        }
    }
}
