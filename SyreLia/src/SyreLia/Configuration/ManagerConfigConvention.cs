/*
 * Gathers, as const strings, the section names, INI key names, default file names, loader
 * command-line flags and a few fixed values used for manager configuration. Because they are
 * const, their values are compiled into every assembly that uses them, so a change here only takes
 * effect in code rebuilt against it. Changing a value also changes which key or section is looked
 * up in existing configuration text, so old entries would no longer match. Most key constants end
 * in IniKey, but some do not, such as CheckVpn, CytaviaAlmUri, SmartcardRequired and the
 * Program-prefixed keys.
 */
namespace SyreLia.Configuration
{
    public static class ManagerConfigConvention
    {
        /// <summary>
        /// Section names, kept apart from the keys read inside those sections.
        /// </summary>
        public const string ServiceSectionName = "service";
        public const string ScheduledJobSectionName = "job";
        public const string UpdateSectionName = "update";

        public const string UpdateSequenceIniKey = "on_start_update_sequence";
        public const string StartSequenceIniKey = "on_start_service_sequence";
        public const string InstallCertsIniKey = "install_certs";
        public const string SmartCardCheckIntervalIniKey = "smartcard_check_interval";
        public const string SmartCardCheckRetryIniKey = "smartcard_check_retry";
        public const string CheckVpn = "check_vpn";
        public const string RelaunchPauseIntervalIniKey = "relaunch_pause_interval";
        public const string RelaunchMaxRetriesIniKey = "relaunch_max_retries";

        public const string ServiceCheckIntervalIniKey = "service_check_interval";
        public const string MaxParallelUpdateTasksIniKey = "max_parallel_update_tasks";
        public const string AfterServiceUpdateIniKey = "after_service_update"; //// restart
        /// <summary>
        /// This is a value, not a key: the one setting for after_service_update that is named here.
        /// </summary>
        public const string AfterServiceUpdateRestart = "restart";
        // after service updated
        public const string RestartOffTimePeriodIniKey = "restart_offtime_period";
        public const string RestartInactivityMinIntervalIniKey = "restart_inactivity_min_interval";
        public const string RestartCheckIntervalIniKey = "restart_check_interval";

        public const string MaxEventJournalsIniKey = "max_event_journals";
        public const string MaxRepositoriesIniKey = "max_repositories";

        public const string AssetDefaultCheckIntervalIniKey = "asset_check_interval";
        public const string AssetCaCheckIntervalIniKey = "asset_ca_check_interval";
        public const string AlmReportExpiryPeriodIniKey = "alm_report_expiry_period";
        public const string AlmReportSleepPeriodIniKey = "alm_report_sleep_period";
        /// <summary>
        /// Key under which a machine guid string is stored, next to the cache validity period key.
        /// </summary>
        public const string MachineGuidIniKey = "machine_guid";
        public const string AlmCacheManagerSettingsValidPeriodIniKey = "cache_settings_valid_period";

        /// <summary>
        /// Keys describing when a scheduled job runs and how often, including lower and upper time
        /// bounds and a run-count cap.
        /// </summary>
        public const string CronDefinitionIniKey = "cron";
        public const string RepeatAfterIniKey = "repeat_after";
        public const string JobMaxRunCountIniKey = "max_run_count";
        public const string NotBeforeIniKey = "not_before";
        public const string NotAfterIniKey = "not_after";

        public const string ExternalProgramPathIniKey = "path";
        public const string MinFileLifetimeIniKey = "min_file_lifetime";

        // update
        public const string InternetTransferSpeedIniKey = "internet_transfer_speed";
        public const string MaxContentSizeIniKey = "max_content_size";
        public const string RabbitMqMaxAnswerWaitIniKey = "rabbitmq_max_answer_wait";

        ////ALM and configuration from manager
        public const string StationIdIniKey = "station_id";
        public const string EnvironmentIniKey = "environment";
        public const string LegionIniKey = "legion";
        public const string InstallPathIniKey = "install_path";
        public const string CommonDataPathIniKey = "common_data_path";

        ////update
        public const string UpdateSettingsFromAlmIniKey = "update_settings_from_alm";
        public const string UpdateCheckIntervalIniKey = "update_check_interval";

        ////other update/manager
        public const string UpdateNetFrameworkPolicy = "update_netframework_policy";
        ////common programs
        public const string LogLevelIniKey = "log_level";
        public const string LogFolderIniKey = "log_directory";
        public const string DataDirectoryIniKey = "data_directory";
        public const string SecretsFilePrefixIniKey = "secrets_file_prefix";


        ////service
        public const string CytaviaAlmUri = "cytavia_alm_uri";
        public const string UserMboIniKey = "user_mbo";
        public const string ProgramArgsIniKey = "program_args";
        public const string ProgramDisabledIniKey = "program_disabled";
        public const string MqPortIniKey = "mq_port";
        public const string ProgramRequireIniKey = "program_require";
        public const string SmartcardRequired = "smartcard";

        ////common program update
        public const string ProgramLastUpdateCheck = "update_last_check"; //// DateTimeOffset
        public const string ProgramLastUpdateStatus = "update_last_status";   //// CytaviaExitStatus
        public const string ProgramUpdateFailureCounter = "update_failure_counter";     //// int

        public const string ProgramServiceLastCheck = "service_last_check";
        public const string ProgramServiceLastStatus = "service_last_status";
        public const string ProgramServiceFailureCounter = "service_last_counter";
        public const string ProgramServiceUserDisabled = "service_user_disabled";

        /// <summary>
        /// Default INI file names; both carry the .ini extension.
        /// </summary>
        public const string DefaultConfigurationFile = "jobs.ini";
        public const string DefaultLocalConfigFile = "local_config.ini";
        /// <summary>
        /// Despite its name, this holds the key text local_config_path, not a path.
        /// </summary>
        public const string LocalConfigFilePath = "local_config_path";

        /// <summary>
        /// Prefix text for manager repository names.
        /// </summary>
        public const string ManagerRepositoryPrefix = "manager";

        /// <summary>
        /// Single-letter loader flags; UserMboParam uses an upper-case letter, so it differs from a
        /// lower-case flag only by case.
        /// </summary>
        public const string RelaunchPauseLoaderParam = "-w";
        public const string RelaunchMaxRetriesLoaderParam = "-r";
        public const string PidLoaderParam = "-q";
        public const string UserMboParam = "-M";

        /// <summary>
        /// Parameter names for the bookmark updater, one for the old URL and one for the new.
        /// </summary>
        public const string BookmarkUpdaterOldUrlParam = "old_url";
        public const string BookmarkUpdaterNewUrlParam = "new_url";

        /// <summary>
        /// File name that starts with a dot.
        /// </summary>
        public const string LocalFileSystemBlockedFileName = ".blocked";
    }
}
