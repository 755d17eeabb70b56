/*
 * Builds the program's runtime context from command-line arguments. ParseCli sends parsed options
 * to ConfigureContext, or the parse errors to DisplayHelp. ConfigureContext sets up logging and
 * fault reporting first, then resolves the user, either from a smart card when a card id is given
 * or from a certificate found by user id. It then validates the addresses, creates the per-user
 * data folder and loads a secrets entry to build message-broker settings and unlock the card with
 * its pin. Each step returns an exit status, and the first one that is not Success ends the chain.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Pelneto.CezihSupport;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Core.X509;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.Security.Dl3;
using CommandLine;

namespace SolteVex.StartUp
{
#pragma warning disable CA1031 // Do not catch general exception types
#pragma warning disable CA1062

    /// <inheritdoc />
    /// <summary>
    /// Contains data provided to the program, including mandatory logger with user defined levels.
    /// </summary>
    public class SolteVexContext : ProgramContextSimple, ISolteVexContext
    {
        /// <summary>
        /// TEST, CERT or PROD
        /// </summary>
        public RuntimeEnvironment RunEnvironment { get; private set; }

        /// <inheritdoc />
        public SmartCardType SmartCardType { get; private set; }
        /// <inheritdoc />
        public IAdvancedSecurityProvider SmartCard { get; private set; }
        /// <inheritdoc />
        public X509Certificate2 UserCertificate { get; private set; }
        /// <inheritdoc />
        public string UserId { get; private set; }
        /// <inheritdoc />
        public string DataPath { get; private set; }

        /// <inheritdoc />
        public IRabbitConnectionParams RmqConnectionParams { get; private set; }
        /// <inheritdoc />
        public int RabbitMqMaxAnswerWait { get; private set; }
        /// <inheritdoc />
        public string MyNetMqAddress { get; private set; }
        /// <inheritdoc />
        public string ManagerAddress { get; private set; }
        /// <inheritdoc />
        public bool PingManagerEnabled { get; private set; } = true;



        public SolteVexContext()
            : base("SolteVex", "25.02.01", "25.02.01+Branch.main.Sha.de55f79c03399e912b40b0a0920cbdd9d18b1416",
                Legion.Miksa)
        {
            // Starting value only: card mode replaces it with the probed card type, and
            // certificate mode sets NoCard.
            SmartCardType = SmartCardType.OpenSC;
        }

        public CytaviaExitStatus ParseCli(string[] args)
        {
            using var parser = new Parser(settings =>
            {
                settings.CaseSensitive = true;
                // Unknown switches are skipped instead of becoming errors, so they never reach
                // DisplayHelp.
                settings.IgnoreUnknownArguments = true;
                settings.ParsingCulture = DefaultCultureInfo;
                settings.AutoHelp = true;
                settings.AutoVersion = true;
                settings.HelpWriter = Console.Out;
            });
            // MapResult runs exactly one lambda: the first on a successful parse, the second with
            // the error list.
            return parser.ParseArguments<CommandLineOptions>(args)
                .MapResult(
                    cliOptions =>
                    {
                        return ConfigureContext(cliOptions);
                    }, errs =>
                    {
                        return DisplayHelp(errs);
                    });
        }

        /// <summary>
        /// Analise and store commandline arguments
        /// </summary>
        private CytaviaExitStatus ConfigureContext(CommandLineOptions cliOptions)
        {
            StationId = cliOptions.StationId.Unquote();
            // The parser already enforces -s, but an empty or quoted-empty value still gets here
            // as blank; this check runs before InitLogger below.
            if (string.IsNullOrWhiteSpace(StationId))
            {
                LogExitWithConsoleMessage("CLI: nije naveden naziv stanice (-s parametar).",
                                          CytaviaExitStatus.BadCommandline);
            }

            var tmpData = cliOptions.DataFolder.Unquote();
            // A blank -d keeps whatever DataFolder already holds.
            if (!string.IsNullOrWhiteSpace(tmpData)) DataFolder = tmpData;

            // Logger and AlmReporter must exist before anything below, since every later failure
            // is logged or written as a report through them.
            InitLogger(cliOptions.LogLevel, cliOptions.LogFolder.Unquote());
            UnhandledExceptionHandler.SetLogger(Logger);
            AlmReporter = new AlmReportFileHandler(this);
            UnhandledExceptionHandler.SetAlmReporter(AlmReporter);

            var cliCardId = cliOptions.CardId.Unquote();
            var cliUserId = cliOptions.UserId.Unquote();

            // With no card id the user comes from -M plus a matching certificate; with a card id
            // the user id is read from the card and -M is not used.
            if (string.IsNullOrWhiteSpace(cliCardId))
            {
                if (string.IsNullOrWhiteSpace(cliUserId))
                {
                    AlmReporter.WriteAlmReport("CLI: nije naveden userId korisnika (-M parametar).",
                                               AlmCategory.InvalidInput);
                    return CytaviaExitStatus.BadCommandline;
                }

                // NoCard here also turns off the TLS flag passed to FindDl3 and skips the pin step
                // further down.
                SmartCardType = SmartCardType.NoCard;
                UserId = cliUserId;
                var statusUser = SetUserCertificate(UserId);
                if (statusUser != CytaviaExitStatus.Success) return statusUser;
            }
            else
            {
                // Fails when no card is detected or when the inserted card's id differs from -I.
                var result = ReadSmartCardIfNecessarry(cliCardId);
                if (result.Failure)
                {
                    Logger.LogError(result.Error);
                    return CytaviaExitStatus.SmartcardProblem;
                }

                UserId = SmartCard.UserMbo;
                // The user is attached to reports only in card mode.
                AlmReporter.SetUserInfo(UserId);
            }

            // Its status is kept and returned again at the end of the secrets branch, where it can
            // only be Success.
            var mainExitStatus = AnalyzeCmdLineOptions(cliOptions);
            if (mainExitStatus != CytaviaExitStatus.Success) return mainExitStatus;

            DefaultConfigSimple.ConfigureThreadPool(Logger, 20, 20);

            // Per-user folder, for example DataFolder\SolteVex\<UserId>; it needs UserId, so it
            // must come after the card or certificate step.
            DataPath = Path.Combine(DataFolder, ApplicationName, UserId);
            var dir = DirectoryEx.CreateDirectory(DataPath);
            // The folder must exist after the create call; otherwise the context stops with
            // BadCommandline.
            if (!dir.Exists)
            {
                AlmReporter.WriteAlmReport($"Ne mogu pristupiti do foldera '{DataPath}'", AlmCategory.InvalidConfiguration);
                return CytaviaExitStatus.BadCommandline;
            }

            // Example: -Q omitted (0) or -Q 50 leaves 10,000 ms, while -Q 250 sets 250 ms.
            RabbitMqMaxAnswerWait = 10 * 1000;
            if (cliOptions.RabbitMqMaxAnswerWait >= 100)
                RabbitMqMaxAnswerWait = cliOptions.RabbitMqMaxAnswerWait;

            // Only card mode passes true.
            var tls = SmartCardType != SmartCardType.NoCard;
            // In certificate mode the card id passed here is the blank -I value.
            var dl3 = FindDl3(cliOptions.ConfigFileNamePrefix.Unquote(), cliCardId, UserId, tls);
            // A failed lookup falls through to BadCommandline without writing a report here.
            if (dl3.Success)
            {
                Logger.LogInfo("Koristim postavke: " + dl3.Value.SecretsFileName);

                // UseAmqps arrives as a string and is converted to bool; that bool picks the
                // default port and decides whether certificate fields are required.
                var rmqParams = SetRmqParams(dl3.Value.Username, dl3.Value.Password, dl3.Value.Server,
                                             dl3.Value.Port,
                                             Dl3SecretConvention.String2Bool(dl3.Value.UseAmqps),
                                             dl3.Value.SolteVexVHost, dl3.Value.CertPath, dl3.Value.CertPassPhrase);
                if (rmqParams != CytaviaExitStatus.Success) return rmqParams;

                // Only card mode needs a pin; certificate mode has nothing to unlock.
                if (SmartCardType != SmartCardType.NoCard)
                {
                    var pin = dl3.Value.Pin;
                    if (string.IsNullOrWhiteSpace(pin))
                    {
                        AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan pin kartice.",
                                                   AlmCategory.InvalidInput, description: dl3.Value.SecretsFileName);
                        return CytaviaExitStatus.BadCommandline;
                    }

                    // The card is unlocked last, only after the broker settings were accepted.
                    SmartCard.Initialize(pin);
                }

                return mainExitStatus;
            }

            return CytaviaExitStatus.BadCommandline;
        }

        private CytaviaExitStatus SetUserCertificate(string userId)
        {
            // Looks the user id up as a certificate subject name in the My store; a failure stops
            // startup with BadCommandline.
            var searched = new Certificate().GetFromStoreBySubjectName(userId, StoreName.My);
            if (searched.Failure)
            {
                AlmReporter.WriteAlmReport(
                    "Certificate problem: ne postoji certifikat za navedeni userId (-M parametar). UserId=" + userId,
                    AlmCategory.InvalidInput);
                return CytaviaExitStatus.BadCommandline;
            }

            UserCertificate = searched.Value;
            Logger.LogInfo($"SolteVexContext using cert FriendlyName='{UserCertificate.FriendlyName}' Subject='{UserCertificate.Subject}'");
            return CytaviaExitStatus.Success;
        }

        /// <summary>
        /// Validates the secrets in a fixed order (user name, password, vhost, server), reporting
        /// and returning on the first blank one, then builds RmqConnectionParams.
        /// </summary>
        private CytaviaExitStatus SetRmqParams(string rmqUserName, string rmqPassword, string rmqServer, string rmqPort,
                                            bool rmqTlsEnabled, string rmqVHost, string certPath, string certPassPhrase)
        {
            if (string.IsNullOrWhiteSpace(rmqUserName))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan Username za RabbitMq server.",
                                           AlmCategory.InvalidInput);
                return CytaviaExitStatus.BadCommandline;
            }


            if (string.IsNullOrWhiteSpace(rmqPassword))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan Password za RabbitMq server.",
                                           AlmCategory.InvalidInput);
                return CytaviaExitStatus.BadCommandline;
            }

            if (string.IsNullOrWhiteSpace(rmqVHost))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan vhost za RabbitMq server.",
                                           AlmCategory.InvalidInput);
                return CytaviaExitStatus.BadCommandline;
            }


            if (string.IsNullOrWhiteSpace(rmqServer))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisana adresa RabbitMq servera.",
                                           AlmCategory.InvalidInput);
                return CytaviaExitStatus.BadCommandline;
            }

            // Example: "5671" overrides the default; an empty value, text or "70000" fails UInt16
            // parsing and keeps the TLS or plain default.
            ushort defaultPort = rmqTlsEnabled ? DefaultConfigConvention.DefaultRabbitMqTlsPort : DefaultConfigConvention.DefaultRabbitMqPort;
            if (UInt16.TryParse(rmqPort, out var parsedRmqPort))
            {
                defaultPort = parsedRmqPort;
            }


            if (!rmqTlsEnabled)
            {
                // Without TLS, any certificate values from the secrets entry are cleared so they
                // are not carried into the connection settings.
                certPassPhrase = certPath = string.Empty;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(certPath))
                {
                    AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan path do certifikata (za pristup do RabbitMq servera).",
                                               AlmCategory.InvalidInput);
                    return CytaviaExitStatus.BadCommandline;
                }

                // A relative path such as "certs\client.pfx" becomes DataFolder\certs\client.pfx.
                if (!Path.IsPathRooted(certPath)) certPath = Path.Combine(DataFolder, certPath);

                if (string.IsNullOrWhiteSpace(certPassPhrase))
                {
                    AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisana lozinka certifikata (za pristup do RabbitMq servera).",
                                               AlmCategory.InvalidInput);
                    return CytaviaExitStatus.BadCommandline;
                }
            }

            RmqConnectionParams = new RabbitConnectionParams(
                rmqServer,        //url
                defaultPort,      //port
                rmqUserName,      //user
                rmqPassword,      //pass
                rmqVHost,         //vhost
                certPath,         //certPath
                certPassPhrase,   //certPass
                rmqTlsEnabled);   //if true useAmqps true

            return CytaviaExitStatus.Success;
        }
        private Pelneto.FailureHandling.Result ReadSmartCardIfNecessarry(string cardId)
        {
            // A new provider is created on every call and assigned before probing, so SmartCard is
            // set even when this method then fails.
            SmartCard = new AdvancedSecurityProvider(SmartCardType, Logger, MainCancellationToken);

            var detected = SmartCard.ProbeSmartCardType();
            if(detected == SmartCardType.NoCard) 
                return Pelneto.FailureHandling.Result.Fail(nameof(SolteVexContext) + ".ReadSmartCardIfNecessarry SmartcardProblem");
            
            // The probed type wins over the starting OpenSC value.
            if (SmartCardType != detected)
            {
                SmartCardType = detected;
                Logger.LogInfo($"{nameof(SolteVexContext)} detektiran {SmartCardType} cardId={SmartCard.CardId}");
            }

            // Exact string comparison: a different card in the reader counts as a failure.
            if (cardId != SmartCard.CardId)
                return Pelneto.FailureHandling.Result.Fail(nameof(SolteVexContext) + ".ReadSmartCardIfNecessarry Smartcard changed");

            return Pelneto.FailureHandling.Result.Ok();
        }

        /// <summary>
        /// Validates and rewrites both addresses, then sets the ping flag and the runtime
        /// environment.
        /// </summary>
        private CytaviaExitStatus AnalyzeCmdLineOptions(CommandLineOptions cliOptions)
        {
            ManagerAddress = cliOptions.ManagerAddress.Unquote();
            // Both switches have defaults, so this only trips when a blank or quoted-empty value
            // is given explicitly.
            if (string.IsNullOrWhiteSpace(ManagerAddress))
            {
                AlmReporter.WriteAlmReport("CLI: nije navedena adresa SyreLia programa (-m managerAddress).",
                                           AlmCategory.CriticalError);
                return CytaviaExitStatus.BadCommandline;
            }

            MyNetMqAddress = cliOptions.MyNetMqAddress.Unquote();
            if (string.IsNullOrWhiteSpace(MyNetMqAddress))
            {
                AlmReporter.WriteAlmReport("CLI: nije navedena adresa na kojoj treba raditi program (-a myNetMqAddress).",
                                           AlmCategory.CriticalError);
                return CytaviaExitStatus.BadCommandline;
            }

            // Rewritten through CreateZmqAddress only after both values are known to be non-blank.
            ManagerAddress = ConfigurationParser.CreateZmqAddress(ManagerAddress, "127.0.0.1");
            MyNetMqAddress = ConfigurationParser.CreateZmqAddress(MyNetMqAddress, "127.0.0.1");

            PingManagerEnabled = !cliOptions.PingManagerDisabled;

            // Comes from -e, which defaults to "p".
            RunEnvironment = ConfigurationParser.GetRuntimeEnvironment(cliOptions.WorkingEnvironment);

            return CytaviaExitStatus.Success;
        }

        /// <summary>
        /// Joins every parse error into one newline-separated message and logs it. A help or
        /// version request returns WrinClineArguments, and any other error returns
        /// InvalidCommandline, so callers can tell the two apart.
        /// </summary>
        private CytaviaExitStatus DisplayHelp(System.Collections.Generic.IEnumerable<Error> errs)
        {
            var list = new System.Collections.Generic.List<string>();
            foreach (var err in errs)
                list.Add(err.ToString());

            var helpRequested = errs.IsHelp() || errs.IsVersion();
            // Logged with DebugReport whichever way the method returns.
            LogExitWithConsoleMessage(string.Join("\n", list), CytaviaExitStatus.DebugReport);
            if (helpRequested) return CytaviaExitStatus.WrinClineArguments;

            return CytaviaExitStatus.InvalidCommandline;
        }
    }
}
#pragma warning restore CA1031 // Do not catch general exception types
#pragma warning restore CA1062
