/*
 * RabbitMQ connection settings: credentials, virtual host, server and ushort port, client
 * certificate path with passphrase, and a TLS switch.
 */
namespace Pelneto.Core
{
    public interface IRabbitConnectionParams
    {
        string RmqUserName { get; }

        string RmqPassword { get; }
        
        string RmqVHost { get; } 

        string RmqServer { get; }

        ushort RmqPort { get; }

        string RmqCertPath { get; }

        string RmqCertPassphrase { get; }

        bool RmqTlsEnabled { get; }
    }
}
