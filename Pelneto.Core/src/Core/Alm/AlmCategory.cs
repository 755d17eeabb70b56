using System;

namespace Pelneto.Core.Alm
{
    /// <summary>
    /// Marked as flags, yet most values share bits (Cli 0x101 and SmartCard 0x102 both have 0x100),
    /// so combining them with | mixes categories; test equality, not bits.
    /// Synonyms used by newer callers share the value of the original category and are declared
    /// just before it, so the flags form of Enum.ToString() (written into every report) still
    /// returns the original name. No second name may get the value 0: the flags form would then
    /// prefix it to every category.
    /// </summary>
    [Flags]
    public enum AlmCategory
    {
        Unknown = 0, // category not set !!!

        // program issues
        Exception = 0x00000001,
        
        // command line issues
        COMMAND_LINE_PARSING_ERROR = Cli,
        CliParameterNotFound = Cli,
        CliParametersFailure = Cli,
        Cli = 0x00000101, // 257
        
        // security
        SmartCardError = SmartCard,
        SmartCard = 0x00000102, // 258

        CezihVpn = 0x00000104, // 260

        // internet connection 
        Network = Internet,
        HttpGet = Internet,
        Internet = 0x00000108, // 264

        // assets issues
        Manager_Asset_Missing = MissingAsset,
        Dl3FileMissing = MissingAsset,
        MissingAsset = 0x00000110, // 272
        Dl3RefreshIssue = AssetDownload,
        AssetDownload = 0x00000111, // 273
        Manager_Asset_Execute_Error = AssetProblem,
        AssetProblem = 0x00000112, // 274

        // QueryData issue
        MissingData = 0x00000120, // 288
        OutboundValidationFailedAlm = DataFormat,
        DataFormat = 0x00000121, // 289

        // digital sign problem
        Code320 = DigitalSign, // 320 = 0x140
        DigitalSign = 0x00000140, // 320

        // local storage
        CommunicatorsCemPkgStorageFailure = LocalDisk,
        FILE_SYSTEM_ERROR = LocalDisk,
        LocalDisk = 0x00000201, // 513
        UserRights = 0x00000202, // 514

        // cytavia config
        Configuration = LocalConfig,
        ConfigurationError = LocalConfig,
        InvalidConfiguration = LocalConfig,
        CheckConfigFile = LocalConfig,
        JaldenoProgramConfiguration = LocalConfig,
        LocalConfig = 0x00000204, // 516

        Disk = 0x00000208, // 520

        // printer issues
        Err_Printing = Print,
        Print = 0x00000210, // 528

        // local DB
        StorageAccessFailure = Database,
        Datastore = Database,
        PhpOeClientFileHanderStorageFail = Database,
        Database = 0x00000400, // 1024
        
        // vpn amd firewall problems
        Vpn = 0x00000800, // 2048
        
        // RMQ
        Rmq = Rabbit,
        RabbitMq = Rabbit,
        ProblemConnectingToBus = Rabbit,
        Rabbit = 0x00000810, // 2064
        
        // Cezih 
        CezihMessageProcessor = CezihProblem,
        CezihProblem = 0x00000820, // 2080

        /// <summary>
        /// JaldenoClient values 0x900 and 0x910 share bits with Vpn 0x800 and Rabbit 0x810.
        /// </summary>
        Jaldeno = JaldenoClientProblem,
        JaldenoClient = JaldenoClientProblem,
        JALDENO_Request_Transport_Error = JaldenoClientProblem,
        PrijavaZarazneBolesti_Transport_Error = JaldenoClientProblem,
        JaldenoClientProblem = 0x00000900, // 2304

        PrijavaZarazne_Bolesti_Certificate_Error = JaldenoClientSecurityProblem,
        JaldenoClientSecurityProblem = 0x00000910, // 2320

        // --- novi kodovi (noviji Pelneto.Core) ---
        // zasebni bitovi, kombiniraju se (Conventions | Application | IO)
        Application = 0x00001000, // 4096
        Conventions = 0x00002000, // 8192
        IO = 0x00004000, // 16384
        Environment = 0x00008000, // 32768

        // security / certifikati
        Certificates = Certificate,
        CertificateError = Certificate,
        CertificateInstallIssue = Certificate,
        Certificate = 0x00010001,
        TlsUntrusted = 0x00010002,
        Security = 0x00010004,
        SecretStorageFailure = 0x00010008,
        JavniKljuc = 0x00010010,

        // program / runtime
        CriticalError = 0x00020001,
        ProgramInitializationIssue = 0x00020002,
        RT_SYSTEM_CALL = 0x00020004,
        InvalidInput = 0x00020008,
        ERR_UNSPECIFIED = 0x00020010,
        IpcError = 0x00020020,
        StationRegistration = 0x00020040,
        Undefined = 0x00020080, // zaseban kod, vidi napomenu o vrijednosti 0 gore

        // integracija / vanjski servisi
        Integration = 0x00040001,
        Service = 0x00040002,
        Client = 0x00040004,
        RmqReceived = 0x00040008,
        RacIzvWsClientRacIzvError = 0x00040010,
        CommunicatorsCemPkgFailure = 0x00040020,
        ServiceErrorResponseCause = 0x00040040,
        BusTicketDiagnosticAlm = 0x00040080,
        BusTicketEgzitWebServiceAlm = 0x00040100,
    }
}
