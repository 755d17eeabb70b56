namespace Pelneto.Core
{
    /// <summary>
    /// Namijenjeno za Environment.ExitCode ili Environment.Exit(exitcode)
    /// Na taj način svaki program ima definiran vlastiti exit code.
    /// </summary>
    public enum CytaviaExitStatus
    {
        /// <summary>
        /// None is -9999, so 0 always means OK and an unset status is never taken for success.
        /// </summary>
        None = -9999,

        // Sinonimi za OK koji stoje ispred njega: tim redoslijedom Enum.ToString(0) vraća "OK"
        // (SyreLia.Storage broji pokretanja čiji je Result "OK"). Ostali sinonimi su na kraju.
        Ok = OK,
        ok = OK,
        AllOk = OK,
        NoError = OK,
        Success = OK,
        OK = 0,

        /// <summary>
        /// The only positive code; every failure is negative.
        /// </summary>
        ProgramAlreadyStarted = 1,
        UnhandledException = -1,
        UIThreadException = -2,
        CancellationRequested = -3,
        HelpRequest = -4,
        Resume = -5,
        UserRequest = -6,

        Blocked = -7,

        // problemi u samom programu/application
        // -11_XX
        Exception = -1101, // nespecificirani Exception
        BadParameterException = -1102,
        BadConfig = -1104,

        /// <summary>
        /// Note -1109 and -1110 are listed out of order; the values, not the position, are what the
        /// exit code carries.
        /// </summary>
        BadConfigMissingStationId = -1105,

        CreateNewMachineGuidFailure = -1110,
        CreateNewStationIdFailure = -1109,


        UnknownCertificate = -1120,

        UnknownProgram = -1201,
        ExternalProgramError = -1301,


        // pristup do lokalnih resursa
        // files, folders...
        // -20_XX
        CantMakeFolder = -2001,
        CantDeleteFolder = -2002,
        CantChangeFolderName = -2003,
        CantRenameFolder = -2004,
        CantRenameFile = -2101,

        // problemi s updatom
        // -30XX
        InvalidSizeInfo = -3001,
        InvalidHashInfo = -3002,
        CantCopyNewVersion  = -3003,
        CantExtractNewVersion = -3004,

        CytaviaStoreCommunication = -3005,

        CytaviaStoreCommunicationPostInstall = -3006,

        CytaviaStoreDownload = -3007,

        CytaviaStoreAnswerParserError = -3010,

        CytaviaStoreEmptyAnswer = -3011,

        CytaviaStoreInvalidAnswer = -3012,
        CytaviaStoreInvalidPostInstallAnswer = -3013,
        CytaviaStoreNoNewVersion = -3014,

        CheckDownoloadedFileProblem = -3015,
        BeforeRunRequestsProblem = -3016,

        MissingManifest = -3101,
        CantReadManifest = -3102,
        BadManifest = -3103,

        MissingActiveX = -3201,

        // Smart Card
        // -40XX
        SmartcardProblem = -4001,
        SmartcardChanged = -4002,


        // CEZIH-VPN
        CezihVpnProblem = -4004,      //-40x4


        // uvozni/lokalni certifikati
        // -40_08
        CertificateProblem = -4008,


        // rmq problemi
        // -50XX
        RabbitProblem = -5001, // obustavljen rad RmqServera
        RabbitCannotConnect = -5002, // ne mogu se connectati na Rmq server
        RabbitRequestConfigTimeout = -5003,
        RabbitControlBusProblem = -5004, // problem na RabbitServer control busu
        RabbitMessageBusProblem = -5005, // problem na RabbitServer message busu
        RabbitCannotLogin = -5006,

        OdooProblem = -6001, // odoo radi krivo
        OdooCannotLogin = -6002, // nema ulaza na Odoo server

        // lokalni servis
        LocalStorageProblem = -7001,

        EntIkConfigException = -8001, // Insufficient configuration for CytaviaEntIk

        // za cytavia.net, upozorenje da je potreban restart
        RestartRequired = -9001,
        
        // neznani exit code za kojeg program ne zna značenje
        UnknownStatus = -9998,

        // --- novi kodovi koje koriste pozivatelji (noviji Pelneto.Core) ---
        // -11XX command line
        InvalidCommandline = -1103, // CommandLineParser nije mogao parsirati argumente
        COMMAND_LINE_SPECIAL = -1106, // ispis CLI parsera (LogExitWithConsoleMessage u DisplayHelp)
        ExitProgramAndDeleteDllIfPossible = -1107,
        ForceloadConfigurationChange = -1108,

        // -12XX pokretanje programa (SyreLia)
        ErrCoreProgramExeNotFound = -1202,
        NORUN = -1203,

        // -21XX datoteke
        UPDATE_FILE_SYSTEM_ACCESS_FAILURE = -2102,

        // -30XX update
        UPDATE_TIMEOUT = -3008,
        JalronexCannotCopyFromOldVersion = -3017,
        EC_PROCESS_MANIFEST_FAILED = -3104,
        EC_MANIFEST_FILE_CHANGED = -3105,

        // -33XX assets
        DOWNLOAD_ASSET_NULL = -3301,
        SERVER_CALL_FAILED = -3302,
        DOWNLOAD_ERROR_ASSET = -3303,
        ASSET_UPDATE_NEW_FILENAME_ERROR = -3304,
        ALM_FILE_SIZE_EXCEPTION = -3305,

        // certifikati
        CezihCertificateNotFound = -4009,
        CertificateNotSelected = -4010,

        // rmq
        RmqSendProblem = -5007, // ready/verzija preko Rmq nije prošla

        // lokalni servis
        RecoveryRunError = -7002,

        // --- sinonimi: isto stanje, ista vrijednost ---
        // OK (Ok, ok, AllOk, NoError, Success su gore, ispred OK)
        Completed = OK,
        EX_OK = OK,
        EC_SUCCESS = OK,
        ReadyToStart = OK,

        undefined = None,

        // help/version zatražen (program se ne smije nastaviti)
        CliHelp = HelpRequest,
        HelpShown = HelpRequest,
        HelpAndExit = HelpRequest,
        DisplayHelpAndVersion = HelpRequest,
        ShowHelpOrVersionInfoOnly = HelpRequest,
        CommandLineParserHelpRequest = HelpRequest,
        ParsingCommandLineArgumentsSucceded = HelpRequest,
        APPLICATION_END = HelpRequest,
        Version = HelpRequest,
        CommandLineVerbMissing = HelpRequest,
        WrinClineArguments = HelpRequest,

        // ispis CLI parsera
        DebugReport = COMMAND_LINE_SPECIAL,
        Dry_SRequested = COMMAND_LINE_SPECIAL,
        ExitProgram = COMMAND_LINE_SPECIAL,
        CommandLineParserErrorLoop = COMMAND_LINE_SPECIAL,

        // greška parsiranja command linea
        InvalidArguments = InvalidCommandline,
        COMMAND_LINE_ERROR = InvalidCommandline,
        CliParsingFailed = InvalidCommandline,
        CommandLineSyntaxError = InvalidCommandline,
        BadCommandlineArguments = InvalidCommandline,
        CommandLineParserError = InvalidCommandline,
        CliParseError = InvalidCommandline,
        CLIParamsCorrupted = InvalidCommandline,
        ParsingCommandLineArgumentsFailed = InvalidCommandline,

        // nedostaje/krivi parametar konfiguracije (-s, -m, rmq, ...)
        InvalidIniFile = BadConfig,
        COMMAND_LINE_PARSING_ERROR = BadConfig,
        DirtyCrash = BadConfig,
        CliWrongParameter = BadConfig,
        MissingRequiredPath = BadConfig,
        CommandLineParserProblem = BadConfig,
        Configuration_file_not_found = BadConfig,
        BadCommandline = BadConfig,
        AppliManagerConfigurationInvalid = BadConfig,
        ElmeNexurationInvalid = BadConfig,
        LocalConfigIniError = BadConfigMissingStationId,
        MachineGuidCreationError = CreateNewMachineGuidFailure,
        ErrorCreatingMachineGuid = CreateNewMachineGuidFailure,
        CantCreateTemporaryStationId = CreateNewStationIdFailure,

        // prekid
        CancelationRequested = CancellationRequested,
        Cancelled = CancellationRequested,
        REQUEST_CANCELLED = CancellationRequested,
        KilledByCancelled = CancellationRequested,
        Stopped = CancellationRequested,
        ErrProcessingCancel = CancellationRequested,

        ProgramIsBlocked = Blocked,
        ProcessIsRunning = ProgramAlreadyStarted,

        // exceptioni
        EXCEPTION = Exception,
        ExceptionCaught = Exception,
        KilledByException = Exception,
        RuntimeErr_UnexpectedException = Exception,
        FileException = Exception,
        StartupHandledException = Exception,
        UnexpectedExceptionInMethodExecute = Exception,
        ErrProcessingUnhandled = UnhandledException,
        ERROR1 = ExternalProgramError,

        // lokalni folderi
        ApplistnoCannotCreateFolder = CantMakeFolder,
        EC_DIRECTORY_CREATE_FAILED = CantMakeFolder,
        ApplistnoCannotDeleteFolder = CantDeleteFolder,
        ApplistnoCannotRenameFolder = CantRenameFolder,

        // update
        ALM_FILE_SIZE_NOT_VALID = InvalidSizeInfo,
        UPDATE_DOWNLOAD_FILE_SIZE_MISSMATCH = InvalidSizeInfo,
        ALM_FILE_HASH_NOT_VALID = InvalidHashInfo,
        UPDATE_DOWNLOAD_HASH_MISSMATCH = InvalidHashInfo,
        EC_EXTRACT_PACKAGE_FAILED = CantExtractNewVersion,
        EC_FILE_COPY_FAILED = JalronexCannotCopyFromOldVersion,
        ReviewSendServerException = CytaviaStoreCommunication,
        CytaviaStoreResponseWithUnkownError = CytaviaStoreCommunication,
        RemotePacketsConfig = CytaviaStoreCommunication,
        UPDATE_HTTP_POST_FAILURE = CytaviaStoreDownload,
        UPDATE_UNEXPECTED_ANSWER = CytaviaStoreAnswerParserError,
        UPDATE_INVALID_ANSWER = CytaviaStoreInvalidAnswer,
        UPDATE_NO_NEW_UPDATE_AVAILABLE = CytaviaStoreNoNewVersion,
        CytaviaUpdatNoNewVersion = CytaviaStoreNoNewVersion,
        UPDATE_DOWNLOAD_FILE_MISSING = CheckDownoloadedFileProblem,
        ErrProcessing = BeforeRunRequestsProblem,
        EC_READ_MANIFEST_FAILED = CantReadManifest,
        EC_MANIFEST_FORMAT_FAILED = BadManifest,

        // smart card
        SmartCardProblem = SmartcardProblem,
        SmartCardError = SmartcardProblem,
        SMARTCARD_ERROR = SmartcardProblem,
        SmartCardReadError = SmartcardProblem,
        SmartCardE10 = SmartcardProblem,
        SmartCardInfoFailed = SmartcardProblem,
        SmartCardChanged = SmartcardChanged,
        KilledBySmartCardChanged = SmartcardChanged,
        RuntimeErr_SmartcardChanged = SmartcardChanged,

        // certifikati
        KilledByCertificateException = CertificateProblem,
        RuntimeErr_SmartcardCertNotFound = CertificateProblem,
        SuppliedCertificateFailure = CertificateProblem,

        // rmq / OE (Odoo)
        RmqConnectionProblem = RabbitCannotConnect,
        CantConnectToMessageServer = RabbitCannotConnect,
        StartupErr_ConnectFailed = RabbitCannotConnect,
        RabbitMqInitProblem = RabbitCannotConnect,
        RmqCezdlihRequestDispatcherProblem = RabbitMessageBusProblem,
        CantConsumeRmqRequests = RabbitMessageBusProblem,
        CantReceiveJaldenoSVersion = RmqSendProblem,
        RmqLoginProblem = OdooCannotLogin, // "ne mogu se logirati na oe"
        CantToSendRmqLogin = OdooCannotLogin,
        LoginProblem = OdooCannotLogin,
        CantLoginToOe = OdooCannotLogin,
        StartupErr_LoginFailed = OdooCannotLogin,
        RabbitMqError = OdooCannotLogin,

        // lokalni storage
        StorageFailure = LocalStorageProblem,
        RuntimeWarningLocalStorageInit = LocalStorageProblem,
        DataFolderError = LocalStorageProblem,

        // nepoznato
        UnknownError = UnknownStatus,
        UnkownError = UnknownStatus,
        Unknown = UnknownStatus,
        UNKNOWN = UnknownStatus,
        CytaviaReviewException = UnknownStatus
    }
}
