/*
 * Built-in defaults shared across the programs: thread pool minimums, retry counts and pauses,
 * file and folder names, local queue addresses with their virtual hosts, RabbitMQ ports, log
 * levels and log file formats, working environment and VPN check codes, and machine config keys.
 * Several values are built from others at compile time, so changing DefaultLocalHostIpv4 moves
 * every local address with it.
 */
using System.Threading;
using Pelneto.Core;

namespace Pelneto.Config
{
    //
    // Cytavia: više defaulta koji se koriste u programu
    // u config file (settings.xml) ne može sve to upisati
    //


    public static class DefaultConfigConvention
    {
        
        
        //
        // bazni element za sljedeća dva elemta
        // ovdje se upisuju zajednički parametri
        // pa se za nekang elementa, za određeni tag
        // može koristiti opći tag
        //
        public const string CommonSectionName = "common"; 

        // ovdje su parametri specifični za pojedini program - specifični parametri
        public const string ManagerSectionName = "manager";

        public const int DefaultMinWorkerThreads = 20; // Minimalni default broj radnih ThreadPool thread-ova.
        public const int DefaultMinIOCThreads = 20; // Minimalni default broj asyncronih I/O ThreadPool thread-ova.

        /// <summary>
        /// File system work gets its own pair of settings, 20 tries against the 5 of the general
        /// MaxRetries below.
        /// </summary>
        public const int FileSystemMaxRetries = 20;
        public const int FileSystemRetryTimeout = 500;

        /// <summary>
        /// Five retries at 200 ms each add up to about one second of waiting.
        /// </summary>
        public const int MaxRetries = 5;
        public const int RetryTimeout = 200; // 200ms

        public const int RelaunchPauseInMs = 1000; // za restartanje

        public const string RegistryExtension = "settings.xml";

        public const string MachineConfigFilename = ".machine";
        public const string Si1MachineConfigFilename = "machine.si1";

        public const string DefaultConfigurationFolder = "config";
        public const string DefaultSecretV3FileSuffix = ".dl3";
        public const string DefaultLocalHostIpv4 = "127.0.0.1";

        public const string DefaultManagerAddress = DefaultLocalHostIpv4 + ":20140";

        public const string DefaultConfigurationFileSuffix = ".config";

        /// <summary>
        /// 5672 is the plain AMQP port and 5671 is AMQP over TLS, paired with TlsEnabled, which is
        /// false by default.
        /// </summary>
        public const ushort DefaultRabbitMqPort = 5672;

        public const ushort DefaultRabbitMqTlsPort = 5671;

        public const bool TlsEnabled = false;

        /// <summary>
        /// Each address is the local host plus its own port; SolteVex, FenmeNexWs, BrasaVel and
        /// CytaviaJaldeno also get a virtual host name, the first three addresses do not.
        /// </summary>
        public const string DefaultCytaviaPrintMqAddress = DefaultLocalHostIpv4 + ":20141";
        public const string DefaultCytaviaHzzoWsNetMqAddress = DefaultLocalHostIpv4 + ":20142";
        public const string DefaultFenmeNexMqAddress = DefaultLocalHostIpv4 + ":20143";
        public const string DefaultSolteVexNetMqAddress = DefaultLocalHostIpv4 + ":20144";
        public const string DefaultSolteVexVHost = "soltevex";
        public const string DefaultFenmeNexWsMqAddress = DefaultLocalHostIpv4 + ":20145";
        public const string DefaultFenmeNexWsVHost = "fenmenex_ws";

        public const string DefaultBrasaVelMqAddress = DefaultLocalHostIpv4 + ":20146";
        public const string DefaultBrasaVelVHost = "brasavel";

        public const string DefaultCytaviaJaldenoMqAddress = DefaultLocalHostIpv4 + ":20147";
        public const string DefaultCytaviaJaldenoVHost = "cytavia_jaldeno";

        /// <summary>
        /// Begins with the same "x" and "-" that Conventions uses for non-user station ids.
        /// </summary>
        public const string DoNotEncryptStationNamePrefix = "x-dont-encrypt";

        public const string EnvVarCytaviaLegionLocation = "CytaviaLegionLocation";
        public const string EnvVarAlaskaLegionLocation = "AlaskaLegionLocation";

        public const string DataFolderName = "data";
        public const string LogFolderName = "logs";
        public const string FatalFolderName = "fatal";

        public const string LogLevelNothing = "nothing";       // level 0
        public const string LogLevelInfo = "info";        // level 1
        public const string LogLevelError = "error";       // level 2
        public const string LogLevelWarning = "warning";     // level 3
        public const string LogLevelDebug = "debug";       // level 4
        public const string LogLevelPing = "ping";        // level 5
        public const string LogLevelDebug2 = "debug2";      // level 6
        public const string LogLevelDebug3 = "debug3";      // level 7

        public const int DefaultLogLevelInt = 3; // warning
        public const string DefaultLogLevel = LogLevelInfo; // "info";
        public const string LogFileExtension = "log";
        /// <summary>
        /// yyyyMMdd_HHmmss gives a sortable 15-character file name part; line prefixes carry time
        /// only, down to microseconds.
        /// </summary>
        public const string LogFileNameTsFormat = "yyyyMMdd_HHmmss";
        public const string LogLinePrefixTsFormat = "HH:mm:ss.ffffff";
        /// <summary>
        /// 100 * 1024 = 102400 per log file, with LogMaxSizeRollBackups allowing 10 rolled files.
        /// </summary>
        public const long LogMaximumFileSize = 100 * 1024;
        public const int LogMaxSizeRollBackups = 10;
        
        public const string DefaultKeepLogsFor = "15d";

        public const string RestartOfftimePeriod = "03:00/06:00";


        public const string TrueString = "true";
        

        // radno okruženje
        public const string ProductionWorkingEnvironment = "p";
        public const string CertificationWorkingEnvironment = "c";
        /// <summary>
        /// Resolves to "p"; the only other code here is "c" for certification.
        /// </summary>
        public const string DefaultWorkingEnvironment = ProductionWorkingEnvironment;


        // VPN
        public const string VpnTypeCiscoVPN = "C";
        public const string VpnTypeAnyConnect = "A";
        public const string VpnTypeIgnore = "I";
        /// <summary>
        /// Resolves to "I", the ignore code, rather than "C" for CiscoVPN or "A" for AnyConnect.
        /// </summary>
        public const string DefaultVpnCheck = VpnTypeIgnore;

        // default brzina Download/Upload u kbps
        public const int DefaultInternetTransferSpeed = 256;

        // maksimalna veličina fajla za upload
        public const int MaxContentSize = 50; // MB

        /// <summary>
        /// 10 * 1000 = 10000; RabbitMqMaxAnswerWaitMin gives the smallest value, 100, in the same
        /// unit.
        /// </summary>
        public const int RabbitMqMaxAnswerWait = 10 * 1000;
        public const int RabbitMqMaxAnswerWaitMin = 100;

        /// <summary>
        /// Keys inside the machine config for the guid itself, its creation value and its version.
        /// </summary>
        public const string MachineGuidMachineConfigKey = "guid";
        public const string MachineGuidCreatedKey = "created";
        public const string MachineGuidVersionKey = "version";

    }


}
