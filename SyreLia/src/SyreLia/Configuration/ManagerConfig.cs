/*
 * Holds the manager's settings, parsed from a [manager] section that PlayConfig has already merged
 * with command-line options and [common]. ParseManagerHashTable first runs the base program
 * parsing, then reads each manager key, falling back to DefaultConfiguration values. It also
 * derives millisecond copies of intervals and clamps two values. Until it is called, the
 * properties keep their unset values. LocalConfigFilePath is the only property set from outside.
 */
using System;
using System.Collections.Generic;
using Pelneto.CezihSupport;
using Pelneto.Core;
using Pelneto.Core.Types;
using Pelneto.Extensions;
using Pelneto.Ini;

namespace SyreLia.Configuration
{
    public class ManagerConfig : CytaviaProgramConfig, IManagerConfig
    {
        /// <summary>
        /// Assigned by PlayConfig only when a non-blank local config path is given.
        /// </summary>
        public string LocalConfigFilePath { get; set; }
        /// <summary>
        /// May be null, because the parser gets null as its default. PlayConfig then builds no
        /// update configs.
        /// </summary>
        public List<CytaviaUpdatePacket> UpdateSequence { get; private set; }
        public List<CytaviaService> StartSequence { get; private set; }

        public List<string> InstallCerts { get; private set; }

        public TimeSpan UpdateSettingsFromAlm { get; protected set; }
        public TimeSpan UpdateCheckInterval { get; protected set; }
        public int MaxParallelUpdateTasks { get; protected set; }

        /// <summary>
        /// The millisecond copy of UpdateCheckInterval: 4h gives 14,400,000.
        /// </summary>
        public int UpdateIntervalMs { get; protected set; }

        public CytaviaUpdateNetFrameworkPolicy UpdateNetFrameworkPolicy { get; protected set; }
        public string AfterServiceUpdate { get; protected set; }

        public TimeSpan RestartCheckInterval { get; protected set; }
        public ITimePeriod RestartOffTimePeriod { get; protected set; }
        public TimeSpan RestartMinInactivityInterval { get; protected set; }

        public int SmartCardCheckIntervalMs { get; protected set; }
        public int SmartCardRetries { get; protected set; }

        public CezihVpn CheckVpn { get; protected set; }
        public int RelaunchMaxRetries { get; protected set; }
        public int RelaunchPauseIntervalMs { get; protected set; }
        public TimeSpan ServiceInterval { get; protected set; }
        public TimeSpan ManagerMaxWaitClientsToQuit { get; protected set; }
        public int MaxRetryClientsToQuit { get; protected set; }

        public int MaxEventJournals { get; protected set; }
        public int MaxRepositories { get; protected set; }

        public int AssetCheckIntervalMs { get; protected set; }

        public int AssetCaCheckIntervalMs { get; protected set; }

        public TimeSpan AlmReportExpiryPeriod { get; protected set; }
        public TimeSpan AlmReportSleepPeriod { get; protected set; }
        public TimeSpan AlmCacheManagerSettingsValidPeriod { get; protected set; }

        public string MachineGuid { get; protected set; }

        public ManagerConfig(ConfigurationHelper configurationHelper) : base("SyreLia", configurationHelper)
        {
        }

        /// <summary>
        /// The section must not be null. PlayConfig merges command-line options and common keys
        /// into it before calling.
        /// </summary>
        public void ParseManagerHashTable(Section section)
        {
            Preconditions.CheckNotNull(section, nameof(section));

            ParseProgramHashTable(section);

            UpdateSequence = ConfigurationParser.GetUpdateSequence(
                section.Get("on_start_update_sequence", string.Empty), null);

            UpdateSettingsFromAlm = MyHelper.GetTimeSpan(section.Get("update_settings_from_alm", string.Empty), DefaultConfiguration.UpdateSettingsFromAlmInterval);
            UpdateCheckInterval = MyHelper.GetTimeSpan(section.Get("update_check_interval", string.Empty), DefaultConfiguration.UpdateCheckInterval);
            UpdateIntervalMs = (int)UpdateCheckInterval.TotalMilliseconds;

            UpdateNetFrameworkPolicy = ConfigurationParser.GetUpdateNetFrameworkPolicy(section.Get("update_netframework_policy", string.Empty), CytaviaUpdateNetFrameworkPolicy.BestMatch);

            // The cap is the larger of 4 and twice the core count: 8 cores give 16, and 1 core
            // gives 4.
            int maxNumberOfParallelTasks = Math.Max(DefaultConfiguration.MaxParallelUpdateTasks, 2 * Environment.ProcessorCount);
            // -1 marks a missing or unparsable value. The value is replaced by the cap when
            // negative or above it, so missing gives 16 on 8 cores, 50 gives 16, and 4 or 0 are
            // kept.
            int maxParallelUpdateTasks = ConfigurationParser.GetInt(section.Get("max_parallel_update_tasks", string.Empty), -1);
            if (maxParallelUpdateTasks < 0 || maxParallelUpdateTasks > maxNumberOfParallelTasks)
            {
                maxParallelUpdateTasks = maxNumberOfParallelTasks;
            }

            MaxParallelUpdateTasks = maxParallelUpdateTasks;

            StartSequence = ConfigurationParser.GetStartSequence(
                section.Get("on_start_service_sequence", string.Empty));

            // Null when install_certs is missing or, depending on the parser, empty, as in the
            // Cytavia template.
            InstallCerts = ConfigurationParser.GetSequence(section.Get("install_certs", string.Empty), null);

            // Read raw with no DefaultConfiguration fallback, so a missing key leaves an empty
            // string.
            AfterServiceUpdate = section.Get("after_service_update", string.Empty);

            // The fallback is "1s" converted to 1000 ms.
            SmartCardCheckIntervalMs = MyHelper.GetIntervalInMs(section.Get("smartcard_check_interval", string.Empty), (int)TimeInterval.Parse(DefaultConfiguration.SmartcardCheckInterval).TotalMilliseconds);
            SmartCardRetries = ConfigurationParser.GetInt(section.Get("smartcard_check_retry", string.Empty), DefaultConfiguration.SmartcardCheckRetry);

            // The raw identity is resolved together with the inherited RunEnvironment.
            string identityId = section.Get("check_vpn", string.Empty);
            CheckVpn = ConfigurationParser.GetCezihVpn(identityId, RunEnvironment);

            RelaunchMaxRetries = ConfigurationParser.GetInt(section.Get("relaunch_max_retries", string.Empty), DefaultConfiguration.RelaunchMaxRetries);

            // The fallback is "1s", giving 1000 ms between relaunch attempts.
            RelaunchPauseIntervalMs = MyHelper.GetIntervalInMs(section.Get("relaunch_pause_interval", string.Empty), (int)TimeInterval.Parse(DefaultConfiguration.RelaunchPauseInterval).TotalMilliseconds);

            ServiceInterval = MyHelper.GetTimeSpan(section.Get("service_check_interval", string.Empty), DefaultConfiguration.ServiceCheckInterval);

            RestartCheckInterval = MyHelper.GetTimeSpan(section.Get("restart_check_interval", string.Empty), DefaultConfiguration.RestartCheckInterval);
            RestartOffTimePeriod = ConfigurationParser.GetTimePeriod(section.Get("restart_offtime_period", string.Empty), DefaultConfiguration.RestartOfftimePeriod);
            RestartMinInactivityInterval = MyHelper.GetTimeSpan(section.Get("restart_inactivity_min_interval", string.Empty), DefaultConfiguration.RestartMinInactivityInterval);

            // This and the next value are fixed and not read from the section: 10 seconds and 2 +
            // 1 = 3 retries.
            ManagerMaxWaitClientsToQuit = TimeSpan.FromMilliseconds(DefaultConfiguration.MaxWaitToQuitMs);
            MaxRetryClientsToQuit = DefaultConfiguration.HttpMaxRetries + 1;

            MaxEventJournals = ConfigurationParser.GetInt(section.Get("max_event_journals", string.Empty), DefaultConfiguration.MaxEventJournals);
            MaxRepositories = ConfigurationParser.GetInt(section.Get("max_repositories", string.Empty), DefaultConfiguration.MaxRepositories);

            // The fallback "4h" gives 14,400,000 ms, and "7d" below gives 604,800,000 ms.
            AssetCheckIntervalMs = MyHelper.GetIntervalInMs(section.Get("asset_check_interval", string.Empty), (int)TimeInterval.Parse(DefaultConfiguration.AssetCheckInterval).TotalMilliseconds);

            AssetCaCheckIntervalMs = MyHelper.GetIntervalInMs(section.Get("asset_ca_check_interval", string.Empty), (int)TimeInterval.Parse(DefaultConfiguration.AssetCaCheckInterval).TotalMilliseconds);

            AlmReportExpiryPeriod = MyHelper.GetTimeSpan(section.Get("alm_report_expiry_period", string.Empty), DefaultConfiguration.AlmReportExpiryPeriod);
            AlmReportSleepPeriod = MyHelper.GetTimeSpan(section.Get("alm_report_sleep_period", string.Empty), DefaultConfiguration.AlmReportSleepPeriod);

            AlmCacheManagerSettingsValidPeriod = MyHelper.GetTimeSpan(section.Get("cache_settings_valid_period", string.Empty), DefaultConfiguration.AlmCacheManagerSettingsValidPeriod);
            // The cache must not outlive the refresh period. With update_settings_from_alm = 2h
            // and cache 4h, the cache becomes 2h.
            if (UpdateSettingsFromAlm < AlmCacheManagerSettingsValidPeriod)
            {
                AlmCacheManagerSettingsValidPeriod = UpdateSettingsFromAlm;
            }

            // Written into [manager] by ManageLocalConfig.SimpleModifyIni, and empty when absent.
            MachineGuid = section.Get("machine_guid", string.Empty);
        }
    }
}
