/*
 * Builds the program's startup configuration from command-line arguments. ParseCli hands parsed
 * options to ConfigureContext, or parse errors to DisplayHelp. ConfigureContext first sets the
 * station, data folder and logging. It then picks the identity: an installed certificate found by
 * user id when no card id is given, otherwise a probed smart card that must match the given card
 * id. Next it checks the addresses, loads a secrets record for the queue credentials and card PIN,
 * and builds the web-service configuration last, so the properties are fully populated only after
 * ParseCli returns AllOk.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using CommandLine;
using Pelneto.CezihSupport;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Core.X509;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Security.Dl3;
using Pelneto.Util;

namespace CytaviaHzzoWsService.StartUp
{
    /// <summary>
    /// Startup context built from the command line: which doctor identity is used (smart card or
    /// installed certificate), queue credentials, addresses and web-service settings. Every failure
    /// comes back as an CytaviaExitStatus instead of an exception.
    /// </summary>
    public class CytaviaHzzoWsContext : ProgramContextSimple, ICytaviaHzzoWsContext
    {
        #region Properties

        /// <summary>
        /// Set by AnalyzeCmdLineOptions from the WorkingEnvironment option, and passed into
        /// WebServicesConfiguration.
        /// </summary>
        public RuntimeEnvironment RunEnvironment { get; private set; }
 
        /// <summary>
        /// Stays true unless the PingManagerDisabled option is given.
        /// </summary>
        public bool PingManagerEnabled { get; private set; } = true;

        /// <summary>
        /// Starts as Hzzo. It becomes NoCard on the certificate path or the probed type on the card
        /// path, and decides whether a PIN is required.
        /// </summary>
        public SmartCardType SmartCardType { get; private set; }

        /// <summary>
        /// Assigned only on the card path, so it stays null when a certificate is used.
        /// </summary>
        public IAdvancedSecurityProvider SmartCard { get; private set; }
        
        /// <summary>
        /// Set only on the certificate path.
        /// </summary>
        public X509Certificate2 UserCertificate { get; private set; }

        /// <summary>
        /// Comes from the -M option on the certificate path, and from the card's UserMbo on the
        /// card path.
        /// </summary>
        public string UserId { get; private set; }

        public IRabbitConnectionParams RmqConnectionParams { get; private set; }

        /// <summary>
        /// Stored after conversion by ConfigurationParser.CreateZmqAddress, not as typed.
        /// </summary>
        public string MyNetMqAddress { get; private set; }

        public string ManagerAddress { get; private set; }

        public IWebServicesConfiguration HzzoWsConfig { get; private set; }

        #endregion

        /// <inheritdoc />
        public CytaviaHzzoWsContext() : base("CytaviaHzzoWsClient",
                "25.02.01", "25.02.01+Branch.main.Sha.7a89398a98bf9fb3f23808336c904390e14abf5e", Legion.Hzzo)
        {
            // Hzzo is the expected card type handed to the security provider; probing may replace
            // it.
            SmartCardType = SmartCardType.Hzzo;
        }

        /// <summary>
        /// Parses command line into set of properties that are configuration for this api.
        /// It configures logger to newly created logging file.
        /// </summary>
        public CytaviaExitStatus ParseCli(string[] args)
        {
            using (var parser = new CommandLine.Parser(s =>
                       {
                           s.CaseSensitive = true;
                           // Unknown options are ignored rather than failing the parse, and help
                           // or version requests are printed to the console.
                           s.IgnoreUnknownArguments = true;
                           s.ParsingCulture = DefaultCultureInfo;
                           s.AutoHelp = true;
                           s.AutoVersion = true;
                           s.HelpWriter = Console.Out;
                       }))
            {
                var parsedArgs =
                    parser.ParseArguments<CommandLineOptions>(args);
                // A successful parse goes to ConfigureContext; any errors, including help and
                // version requests, go to DisplayHelp.
                return parsedArgs.MapResult(
                    ConfigureContext,
                    errs => DisplayHelp(errs)
                );
            }
        }

        #region Privates

        /// <summary>
        /// The order of steps matters: logging and the ALM reporter come first because every later
        /// failure reports through them, and DataFolder must be set before SetRmqParams resolves a
        /// relative certificate path.
        /// </summary>
        private CytaviaExitStatus ConfigureContext(CommandLineOptions cliOptions)
        {
            // logging niz je potreban za prijavu potencijalnih problema ispod
            StationId = cliOptions.StationId.Unquote();
            if (string.IsNullOrWhiteSpace(StationId))
            {
                LogExitWithConsoleMessage("CLI: nije naveden naziv stanice (-s parametar).", CytaviaExitStatus.CliWrongParameter);
            }
            var dataFolder = cliOptions.DataFolder.Unquote();
            // DataFolder keeps the base default unless a non-blank value is given.
            if (!string.IsNullOrWhiteSpace(dataFolder)) DataFolder = dataFolder;
            InitLogger(cliOptions.LogLevel, cliOptions.LogFolder.Unquote());
            UnhandledExceptionHandler.SetLogger(Logger);
            AlmReporter = new AlmReportFileHandler(this);
            UnhandledExceptionHandler.SetAlmReporter(AlmReporter);

            var cardId = cliOptions.CardId.Unquote();
            var userMbo = cliOptions.UserId.Unquote();

            // A card id takes precedence: when both a card id and -M are given, the -M value is
            // ignored and UserId comes from the card.
            if (string.IsNullOrWhiteSpace(cardId))
            {
                if (string.IsNullOrWhiteSpace(userMbo))
                {
                    AlmReporter.WriteAlmReport(
                        "CLI: nije naveden userId korisnika (-M parametar).",
                        AlmCategory.SecretStorageFailure);
                    return CytaviaExitStatus.CliWrongParameter;
                }

                // Marking NoCard here makes FindDl3 receive false and skips the PIN check later.
                SmartCardType = SmartCardType.NoCard;
                UserId = userMbo;

                var statusCert = SetUserCertificate(userMbo);
                if (statusCert != CytaviaExitStatus.AllOk) return statusCert;// logging je napravljen u funkciji
            }
            else
            {
                // Fails if no card is found or if the inserted card's id differs from the one
                // given.
                var res = ReadSmartCardIfNecessarry(cardId);
                if (res.Failure)
                {
                    Logger.LogError(res.Error);
                    return CytaviaExitStatus.SmartCardInfoFailed;
                }

                UserId = SmartCard.UserMbo;
                AlmReporter.SetUserInfo(UserId);
            }

            // Address checks run only after an identity has been settled.
            var status = AnalyzeCmdLineOptions(cliOptions);
            if (status != CytaviaExitStatus.AllOk) return status;

            DefaultConfigSimple.ConfigureThreadPool(Logger);

            var nocard = SmartCardType == SmartCardType.NoCard;
            // The last argument is true exactly when a smart card is in use.
            var res2 = FindDl3(cliOptions.ConfigFileNamePrefix.Unquote(), cardId, UserId, !nocard);
            if (res2.Success)
            {
                var secrets = res2.Value;
                Logger.LogInfo("Koristim postavke: " + secrets.SecretsFileName);
                // UseAmqps is stored as a string in the secrets record and converted to bool
                // before use.
                status = SetRmqParams(secrets.Username, secrets.Password, secrets.Server, secrets.Port, Dl3SecretConvention.String2Bool(secrets.UseAmqps), secrets.CytaviaHzzoWsVHost, secrets.CertPath, secrets.CertPassPhrase);
                if (status != CytaviaExitStatus.AllOk) return status;
                // Only a card needs its PIN; the card is initialized with it before the
                // web-service configuration is built.
                if (SmartCardType != SmartCardType.NoCard)
                {
                    var pin = secrets.Pin;
                    if (string.IsNullOrWhiteSpace(pin))
                    {
                        AlmReporter.WriteAlmReport(
                            "SECRET STORAGE: nije upisan pin kartice.",
                            AlmCategory.SecretStorageFailure, "", "", secrets.SecretsFileName);
                        return CytaviaExitStatus.CliWrongParameter;
                    }

                    SmartCard.Initialize(pin);
                }

                // Built last, from the environment chosen in AnalyzeCmdLineOptions; status is
                // AllOk at this point.
                HzzoWsConfig = new WebServicesConfiguration(RunEnvironment, cliOptions.HzzoWsMode.Unquote(), cliOptions.HzzoWsUrl.Unquote(), cliOptions.InfoOthersWsUrl.Unquote());
                return status;
            }

            // A failed secrets lookup ends parsing with CliWrongParameter.
            return CytaviaExitStatus.CliWrongParameter;
        }

        /// <summary>
        /// Looks up the current user's personal store by subject name using userId. If nothing is
        /// found, it writes an ALM report and returns CliWrongParameter; otherwise it keeps the
        /// certificate and logs its names.
        /// </summary>
        private CytaviaExitStatus SetUserCertificate(string userId)
        {
            var cert = new Certificate();
            var resultCert = cert.GetFromStoreBySubjectName(userId, StoreName.My, StoreLocation.CurrentUser);

            if (resultCert.Failure)
            {
                AlmReporter.WriteAlmReport(
                    $"Certificate problem: ne postoji certifikat za navedeni userId (-M parametar). UserId={userId}",
                    AlmCategory.SecretStorageFailure);
                return CytaviaExitStatus.CliWrongParameter;
            }

            UserCertificate = resultCert.Value;
            Logger.LogInfo($"CytaviaHzzoWsContext using cert FriendlyName='{UserCertificate.FriendlyName}' " +
                                $"Subject='{UserCertificate.Subject}'");
            return CytaviaExitStatus.AllOk;
        }

        /// <summary>
        /// Required fields are checked in this order: username, password, vhost, server. The first
        /// blank one decides the ALM report and returns CliWrongParameter.
        /// </summary>
        private CytaviaExitStatus SetRmqParams(string rmqUserName, string rmqPassword, string rmqServer, string rmqPort, bool rmqTlsEnabled, string rmqVHost, string certPath, string certPassPhrase)
        {
            if (string.IsNullOrWhiteSpace(rmqUserName))
            {
                AlmReporter.WriteAlmReport(
                    "SECRET STORAGE: nije upisan Username za RabbitMq server.",
                    AlmCategory.SecretStorageFailure);
                return CytaviaExitStatus.CliWrongParameter;
            }
            if (string.IsNullOrWhiteSpace(rmqPassword))
            {
                AlmReporter.WriteAlmReport(
                    "SECRET STORAGE: nije upisan Password za RabbitMq server.",
                    AlmCategory.SecretStorageFailure);
                return CytaviaExitStatus.CliWrongParameter;
            }

            if (string.IsNullOrWhiteSpace(rmqVHost))
            {
                AlmReporter.WriteAlmReport(
                    "SECRET STORAGE: nije upisan vhost za RabbitMq server.",
                    AlmCategory.SecretStorageFailure);
                return CytaviaExitStatus.CliWrongParameter;
            }
            if (string.IsNullOrWhiteSpace(rmqServer))
            {
                AlmReporter.WriteAlmReport(
                    "SECRET STORAGE: nije upisana adresa RabbitMq servera.",
                    AlmCategory.SecretStorageFailure);
                return CytaviaExitStatus.CliWrongParameter;
            }

            // The default port follows the TLS flag. A parsable rmqPort overrides it; for example
            // "5673" gives 5673, while "" or "70000" keep the default because TryParse fails for
            // values beyond ushort.
            ushort port = rmqTlsEnabled ? DefaultConfigConvention.DefaultRabbitMqTlsPort : DefaultConfigConvention.DefaultRabbitMqPort;
            if (ushort.TryParse(rmqPort, out var port2)) { port = port2; }

            if (!rmqTlsEnabled)
            {
                // Without TLS the certificate path and passphrase are cleared, so values in the
                // secrets record are never passed on.
                certPassPhrase = certPath = string.Empty;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(certPath))
                {
                    AlmReporter.WriteAlmReport(
                        "SECRET STORAGE: nije upisan path do certifikata (za pristup do RabbitMq servera).",
                        AlmCategory.SecretStorageFailure);
                    return CytaviaExitStatus.CliWrongParameter;
                }

                if (!Path.IsPathRooted(certPath))
                {
                    // A relative path such as certs/rmq.pfx is resolved as
                    // Path.Combine(DataFolder, "certs/rmq.pfx").
                    certPath = Path.Combine(DataFolder, certPath);
                }

                if (string.IsNullOrWhiteSpace(certPassPhrase))
                {
                    AlmReporter.WriteAlmReport(
                        "SECRET STORAGE: nije upisana lozinka certifikata (za pristup do RabbitMq servera).",
                        AlmCategory.SecretStorageFailure);
                    return CytaviaExitStatus.CliWrongParameter;
                }
            }

            RmqConnectionParams = new RabbitConnectionParams(rmqServer, port, rmqUserName, rmqPassword,
                rmqVHost, certPath, certPassPhrase, rmqTlsEnabled);
            return CytaviaExitStatus.AllOk;
        }

        /// <summary>
        /// Creates the provider for the expected card type and probes the reader. It fails on
        /// NoCard, adopts and logs a different detected type, and fails if the card's id does not
        /// equal cardId exactly. SmartCard stays assigned even when this returns a failure.
        /// </summary>
        private Result ReadSmartCardIfNecessarry(string cardId)
        {
            SmartCard = new AdvancedSecurityProvider(SmartCardType, Logger, MainCancellationToken);
            var newSmartCardType = SmartCard.ProbeSmartCardType();
            if (newSmartCardType == SmartCardType.NoCard)
            {
                return Result.Fail($"{nameof(CytaviaHzzoWsContext)}.{nameof(ReadSmartCardIfNecessarry)} SmartcardProblem");
            }
            if (SmartCardType != newSmartCardType)
            {
                SmartCardType = newSmartCardType;
                Logger.LogInfo($"{nameof(CytaviaHzzoWsContext)} detektiran {SmartCardType} cardId={SmartCard.CardId}"); 
            }
            if (cardId != SmartCard.CardId)
            {
                return Result.Fail($"{nameof(CytaviaHzzoWsContext)}.{nameof(ReadSmartCardIfNecessarry)} Smartcard changed");
            }

            return Result.Ok();
        }

        /// <summary>
        /// Both raw addresses are checked for blank before conversion, the manager address first.
        /// </summary>
        private CytaviaExitStatus AnalyzeCmdLineOptions(CommandLineOptions cliOptions)
        {
            ManagerAddress = cliOptions.ManagerAddress.Unquote();
            if (string.IsNullOrWhiteSpace(ManagerAddress))
            {
                AlmReporter.WriteAlmReport(
                    "CLI: nije navedena adresa SyreLia programa (-m managerAddress).",
                    AlmCategory.ConfigurationError);
                return CytaviaExitStatus.CliWrongParameter;
            }
            MyNetMqAddress = cliOptions.MyNetMqAddress.Unquote();
            if (string.IsNullOrWhiteSpace(MyNetMqAddress))
            {
                AlmReporter.WriteAlmReport(
                    "CLI: nije navedena adresa na kojoj treba raditi program (-a myNetMqAddress).",
                    AlmCategory.ConfigurationError);
                return CytaviaExitStatus.CliWrongParameter;
            }

            ManagerAddress = ConfigurationParser.CreateZmqAddress(ManagerAddress);
            MyNetMqAddress = ConfigurationParser.CreateZmqAddress(MyNetMqAddress);
            // The option disables pinging, so the property holds its negation.
            PingManagerEnabled = !cliOptions.PingManagerDisabled;
            // The parsed environment is later used to build HzzoWsConfig.
            RunEnvironment = ConfigurationParser.GetRuntimeEnvironment(cliOptions.WorkingEnvironment);
            return CytaviaExitStatus.AllOk;
        }
        
        /// <summary>
        /// Joins the parser's error texts with newlines and logs them with ExitProgram. Explicit
        /// help or version requests then return ExitProgramAndDeleteDllIfPossible, and real parse
        /// errors return CliParsingFailed.
        /// </summary>
        private CytaviaExitStatus DisplayHelp(System.Collections.Generic.IEnumerable<CommandLine.Error> errs)
        {
            var strErrs = new System.Collections.Generic.List<string>();
            foreach (var error in errs)
            {
                strErrs.Add(error.ToString());
            }
            var help = CommandLine.HelpTextExtensions.IsHelp(errs) ||
                       CommandLine.HelpTextExtensions.IsVersion(errs);
            LogExitWithConsoleMessage(string.Join("\n", strErrs),
                CytaviaExitStatus.ExitProgram);
            return help
                ? CytaviaExitStatus.ExitProgramAndDeleteDllIfPossible
                : CytaviaExitStatus.CliParsingFailed;
        }
        #endregion
    }
}
