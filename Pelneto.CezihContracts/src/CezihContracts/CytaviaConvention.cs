/*
 * Holds shared string flags, a storage name, two recovery timing values and a default port range
 * as compile-time constants. Because they are const, each value is copied into every assembly that
 * reads it, so a change needs those assemblies rebuilt.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Pelneto.Core;
using Pelneto.FailureHandling;
using CezihContracts.Entity;
using CezihContracts.Metadata;
using CezihContracts.MessageCache;

namespace CezihContracts;


public static class CytaviaConvention
{
    public const string MessageNotAllowedFlag = "NOT_ALLOWED";
    public const string MessageSimulatorFlag = "simulator";
    public const string SimulatorStorage = "simulator";
    public const string ServerMsgIdUnknownFlag = "UNKNOWN";
    public const int RecoveryWaitTimeout = 1000;
    public const int RecoveryAfterAnswerDelay = 100;
    public const string SkzzLicenseMark = "G9";
    /// <summary>
    /// The range is one string with two bounds joined by a hyphen; callers must split and parse it
    /// themselves.
    /// </summary>
    public const string DefaultMqPortRanges = "40000-50000";
}
