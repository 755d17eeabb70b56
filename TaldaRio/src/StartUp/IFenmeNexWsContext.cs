/*
 * Read-only runtime settings added on top of IProgramContextSimple. They cover the environment,
 * the smart card and user certificate, the user id and storage paths, and the RabbitMQ connection
 * parameters. They also cover the web service addresses with timeout, transfer speed and content
 * limit, and the messaging addresses.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Pelneto.Core;
using Pelneto.CezihSupport;

namespace TaldaRio.StartUp
{
    public interface IFenmeNexWsContext : IProgramContextSimple
    {
        RuntimeEnvironment RunEnvironment { get; }
        SmartCardType SmartCardType { get; }
        IAdvancedSecurityProvider SmartCard { get; }
        X509Certificate2 UserCertificate { get; }
        string UserId { get; }
        string DataPath { get; }
        string CachePath { get; }
        string MinFileLifetime { get; }

        IRabbitConnectionParams RmqConnectionParams { get; }

        Uri CezihWsUri { get; }
        int CezihWsTimeout { get; }
        int InternetTransferSpeed { get; }
        int MaxContentSize { get; }

        Uri RacuniWsUri { get; }

        // messaging
        string MyNetMqAddress { get; }
        string ManagerAddress { get; }
        bool PingManagerEnabled { get; }
    }
}
