/*
 * Builds the client's startup configuration from the command line. ParseCli passes parsed options
 * to ConfigureContext, which works in a fixed order: station id and data folder, then logger and
 * alarm reporter, then user identity (smart card or a Windows store certificate), manager and own
 * addresses with the environment, thread pool, per-user data folder, the four ITI endpoints, and
 * last the RabbitMQ settings and card PIN from a secrets file. After the station id check, a
 * failed step returns a non-Success CytaviaExitStatus at once, usually after an alarm, so no later
 * step runs. Results are kept in private-set properties and read through ICytaviaJaldenoContext.
 */
using Pelneto.Extensions;
using Pelneto.Jaldeno;
using TelriVia.Properties;
using CommandLine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Pelneto.Config;

namespace Pelneto.JaldenoClient.StartUp
{
    /// <summary>
    /// Startup context for this client: parses the command line, identifies the user, loads the
    /// secrets and sets every endpoint the rest of the program reads through ICytaviaJaldenoContext.
    /// </summary>
    public class CytaviaJaldenoContext : Config.ProgramContextSimple, ICytaviaJaldenoContext
    {
        /// <summary>
        /// True by default; AnalyzeCmdLineOptions sets it to the inverse of the -P flag.
        /// </summary>
        public bool PingManagerEnabled { get; private set; } = true;
        public bool WaitForJaldenoNotification { get; private set; }
        public int MaxTicksToWaitForWsia { get; private set; } = 50;
        /// <summary>
        /// Starts empty, and nothing in this class assigns another value.
        /// </summary>
        public string CancelReason { get; private set; } = string.Empty;

        /// <summary>
        /// Passes the program's internal name, Version, Semver and Legion.Jaldeno to the base
        /// context.
        /// </summary>
        public CytaviaJaldenoContext() :
            base(ThisProgram.InternalName,
                CytaviaVersion.Version,
                CytaviaVersion.Semver,
                Core.Legion.Jaldeno)
        {
            // Production is only the starting value. ConfigureContext sets None when only -M is
            // given, and ReadSmartCardIfNecessarry replaces it with the reader type it detects.
            SmartCardType = CezihSupport.SmartCardType.Production;
        }

        /// <summary>
        /// Returns the exit status of whichever MapResult branch runs: ConfigureContext on a
        /// successful parse, or DisplayHelp on errors, help or version. The parser is disposed once
        /// that status is known.
        /// </summary>
        public Core.CytaviaExitStatus ParseCli(string[] args)
        {
            using (var parser = new Parser(s =>
            {
                // With case sensitivity on, -m (manager address) and -M (user id) are different
                // options, as are -I and any lowercase i.
                s.CaseSensitive = true;
                // Unknown switches are dropped instead of being reported as parse errors, so they
                // never reach DisplayHelp.
                s.IgnoreUnknownArguments = true;
                // Numeric options such as -n are parsed in this culture.
                s.ParsingCulture = DefaultCultureInfo;
                s.AutoHelp = true;
                s.AutoVersion = true;
                s.HelpWriter = Console.Out;
            }))
            {                
                return parser.ParseArguments<CommandLineOptions>(args)
                    .MapResult(
                      (CommandLineOptions cliOptions) => ConfigureContext(cliOptions),
                      (IEnumerable<CommandLine.Error> errs) => this.DisplayHelp(errs)
                      );
            }
        }

        /// <summary>
        /// iscitavanje i provjera cli parametara programa
        /// </summary>
        private Core.CytaviaExitStatus ConfigureContext(CommandLineOptions cliOptions)
        {
            // The parser already requires -s. If the value is blank once quotes are removed, it is
            // reported through LogExitWithConsoleMessage with CommandLineParserProblem.
            StationId = cliOptions.StationId.Unquote();
            if(string.IsNullOrWhiteSpace(StationId))
            {
                LogExitWithConsoleMessage("CLI: nije naveden naziv stanice (-s parametar).",
                    Core.CytaviaExitStatus.CommandLineParserProblem);
            }

            // The data folder changes only when -d is non-blank; otherwise the base default stays.
            // It must be settled here because DataPath and relative RabbitMQ certificate paths are
            // built from DataFolder later.
            var dataFolder = cliOptions.DataFolder.Unquote();
            if(!string.IsNullOrWhiteSpace(dataFolder))
            {
                DataFolder = dataFolder;
            }

            //1. logger
            //fola: sada je ovako: C:\De\AL\Logs\TelriVia\2021-08-06\
            //moglo bi biti: C:\De\AL\Logs\TelriVia\stationId\2021-08-06\
            InitLogger(cliOptions.LogLevel, cliOptions.LogFolder.Unquote());
            //sa ovim se ne cakaju deadlocked ili preugo dugo blokirani taskovi
            Core.UnhandledExceptionHandler.SetLogger(Logger);

            //2. alarm-away
            AlmReporter = new Core.Alm.AlmReportFileHandler(this);
            // The alarm reporter has to exist before the identity checks below, because almost
            // every later failure path reports through AlmReporter; the unhandled exception
            // handler receives it too.
            Core.UnhandledExceptionHandler.SetAlmReporter(AlmReporter);

            //3. user_id:
            string cardId = cliOptions.CardId.Unquote();
            // A card id takes precedence. With -I the user id comes from the card and -M is
            // ignored. With only -M the certificate store is used. With neither, an alarm is
            // raised and CommandLineParserProblem is returned.
            string userId = cliOptions.UserId.Unquote();
            if(string.IsNullOrWhiteSpace(cardId))
            {
                if(string.IsNullOrWhiteSpace(userId))//user_id nije naven
                {
                    AlmReporter.WriteAlmReport("CLI: nije naveden userId korisnika (-M parametar).",
                        Core.Alm.AlmCategory.CheckConfigFile, "", "", "", default, default,
                        Core.Alm.AlmReportEnum.AlarmOnly);
                    return Core.CytaviaExitStatus.CommandLineParserProblem;
                }
                else//smart card nije naveden, user_id je naveden
                {
                    // None marks certificate mode. Later it means no PIN is read and FindDl3 is
                    // called with smartCard set to false.
                    SmartCardType = CezihSupport.SmartCardType.None;
                    UserId = userId;

                    //1.) provjeriti ili postoji win cert u win store-u
                    //2.) assigati UserCertificate
                    var errSetUserCertificate = SetUserCertificate(userId);
                    if(errSetUserCertificate != Core.CytaviaExitStatus.Success)
                    {
                        return errSetUserCertificate;
                    }
                }
            }
            else//smart card naveden, user_id = card_id
            {
                // Fails when no reader type is detected or the inserted card's id differs from -I;
                // both cases end startup with SmartCardProblem.
                var readSmartCard = ReadSmartCardIfNecessarry(cardId);
                if(readSmartCard.Failure)
                {
                    Logger.LogError(readSmartCard.Error, null);
                    return Core.CytaviaExitStatus.SmartCardProblem;
                }

                // In card mode the identity is the card's UserMbo, so DataPath and the secrets
                // lookup use it instead of any -M value.
                UserId = SmartCard.UserMbo;

                //za logove
                AlmReporter.SetUserInfo(UserId);
            }

            // This sets RunEnvironment, which GetJaldenoUri reads, so it has to run before the
            // endpoint URIs below are assigned.
            var cliStatus = AnalyzeCmdLineOptions(cliOptions);
            if(cliStatus != Core.CytaviaExitStatus.Success)
            {
                return cliStatus;
            }

            // InitThreadPool - mora biti prije unverifiedServerContext.Configure() - jer se koristi pri sync poizvanju web servera.
            // Default nacin (bez InitThreadPool) je dosta nedoumican i u slucaju velikog opterecenja servera dolazi do
            // gladovanja threadovi te se loseje performance servera mjenja u disaster.
            Config.DefaultConfigSimple.ConfigureThreadPool(Logger, 20, 20);

            //get data folder
            DataPath = Path.Combine(DataFolder, ApplicationName, UserId);
            // DataPath nests the user under the application, e.g. DataFolder D:\Data,
            // ApplicationName App and UserId 123 give D:\Data\App\123. The directory is created if
            // it does not exist.
            var dataPath = FileSystem.DirectoryEx.CreateDirectory(DataPath);
            // If the folder still does not exist after the create attempt, startup stops with an
            // alarm.
            if(!dataPath.Exists)
            {
                AlmReporter.WriteAlmReport("Ne mogu pristupiti do foldera '" + DataPath + "'",
                    Core.Alm.AlmCategory.JaldenoProgramConfiguration, "", "", "", default, default,
                    Core.Alm.AlmReportEnum.AlarmOnly);
                return Core.CytaviaExitStatus.CommandLineParserProblem;
            }

            // The four endpoints differ only in their service path; the host and port come from
            // the environment choice in GetJaldenoUri.
            UriITI18 = GetJaldenoUri("https://ws.cezih.hr:16443/WS/IHE/XDS_DocumentRegistry",
                "https://certws.cezih.hr:48443/WS/IHE/XDS_DocumentRegistry");

            UriITI41 = GetJaldenoUri("https://ws.cezih.hr:16443/WS/IHE/XDS_DocumentRepository",
                "https://certws.cezih.hr:48443/WS/IHE/XDS_DocumentRepository");

            UriITI43 = GetJaldenoUri("https://ws.cezih.hr:16443/WS/IHE/XDS_DocumentRepository43",
                "https://certws.cezih.hr:48443/WS/IHE/XDS_DocumentRepository43");

            UriITI57 = GetJaldenoUri("https://ws.cezih.hr:16443/WS/IHE/XDS_UpdateDocumentSet",
               "https://certws.cezih.hr:48443/WS/IHE/XDS_UpdateDocumentSet");

            //potreban za rabbit-ovu konfiguraciju
            var smartCard = SmartCardType != CezihSupport.SmartCardType.None;

            //secrets
            var findSecretFile = FindDl3(cliOptions.ConfigFileNamePrefix.Unquote(), cardId, UserId, smartCard);
            // The lookup uses the -c prefix, the card id, the resolved UserId and the card-mode
            // flag. If it fails, the method falls through to the final CommandLineParserProblem
            // without raising an alarm here.
            if(findSecretFile.Success)
            {
                var dl3Secrets = findSecretFile.Value;

                // Only the secrets file name is logged, not its contents.
                Logger.LogInfo($"Koristim postavke: {dl3Secrets.SecretsFileName}");

                //rabbit-mq parameters
                var errRmqParams = SetRmqParams(dl3Secrets.Username, dl3Secrets.Password,
                    dl3Secrets.Server, dl3Secrets.Port, Security.Dl3.Dl3SecretConvention.String2Bool(dl3Secrets.UseAmqps),
                    dl3Secrets.CytaviaJaldenoVHost, dl3Secrets.CertPath, dl3Secrets.CertPassPhrase);

                // The RabbitMQ settings are validated before the PIN, so a secrets file with bad
                // RabbitMQ values fails even in card mode.
                if(errRmqParams != Core.CytaviaExitStatus.Success)
                {
                    return errRmqParams;
                }

                // A PIN is required only in card mode; in certificate mode the secrets file's PIN
                // is never read.
                if(SmartCardType != CezihSupport.SmartCardType.None)
                {
                    // The PIN comes only from the secrets file and is handed to
                    // SmartCard.Initialize.
                    string pin = dl3Secrets.Pin;
                    if(string.IsNullOrWhiteSpace(dl3Secrets.Pin))//ne moze biti prazan
                    {
                        AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan pin kartice.",
                            Core.Alm.AlmCategory.CheckConfigFile, "", "",
                            dl3Secrets.SecretsFileName, default, default, Core.Alm.AlmReportEnum.AlarmOnly);
                        return Core.CytaviaExitStatus.CommandLineParserProblem;
                    }

                    //pin nije ocitan u cli-ju
                    SmartCard.Initialize(pin, null);

                }

                // cliStatus was already checked to be Success, so reaching this line means
                // configuration completed.
                return cliStatus;
            }
            //findSecretFile.Success
            return Core.CytaviaExitStatus.CommandLineParserProblem;
        }

        /// <summary>
        /// Looks up the certificate by subject name in the current user's personal (My) store. If
        /// it is missing, an alarm is raised and CommandLineParserProblem returned; if found, it is
        /// stored in UserCertificate and its FriendlyName and Subject are logged.
        /// </summary>
        private Core.CytaviaExitStatus SetUserCertificate(string userId)
        {
            var findCert = new Core.X509.Certificate();
            var (Value, Failure, _) = findCert.GetFromStoreBySubjectName(userId, StoreName.My, StoreLocation.CurrentUser,
                true, default, null);

            if (Failure)
            {
                //nije nadjen u store-u
                AlmReporter.WriteAlmReport("Certificate problem: ne postoji certifikat za navedeni userId (-M parametar). UserId=" + userId,
                                Core.Alm.AlmCategory.CheckConfigFile, "", "", "",
                                default, default, Core.Alm.AlmReportEnum.AlarmOnly);

                return Core.CytaviaExitStatus.CommandLineParserProblem;
            }

            UserCertificate = Value;
            Logger.LogInfo("CytaviaJaldenoContext using cert FriendlyName='" + UserCertificate.FriendlyName + "' Subject='" + UserCertificate.Subject + "'");

            return Core.CytaviaExitStatus.Success;
        }

        /// <summary>
        /// Required fields are checked in this order: username, password, vhost, server. The first
        /// blank one raises an alarm and returns CommandLineParserProblem, so only one missing
        /// field is reported per run.
        /// </summary>
        private Core.CytaviaExitStatus SetRmqParams(string rmqUserName, string rmqPassword, string rmqServer,
            string rmqPort, bool rmqTlsEnabled, string rmqVHost, string certPath, string certPassPhrase)
        {
           if(string.IsNullOrWhiteSpace(rmqUserName))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan Username za RabbitMq server.",
                    Core.Alm.AlmCategory.CheckConfigFile, "", "", "",
                    default, default, Core.Alm.AlmReportEnum.AlarmOnly);
                return Core.CytaviaExitStatus.CommandLineParserProblem;
            }
            if (string.IsNullOrWhiteSpace(rmqPassword))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan Password za RabbitMq server.",
                    Core.Alm.AlmCategory.CheckConfigFile, "", "", "",
                    default, default, Core.Alm.AlmReportEnum.AlarmOnly);
                return Core.CytaviaExitStatus.CommandLineParserProblem;
            }
            if (string.IsNullOrWhiteSpace(rmqVHost))
            { 
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan vhost za RabbitMq server.",
                    Core.Alm.AlmCategory.CheckConfigFile, "", "", "",
                    default, default, Core.Alm.AlmReportEnum.AlarmOnly);
                return Core.CytaviaExitStatus.CommandLineParserProblem;
            }

            if (string.IsNullOrWhiteSpace(rmqServer))
            {
                AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisana adresa RabbitMq servera.",
                    Core.Alm.AlmCategory.CheckConfigFile, "", "", "",
                    default, default, Core.Alm.AlmReportEnum.AlarmOnly);
                return Core.CytaviaExitStatus.CommandLineParserProblem;
            }

            // The default port depends on TLS and is replaced only when the secrets value parses
            // as a ushort. For example "5671" gives 5671, while "abc", "" or "70000" keep the
            // default.
            var rmqServerPort = rmqTlsEnabled ? DefaultConfigConvention.DefaultRabbitMqTlsPort : DefaultConfigConvention.DefaultRabbitMqPort;
            if (ushort.TryParse(rmqPort, out ushort port))
            {
                rmqServerPort = port;
            }

            // Without TLS, the certificate path and passphrase are cleared, so any values in the
            // secrets file are not passed on.
            if (!rmqTlsEnabled)
                certPassPhrase = certPath = String.Empty;
            else
            {
                if (string.IsNullOrWhiteSpace(certPath))
                {
                    AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisan path do certifikata (za pristup do RabbitMq servera).",
                        Core.Alm.AlmCategory.CheckConfigFile, "", "", "",
                        default, default, Core.Alm.AlmReportEnum.AlarmOnly);

                    return Core.CytaviaExitStatus.CommandLineParserProblem;
                }

                // A relative certificate path is resolved against DataFolder, e.g.
                // certs\client.p12 becomes DataFolder\certs\client.p12; a rooted path is used as
                // given.
                if (!Path.IsPathRooted(certPath))
                {
                    certPath = Path.Combine(DataFolder, certPath);
                }

                if (string.IsNullOrWhiteSpace(certPassPhrase))
                {
                    AlmReporter.WriteAlmReport("SECRET STORAGE: nije upisana lozinka certifikata (za pristup do RabbitMq servera).",
                        Core.Alm.AlmCategory.CheckConfigFile, "", "", "",
                        default, default, Core.Alm.AlmReportEnum.AlarmOnly);

                    return Core.CytaviaExitStatus.CommandLineParserProblem;
                }
            }

            // Reached only when every required value is present; this is the only assignment of
            // RmqConnectionParams.
            RmqConnectionParams = new Core.RabbitConnectionParams(rmqServer, rmqServerPort,
                rmqUserName, rmqPassword, rmqVHost, certPath, certPassPhrase, rmqTlsEnabled);

            return Core.CytaviaExitStatus.Success;
        }

        /// <summary>
        /// Creates a new security provider on every call, using the current SmartCardType, logger
        /// and main cancellation token, then probes the reader. A None result fails. A different
        /// detected type replaces SmartCardType. A card whose CardId differs from the -I value also
        /// fails.
        /// </summary>
        private FailureHandling.Result ReadSmartCardIfNecessarry(string cardId)
        {
            SmartCard = new CezihSupport.AdvancedSecurityProvider(SmartCardType, Logger, MainCancellationToken, null, null, 20, 50, 3000, "SHA1");
            var reader = SmartCard.ProbeSmartCardType();

            if (reader == CezihSupport.SmartCardType.None)
            {
                return FailureHandling.Result.Fail("CytaviaJaldenoContext.ReadSmartCardIfNecessarry SmartcardProblem");
            }

            // After this, SmartCardType is the detected type, so the later None checks in
            // ConfigureContext see card mode.
            if (SmartCardType != reader)
            {
                SmartCardType = reader;
                Logger.LogInfo($"{nameof(CytaviaJaldenoContext)} detektiran {SmartCardType} cardId={SmartCard.CardId}");
            }

            // This is an exact, case-sensitive string match between the unquoted -I value and the
            // id read from the card.
            if(cardId != SmartCard.CardId)
            {
                return FailureHandling.Result.Fail("CytaviaJaldenoContext.ReadSmartCardIfNecessarry Smartcard changed");
            }

            return FailureHandling.Result.Ok();
        }

        /// <summary>
        /// cli options specifique za ovaj program
        /// </summary>
        private Core.CytaviaExitStatus AnalyzeCmdLineOptions(CommandLineOptions cliOptions)
        {
            // Both addresses have parser defaults, so they are blank only when given explicitly as
            // empty. They are passed to CreateZmqAddress only after both pass this check.
            ManagerAddress = cliOptions.ManagerAddress.Unquote();
            if (string.IsNullOrWhiteSpace(ManagerAddress))
            {
                AlmReporter.WriteAlmReport("CLI: nije navedena adresa SyreLia programa (-m managerAddress).",
                    Core.Alm.AlmCategory.Configuration, "", "", "",
                    default(DateTimeOffset), default, Core.Alm.AlmReportEnum.AlarmOnly);

                return Core.CytaviaExitStatus.CommandLineParserProblem;
            }

            MyNetMqAddress = cliOptions.MyNetMqAddress.Unquote();
            if (string.IsNullOrWhiteSpace(MyNetMqAddress))
            {
                AlmReporter.WriteAlmReport("CLI: nije navedena adresa na kojoj treba raditi program (-a myNetMqAddress).",
                    Core.Alm.AlmCategory.Configuration, "", "", "", 
                    default(DateTimeOffset), default, Core.Alm.AlmReportEnum.AlarmOnly);

                return Core.CytaviaExitStatus.CommandLineParserProblem;
            }

            ManagerAddress = Core.ConfigurationParser.CreateZmqAddress(ManagerAddress, "127.0.0.1");
            MyNetMqAddress = Core.ConfigurationParser.CreateZmqAddress(MyNetMqAddress, "127.0.0.1");

            PingManagerEnabled = !cliOptions.PingManagerDisabled;

            // -e defaults to p. GetRuntimeEnvironment gets Production as its fallback argument.
            RunEnvironment = Core.ConfigurationParser.GetRuntimeEnvironment(cliOptions.WorkingEnvironment, Core.RuntimeEnvironment.Production);

            return Core.CytaviaExitStatus.Success;
        }

        /// <summary>
        /// Unset (the enum default) until AnalyzeCmdLineOptions runs; GetJaldenoUri depends on it.
        /// </summary>
        public Core.RuntimeEnvironment RunEnvironment { get; private set; }
        public CezihSupport.SmartCardType SmartCardType { get; private set; }
        /// <summary>
        /// Assigned only on the card path, by ReadSmartCardIfNecessarry; it stays null when only -M
        /// is given.
        /// </summary>
        public CezihSupport.IAdvancedSecurityProvider SmartCard { get; private set; }

        /// <summary>
        /// Assigned only on the -M path, by SetUserCertificate; it stays null when a smart card is
        /// used.
        /// </summary>
        public X509Certificate2 UserCertificate { get; private set; }
        public string UserId { get; private set; }

        public string DataPath { get; private set; }


        /// <summary>
        /// Stays null if ConfigureContext returns before the secrets step succeeds.
        /// </summary>
        public Core.IRabbitConnectionParams RmqConnectionParams { get; private set; }
        public Uri UriITI18 { get; private set; }
        public Uri UriITI41 { get; private set; }
        public Uri UriITI43 { get; private set; }
        public Uri UriITI57 { get; private set; }

        public string MyNetMqAddress { get; private set; }
        public string ManagerAddress { get; private set; }

        /// <summary>
        /// Only Production selects the first URL; every other RunEnvironment value gets the
        /// certification URL.
        /// </summary>
        private Uri GetJaldenoUri(string defaultProductionUrl, string defaultCertificationUrl)
        {
            if(RunEnvironment == Core.RuntimeEnvironment.Production)
            {
                return new Uri(defaultProductionUrl);
            }

            return new Uri(defaultCertificationUrl);
        }

        /// <summary>
        /// Collects each parser error's text, joins them with newlines and logs them with
        /// CommandLineParserErrorLoop. It returns CommandLineParserHelpRequest when help or version
        /// was asked for, and CommandLineParserError otherwise; neither is Success, so startup
        /// ends.
        /// </summary>
        private Core.CytaviaExitStatus DisplayHelp(IEnumerable<CommandLine.Error> errs)
        {
            //nakon toga je kraj jer exit status nije uspjesan Success=0

            List<string> errMessages = new List<string>();
            foreach (var error in errs)
            {
                errMessages.Add(error.ToString());
            }

            var exitStatus =
                ((errs.IsHelp() || errs.IsVersion())
                ? Core.CytaviaExitStatus.CommandLineParserHelpRequest
            : Core.CytaviaExitStatus.CommandLineParserError);

            LogExitWithConsoleMessage(string.Join("\n", errMessages), Core.CytaviaExitStatus.CommandLineParserErrorLoop);

            return exitStatus;
        }
    }//end of class

    /// <summary>
    /// Option target for ParseCli. Defaults here apply before ConfigureContext reads the values,
    /// and every string is unquoted before use.
    /// </summary>
    public sealed class CommandLineOptions
    {
        /// <summary>
        /// Default own address; with it, the blank check in AnalyzeCmdLineOptions passes unless an
        /// empty value is given.
        /// </summary>
        [Option('a', "address", Default = "127.0.0.1:20147",
            HelpText = "za rpc")]
        public string MyNetMqAddress { get; set; }

        [Option('m', "manager-address", Default = "127.0.0.1:20140",
            HelpText = "rpc adresa SyreLiaa")]
        public string ManagerAddress { get; set; }

        [Option('c', "config", Required = false, HelpText = "prefix naziva config datoteke")]
        public string ConfigFileNamePrefix { get; set; }

        [Option('d', "data", Required = false, HelpText = "folder za podatke")]
        public string DataFolder { get; set; }

        /// <summary>
        /// Defaults to p, so the production endpoints are used unless -e names another environment.
        /// </summary>
        [Option('e', "environment", Required = false, Default = "p", HelpText = "p (produkcija), c (certifikacija)")]
        public string WorkingEnvironment { get; set; }

        /// <summary>
        /// Passed straight to InitLogger; 3 is used when -n is absent.
        /// </summary>
        [Option('n', "loglevel", Required = false, Default = 3, HelpText = "zapisati: 1:errors, 3:info, 4:debug, 5:ping")]
        public int LogLevel { get; set; }

        [Option('l', "logdir", Required = false, HelpText = "folder za logove")]
        public string LogFolder { get; set; }

        /// <summary>
        /// The only required option; leaving it out sends parsing to DisplayHelp.
        /// </summary>
        [Option('s', "station", Required = true, HelpText = "naziv stanice")]
        public string StationId { get; set; }

        /// <summary>
        /// Takes precedence over -M when both are given, and must match the id of the card actually
        /// inserted.
        /// </summary>
        [Option('I', "card_id", Required = false, HelpText = "smartcard id")]
        public string CardId { get; set; }

        /// <summary>
        /// Used only when -I is absent; it then selects the store certificate by subject name and
        /// names the data folder.
        /// </summary>
        [Option('M', "user_id", Required = false, HelpText = "user mbo/oib")]
        public string UserId { get; set; }
        /// <summary>
        /// Present means true, which turns PingManagerEnabled off.
        /// </summary>
        [Option('P', "disable_ping", Required = false, HelpText = "disable SyreLia ping")]
        public bool PingManagerDisabled { get; set; }
    };
}
