/*
 * The context interface that the manager's parts receive. ServiceManager and SyreLiaService call
 * the Unlock methods at each use instead of keeping the result, and the scheduler, message hub and
 * settings repository are shared by every part that takes the context.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Easy.MessageHub;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Core.Property;
using Pelneto.JobScheduler;
using SyreLia.Configuration;
using SyreLia.Storage;

namespace SyreLia
{
    /// <summary>
    /// The manager's context as its parts see it (SyreLiaContext): configuration, ALM controller,
    /// message hub, stores and the state shared between the parts.
    /// </summary>
    public interface ISyreLiaContext : IProgramContext, IDisposable
    {
        SlimLockedProperty<IPlayConfig> PlayConfig { get; }
        SlimLockedProperty<string> CytaviaLoaderPath { get; set; }
        SlimLockedProperty<bool> NeedRestart { get; set; }
        SlimLockedProperty<string> RestartArgs { get; set; }
        SlimLockedProperty<bool> RestartIfConfigChanged { get; set; }
        IAlmController AlmController { get; }
        ICytaviaScheduler CytaviaScheduler { get; }
        ISettingsRepository SettingsRepository { get; }
        string ManagerDataFolder { get; }
        IMessageHub MessageHub { get; }
        string BlockMessage { get; }
        /// <summary>
        /// When this is empty or whitespace, ServiceArgs adds no user id to a service's command
        /// line.
        /// </summary>
        string UserId { get; }
        X509Certificate2 UserCertificate { get; }
        CytaviaExitStatus ExitCode { get; }
        string AppTitle { get; }
        IManagerConfig UnlockManagerConfig();
        Dictionary<CytaviaService, IServiceConfig> UnlockServiceConfig();
        Dictionary<CytaviaUpdatePacket, IUpdateConfig> UnlockUpdaterConfig();
        Dictionary<string, IScheduledJobConfig> UnlockScheduledJobConfig();
        HashSet<CytaviaService> UnlockSmartCardRequiredBy();
    }
}
