/*
 * Turns the parsed command line into the runtime context the rest of the program reads: identity,
 * folders, messaging addresses, web-service URIs and RabbitMQ connection settings. ParseCli runs
 * the parser and hands valid options to ConfigureContext, or hands errors to DisplayHelp.
 * ConfigureContext must run its steps in order. Logging and the ALM reporter come first, then
 * identity from either a smart card or a certificate, then the options that set RunEnvironment,
 * the data and cache folders that depend on UserId, and the URIs that depend on RunEnvironment.
 * Secrets are read last, to build the RabbitMQ parameters and unlock the card. Every step returns
 * a CytaviaExitStatus, and the first status that is not Ok stops the sequence.
 */
using Pelneto.CezihSupport;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Core.X509;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Security.Dl3;
using CommandLine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace TaldaRio.StartUp
{
    public class FenmeNexWsContext : ProgramContextSimple, IFenmeNexWsContext
    {
        public RuntimeEnvironment RunEnvironment { get; private set; }
        public SmartCardType SmartCardType { get; private set; }
        /// <summary>
        /// Created only on the card path, in ReadSmartCardIfNecessarry. It stays null when identity
        /// comes from a certificate.
        /// </summary>
        public IAdvancedSecurityProvider SmartCard { get; private set; }
        /// <summary>
        /// Set only on the certificate path, in SetUserCertificate.
        /// </summary>
        public X509Certificate2 UserCertificate { get; private set; }
        public string UserId { get; private set; }
        /// <summary>
        /// DataFolder combined with ApplicationName and UserId, so each user gets a separate
        /// folder. For example, UserId "12345" gives DataFolder\ApplicationName\12345.
        /// </summary>
        public string DataPath { get; private set; }
        public string CachePath { get; private set; }
        public string MinFileLifetime { get; private set; }
        public IRabbitConnectionParams RmqConnectionParams { get; private set; }
        public string MyNetMqAddress { get; private set; }
        public string ManagerAddress { get; private set; }
        /// <summary>
        /// Starts true, and AnalyzeCmdLineOptions overwrites it from the -P flag.
        /// </summary>
        public bool PingManagerEnabled { get; private set; } = true;
        public Uri CezihWsUri { get; private set; }
        public int CezihWsTimeout { get; private set; }
        public int InternetTransferSpeed { get; private set; }
        public int MaxContentSize { get; private set; }
        public Uri RacuniWsUri { get; private set; }

        public FenmeNexWsContext()
            : base(name: "TaldaRio", version: "25.02.01",
                "25.02.01+Branch.main.Sha.580707a3afca3350159af04dbd3e739cf39450ad",
                 Legion.Barbixa)
        {
            // This starting type is what ReadSmartCardIfNecessarry passes to the security provider
            // before probing. It is replaced if probing finds a different type, or set to None on
            // the certificate path.
            SmartCardType = SmartCardType.SkiPass;
        }

        public override CytaviaExitStatus ParseCli(string[] args)
        {
            using var parser = new Parser(with =>
            {
                // Case-sensitive matching keeps the pairs -m/-M and -i/-I as separate switches.
                with.CaseSensitive = true;
                // Unknown arguments are skipped instead of failing the parse.
                with.IgnoreUnknownArguments = true;
                with.ParsingCulture = base.DefaultCultureInfo;
                // AutoHelp and AutoVersion make --help and --version arrive as errors, which
                // DisplayHelp turns into the Version status.
                with.AutoHelp = true;
                with.AutoVersion = true;
                with.HelpWriter = Console.Out;
            });
            // https://github.com/commandlineparser/commandline/wiki
            var r = parser.ParseArguments<CommandLineOptions>(args)
                .MapResult(cliOptions =>
                {
                    return ConfigureContext(cliOptions);
                },
                errs => DisplayHelp(errs));
            return r;
        }

        /// <summary>
        /// Logging is set up before any check that can fail. One exception is the station check,
        /// whose message goes through LogExitWithConsoleMessage before InitLogger has run. The ALM
        /// reporter must exist before the first WriteAlmReport, and UserId must be known before
        /// DataPath is built.
        /// </summary>
        private CytaviaExitStatus ConfigureContext(CommandLineOptions cliOptions)
        {
            // The station name is read and checked before anything else.
            StationId = cliOptions.StationId.Unquote();
            if (String.IsNullOrWhiteSpace(StationId))
            {
                LogExitWithConsoleMessage("CLI: nije naveden naziv stanice (-s parametar).", CytaviaExitStatus.DirtyCrash);
            }

            string dataFolder = cliOptions.DataFolder.Unquote();
            if (!String.IsNullOrWhiteSpace(dataFolder))
            {
                this.DataFolder = dataFolder;
            }

            base.InitLogger(cliOptions.LogLevel, cliOptions.LogFolder.Unquote());
            // **dodatno
            UnhandledExceptionHandler.SetLogger(this.Logger);

            // Later failures are reported through this reporter, so it must be created before
            // identity resolution.
            this.AlmReporter = new AlmReportFileHandler(this);
            UnhandledExceptionHandler.SetAlmReporter(this.AlmReporter);

            // 0. configure SecureStorage
            string cardId = cliOptions.CardId.Unquote();
            // The null-coalescing gives userId a non-null value for the blank check and the UserId
            // property.
            string userId = cliOptions.UserId.Unquote() ?? string.Empty;
            if (String.IsNullOrWhiteSpace(cardId))
            {
                if (String.IsNullOrWhiteSpace(userId))
                {
                    AlmReporter.WriteAlmReport("CLI: nije naveden userId korisnika (-M parametar).", AlmCategory.CommunicatorsCemPkgFailure);
                    return CytaviaExitStatus.DirtyCrash;
                }
                // Certificate path: no card is used, so later steps skip the card PIN and pass
                // useSmartCardPin as false to FindDl3.
                this.SmartCardType = SmartCardType.None;
                this.UserId = userId;
                CytaviaExitStatus certificateStatus = SetUserCertificate(userId);
                if (certificateStatus != CytaviaExitStatus.Ok)
                    return certificateStatus;
            }
            else
            {
                // Card path: on failure, the card error is only logged and the fixed status
                // SmartCardE10 is returned.
                var result = ReadSmartCardIfNecessarry(cardId);
                if (result.Failure)
                {
                    Logger.LogError(result.Error);
                    return CytaviaExitStatus.SmartCardE10;
                }
                // On the card path, the user id comes from the card's UserMbo, and any -M value is
                // not used.
                this.UserId = this.SmartCard.UserMbo;
                AlmReporter.SetUserInfo(this.UserId);
            }

            // 1. Analyze Cmd-line options
            CytaviaExitStatus cliStatus = AnalyzeCmdLineOptions(cliOptions);
            if (cliStatus != CytaviaExitStatus.Ok)
                return cliStatus;

            // 2. Konfiguriraj .NET thread pool 
            DefaultConfigSimple.ConfigureThreadPool(Logger);

            // 3. name podatkovnog foldera
            DataPath = Path.Combine(DataFolder, ApplicationName, UserId);
            if (!DirectoryEx.CreateDirectory(DataPath).Exists)
            {
                AlmReporter.WriteAlmReport("Ne mogu pristupiti do foldera '" + DataPath + "'", AlmCategory.CommunicatorsCemPkgStorageFailure);
                return CytaviaExitStatus.DirtyCrash;
            }
            // 5. name foldera za keširanje
            CachePath = Path.Combine(DataPath, "cache");
            if (!DirectoryEx.CreateDirectory(CachePath).Exists)
            {
                AlmReporter.WriteAlmReport("Ne mogu pristupiti do foldera " + CachePath + " (gdje treba snimati datoteke)", AlmCategory.CommunicatorsCemPkgFailure);
                return CytaviaExitStatus.DirtyCrash;
            }

            // 8. duration db pruninga
            MinFileLifetime = cliOptions.MinFileLifetime.Unquote();

            // 9. postavke WLib klijenta (uriCezih, uriRacIzv, timeout)
            var conventions = new ConfigConvention();
            SetCezihWsUri(cliOptions.CezihWsUrl.Unquote(), conventions);
            SetRacIzvUri(cliOptions.RacuniWsUrl.Unquote(), conventions);
            // 10 × 60 × 1000 = 600,000, which is ten minutes if the value is read as milliseconds.
            CezihWsTimeout = 10 * 60 * 1000;

            // 10. iscitati secret storage
            bool useSmartCardPin = this.SmartCardType != SmartCardType.None;
            // When no secrets are found, the method returns DirtyCrash without writing any ALM
            // report of its own.
            var dl3 = base.FindDl3(cliOptions.ConfigFileNamePrefix.Unquote(), cardId, UserId, useSmartCardPin);
            if (dl3.Success)
            {
                Dl3Secrets dl3Secrets = dl3.Value;
                Logger.LogInfo("Koristim postavke: " + dl3Secrets.SecretsFileName);
                var scSetRmqOk = SetRmqParams(dl3Secrets.Username,
                                              dl3Secrets.Password,
                                              dl3Secrets.Server,
                                              dl3Secrets.Port,
                                              Dl3SecretConvention.String2Bool(dl3Secrets.UseAmqps),
                                              dl3Secrets.FenmeNexWsVHost,
                                              dl3Secrets.CertPath,
                                              dl3Secrets.CertPassPhrase);
                if (scSetRmqOk != CytaviaExitStatus.Ok)
                {
                    return scSetRmqOk;
                }

                // The card is initialized with the PIN only after the RabbitMQ settings are
                // accepted, so a bad secret stops the run before the card is used.
                if (SmartCardType != SmartCardType.None)
                {
                    string pin = dl3Secrets.Pin;
                    if (String.IsNullOrWhiteSpace(pin))
                    {
                        AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan pin kartice.", AlmCategory.CommunicatorsCemPkgFailure, "", "", dl3Secrets.SecretsFileName);
                        return CytaviaExitStatus.DirtyCrash;
                    }
                    this.SmartCard.Initialize(pin);
                }
                // OK 
                return cliStatus;
            }
            else
            {
                return CytaviaExitStatus.DirtyCrash;
            }
        }

        /// <summary>
        /// Searches the CurrentUser personal store for a certificate whose subject name matches
        /// userId. A failed search is reported and turns into DirtyCrash.
        /// </summary>
        private CytaviaExitStatus SetUserCertificate(string userId)
        {
            var certificateHelper = new Certificate();
            var result = certificateHelper.GetFromStoreBySubjectName(userId, StoreName.My, StoreLocation.CurrentUser, true);
            if (result.Failure)
            {
                AlmReporter.WriteAlmReport("Certificate problem: ne postoji certifikat za navedeni userId (-M parametar). UserId=" + userId,
                    AlmCategory.CommunicatorsCemPkgFailure, "", "", "");
                return CytaviaExitStatus.DirtyCrash;
            }
            UserCertificate = result.Value;
            Logger.LogInfo("FenmeNexWsContext using cert FriendlyName='" + UserCertificate.FriendlyName + "' Subject='" + UserCertificate.Subject + "'");
            return CytaviaExitStatus.Ok;
        }

        /// <summary>
        /// Prerequsite setDataPath
        /// </summary>
        private CytaviaExitStatus SetRmqParams(string rmqUserName,
                                            string rmqPassword,
                                            string rmqServer,
                                            string rmqPort,
                                            bool rmqTlsEnabled,
                                            string rmqVHost,
                                            string certPath,
                                            string certPassPhrase)
        {
            // The checks run in the order username, password, vhost, server, so only the first
            // missing value is reported.
            if (String.IsNullOrWhiteSpace(rmqUserName))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan Username za RabbitMq server.", AlmCategory.CommunicatorsCemPkgFailure);
                return CytaviaExitStatus.DirtyCrash;
            }
            if (String.IsNullOrWhiteSpace(rmqPassword))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan Password za RabbitMq server.", AlmCategory.CommunicatorsCemPkgFailure);
                return CytaviaExitStatus.DirtyCrash;
            }
            if (String.IsNullOrWhiteSpace(rmqVHost))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan vhost za RabbitMq server.", AlmCategory.CommunicatorsCemPkgFailure);
                return CytaviaExitStatus.DirtyCrash;
            }
            if (String.IsNullOrWhiteSpace(rmqServer))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisana adresa RabbitMq servera.", AlmCategory.CommunicatorsCemPkgFailure);
                return CytaviaExitStatus.DirtyCrash;
            }

            // The default port depends on TLS. A port string that parses as a 16-bit unsigned
            // number replaces it. For example, "5671" gives 5671, while "", "abc" or "70000" keep
            // the default.
            ushort rmqPort2 = rmqTlsEnabled ? DefaultConfigConvention.DefaultRabbitMqTlsPort : DefaultConfigConvention.DefaultRabbitMqPort;
            if (UInt16.TryParse(rmqPort, out ushort port))
                rmqPort2 = port;
            if (!rmqTlsEnabled)
            {
                // Without TLS the certificate settings are cleared, so any values in the secrets
                // are ignored.
                certPassPhrase = certPath = String.Empty;
            }
            else
            {
                if (String.IsNullOrWhiteSpace(certPath))
                {
                    AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan path do certifikata (za pristup do RabbitMq servera).",
                        AlmCategory.CommunicatorsCemPkgFailure);
                    return CytaviaExitStatus.DirtyCrash;
                }
                // podesi putanju na root folder
                if (!Path.IsPathRooted(certPath))
                    certPath = Path.Combine(this.DataFolder, certPath);

                if (String.IsNullOrWhiteSpace(certPassPhrase))
                {
                    AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisana lozinka certifikata (za pristup do RabbitMq servera).",
                        AlmCategory.CommunicatorsCemPkgFailure);
                    return CytaviaExitStatus.DirtyCrash;
                }
            }

            RmqConnectionParams = new RabbitConnectionParams(
                 rmqServer, rmqPort2, rmqUserName, rmqPassword, rmqVHost, certPath, certPassPhrase, rmqTlsEnabled);
            return CytaviaExitStatus.Ok;
        }

        /// <summary>
        /// Builds a security provider with the current SmartCardType and probes the reader. If no
        /// card is found, it fails. If a different card type is found, that type is adopted and
        /// logged. If the card's id differs from the one given on the command line, it fails.
        /// </summary>
        private Result ReadSmartCardIfNecessarry(string cardId)
        {
            this.SmartCard = new AdvancedSecurityProvider(this.SmartCardType,
                                                          this.Logger,
                                                          this.MainCancellationToken);
            var scType = this.SmartCard.ProbeSmartCardType();
            if (scType == SmartCardType.None)
            {
                // The caller only logs this failure and returns SmartCardE10.
                return Result.Fail(nameof(FenmeNexWsContext) + "." + nameof(ReadSmartCardIfNecessarry) + " SmartcardProblem");
            }
            else
            {
                if (this.SmartCardType != scType)
                {
                    this.SmartCardType = scType;
                    Logger.LogInfo($"{nameof(FenmeNexWsContext)} detektiran {this.SmartCardType} cardId={SmartCard.CardId}");
                }
                if (cardId != this.SmartCard.CardId)
                {
                    return Result.Fail(nameof(FenmeNexWsContext) + "." + nameof(ReadSmartCardIfNecessarry) + " Smartcard changed");
                }
            }
            return Result.Ok();
        }

        private CytaviaExitStatus AnalyzeCmdLineOptions(CommandLineOptions cliOptions)
        {
            // 1. adrese Manager i MyNetMq
            ManagerAddress = cliOptions.ManagerAddress.Unquote();
            if (String.IsNullOrWhiteSpace(ManagerAddress))
            {
                AlmReporter.WriteAlmReport("CLI: nije navedena adresa SyreLia programa (-m managerAddress).", AlmCategory.CliParametersFailure);
                return CytaviaExitStatus.DirtyCrash;
            }
            MyNetMqAddress = cliOptions.MyNetMqAddress.Unquote();
            if (String.IsNullOrWhiteSpace(MyNetMqAddress))
            {
                AlmReporter.WriteAlmReport("CLI: nije navedena adresa na kojoj treba raditi program (-a myNetMqAddress).", AlmCategory.CliParametersFailure);
                return CytaviaExitStatus.DirtyCrash;
            }
            // Both addresses are checked for blank values before they are converted to ZMQ form.
            ManagerAddress = ConfigurationParser.CreateZmqAddress(ManagerAddress);
            MyNetMqAddress = ConfigurationParser.CreateZmqAddress(MyNetMqAddress);

            // 2. InternetTransferSpeed
            InternetTransferSpeed = ConfigurationParser.GetInternetTransferSpeed(cliOptions.InternetTransferSpeed);

            // 3. MaxContentSize u MB
            MaxContentSize = ConfigurationParser.GetMaxContentSize(cliOptions.MaxContentSize);

            // 4. PingManager
            PingManagerEnabled = !cliOptions.PingManagerDisabled;

            // 11. workingEnv
            RunEnvironment = ConfigurationParser.GetRuntimeEnvironment(cliOptions.WorkingEnvironment);

            return CytaviaExitStatus.Ok;
        }

        /// <summary>
        /// An explicit URL always wins, and new Uri throws UriFormatException for a malformed or
        /// relative string. Without a URL, only Produkcija selects the production address; Test and
        /// any other environment fall back to the test address.
        /// </summary>
        private void SetCezihWsUri(string cezihWsUrl, ConfigConvention conventions)
        {
            if (!string.IsNullOrWhiteSpace(cezihWsUrl))
            {
                CezihWsUri = new Uri(cezihWsUrl);
            }
            else
            {
                switch (RunEnvironment)
                {
                    case RuntimeEnvironment.Produkcija:
                        CezihWsUri = conventions.CezihWsUri;
                        break;
                    case RuntimeEnvironment.Test:
                        CezihWsUri = conventions.TestCezihWsUri;
                        break;
                    default:
                        CezihWsUri = conventions.TestCezihWsUri;
                        break;
                }
            }
        }

        /// <summary>
        /// Chooses the address the same way as SetCezihWsUri, but for the RacIzv service.
        /// </summary>
        private void SetRacIzvUri(string racuniWsUrl, ConfigConvention conventions)
        {
            if (!string.IsNullOrWhiteSpace(racuniWsUrl))
            {
                RacuniWsUri = new Uri(racuniWsUrl);
            }
            else
            {
                switch (RunEnvironment)
                {
                    case RuntimeEnvironment.Produkcija:
                        RacuniWsUri = conventions.RacuniWsUri;
                        break;
                    case RuntimeEnvironment.Test:
                        RacuniWsUri = conventions.TestRacuniWsUri;
                        break;
                    default:
                        RacuniWsUri = conventions.TestRacuniWsUri;
                        break;
                }
            }
        }

        /// <summary>
        /// Every parser error is joined into one newline-separated message and logged with
        /// Dry_SRequested. The return value tells a help or version request (Version) apart from a
        /// real parse failure (CLIParamsCorrupted).
        /// </summary>
        private CytaviaExitStatus DisplayHelp(IEnumerable<Error> errs)
        {
            var sb = new List<String>();
            foreach (var err in errs)
            {
                sb.Add(err.ToString());
            }
            bool isHelp = HelpTextExtensions.IsHelp(errs) || HelpTextExtensions.IsVersion(errs);
            base.LogExitWithConsoleMessage(string.Join("\n", sb), CytaviaExitStatus.Dry_SRequested);
            if (!isHelp)
            {
                return CytaviaExitStatus.CLIParamsCorrupted;
            }
            return CytaviaExitStatus.Version;
        }
    }
}
