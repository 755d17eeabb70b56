/*
 * Builds the process's startup state from command-line arguments. ParseCli parses the options and
 * passes them to ConfigureContext, or passes the parse errors to DisplayHelp. ConfigureContext
 * first sets the station, the data folder and the logger. It then identifies the user, either from
 * a smart card or from a certificate in the current user's store, and checks the address options.
 * Next it creates a per-user data folder, loads a secrets file to build RabbitMQ connection
 * parameters, and reads the card certificate with the stored PIN. A failing step returns an exit
 * status instead of throwing, and Dispose releases the scheduler and the cancellation token
 * source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Pelneto.Config;
using Pelneto.CezihSupport;
using Pelneto.Core;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.JobScheduler;
using Pelneto.Core.Alm;
using Pelneto.Core.X509;
using Pelneto.Extensions;
using Pelneto.Security.Dl3;
using CommandLine;
using CommandLine.Text;
using Pelneto.Security;

namespace FenmeNex.Startup
{
    /// <summary>
    /// The public properties have private setters. They are filled by ConfigureContext and its
    /// helpers, or by ReadSmartCardCertificate, so they hold their defaults until ParseCli has run.
    /// </summary>
    public class FenmeNexContext : ProgramContextSimple, CezihClient.IFenmeNexContext
    {
        #region Private fields

        /// <summary>
        /// Makes Dispose(bool) release the scheduler and the token source at most once.
        /// </summary>
        private bool _disposed;
        #endregion

        #region Public properties
        public RuntimeEnvironment RunEnvironment { get; private set; }
        public SmartCardType SmartCardType { get; private set; }
        public IAdvancedSecurityProvider SmartCard { get; private set; }
        public X509Certificate2 UserCertificate { get; private set; }
        public string UserId { get; private set; }
        public string DataPath { get; private set; }
        public ICytaviaScheduler CytaviaScheduler { get; private set; }
        public IRabbitConnectionParams RmqConnectionParams { get; private set; }
        public string MyNetMqAddress { get; private set; }
        public string ManagerAddress { get; private set; }
        public CezihVpn VpnCheck { get; private set; }
        public int ConfigWaitTimeout { get; private set; }
        /// <summary>
        /// Starts as true and is switched off only when the parsed options set PingManagerDisabled.
        /// </summary>
        public bool PingManagerEnabled { get; private set; } = true;
        #endregion


        #region Constructors, initalization

        public FenmeNexContext() : base("CalraVex", "25.03.01", "25.03.01+Branch.main.Sha.7ed890adc1a1856d81e26313114c3448860cb79a", Legion.ACG)
        {
            // A card reader is the starting assumption. ReadSmartCardIfNecessarry may replace it
            // with the probed type, and ConfigureContext sets NotInUse when the user comes from
            // the certificate store.
            SmartCardType = SmartCardType.CardReader;
        }

        public CytaviaExitStatus ParseCli(string[] args)
        {
            using (var parser = new Parser(s =>
                                           {
                                                s.CaseSensitive = true;
                                                // Unknown switches do not produce parse errors, so
                                                // they never reach DisplayHelp.
                                                s.IgnoreUnknownArguments = true;
                                                s.ParsingCulture = DefaultCultureInfo;
                                                // With AutoHelp and AutoVersion, a help or version
                                                // request arrives as an error that DisplayHelp
                                                // treats as a normal end rather than a failure.
                                                s.AutoHelp = true;
                                                s.AutoVersion = true;
                                                s.HelpWriter = Console.Out;
                                           }
                                          )
                  )
            {
                var parserResult = parser.ParseArguments<CommandLineOptions>(args);

                // ConfigureContext runs only when parsing succeeds; otherwise DisplayHelp gets the
                // errors. Either branch yields the exit status returned to the caller.
                return parserResult.MapResult(cliOptions => ConfigureContext(cliOptions), errs => DisplayHelp(errs));
            }
        }
        #endregion


        #region Private methods
        private CytaviaExitStatus ConfigureContext(CommandLineOptions cliOptions)
        {
            StationId = cliOptions.StationId.Unquote("");
            if (String.IsNullOrWhiteSpace(StationId))
            {
                LogExitWithConsoleMessage("CLI: nije naveden naziv stanice (-s parametar).", CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR);

            }

            // A non-blank folder from the CLI overrides the default DataFolder. DataFolder later
            // decides DataPath and how relative certificate paths are resolved.
            var dataFolderFromCli = cliOptions.DataFolder.Unquote("");
            if (!String.IsNullOrWhiteSpace(dataFolderFromCli))
            {
                DataFolder = dataFolderFromCli;
            }

            // The logger is set up before anything else logs. The list passed as the last argument
            // holds a single folder, "logs" under StartupPath.
            InitLogger(cliOptions.LogLevel, cliOptions.LogFolder.Unquote(""), new List<string>() { Path.Combine(StartupPath, "logs") });
            UnhandledExceptionHandler.SetLogger(Logger);
            // The ALM reporter is created here because every later check reports its failure
            // through it.
            AlmReporter = new AlmReportFileHandler(this);
            UnhandledExceptionHandler.SetAlmReporter(AlmReporter);
            var cardId = cliOptions.CardId.Unquote("");
            var cmdLineUserId = cliOptions.UserId.Unquote("");
            // A card id means the user is identified by a smart card. Otherwise the -M user id is
            // required and its certificate is looked up in the store.
            if (!string.IsNullOrWhiteSpace(cardId))
            {
                
                var readResult = ReadSmartCardIfNecessarry(cardId);
                if (readResult.Failure)
                {
                    Logger.LogError(readResult.Error);
                    return CytaviaExitStatus.SMARTCARD_ERROR;
                }
                // With a card, UserId comes from the card's UserMbo, so a -M value is not used.
                UserId = SmartCard.UserMbo;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(cmdLineUserId))
                {
                    AlmReporter.WriteAlmReport("CLI: nije naveden userId korisnika (-M parametar).", AlmCategory.COMMAND_LINE_PARSING_ERROR);
                    return CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR;
                }
                // NotInUse makes the later PIN step skip, and tells FindDl3 not to expect a card.
                SmartCardType = SmartCardType.NotInUse;
                UserId = cmdLineUserId;
                var exitStatus = SetUserCertificate(cmdLineUserId);
                if (exitStatus != CytaviaExitStatus.Ok)
                {
                    return exitStatus;
                }
            }

            AlmReporter.SetUserInfo(UserId);

            // This runs after SetUserInfo, so address errors are reported together with the user.
            var analyseCmdLineErrorStatus = AnalyzeCmdLineOptions(cliOptions);
            if (analyseCmdLineErrorStatus != CytaviaExitStatus.Ok)
            {
                return analyseCmdLineErrorStatus;
            }

            DefaultConfigSimple.ConfigureThreadPool(Logger, 20, 20);

            // Each user gets a separate folder. For example, DataFolder C:\data, ApplicationName
            // App and UserId U1 give C:\data\App\U1.
            DataPath = Path.Combine(DataFolder, ApplicationName, UserId);
            var dataDir = DirectoryEx.CreateDirectory(DataPath);
            // If the directory still does not exist after the create attempt, startup stops with a
            // parsing-error status.
            if (!dataDir.Exists)
            {
                AlmReporter.WriteAlmReport($"Ne mogu pristupiti do foldera '{DataPath}'");
                return CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR;
            }

            // 10 seconds, in milliseconds.
            ConfigWaitTimeout = 1000 * 10;
            var expectSmartCard = SmartCardType != SmartCardType.NotInUse;
            // If the lookup fails, control falls through to the parsing-error return at the end of
            // the method.
            var findDl3Result = FindDl3(cliOptions.ConfigFileNamePrefix.Unquote(""), cardId, UserId, expectSmartCard);
            if (findDl3Result.Success)
            {
                var secrets = findDl3Result.Value;
                Logger.LogInfo($"Koristim postavke: {secrets.SecretsFileName}");
                // The secrets store UseAmqps as a string, which Dl3SecretConvention turns into the
                // TLS flag.
                var setRmqErrorCode = SetRmqParams(secrets.Username, secrets.Password, secrets.Server, secrets.Port, Dl3SecretConvention.String2Bool(secrets.UseAmqps), secrets.FenmeNexVhost, secrets.CertPath, secrets.CertPassPhrase);
                if (setRmqErrorCode != CytaviaExitStatus.Ok)
                {
                    return setRmqErrorCode;
                }

                if (SmartCardType != SmartCardType.NotInUse)
                {
                    var pin = secrets.Pin;
                    if (string.IsNullOrWhiteSpace(pin))
                    {
                        AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan pin kartice.", AlmCategory.COMMAND_LINE_PARSING_ERROR, "", "", secrets.SecretsFileName);
                        return CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR;
                    }
                    // Only reached with a card in use. On success UserCertificate is set from the
                    // card.
                    var pinResult = ReadSmartCardCertificate(pin);
                    if (pinResult.Failure)
                    {
                        return CytaviaExitStatus.SMARTCARD_ERROR;
                    }
                }

                // The scheduler is created only after every check has passed, so it stays null on
                // any early return.
                CytaviaScheduler = new CytaviaScheduler(Logger, null, MainCancellationToken);

                // The status is always Ok here, because any other value was already returned.
                return analyseCmdLineErrorStatus;
            }
            return CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR;
        }

        /// <summary>
        /// Unlocks the card with the PIN, takes its certificate and logs the certificate's
        /// identifying fields. Any exception is logged and turned into a failed Result carrying its
        /// message, so callers never see an exception. SmartCard must already have been created by
        /// ReadSmartCardIfNecessarry.
        /// </summary>
        public Result ReadSmartCardCertificate(string pin)
        {
            try
            {
                SmartCard.Initialize(pin);
                UserCertificate = SmartCard.GetX509Certificate2(false);
                var result = $"{nameof(ReadSmartCardCertificate)} Subject={UserCertificate.Subject} SerialNumber={UserCertificate.SerialNumber} Thumbprint={UserCertificate.Thumbprint} " +
                             $"FriendlyName={UserCertificate.FriendlyName} NotBefore={UserCertificate.NotBefore} NotAfter={UserCertificate.NotAfter}";
                Logger.LogInfo(result);
                return Result.Ok();
            }
            catch (Exception e)
            {
                Logger.LogException("", e);
                return Result.Fail(e.Message);
            }
        }

        private CytaviaExitStatus SetUserCertificate(string userId)
        {
            // Looks for a certificate in the CurrentUser/My store by subject name, using the user
            // id as the name.
            var getCertResult = new Certificate().GetFromStoreBySubjectName(userId, StoreName.My, StoreLocation.CurrentUser, true);
            if (getCertResult.Failure)
            {
                AlmReporter.WriteAlmReport($"Certificate problem: ne postoji certifikat za navedeni userId (-M parametar). UserId={userId}", AlmCategory.COMMAND_LINE_PARSING_ERROR);
                return CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR;
            }
            UserCertificate = getCertResult.Value;
            Logger.LogInfo($"FenmeNexContext using cert FriendlyName='{UserCertificate.FriendlyName}' Subject='{UserCertificate.Subject}'");
            return CytaviaExitStatus.Ok;
        }

        /// <summary>
        /// Checks username, password, vhost and server in that order; the first blank one is
        /// reported and stops the method. The connection parameters are set only when every check
        /// passes.
        /// </summary>
        private CytaviaExitStatus SetRmqParams(string rmqUserName, string rmqPassword, string rmqServer, string rmqPort, bool rmqTlsEnabled, string rmqVHost, string certPath, string certPassPhrase)
        {
            if (string.IsNullOrWhiteSpace(rmqUserName))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan Username za RabbitMq server.", AlmCategory.COMMAND_LINE_PARSING_ERROR);
                return CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR;
            }

            if (string.IsNullOrWhiteSpace(rmqPassword))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan Password za RabbitMq server.", AlmCategory.COMMAND_LINE_PARSING_ERROR);
                return CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR;
            }

            if (string.IsNullOrWhiteSpace(rmqVHost))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan vhost za RabbitMq server.", AlmCategory.COMMAND_LINE_PARSING_ERROR);
                return CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR;
            }

            if (string.IsNullOrWhiteSpace(rmqServer))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisana adresa RabbitMq servera.", AlmCategory.COMMAND_LINE_PARSING_ERROR);
                return CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR;
            }

            // The default port depends on TLS and is replaced only by a value that parses as
            // UInt16. For example, "5673" replaces it, while "abc" or "70000" keeps the default.
            var port = rmqTlsEnabled ? DefaultConfigConvention.DefaultRabbitMqTlsPort : DefaultConfigConvention.DefaultRabbitMqPort;
            if (UInt16.TryParse(rmqPort, out var parsedPort))
            {
                port = parsedPort;
            }

            if (!rmqTlsEnabled)
            {
                // Without TLS, any certificate settings from the secrets file are dropped.
                certPassPhrase = certPath = string.Empty;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(certPath))
                {
                    AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan path do certifikata (za pristup do RabbitMq servera).", AlmCategory.COMMAND_LINE_PARSING_ERROR);
                    return CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR;
                }

                if (!Path.IsPathRooted(certPath))
                {
                    // A relative path is resolved against DataFolder, so certs\client.pfx becomes
                    // DataFolder\certs\client.pfx.
                    certPath = Path.Combine(DataFolder, certPath);
                }

                if (string.IsNullOrWhiteSpace(certPassPhrase))
                {
                    AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisana lozinka certifikata (za pristup do RabbitMq servera).", AlmCategory.COMMAND_LINE_PARSING_ERROR);
                    return CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR;
                }
            }

            RmqConnectionParams = new RabbitConnectionParams(rmqServer, port, rmqUserName, rmqPassword, rmqVHost, certPath, certPassPhrase, rmqTlsEnabled);

            return CytaviaExitStatus.Ok;
        }

        /// <summary>
        /// Creates the provider with the current SmartCardType and probes the reader. A result of
        /// None is a failure, and a different type is adopted and logged. The card in the reader
        /// must then carry the CLI card id; for example, CLI id A with card B fails as "Smartcard
        /// changed".
        /// </summary>
        private Result ReadSmartCardIfNecessarry(string cardId)
        {

            SmartCard = new AdvancedSecurityProvider(SmartCardType, Logger, MainCancellationToken);

            var currentReaderType = SmartCard.ProbeSmartCardType();
            if (currentReaderType == SmartCardType.None)
                return Result.Fail($"{nameof(FenmeNexContext)}.{nameof(ReadSmartCardIfNecessarry)} SmartcardProblem");

            if (SmartCardType != currentReaderType)
            {
                SmartCardType = currentReaderType;
                Logger.LogInfo($"{nameof(FenmeNexContext)} detektiran {SmartCardType} cardId={SmartCard.CardId}");
            }

            if (cardId != SmartCard.CardId)
                return Result.Fail($"{nameof(FenmeNexContext)}.{nameof(ReadSmartCardIfNecessarry)} Smartcard changed");

            return Result.Ok();
        }

        /// <summary>
        /// Both addresses are required and are checked for blanks before either is converted to a
        /// ZeroMQ address.
        /// </summary>
        private CytaviaExitStatus AnalyzeCmdLineOptions(CommandLineOptions cliOptions)
        {
            ManagerAddress = cliOptions.ManagerAddress.Unquote("");
            if (String.IsNullOrWhiteSpace(ManagerAddress))
            {
                AlmReporter.WriteAlmReport("CLI: nije navedena adresa SyreLia programa (-m managerAddress).", AlmCategory.RT_SYSTEM_CALL);
                return CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR;
            }

            MyNetMqAddress = cliOptions.MyNetMqAddress.Unquote("");
            if (String.IsNullOrWhiteSpace(MyNetMqAddress))
            {
                AlmReporter.WriteAlmReport("CLI: nije navedena adresa na kojoj treba raditi program (-a myNetMqAddress).", AlmCategory.RT_SYSTEM_CALL);
                return CytaviaExitStatus.COMMAND_LINE_PARSING_ERROR;
            }

            ManagerAddress = ConfigurationParser.CreateZmqAddress(ManagerAddress);
            MyNetMqAddress = ConfigurationParser.CreateZmqAddress(MyNetMqAddress);

            PingManagerEnabled = !cliOptions.PingManagerDisabled;
            RunEnvironment = ConfigurationParser.GetRuntimeEnvironment(cliOptions.WorkingEnvironment);
            // The VPN setting depends on RunEnvironment, so RunEnvironment must be set first.
            VpnCheck = ConfigurationParser.GetCezihVpn(cliOptions.VpnCheck, RunEnvironment);

            return CytaviaExitStatus.Ok;
        }

        /// <summary>
        /// Joins the parser errors into one message and logs it with COMMAND_LINE_SPECIAL. A help
        /// or version request ends with APPLICATION_END, and any other parse error with
        /// COMMAND_LINE_ERROR.
        /// </summary>
        private CytaviaExitStatus DisplayHelp(IEnumerable<Error> errs)
        {
            var list = new List<string>();
            foreach (var item in errs) list.Add(item.ToString());
            var isHelp = errs.IsHelp() || errs.IsVersion();

            LogExitWithConsoleMessage(string.Join("\n", list), CytaviaExitStatus.COMMAND_LINE_SPECIAL);

            if (!isHelp) return CytaviaExitStatus.COMMAND_LINE_ERROR;
            return CytaviaExitStatus.APPLICATION_END;
        }

        #endregion

        #region Public methods

        public void Dispose()
        {
            Dispose(true);
            // No finalizer work is needed after an explicit Dispose.
            GC.SuppressFinalize(this);
        }


        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            Logger.LogDebug2("FenmeNexContext.Dispose started.");

            // The scheduler may be null if ConfigureContext returned early. It was built with
            // MainCancellationToken and is disposed before the token source behind that token.
            CytaviaScheduler?.GuardedDispose();
            MainCancellationTokenSource.GuardedDispose();

            _disposed = true;
            Logger.LogDebug2("FenmeNexContext disposed");
        }
        #endregion
    }
}
