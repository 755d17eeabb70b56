/*
 * Plain message types carried between parts of the program; the job runners publish
 * ScheduledJobInfo through Context.MessageHub. Most types only hold the constructor's or setters'
 * values. The empty classes carry no data, so receiving one is itself the whole signal.
 */
using System;
using System.Collections.Generic;
using Pelneto.Core;
using SyreLia.Jobs;

namespace SyreLia.Infrastructure
{
    /// <summary>
    /// Carries only the id of the inserted card; it has no previous id, unlike SmartCardChanged and
    /// SmartCardProblem.
    /// </summary>
    public sealed class SmartCardInserted
    {
        public string CardId { get; private set; }

        public SmartCardInserted(string cardId)
        {
            CardId = cardId;
        }
    }

    public sealed class SmartCardChangeTest
    {
        public string CardId { get; private set; }

        public SmartCardChangeTest(string cardId)
        {
            CardId = cardId;
        }
    }

    public sealed class SmartCardChanged
    {
        public string CardId { get; private set; }
        public string PrevCardId { get; private set; }

        /// <summary>
        /// The previous id comes first in the parameter list, so the argument order is the reverse
        /// of the property order above it.
        /// </summary>
        public SmartCardChanged(string prevCardId, string cardId)
        {
            PrevCardId = prevCardId;
            CardId = cardId;
        }
    }

    public sealed class SmartCardProblem
    {
        public string PrevCardId { get; private set; }

        public SmartCardProblem(string prevCardId)
        {
            PrevCardId = prevCardId;
        }
    }

    public sealed class SmartCardMissing { }

    public sealed class SmartCardRequestRestartServices { }

    /// <summary>
    /// The job runners publish this when a run is cancelled or refused, with Name set to the
    /// runner's Name and the reason in RunStatus.
    /// </summary>
    public sealed class ScheduledJobInfo
    {
        public string Name { get; private set; }
        public ScheduledJobRunStatus RunStatus { get; private set; }

        public ScheduledJobInfo(string name, ScheduledJobRunStatus runStatus)
        {
            Name = name;
            RunStatus = runStatus;
        }
    }

    public sealed class RequestToStopServices
    {
        /// <summary>
        /// A HashSet means that a service added twice is stopped once; the property stays null
        /// unless the sender assigns it.
        /// </summary>
        public HashSet<CytaviaService> ServicesToStop { get; set; }
    }

    public sealed class RequestToRestartServices
    {
        public HashSet<CytaviaService> ServicesToRestart { get; set; }
    }

    public sealed class CezihCertificateProblem
    {
        public string ProgramName { get; set; }
    }

    public sealed class AssetProblem
    {
        public string ProgramName { get; set; }
        public AssetType AssetType { get; set; }
        public string Description { get; set; }
    }

    public sealed class QuitRequestMessage { }
    public sealed class QuitMessage { }

    public sealed class CezihVpnIgnore { }

    public sealed class CezihVpnOk { }

    /// <summary>
    /// Unlike the sealed message types, this class and CezihVpnNotStartedProblem can be inherited,
    /// and their two properties are identical.
    /// </summary>
    public class CezihVpnProblem
    {
        public string Msg { get; set; }
        public string VpnName { get; set; }
    }

    public class CezihVpnNotStartedProblem
    {
        public string Msg { get; set; }
        public string VpnName { get; set; }
    }

    public class ServiceRunResult
    {
        public CytaviaService CytaviaService { get; set; }
        public string RunningVersion { get; set; }
        public DateTimeOffset LastServiceCheck { get; set; }
        public CytaviaExitStatus LastServiceStatus { get; set; }
        public DateTimeOffset NextCheck { get; set; }
    }

    /// <summary>
    /// CardName and CardSurname default to an empty string, while the other string properties stay
    /// null unless they are set.
    /// </summary>
    public class AssetRefreshRequest
    {
        public AssetType AssetType { get; set; }
        public string AssetName { get; set; }
        public string CardId { get; set; }
        public string CardName { get; set; } = string.Empty;
        public string CardSurname { get; set; } = string.Empty;
        public string ServerName { get; set; }
    }

    public class AssetRefreshed
    {
        public AssetType AssetType { get; set; }
        public string AssetLocalFileName { get; set; }
        public string CardId { get; set; }
        public string ServerName { get; set; }
    }

    /// <summary>
    /// These three carry no data; each signals that one part of the configuration has changed.
    /// </summary>
    public class ServicesConfigChanged { }
    public class UpdateConfigChanged { }
    public class ScheduleJobConfigChanged { }
}
