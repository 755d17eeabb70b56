/*
 * Read-only program-wide context covering the application name and version, machine and station
 * ids, and start time. It also exposes OS and .NET details, the process id, culture, the main
 * cancellation source and its token, and the logger and ALM reporter. Folders, the log file name,
 * the current run id and the legion complete it. MainCancel is the only operation, and its after
 * parameter defaults to TimeSpan.Zero.
 */
using Pelneto.Log;
using System;
using System.Globalization;
using System.Threading;

namespace Pelneto.Core
{
    /// <summary>
    /// Spremište koje se koristi za definiranje osnovnih setova podataka od programu
    /// npr. direktorij podatak, izlazni direktroijs, current culture itd.
    /// </summary>
    public interface IProgramContextSimple
    {
        string ApplicationName {get;}

        string ApplicationVersion {get;}

        string LastReviewId { get; }

        string MachineGuid { get; }

        DateTimeOffset ProgramStarted { get; }

        string OsRelease { get; }

        string LatestInstalledNetVersion { get; }

        string BuildTechnologyName { get; }

        string DeployTechnologyName { get; }

        int CurrentProcessId { get; }

        CultureInfo DefaultCultureInfo { get; }

        CancellationTokenSource MainCancellationTokenSource { get; }

        /// <summary>
        /// The source is exposed too, so holders can cancel it directly as well as through
        /// MainCancel.
        /// </summary>
        CancellationToken MainCancellationToken { get; }

        ILogger Logger { get; }

        Core.Alm.IAlmReportFileHandler AlmReporter { get; }

        string StationId { get; }

        bool IsDontEncrypt { get; }

        string StartupPath { get; }

        string WorkingFolder { get;}

        string DataFolder { get; }

        string LogFolder { get; }

        string CytaviaApplicationDataFolder { get; }

        string InstallFolder { get;  }

        string LogFileName { get; }

        string CurrentRunId { get; }
       
        Legion ThisProgramLegion { get; }

        void MainCancel(TimeSpan after = default(TimeSpan));
    }
}
