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

        OK = 0,
        // JalroNex (024) names success three ways; all are 0.
        Ok = OK,
        Success = OK,
        EC_SUCCESS = OK,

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
        
        // names JalroNex (024) uses for the codes above
        ParsingCommandLineArgumentsSucceded = HelpRequest,
        ParsingCommandLineArgumentsFailed = BadParameterException,
        ElmeNexurationInvalid = BadConfig,
        AppliManagerConfigurationInvalid = BadConfig,
        UnexpectedExceptionInMethodExecute = Exception,
        CytaviaStoreResponseWithUnkownError = CytaviaStoreCommunication,
        UPDATE_HTTP_POST_FAILURE = CytaviaStoreDownload,
        UPDATE_FILE_SYSTEM_ACCESS_FAILURE = CantRenameFile,
        UPDATE_DOWNLOAD_FILE_MISSING = CheckDownoloadedFileProblem,
        UPDATE_DOWNLOAD_FILE_SIZE_MISSMATCH = InvalidSizeInfo,
        UPDATE_DOWNLOAD_HASH_MISSMATCH = InvalidHashInfo,
        UPDATE_TIMEOUT = CytaviaStoreEmptyAnswer,
        UPDATE_INVALID_ANSWER = CytaviaStoreInvalidAnswer,
        UPDATE_UNEXPECTED_ANSWER = CytaviaStoreAnswerParserError,
        UPDATE_NO_NEW_UPDATE_AVAILABLE = CytaviaStoreNoNewVersion,
        EC_DIRECTORY_CREATE_FAILED = CantMakeFolder,
        EC_EXTRACT_PACKAGE_FAILED = CantExtractNewVersion,
        EC_FILE_COPY_FAILED = CantCopyNewVersion,
        EC_MANIFEST_FILE_CHANGED = BadManifest,
        EC_MANIFEST_FORMAT_FAILED = BadManifest,
        EC_PROCESS_MANIFEST_FAILED = CantReadManifest,
        EC_READ_MANIFEST_FAILED = MissingManifest,
        ApplistnoCannotCreateFolder = CantMakeFolder,
        ApplistnoCannotDeleteFolder = CantDeleteFolder,
        ApplistnoCannotRenameFolder = CantRenameFolder,
        JalronexCannotCopyFromOldVersion = CantCopyNewVersion,

        // neznani exit code za kojeg program ne zna značenje
        UnknownStatus = -9998

    }
}
