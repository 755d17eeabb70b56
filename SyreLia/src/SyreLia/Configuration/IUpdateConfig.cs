/*
 * Adds update-specific settings to ICommonConfig. Only LastUpdateCheck, LastUpdateStatus and
 * UpdateFailureCounter have setters; their types match those noted beside the ProgramLastUpdate
 * and ProgramUpdateFailureCounter keys in ManagerConfigConvention.
 */
#nullable enable

using SyreLia.Configuration;
using SyreLia.Storage;
using Pelneto.Core;
using System;

namespace SyreLia.Configuration
{
    public interface IUpdateConfig : ICommonConfig
    {
        CytaviaUpdatePacket UpdatePacket { get; }
        string AfterServiceUpdate { get; }
        string UpdateFolder { get; }
        CytaviaUpdateType UpdateType { get; }
        TimeSpan UpdateCheckInterval { get; }
        DateTimeOffset LastUpdateCheck { get; set; }
        CytaviaExitStatus LastUpdateStatus { get; set; }
        int UpdateFailureCounter { get; set; }

    }
}
