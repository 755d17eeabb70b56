/*
 * Immutable holder of broker connection settings, exposed through IRabbitConnectionParams. The
 * constructor copies each argument into a get-only property, so none of the values can change
 * after construction.
 */
namespace Pelneto.Core
{
    public class RabbitConnectionParams : IRabbitConnectionParams
    {
        /// <summary>
        /// Stores the arguments exactly as given, without any checks. Because the port is a ushort,
        /// its value is limited to 0 through 65535.
        /// </summary>
        public RabbitConnectionParams(string rmqServer,
            ushort rmqPort,
            string rmqUserName,
            string rmqPassword,
            string rmqVHost,
            string rmqCertPath,
            string rmqCertPassphrase,
            bool rmqTlsEnabled
        )
        {
            RmqServer = rmqServer;
            RmqPort = rmqPort;
            RmqUserName = rmqUserName;
            RmqPassword = rmqPassword;
            RmqVHost = rmqVHost;
            RmqCertPath = rmqCertPath;
            RmqCertPassphrase = rmqCertPassphrase;
            RmqTlsEnabled = rmqTlsEnabled;
        }

        public string RmqServer { get; }
        public ushort RmqPort { get; }
        public string RmqUserName { get; }
        public string RmqPassword { get; }
        public string RmqVHost { get; }
        public string RmqCertPath { get; }
        public string RmqCertPassphrase { get; }
        public bool RmqTlsEnabled { get; }
    }
}
