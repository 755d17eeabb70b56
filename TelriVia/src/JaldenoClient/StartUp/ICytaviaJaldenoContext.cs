using System;

namespace Pelneto.JaldenoClient.StartUp
{
    /// <summary>
    /// Read-only view of CytaviaJaldenoContext; all values are fixed once ParseCli completes.
    /// </summary>
    public interface ICytaviaJaldenoContext : Core.IProgramContextSimple
    {
        Core.RuntimeEnvironment RunEnvironment { get; }
        Pelneto.CezihSupport.SmartCardType SmartCardType { get; }
        Pelneto.CezihSupport.IAdvancedSecurityProvider SmartCard { get; }

        /// <summary>
        /// In card mode this may stay null, since only the userId path sets it.
        /// </summary>
        System.Security.Cryptography.X509Certificates.X509Certificate2 UserCertificate { get; }
        string UserId { get; }

        string DataPath { get; }

        Core.IRabbitConnectionParams RmqConnectionParams { get; }

        Uri UriITI18 { get; }
        Uri UriITI41 { get; }
        Uri UriITI43 { get; }
        Uri UriITI57 { get; }

        string MyNetMqAddress { get; }
        string ManagerAddress { get; }

        bool PingManagerEnabled { get; }

        /// <summary>
        /// Startup waits (MaxTicksToWaitForWsia × 200 ms) for the sender to report Jaldeno ready;
        /// no option turns it on, so it stays false. CancelReason, once set, ends that wait.
        /// </summary>
        bool WaitForJaldenoNotification { get; }
        int MaxTicksToWaitForWsia { get; }
        string CancelReason { get; }
    }     
}
