/*
 * Turns the command line into the program's runtime settings. ParseCli hands the parsed options to
 * ConfigureContext, or to DisplayHelp when parsing fails, and Main runs the program only if the
 * resulting status is Completed. ConfigureContext first sets up logging and ALM reporting. It then
 * identifies the user either from a smart card or from a certificate in the current user's store.
 * Next it checks the manager and own NetMQ addresses, creates a per-user data folder and picks the
 * service URIs. Last, it loads the RabbitMQ credentials and card PIN from the Dl3 secrets. Most
 * failing checks return a non-Completed status at once, leaving later properties unset.
 */
using Pelneto.Cezdlih;
using Pelneto.Config;
using Pelneto.CezihSupport;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Core.X509;
using Pelneto.CovidImporter;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Security.Dl3;
using CommandLine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace SolriVik.StartUp
{
    /// <summary>
    /// The properties have private setters and are written only during ConfigureContext, so they
    /// are fully set only after ParseCli returned Completed.
    /// </summary>
    public class BrasaVelContext : ProgramContextSimple, IBrasaVelContext
    {
        public RuntimeEnvironment RunEnvironment { get; private set; }
        public SmartCardType SmartCardType { get; private set; }
        public IAdvancedSecurityProvider SmartCard { get; private set; }
        public X509Certificate2 UserCertificate { get; private set; }
        public string UserId { get; private set; }
        public string DataPath { get; private set; }
        public IRabbitConnectionParams RmqConnectionParams { get; private set; }
        public string MyNetMqAddress { get; private set; }
        public string ManagerAddress { get; private set; }
        public Uri CezdlihUri { get; private set; }
        public Uri EVacUri { get; private set; }
        public Uri EnarucivanjeUri { get; private set; }
        public Uri CovidImporterUri { get; private set; }
        public TimeSpan OpenTimeout { get; private set; }
        public TimeSpan SendTimeout { get; private set; }
        public TimeSpan CloseTimeout { get; private set; }
        /// <summary>
        /// Starts true and is overwritten from the -P option in AnalyzeCmdLineOptions.
        /// </summary>
        public bool PingManagerEnabled { get; private set; } = true;


        /// <summary>
        /// Preselection is the starting card type handed to AdvancedSecurityProvider when a card is
        /// probed. ConfigureContext later replaces it with the probed type, or with None on the
        /// certificate path.
        /// </summary>
        public BrasaVelContext() : base("SolriVik", AssemblyVersion.String, AssemblyGitInfo.String, Legion.Hit)
        {
            SmartCardType = SmartCardType.Preselection;
        }

        /// <summary>
        /// Builds a fresh parser per call and maps the result to a status: ConfigureContext on
        /// success, and DisplayHelp on errors, which include help and version requests.
        /// </summary>
        public CytaviaExitStatus ParseCli(string[] args)
        {
            using Parser parser = new(s =>
            {
                // Case sensitivity is required because several short options differ only by case:
                // -r and -R, -e and -E, -c and -C, -m and -M.
                s.CaseSensitive = true;
                // Unknown arguments are skipped instead of failing the parse, so extra switches
                // still reach ConfigureContext.
                s.IgnoreUnknownArguments = true;
                s.ParsingCulture = DefaultCultureInfo;
                s.AutoHelp = true;
                s.AutoVersion = true;
                s.HelpWriter = Console.Out;
            });

            CytaviaExitStatus status = parser.ParseArguments<CommandLineOptions>(args).MapResult(
                cliOptions => ConfigureContext(cliOptions),
                errs => DisplayHelp(errs));
            return status;
        }

        /// <summary>
        /// Order matters here. The logger and ALM reporter must exist before any check reports
        /// through them. UserId must be known before DataPath is built. AnalyzeCmdLineOptions must
        /// set RunEnvironment before the Set...Uri methods read it.
        /// </summary>
        private CytaviaExitStatus ConfigureContext(CommandLineOptions cliOptions)
        {
            // StationId (StationName)
            StationId = cliOptions.StationId.Unquote();
            if (string.IsNullOrWhiteSpace(StationId))
            {
                LogExitWithConsoleMessage("CLI: nije naveden naziv stanice (-s parametar).", CytaviaExitStatus.InvalidIniFile);
            }

            string dataFolder = cliOptions.DataFolder.Unquote();
            if (!string.IsNullOrWhiteSpace(dataFolder))
            {
                DataFolder = dataFolder;
            }

            // Log level and folder come from -n and -l. The logger is handed to the
            // unhandled-exception handler right after, so later crashes are logged through it.
            InitLogger(cliOptions.LogLevel, cliOptions.LogFolder.Unquote());
            UnhandledExceptionHandler.SetLogger(Logger);

            // AlmReporter
            AlmReporter = new AlmReportFileHandler(this);
            // The ALM reporter is created after the logger and registered with the exception
            // handler, and the later failure reports in this class go through it.
            UnhandledExceptionHandler.SetAlmReporter(AlmReporter);

            // SmartCardId
            string cardId = cliOptions.CardId.Unquote();
            string userId = cliOptions.UserId.Unquote();
            // A card id selects the smart card path. Without one, the user id is mandatory and the
            // user is identified by a store certificate, with SmartCardType set to None so FindDl3
            // gets useCard false and the PIN step is skipped.
            if (string.IsNullOrWhiteSpace(cardId))
            {
                if (string.IsNullOrWhiteSpace(userId))
                {
                    AlmReporter.WriteAlmReport("CLI: nije naveden userId korisnika (-M parametar).",
                        AlmCategory.Conventions | AlmCategory.Application | AlmCategory.IO);
                    return CytaviaExitStatus.InvalidIniFile;
                }

                SmartCardType = SmartCardType.None;
                UserId = userId;
                CytaviaExitStatus userInit = SetUserCertificate(userId);
                if (userInit != CytaviaExitStatus.Completed)
                {
                    return userInit;
                }
            }
            else
            {
                // Fails when no card is detected or when the detected card's id differs from the
                // -I value. On success SmartCard is set and supplies UserId.
                Result probeResult = ReadSmartCardIfNecessarry(cardId);
                if (probeResult.Failure)
                {
                    Logger.LogError(probeResult.Error);
                    return CytaviaExitStatus.SmartCardReadError;
                }

                UserId = SmartCard.UserMbo;
                AlmReporter.SetUserInfo(UserId);
            }

            CytaviaExitStatus cliParamsStatus = AnalyzeCmdLineOptions(cliOptions);
            if (cliParamsStatus != CytaviaExitStatus.Completed)
            {
                return cliParamsStatus;
            }

            // Passes 20 and 20 to the shared thread pool helper, only after the CLI options have
            // passed validation.
            DefaultConfigSimple.ConfigureThreadPool(Logger, 20, 20);

            // Each user gets a separate folder, e.g. DataFolder\SolriVik\<userId>.
            DataPath = Path.Combine(DataFolder, ApplicationName, UserId);
            // If the per-user folder cannot be created or reached, startup stops with
            // InvalidIniFile.
            if (!DirectoryEx.CreateDirectory(DataPath).Exists)
            {
                AlmReporter.WriteAlmReport($"Ne mogu pristupiti do foldera '{DataPath}'", AlmCategory.Environment |
                    AlmCategory.IO);
                return CytaviaExitStatus.InvalidIniFile;
            }

            // URLs given on the command line win. Otherwise the defaults follow RunEnvironment,
            // which AnalyzeCmdLineOptions has just set.
            CezdlihConventions conventions = new();
            SetCezdlihUri(cliOptions.CezdlihUrl.Unquote(), conventions);
            SetEVacUri(cliOptions.CijepihUrl.Unquote(), conventions);
            SetEnarucivanjeUri(cliOptions.EnarucivanjeUrl.Unquote());
            SetCovidImporterUri(cliOptions.CovidImporterUrl.Unquote());

            bool useCard = SmartCardType != SmartCardType.None;
            // The secrets lookup gets the config prefix, card id, user id and whether a card is in
            // use. If it fails, startup ends with InvalidIniFile without a report from this
            // method.
            Result<Dl3Secrets> configRes = FindDl3(cliOptions.ConfigFileNamePrefix.Unquote(), cardId, UserId, useCard);
            if (configRes.Success)
            {
                Dl3Secrets dl3Secrets = configRes.Value;
                Logger.LogInfo("Koristim postavke: " + dl3Secrets.SecretsFileName);
                CytaviaExitStatus rmqStatus = SetRmqParams(dl3Secrets.Username, dl3Secrets.Password,
                    dl3Secrets.Server, dl3Secrets.Port, Dl3SecretConvention.String2Bool(dl3Secrets.UseAmqps), dl3Secrets.BrasaVelVHost, dl3Secrets.CertPath, dl3Secrets.CertPassPhrase);
                if (rmqStatus != CytaviaExitStatus.Completed)
                {
                    return rmqStatus;
                }

                // The PIN is needed only on the card path, and a missing PIN stops startup before
                // the card is initialized.
                if (SmartCardType != SmartCardType.None)
                {
                    string cardPin = dl3Secrets.Pin;
                    if (string.IsNullOrWhiteSpace(cardPin))
                    {
                        AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan pin kartice.", AlmCategory.Conventions | AlmCategory.Application | AlmCategory.IO,
                            description: dl3Secrets.SecretsFileName);
                        return CytaviaExitStatus.InvalidIniFile;
                    }
                    SmartCard.Initialize(cardPin);
                }
                // At this point cliParamsStatus can only be Completed, since any other value
                // returned earlier.
                return cliParamsStatus;
            }
            return CytaviaExitStatus.InvalidIniFile;
        }

        /// <summary>
        /// Looks the user id up by subject name in the current user's personal store. A missing
        /// certificate is reported and yields InvalidIniFile.
        /// </summary>
        private CytaviaExitStatus SetUserCertificate(string userId)
        {
            Result<X509Certificate2> res = new Certificate().GetFromStoreBySubjectName(userId, StoreName.My, StoreLocation.CurrentUser);
            if (res.Failure)
            {
                AlmReporter.WriteAlmReport("Certificate problem: ne postoji certifikat za navedeni userId (-M parametar). UserId="
                    + userId, AlmCategory.Conventions | AlmCategory.Application | AlmCategory.IO);
                return CytaviaExitStatus.InvalidIniFile;
            }
            UserCertificate = res.Value;
            Logger.LogInfo($"BrasaVelContext using cert FriendlyName='{UserCertificate.FriendlyName}' Subject='{UserCertificate.Subject}'");

            return CytaviaExitStatus.Completed;
        }

        /// <summary>
        /// Checks the RabbitMQ secrets in a fixed order: user name, password, vhost, server. The
        /// first missing one is reported and ends with InvalidIniFile, and RmqConnectionParams is
        /// set only once every check passes.
        /// </summary>
        private CytaviaExitStatus SetRmqParams(string rmqUserName, string rmqPassword, string rmqServer,
            string rmqPort, bool rmqTlsEnabled, string rmqVHost, string certPath, string certPassPhrase)
        {
            if (string.IsNullOrWhiteSpace(rmqUserName))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan Username za RabbitMq server.", AlmCategory.Conventions | AlmCategory.Application | AlmCategory.IO);
                return CytaviaExitStatus.InvalidIniFile;
            }

            if (string.IsNullOrWhiteSpace(rmqPassword))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan Password za RabbitMq server.", AlmCategory.Conventions | AlmCategory.Application | AlmCategory.IO);
                return CytaviaExitStatus.InvalidIniFile;
            }

            if (string.IsNullOrWhiteSpace(rmqVHost))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan vhost za RabbitMq server.", AlmCategory.Conventions | AlmCategory.Application | AlmCategory.IO);
                return CytaviaExitStatus.InvalidIniFile;
            }

            if (string.IsNullOrWhiteSpace(rmqServer))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisana adresa RabbitMq servera.", AlmCategory.Conventions | AlmCategory.Application | AlmCategory.IO);
                return CytaviaExitStatus.InvalidIniFile;
            }

            // The port defaults by TLS mode, and a parsable value replaces it. For example "5673"
            // gives 5673, while "", "abc" or "70000" (beyond the ushort range) keep the default.
            ushort usPort = rmqTlsEnabled ? DefaultConfigConvention.DefaultRabbitMqTlsPort : DefaultConfigConvention.DefaultRabbitMqPort;
            if (ushort.TryParse(rmqPort, out ushort rmqTcpPort))
            {
                usPort = rmqTcpPort;
            }

            if (rmqTlsEnabled)
            {
                if (string.IsNullOrWhiteSpace(certPath))
                {
                    AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan path do certifikata (za pristup do RabbitMq servera).",
                    AlmCategory.Conventions | AlmCategory.Application | AlmCategory.IO);
                    return CytaviaExitStatus.InvalidIniFile;
                }

                // Relative certificate paths resolve against DataFolder, so certs\rmq.p12 becomes
                // DataFolder\certs\rmq.p12.
                if (!Path.IsPathRooted(certPath))
                {
                    certPath = Path.Combine(DataFolder, certPath);
                }

                if (string.IsNullOrWhiteSpace(certPassPhrase))
                {
                    AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisana lozinka certifikata (za pristup do RabbitMq servera).",
                    AlmCategory.Conventions | AlmCategory.Application | AlmCategory.IO);
                    return CytaviaExitStatus.InvalidIniFile;
                }
            }
            else
            {
                // Without TLS, any certificate settings from the secrets are dropped, so the
                // connection parameters carry empty strings.
                certPassPhrase = certPath = string.Empty;
            }
            RmqConnectionParams = new RabbitConnectionParams(rmqServer, usPort, rmqUserName, rmqPassword, rmqVHost, certPath, certPassPhrase, rmqTlsEnabled);
            return CytaviaExitStatus.Completed;
        }

        /// <summary>
        /// Creates the provider with the current SmartCardType and lets it probe the reader. A
        /// differing probed type replaces the stored one and is logged.
        /// </summary>
        private Result ReadSmartCardIfNecessarry(string cardId)
        {
            SmartCard = new AdvancedSecurityProvider(SmartCardType, Logger, MainCancellationToken);
            SmartCardType type = SmartCard.ProbeSmartCardType();
            if (type == SmartCardType.None)
            {
                return Result.Fail($"{nameof(BrasaVelContext)}.{nameof(ReadSmartCardIfNecessarry)} SmartcardProblem");
            }

            if (SmartCardType != type)
            {
                SmartCardType = type;
                Logger.LogInfo($"{nameof(BrasaVelContext)} detektiran {SmartCardType} cardId={SmartCard.CardId}");
            }

            // The id given with -I must match the inserted card, so any other card fails startup.
            if (cardId != SmartCard.CardId)
            {
                return Result.Fail($"{nameof(BrasaVelContext)}.{nameof(ReadSmartCardIfNecessarry)} Smartcard changed");
            }
            return Result.Ok();
        }

        /// <summary>
        /// Both NetMQ addresses must be non-blank. Since CommandLineOptions gives them defaults,
        /// these checks only catch values passed in blank.
        /// </summary>
        private CytaviaExitStatus AnalyzeCmdLineOptions(CommandLineOptions cliOptions)
        {
            // manager access
            ManagerAddress = cliOptions.ManagerAddress.Unquote();
            if (string.IsNullOrWhiteSpace(ManagerAddress))
            {
                AlmReporter.WriteAlmReport("CLI: nije navedena adresa SyreLia programa (-m managerAddress).",
                    AlmCategory.Network);
                return CytaviaExitStatus.InvalidIniFile;
            }

            // My address
            MyNetMqAddress = cliOptions.MyNetMqAddress.Unquote();
            if (string.IsNullOrWhiteSpace(MyNetMqAddress))
            {
                AlmReporter.WriteAlmReport("CLI: nije navedena adresa na kojoj treba raditi program (-a myNetMqAddress).",
                    AlmCategory.Network);
                return CytaviaExitStatus.InvalidIniFile;
            }

            ManagerAddress = ConfigurationParser.CreateZmqAddress(ManagerAddress, "127.0.0.1");
            MyNetMqAddress = ConfigurationParser.CreateZmqAddress(MyNetMqAddress, "127.0.0.1");

            PingManagerEnabled = !cliOptions.PingManagerDisabled;

            // The three timeouts are fixed at ten minutes, and no command-line option changes
            // them.
            OpenTimeout = TimeSpan.FromMinutes(10);
            SendTimeout = TimeSpan.FromMinutes(10);
            CloseTimeout = TimeSpan.FromMinutes(10);

            // RunEnvironment
            RunEnvironment = ConfigurationParser.GetRuntimeEnvironment(cliOptions.WorkingEnvironment, RuntimeEnvironment.Production);

            return CytaviaExitStatus.Completed;
        }

        /// <summary>
        /// An explicit URL is parsed as given, and a malformed one throws from the Uri constructor.
        /// Otherwise Production picks the production address, and every other environment,
        /// Certification included, gets the test address.
        /// </summary>
        private void SetCezdlihUri(string cezdlihUrl, CezdlihConventions conventions)
        {
            if (!string.IsNullOrWhiteSpace(cezdlihUrl))
            {
                CezdlihUri = new Uri(cezdlihUrl);
                return;
            }

            CezdlihUri = RunEnvironment switch
            {
                RuntimeEnvironment.Production => conventions.CezdlihWsUri,
                RuntimeEnvironment.Certification => conventions.TestCezdlihWsUri,
                _ => conventions.TestCezdlihWsUri
            };
        }

        /// <summary>
        /// Follows the same rule as SetCezdlihUri, using the eCijepih addresses from the
        /// conventions.
        /// </summary>
        private void SetEVacUri(string eVacUri, CezdlihConventions conventions)
        {
            if (!string.IsNullOrWhiteSpace(eVacUri))
            {
                EVacUri = new Uri(eVacUri);
                return;
            }

            EVacUri = RunEnvironment switch
            {
                RuntimeEnvironment.Production => conventions.EVacUri,
                RuntimeEnvironment.Certification => conventions.TestEVacUri,
                _ => conventions.TestEVacUri
            };
        }

        /// <summary>
        /// Follows the same override rule, but the defaults are fixed here: one address for
        /// Production and one test address for every other environment.
        /// </summary>
        private void SetEnarucivanjeUri(string eNarucivanjeUri)
        {
            if (!string.IsNullOrWhiteSpace(eNarucivanjeUri))
            {
                EnarucivanjeUri = new Uri(eNarucivanjeUri); ;
                return;
            }
            EnarucivanjeUri = RunEnvironment switch
            {
                RuntimeEnvironment.Production => new Uri("https://e-narucivanje.cezih.hr:32859/DohvatListeNarucenihPacijenata"),
                _ => new Uri("http://cezeltest.cezih.hr:32859/DohvatListeNarucenihPacijenata")
            };
        }

        /// <summary>
        /// Follows the same override rule. The defaults come from CovidImporterConventions: the
        /// production address for Production and the certification address otherwise.
        /// </summary>
        private void SetCovidImporterUri(string covidImporterUrl)
        {
            if (!string.IsNullOrWhiteSpace(covidImporterUrl))
            {
                CovidImporterUri = new Uri(covidImporterUrl);
                return;
            }
            CovidImporterUri = RunEnvironment switch
            {
                RuntimeEnvironment.Production => CovidImporterConventions.AdresaProdukcije,
                _ => CovidImporterConventions.AdresaCertifikacije
            };
        }

        /// <summary>
        /// Every parse error is logged through LogExitWithConsoleMessage with CliHelp, even for
        /// --help and --version.
        /// </summary>
        private CytaviaExitStatus DisplayHelp(IEnumerable<Error> errs)
        {
            List<string> errStrings = new();
            foreach (Error err in errs)
            {
                errStrings.Add(err.ToString());
            }
            // The returned status separates a help or version request (HelpShown) from real errors
            // (InvalidArguments). Main runs the program in neither case.
            bool isHelp = CommandLine.HelpTextExtensions.IsHelp(errs) || CommandLine.HelpTextExtensions.IsVersion(errs);

            LogExitWithConsoleMessage(string.Join("\n", errStrings), CytaviaExitStatus.CliHelp);
            if (!isHelp)
            {
                return CytaviaExitStatus.InvalidArguments;
            }
            return CytaviaExitStatus.HelpShown;
        }
    }
}
