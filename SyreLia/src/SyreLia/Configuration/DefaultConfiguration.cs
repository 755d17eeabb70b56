/*
 * Supplies built-in defaults for the SyreLia manager and the services it starts, plus two complete
 * INI templates, one per legion, that embed those defaults. The interval strings use the compact
 * form noted below, such as "30s" or "7d", and are parsed later by ManagerConfig, which falls back
 * to the constants here when a key is absent. The three folder properties re-read the
 * CytaviaLegionLocation environment variable on every call. The templates are interpolated once,
 * when the class is first initialized, so they capture the folders and ALM URI of that moment.
 */
using System;
using System.IO;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Util;

namespace SyreLia.Configuration
{
    public static class DefaultConfiguration
    {
        public const string AlmSettingsForSyreLia = "SyreLia"; // Settings for SyreLia

        /// <summary>
        /// Used both as the [job:...] section name in the Cytavia template and as the name
        /// PlayConfig compares against to build a BookmarkUpdaterConfig instead of a generic
        /// scheduled-job config.
        /// </summary>
        public const string CytaviaBookmarkUpdaterJob = "CytaviaBookmarkUpdater";

        // CytaviaBookmarkUpdater executable file name (without .exe)
        public const string CytaviaBookmarkUpdaterProgram = "CytaviaBookmarkUpdater";
        public const string UpdateSettingsFromAlmJobPrefix = "SetManagerSettings";
        public const string ReloadSettingsFromAlmAsync = "ReloadSettingsFromAlm";

        public const string JobsFolder = "jobs";

        // HTTP Settings
        public const int HttpMaxRetries = 2;
        public const int HttpRetryTimeout = 200;
        /// <summary>
        /// HttpMaxRetries also feeds ManagerConfig.MaxRetryClientsToQuit as HttpMaxRetries + 1,
        /// which gives 3 attempts.
        /// </summary>
        public const int AlmHttpResponseMaxWait = 2000;

        // Station Id
        public const int NewStationIdRandomLength = 10;
        /// <summary>
        /// The longer length is used when there is no usable station id, giving "temp-" plus 10
        /// characters. This shorter one is for the suffix appended to an existing id, so "ST1"
        /// becomes "ST1-" plus 5 characters.
        /// </summary>
        public const int NewStationIdLastPartRandomLength = 5;

        public const int VerifyCardIntervalInMs = 10;
        public const int VerifyCardMaxWaitLoops = 300;

        // Certificate
        public const string CezihCertificateFolder = "data";
        /// <summary>
        /// CezihCertificateFolder is also the leaf name of DataDirectory, so renaming it moves the
        /// data directory as well.
        /// </summary>
        public const string CezihCertificateFileName = "cacert.crt";

        // Wait/Quit timeouts
        public const int MaxWaitToCloseSessionMs = 5000;
        /// <summary>
        /// Only MaxWaitToQuitMs is consumed in the shown code: ManagerConfig turns it into a fixed
        /// 10-second ManagerMaxWaitClientsToQuit that no INI key can override.
        /// </summary>
        public const int MaxWaitToQuitMs = 10000;

        public const int MinWorkerThreads = 50;
        public const int MinIOCThreads = 50;

        public const int CheckCtPeriodMs = 2000;

        // Important parameters which should be parameters that can be passed by commandline or environment variable
        public const string StationId = "";
        /// <summary>
        /// This constant shadows System.Environment inside the class, which is why the folder
        /// properties must write System.Environment in full.
        /// </summary>
        public const string Environment = "production";
        public const string SecretsFilePrefix = "";

        // Sequences
        public const string CytaviaLegionUpdateSequence =
            "JalroNex, SyreLia, CytaviaHzzoWsClient, TaldaRio, CalraVex, SolteVex, VallaNia, FenmeNexCard, ElmeNex, CytaviaLoader, CytaviaPrint, SolriVik, TelriVia";

        /// <summary>
        /// PlayConfig builds service configurations only for services named in
        /// on_start_service_sequence. A [service:...] section for a service missing from this list
        /// is not turned into a configuration.
        /// </summary>
        public const string CytaviaLegionStartSequence = "CytaviaHzzoWsClient, VallaNia";

        /// <summary>
        /// Parsed by ManagerConfig into UpdateSequence, and PlayConfig creates one UpdateConfig per
        /// entry in this order.
        /// </summary>
        public const string AlaskaLegionUpdateSequence =
            "JalroNex, SyreLia, VallaNia, CytaviaLoader, EmuNet, ePor, ieKartona, CytaviaActiveXReg, Config, AwOrd, AwOrdData";

        public const string AlaskaLegionStartSequence = "VallaNia";

        public const string CheckVpn = "AnyConnect";

        // Update related
        public const int MaxParallelUpdateTasks = 4;

        // ServiceCheckInterval and SmartcardCheckInterval parameters can be specified like: 1d1h1m1s1ms
        public const string ServiceCheckInterval = "30s";
        /// <summary>
        /// ManagerConfig converts this default with TimeInterval.Parse, so "1s" becomes 1000 ms
        /// when smartcard_check_interval is absent.
        /// </summary>
        public const string SmartcardCheckInterval = "1s";
        public const int SmartcardCheckRetry = 1;

        // Relaunch parameters
        public const string RelaunchPauseInterval = "1s";
        public const int RelaunchMaxRetries = 10;

        // Restart after update
        public const string AfterServiceUpdate = "restart";

        // When to restart program after update
        public const string RestartOfftimePeriod = "03:00/06:00";

        // Minimal inactivity before restart
        public const string RestartCheckInterval = "15m";
        public const string RestartMinInactivityInterval = "4h"; // 4 hours

        // SyreLia port
        public const string ManagerMqPort = "20140";

        // update settings from alm settings
        public const string UpdateSettingsFromAlmInterval = "4h";

        /// <summary>
        /// ManagerConfig also keeps this as whole milliseconds: "4h" becomes 14,400,000 ms.
        /// </summary>
        public const string UpdateCheckInterval = "4h";

        // Default update .NET policy
        public const string UpdateNetFrameworkPolicy = "BestMatch";

        // In case journal synchronizer is not running and journals were produced
        // there should not be more than this number of journals
        public const int MaxEventJournals = 30;
        public const int MaxRepositories = 10;

        // Assets
        public const string AssetCheckInterval = "4h"; // 4 hours
        /// <summary>
        /// ManagerConfig stores this interval as int milliseconds: "7d" is 604,800,000 ms, which is
        /// below int.MaxValue. The int range covers only about 24.8 days.
        /// </summary>
        public const string AssetCaCheckInterval = "7d"; // 7 days

        // Alm Report
        public const string AlmReportExpiryPeriod = "1d"; // 1 day
        /// <summary>
        /// The cache period that follows is clamped in ManagerConfig so that it is never longer
        /// than update_settings_from_alm.
        /// </summary>
        public const string AlmReportSleepPeriod = "5m"; // 5 minutes

        // Alm cached setting valid period
        public const string AlmCacheManagerSettingsValidPeriod = "4h"; // 4 hours

        // Print Document
        public const string PrintDocumentExpireInterval = "1h"; // 1 hour
        public const string PrintDeletePrintedDocumentsInterval = "1m"; // 1 minute
        /// <summary>
        /// The doubled backslash is a C# escape that yields one backslash. In the template the
        /// value is written inside quotes.
        /// </summary>
        public const string PrintDocumentPath = "%MyDocuments%\\Downloads";
        /// <summary>
        /// Kept as a string because it is interpolated straight into the documents_to_keep key.
        /// </summary>
        public const string PrintDocumentsToKeep = "3";

        /// <summary>
        /// The CytaviaLegionLocation environment variable overrides the default folder;
        /// whitespace-only values count as unset.
        /// </summary>
        public static string InstallPath
        {
            get
            {
                // A value made only of whitespace counts as unset, so the default folder is used
                // instead.
                string pelnetoFolder = System.Environment.GetEnvironmentVariable("CytaviaLegionLocation");
                if (!string.IsNullOrWhiteSpace(pelnetoFolder))
                    return pelnetoFolder;

                // Reached only when the environment variable is null, empty or whitespace.
                return SystemInfo.GetDefaultPelnetoFolder();
            }
        }

        public static string LogDirectory
        {
            get
            {
                // Both branches give the same result as Path.Combine(InstallPath, "logs"). For
                // example, CytaviaLegionLocation set to X gives X\logs.
                string pelnetoFolder = System.Environment.GetEnvironmentVariable("CytaviaLegionLocation");
                if (!string.IsNullOrWhiteSpace(pelnetoFolder))
                    return Path.Combine(pelnetoFolder, "logs");

                return Path.Combine(InstallPath, "logs");
            }
        }

        public static string DataDirectory
        {
            get
            {
                // Like LogDirectory, both branches resolve to the "data" folder under the install
                // path.
                string pelnetoFolder = System.Environment.GetEnvironmentVariable("CytaviaLegionLocation");
                if (!string.IsNullOrWhiteSpace(pelnetoFolder))
                    return Path.Combine(pelnetoFolder, CezihCertificateFolder);

                return Path.Combine(InstallPath, CezihCertificateFolder);
            }
        }

        /// <summary>
        /// Evaluated once, at static initialization. InstallPath, LogDirectory, DataDirectory and
        /// AlmHelper.CytaviaAlmUri() are therefore captured then and not re-read later. In this
        /// verbatim interpolated string, "" produces a literal quote and {{configFile}} produces
        /// the literal text {configFile}. {10000} and {50} interpolate integer literals, giving
        /// 10000 and 50. The final include line pulls in local_config.ini, where ManageLocalConfig
        /// writes station_id and machine_guid.
        /// </summary>
        public static readonly string CytaviaLegionConfigIni = $@"
[common]
station_id = {StationId}
environment = {Environment}
legion = {Legion.CytaviaLegion}
install_path = {InstallPath}
log_level = info
log_directory = {LogDirectory}
data_directory = {DataDirectory}
secrets_file_prefix = {DefaultConfiguration.SecretsFilePrefix}
cytavia_alm_uri = ""{AlmHelper.CytaviaAlmUri()}""

[manager]
install_certs =
check_vpn = {CheckVpn}
update_settings_from_alm = {UpdateSettingsFromAlmInterval}
update_check_interval = {UpdateCheckInterval}
update_netframework_policy = {UpdateNetFrameworkPolicy}
max_parallel_update_tasks = {MaxParallelUpdateTasks}
on_start_update_sequence = {CytaviaLegionUpdateSequence}
on_start_service_sequence = {CytaviaLegionStartSequence}
service_check_interval = {ServiceCheckInterval}
smartcard_check_interval = {SmartcardCheckInterval}
smartcard_check_retry = {SmartcardCheckRetry}
relaunch_pause_interval = {RelaunchPauseInterval}
relaunch_max_retries = {RelaunchMaxRetries}
after_service_update = {AfterServiceUpdate}
restart_offtime_period = {RestartOfftimePeriod}
restart_check_interval = {RestartCheckInterval}
restart_inactivity_min_interval = {RestartMinInactivityInterval}
mq_port = {ManagerMqPort}
max_event_journals = {MaxEventJournals}
max_repositories = {MaxRepositories}
asset_check_interval = {AssetCheckInterval}
asset_ca_check_interval = {AssetCaCheckInterval}
alm_report_expiry_period = {AlmReportExpiryPeriod}
alm_report_sleep_period = {AlmReportSleepPeriod}
cache_settings_valid_period = {AlmCacheManagerSettingsValidPeriod}

[service:CytaviaPrint]
mq_port = 20141
print_a3_on =
print_a4_on =
print_a5_on =
print_label_on =
document_path = ""{PrintDocumentPath}""
document_expire_interval = {PrintDocumentExpireInterval}
documents_to_keep = {PrintDocumentsToKeep}
delete_printed_documents_interval = {PrintDeletePrintedDocumentsInterval}

[service:CytaviaHzzoWsClient]
program_args = -w bis
mq_port = 20142
program_require = smartcard, rmqcertificate, cezihcertificate

[service:CalraVex]
mq_port = 20143
program_require = smartcard, rmqcertificate, cezihcertificate

[service:SolteVex]
mq_port = 20144
program_require = smartcard, rmqcertificate
rabbitmq_max_answer_wait =  {10000}

[service:TaldaRio]
mq_port = 20145
min_file_lifetime = 7d
internet_transfer_speed = 256
max_content_size = {50}
program_require = smartcard, rmqcertificate, cezihcertificate

[service:SolriVik]
mq_port = 20146
program_require = smartcard, rmqcertificate, cezihcertificate

[service:TelriVia]
mq_port = 20147
program_require = smartcard, rmqcertificate, cezihcertificate

[service:VallaNia]
service_check_interval = 24h

[job:{CytaviaBookmarkUpdaterJob}]
path = {CytaviaBookmarkUpdaterProgram}.exe
max_run_count = -1
program_args = -c ""{{configFile}}""

include local_config.ini
";

        /// <summary>
        /// Compared with the Cytavia template, this one has no cytavia_alm_uri, install_certs,
        /// update_settings_from_alm, mq_port, print or job sections. ManagerConfig therefore uses
        /// the default 4h for ALM settings updates, and the cache period is not shortened.
        /// </summary>
        public static readonly string AlaskaLegionConfigIni = $@"
[common]
station_id = {StationId}
environment = {Environment}
legion = {Legion.AlaskaLegion}
install_path = {InstallPath}
log_level = info
log_directory = {LogDirectory}
data_directory = {DataDirectory}
secrets_file_prefix = {DefaultConfiguration.SecretsFilePrefix}

[manager]
check_vpn = {CheckVpn}
update_check_interval = {UpdateCheckInterval}
update_netframework_policy = {UpdateNetFrameworkPolicy}
max_parallel_update_tasks = {MaxParallelUpdateTasks}
on_start_update_sequence = {AlaskaLegionUpdateSequence}
on_start_service_sequence = {AlaskaLegionStartSequence}
service_check_interval = {ServiceCheckInterval}
smartcard_check_interval = {SmartcardCheckInterval}
smartcard_check_retry = {SmartcardCheckRetry}
relaunch_pause_interval = {RelaunchPauseInterval}
relaunch_max_retries = {RelaunchMaxRetries}
after_service_update = {AfterServiceUpdate}
restart_offtime_period = {RestartOfftimePeriod}
restart_check_interval = {RestartCheckInterval}
restart_inactivity_min_interval = {RestartMinInactivityInterval}
max_event_journals = {MaxEventJournals}
max_repositories = {MaxRepositories}
asset_check_interval = {AssetCheckInterval}
asset_ca_check_interval = {AssetCaCheckInterval}
alm_report_expiry_period = {AlmReportExpiryPeriod}
alm_report_sleep_period = {AlmReportSleepPeriod}
cache_settings_valid_period = {AlmCacheManagerSettingsValidPeriod}

[service:VallaNia]
service_check_interval = 24h

include local_config.ini
";
    }
}
