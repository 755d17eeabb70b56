/*
 * Configuration contracts layered by inheritance: ICommonConfig carries what every program has,
 * ICytaviaProgramConfig adds the message port and data directory, and IServiceConfig adds check
 * timing, start requirements and run state that ServiceManager writes on every check.
 * IManagerConfig holds manager-wide timings and sequences, and IScheduledJobConfig holds one
 * scheduled job. IPlayConfig keeps the whole set in SlimLockedProperty holders, and
 * IPlayConfigurator builds or rebuilds it.
 */
using Pelneto.CezihSupport;
using Pelneto.Core;
using Pelneto.Core.Property;
using Pelneto.Core.Types;
using Pelneto.FailureHandling;
using Pelneto.Ini;
using System;
using System.Collections.Generic;

namespace SyreLia.Configuration
{
    // The interfaces of the configuration classes beside this file, with the members those classes
    // hold (callers take the configuration through these).
    public interface ICommonConfig
    {
        string InstallPath { get; }
        string StationId { get; }
        string OuName { get; }
        string CytaviaAlmUri { get; }
        int LogLevel { get; }
        string LogFolder { get; }
        string ProgramName { get; }
        bool ProgramDisabled { get; }
        string ProgramCommand { get; }
        string ProgramFolder { get; }
        string ProgramArgs { get; set; }
        Legion Legion { get; set; }
        List<string> CheckCommonConfig();
    }

    public interface ICytaviaProgramConfig : ICommonConfig
    {
        int MqPort { get; set; }
        string DataDirectory { get; }
        RuntimeEnvironment RunEnvironment { get; }
        string SecretsFilePrefix { get; }
    }

    public interface IServiceConfig : ICytaviaProgramConfig
    {
        CytaviaService CytaviaService { get; }
        TimeSpan ServiceCheckInterval { get; }
        StartRequirementEnum ProgramRequire { get; }
        /// <summary>
        /// Written at the start of each check. CheckServices skips the service while now minus this
        /// is under ServiceCheckInterval, and the menu start and restarts set it to MinValue so the
        /// service is due at once.
        /// </summary>
        DateTimeOffset LastServiceCheck { get; set; }
        CytaviaExitStatus LastServiceStatus { get; set; }
        /// <summary>
        /// Reset to 0 after an Ok result and raised by one after any other finished result;
        /// ProcessIsRunning leaves it unchanged.
        /// </summary>
        int ServiceFailureCounter { get; set; }
        /// <summary>
        /// Set by the menu stop and cleared by the menu start; while it is set, CheckServices never
        /// starts the service.
        /// </summary>
        bool ServiceUserDisabled { get; set; }
        string RunningVersion { get; set; }
    }

    public interface IManagerConfig : ICytaviaProgramConfig
    {
        string LocalConfigFilePath { get; set; }
        List<CytaviaUpdatePacket> UpdateSequence { get; }
        /// <summary>
        /// The order in which services are checked and listed in the tray menu; a smart card
        /// restart request restarts all of them.
        /// </summary>
        List<CytaviaService> StartSequence { get; }
        List<string> InstallCerts { get; }
        TimeSpan UpdateSettingsFromAlm { get; }
        TimeSpan UpdateCheckInterval { get; }
        int MaxParallelUpdateTasks { get; }
        int UpdateIntervalMs { get; }
        CytaviaUpdateNetFrameworkPolicy UpdateNetFrameworkPolicy { get; }
        string AfterServiceUpdate { get; }
        TimeSpan RestartCheckInterval { get; }
        ITimePeriod RestartOffTimePeriod { get; }
        TimeSpan RestartMinInactivityInterval { get; }
        int SmartCardCheckIntervalMs { get; }
        int SmartCardRetries { get; }
        /// <summary>
        /// When this is no, a failed VPN check does not hold up the start.
        /// </summary>
        CezihVpn CheckVpn { get; }
        int RelaunchMaxRetries { get; }
        int RelaunchPauseIntervalMs { get; }
        /// <summary>
        /// Period of the CheckServices passes, separate from each service's own
        /// ServiceCheckInterval.
        /// </summary>
        TimeSpan ServiceInterval { get; }
        TimeSpan ManagerMaxWaitClientsToQuit { get; }
        int MaxRetryClientsToQuit { get; }
        int MaxEventJournals { get; }
        int MaxRepositories { get; }
        int AssetCheckIntervalMs { get; }
        int AssetCaCheckIntervalMs { get; }
        TimeSpan AlmReportExpiryPeriod { get; }
        /// <summary>
        /// Period of the ALM collect-and-send timer; AlmReportExpiryPeriod is passed to both the
        /// collect and the send.
        /// </summary>
        TimeSpan AlmReportSleepPeriod { get; }
        TimeSpan AlmCacheManagerSettingsValidPeriod { get; }
        string MachineGuid { get; }
    }

    public interface IScheduledJobConfig : ICommonConfig
    {
        string ScheduledJobName { get; }
        DateTimeOffset NotBefore { get; set; }
        DateTimeOffset NotAfter { get; set; }
        TimeSpan RepeatAfter { get; set; }
        string CronExpressionString { get; set; }
        int MaxRunCount { get; set; }
    }

    public interface IBookmarkUpdaterConfig : IScheduledJobConfig
    {
        string OldUrl { get; }
        string NewUrl { get; }
    }

    public interface ICezihWsConfig : IServiceConfig
    {
        string MinFileLifetime { get; }
        string InternetTransferSpeed { get; }
        int MaxContentSize { get; }
    }

    public interface IPrintConfig : IServiceConfig
    {
        string PrintReportA3 { get; }
        string PrintReportA4 { get; }
        string PrintReportA5 { get; }
        string PrintReportLabel { get; }
        string DocumentPath { get; }
        TimeSpan PrintDocumentExpireInterval { get; }
        string PrintDocumentsToKeep { get; }
        TimeSpan PrintDeletePrintedDocumentsInterval { get; }
    }

    public interface ISignerConfig : IServiceConfig
    {
        int RabbitMqMaxAnswerWait { get; }
    }

    public interface IPlayConfig
    {
        SlimLockedProperty<Dictionary<CytaviaService, IServiceConfig>> ServicesConfig { get; }
        SlimLockedProperty<Dictionary<CytaviaUpdatePacket, IUpdateConfig>> UpdaterConfig { get; }
        SlimLockedProperty<Dictionary<string, IScheduledJobConfig>> ScheduledJobConfig { get; }
        SlimLockedProperty<IManagerConfig> ManagerConfig { get; }
        SlimLockedProperty<HashSet<CytaviaService>> UserCertRequiredBy { get; }
        SlimLockedProperty<IPlayConfig> BuildConfig(IIniReader iniReader, string localConfigFullPath = "");
    }

    public interface IPlayConfigurator
    {
        Result MergeIni(string sourceText);
        SlimLockedProperty<IPlayConfig> Reconfigure();
        SlimLockedProperty<IPlayConfig> Configure(string defaultLocalConfigContent = "");
    }
}
