/*
 * Declares the program-wide context on top of IProgramContextSimple. It adds the run environment,
 * smart card type and provider, user certificate and id, data path and RabbitMQ parameters. It
 * also holds service URIs, NetMQ and manager addresses, a manager-ping switch, and open, send and
 * close timeouts. CezdlihResponseHandler reads Logger and StationId, which are not declared here.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Pelneto.Core;
using Pelneto.CezihSupport;

namespace SolriVik.StartUp
{
    public interface IBrasaVelContext : IProgramContextSimple
    {
        RuntimeEnvironment RunEnvironment { get; }
        SmartCardType SmartCardType { get; }
        IAdvancedSecurityProvider SmartCard { get; }
        X509Certificate2 UserCertificate { get; }
        string UserId { get; }
        string DataPath { get; }
        IRabbitConnectionParams RmqConnectionParams { get; }

        Uri CezdlihUri { get; }
        Uri EVacUri { get; }
        Uri EnarucivanjeUri { get; }
        Uri CovidImporterUri { get; }

        string MyNetMqAddress { get; }
        string ManagerAddress { get; }
        bool PingManagerEnabled { get; }

        TimeSpan OpenTimeout { get; }
        TimeSpan SendTimeout { get; }
        TimeSpan CloseTimeout { get; }
    }
}
