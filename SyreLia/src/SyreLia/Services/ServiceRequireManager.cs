/*
 * Decides whether a program may start by checking the flags in a StartRequirementEnum in a fixed
 * order: a root certificate install, a dl3 secrets file found by smart card id or by user id, and
 * an rmq certificate asset. RequiresSatisfied drives the checks, and ReadDl3Asset fills the shared
 * virtual host fields, card id and cert path that CheckAppSecrets and
 * RmqCertificateRequirementSatisfied then read, so the dl3 step has to run before both. A
 * SmartCardVerifier is created on first need and reports card events through the message hub. The
 * handlers subscribed in the constructor clear the cached secrets and publish
 * SmartCardRequestRestartServices when the card changes or stays missing too long. Async asset
 * checks are run synchronously inside locks, and Dispose removes the subscriptions and the
 * verifier.
 */
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Core.X509;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.FailureHandling;
using Pelneto.Security.Dl3;
using Pelneto.Support;
using SyreLia.Assets;
using SyreLia.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Easy.MessageHub;
using Pelneto.Core.Property;


namespace SyreLia.Services
{
    /// <summary>
    /// Shared by every start check, so the cached secrets and install flags persist across calls
    /// and across programs.
    /// </summary>
    class ServiceRequireManager : IServiceRequireManager, IDisposable
    {
        /// <summary>
        /// Remaining number of SmartCardMissing events to ignore. It is decremented on each such
        /// event and can go below zero, and it is reset to SmartCardMaxRetry by the change handlers
        /// and after a long outage.
        /// </summary>
        private int _currentSmartCardRetry;
        public SlimLockedProperty<int> SmartCardMaxRetry { get; set; }

        private bool _disposed;
        /// <summary>
        /// Guards the lazy creation of _smartCardVerifier so concurrent start checks build only one
        /// verifier.
        /// </summary>
        private readonly object _smartCardVerifierLock = new object();
        /// <summary>
        /// Serialises dl3 checks and reads with the card event handlers, because both sides read
        /// and clear the same secret fields.
        /// </summary>
        private readonly AsyncLock _appSecretsLock = new AsyncLock();
        private readonly AsyncLock _cezihCertificateLock = new AsyncLock();
        private readonly AsyncLock _rmqLock = new AsyncLock();
        private readonly CancellationToken _ct;
        private readonly ISyreLiaContext _context;
        private readonly string _dataFolder;
        private readonly TimeSpan _smartcardCheckInterval;
        private ISmartCardVerifier _smartCardVerifier;
        private readonly IAssetManager _assetManager;
        private readonly IMessageHub _messageHub;
        private readonly List<Guid> _subscriptions;
        /// <summary>
        /// Once true, the install is not attempted again; no shown code resets it to false.
        /// </summary>
        private bool _cezihCertificateInstalled;
        /// <summary>
        /// Set only after the server reports the asset as ok or set_new; local file fallbacks leave
        /// it false, so those cases are rechecked on each call.
        /// </summary>
        private bool _rmqCertificateInstalled;


        /// <summary>
        /// Per-program virtual hosts read from the dl3 file. CheckAppSecrets refuses a program
        /// whose host is blank, and all of them are cleared together with _cardId and _certPath.
        /// </summary>
        private string _signerVHost;
        private string _hzzoWsVHost;
        private string _cezdlihVHost;
        private string _cezihVhost;
        private string _cezihWsVHost;
        private string _jaldenoVHost;

        /// <summary>
        /// Id whose dl3 file is currently loaded; empty means nothing is loaded or a handler has
        /// cleared it.
        /// </summary>
        private string _cardId;

        /// <summary>
        /// Path of the rmq certificate taken from the dl3 file; when empty, the rmq requirement is
        /// treated as met.
        /// </summary>
        private string _certPath;

        private string _secretsFileName;
        /// <summary>
        /// Set on the first successful dl3 read and not reset by DeleteSecretData; only the user-id
        /// path reads it.
        /// </summary>
        private bool _dl3Loaded;


        /// <summary>
        /// Stores the dependencies, starts the retry budget at its maximum and subscribes the three
        /// card handlers, keeping their ids so Dispose can unsubscribe them.
        /// </summary>
        public ServiceRequireManager(string dataFolder, int smartCardMaxRetry, 
            TimeSpan smartcardCheckInterval, 
            IAssetManager assetManager, ISyreLiaContext context, CancellationToken ct)
        {
            _dataFolder = dataFolder;
            SmartCardMaxRetry = smartCardMaxRetry;
            _smartcardCheckInterval = smartcardCheckInterval;
            _assetManager = assetManager;
            _messageHub = context.MessageHub;
            _context = context;
            _ct = ct;
            _currentSmartCardRetry = smartCardMaxRetry;
            _subscriptions = new List<Guid>();
            _subscriptions.Add(_messageHub.Subscribe<SmartCardChangeTest>(SmartCardVerifier_SmartCardChangeTest));
            _subscriptions.Add(_messageHub.Subscribe<SmartCardMissing>(SmartCardVerifier_SmartCardMissing));
            _subscriptions.Add(_messageHub.Subscribe<SmartCardChanged>(SmartCardVerifier_SmartCardChanged));
        }

        /// <summary>
        /// Each check either passes or ends the method with a failed result, and cancellation is
        /// tested between the steps. Only some failures name their own flag: with requires =
        /// cezihCertificate|rmqCertificate and a failed install, the result is
        /// Requirement=cezihCertificate and the rmq check never runs.
        /// </summary>
        public StartRequirement RequiresSatisfied(string programName,Pelneto.Core.StartRequirementEnum requires, string secretsFilePrefix)
        {
            if (requires == Pelneto.Core.StartRequirementEnum.none)
                return new StartRequirement
                    {Requirement = Pelneto.Core.StartRequirementEnum.none, Satisfied = true};

            if (_ct.IsCancellationRequested)
                return new StartRequirement
                {
                    Requirement = requires, Satisfied = false
                };

            // A failed certificate install is reported as the cezihCertificate requirement alone,
            // not the whole requested set.
            if (!CezihCertificateRequirementSatisfied(requires, programName))
                return new StartRequirement
                {
                    Requirement = Pelneto.Core.StartRequirementEnum.cezihCertificate,
                    Satisfied = false
                };

            if (_ct.IsCancellationRequested)
                return new StartRequirement
                {
                    Requirement = requires, Satisfied = false
                };

            // Must run before the rmq check, because it loads the dl3 file that sets _certPath. A
            // user check failure reports the whole requested set, not a single flag.
            if (!UserCertificateRequirementSatisfied(requires, programName, secretsFilePrefix))
                return new StartRequirement
                {
                    Requirement = requires, Satisfied = false
                };


            if (!RmqCertificateRequirementSatisfied(requires, programName))
                return new StartRequirement
                {
                    Requirement = StartRequirementEnum.rmqCertificate,
                    Satisfied = false
                };

            // With no user certificate, the card details the verifier has read are copied into the
            // successful result so the caller learns who is on the card.
            if (_context.UserCertificate == null 
                && requires.HasFlag(Pelneto.Core.StartRequirementEnum.smartCardIfNoUserCertificate))
                return new StartRequirement
                    {
                        Requirement = Pelneto.Core.StartRequirementEnum.smartCardIfNoUserCertificate,
                        Satisfied = true,
                        CardId = _smartCardVerifier.CardId,
                        CardMbo = _smartCardVerifier.CardMbo,
                        CardName = _smartCardVerifier.CardName,
                        CardSurName = _smartCardVerifier.CardSurName
                    };

            return new StartRequirement
                { Requirement = requires, Satisfied = true };
        }
        

        /// <summary>
        /// Does nothing unless smartCardIfNoUserCertificate is requested. Without a UserId the dl3
        /// file is keyed by the smart card id; with one, it is keyed by the UserId and no card is
        /// needed.
        /// </summary>
        private bool UserCertificateRequirementSatisfied(Pelneto.Core.StartRequirementEnum requires, string programName,
            string secretsFilePrefix)
        {
            if (!requires.HasFlag(Pelneto.Core.StartRequirementEnum.smartCardIfNoUserCertificate)) return true;

            var hasUserId = !string.IsNullOrWhiteSpace(_context.UserId);
            bool wasNull = false;
            lock (_smartCardVerifierLock)
            {
                // True only on the first call that needs a card; stale secrets are cleared and a
                // verifier is built and started. Later calls reuse that verifier.
                wasNull = !hasUserId
                          && _smartCardVerifier == null;
                if (wasNull)
                {
                    _cardId = _jaldenoVHost = _signerVHost = _hzzoWsVHost = _cezdlihVHost 
                        = _cezihVhost = _cezihWsVHost = _certPath = string.Empty;
                    if (!hasUserId)
                    {
                        _smartCardVerifier = new SmartCardVerifier(_smartcardCheckInterval, _messageHub,
                            _context.Logger, _ct);
                        _smartCardVerifier.Run();
                    }
                }
            }

            // Checked after the possibly slow verifier start so a shutdown does not go on to card
            // and server checks.
            if (_ct.IsCancellationRequested) return false;

            if (!hasUserId)
            {
                // The card must currently be reported as readable, otherwise the program is not
                // started.
                if (!_smartCardVerifier.IsCardOk())
                {
                    _context.Logger.LogError(programName + " treba smartcard: ne startam program !");
                    return false;
                }

                // An empty card id cannot select a dl3 file, so it is reported to ALM and the
                // start is refused.
                var dl3Id = _smartCardVerifier.CardId;
                if (string.IsNullOrWhiteSpace(dl3Id))
                {
                    _context.AlmReporter.WriteAlmReport("Ne mogu saznati CardId",
                        AlmCategory.ProgramInitializationIssue, string.Empty, string.Empty, programName,
                        DateTimeOffset.Now);
                    _context.Logger.LogError(programName + " treba smartcard (ne mogu saznati CardId): ne startam program !");
                    return false;
                }

                using (_appSecretsLock.Lock())
                {
                    // Blocks on the async server check while holding the lock; a cancelled result
                    // refuses the start, while other results fall through to the local file logic.
                    var res = CheckDl3AssetAsync(dl3Id, programName, 
                        _smartCardVerifier.CardName, _smartCardVerifier.CardSurName).ConfigureAwait(false).GetAwaiter()
                        .GetResult();
                    if (res == AssetStoreResult.cancelled) return false;

                    // Same card as the loaded one: the dl3 file is re-read only when the server
                    // stored a new copy (set_new); otherwise the cached hosts are reused.
                    if (!wasNull && _cardId == dl3Id)
                    {
                        if (res == AssetStoreResult.set_new)
                        {
                            var r = ReadDl3Asset(dl3Id, secretsFilePrefix);
                            if (r.Failure)
                            {
                                var voId = "dl3Id=" + dl3Id + " name=" +
                                           _smartCardVerifier.CardName + " surname=" + _smartCardVerifier.CardSurName;
                                _context.AlmReporter.WriteAlmReport("Problem s dl3 datotekom (" + r.Error + "): ne startam " + programName,
                                    AlmCategory.Dl3RefreshIssue, string.Empty, voId, programName,
                                    DateTimeOffset.Now);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Either the first load, or the card differs from _cardId. That includes a
                        // _cardId emptied by a handler, in which case a restart request is also
                        // published before the new file is read.
                        if (!wasNull)
                        {
                            var oldCardId = _cardId;
                            _context.Logger.LogInfo("RequiresSatisfied SMARTCARD CHANGED (stari dl3Id=" + oldCardId + ")");
                            _messageHub.Publish(new SmartCardRequestRestartServices());
                        }

                        var dl3 = ReadDl3Asset(dl3Id, secretsFilePrefix);
                        if (dl3.Failure)
                        {
                            var voId = "dl3Id=" + dl3Id + " name=" +
                                       _smartCardVerifier.CardName + " surname=" + _smartCardVerifier.CardSurName;
                            _context.AlmReporter.WriteAlmReport("Problem s dl3 datotekom (" + dl3.Error + "): ne startam " + programName,
                                AlmCategory.Dl3FileMissing, string.Empty, voId, string.Empty,
                                DateTimeOffset.Now);
                            _context.Logger.LogError(programName + " treba smartcard. Za card_id=" + dl3Id +
                                                     " nema dl3 datoteke: ne startam program !");
                            return false;
                        }
                    }


                    // The program's own virtual host must be present in the dl3 file just read or
                    // cached.
                    if (!CheckAppSecrets(programName, dl3Id))
                        return false;
                }
            }
            else
            {
                // User-id path: no smart card is involved, so name and surname go to the server as
                // empty strings.
                var userId = _context.UserId;
                using (_appSecretsLock.Lock())
                {
                    var res = CheckDl3AssetAsync(userId, programName, string.Empty, string.Empty).ConfigureAwait(false).GetAwaiter()
                        .GetResult();
                    if (res == AssetStoreResult.cancelled) return false;

                    //ako nismo jos nikada loadali dl3 il smo dobili setnew..ucitaj dl3
                    if (!_dl3Loaded || res == AssetStoreResult.set_new)
                    {
                        var r = ReadDl3Asset(userId, secretsFilePrefix);
                        if (r.Failure)
                        {
                            var voId = "userId=" + userId;
                            _context.AlmReporter.WriteAlmReport("Problem s dl3 datotekom (" + r.Error + "): ne startam " + programName,
                                AlmCategory.Dl3RefreshIssue, string.Empty, voId, programName, DateTimeOffset.Now);
                            return false;
                        }
                    }

                    if (!CheckAppSecrets(programName, userId))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Tries the install only while no earlier call has succeeded. On failure it publishes
        /// CezihCertificateProblem and leaves the flag false, so the next start check tries again.
        /// </summary>
        private bool CezihCertificateRequirementSatisfied(Pelneto.Core.StartRequirementEnum requires, string programName)
        {
            if (requires.HasFlag(Pelneto.Core.StartRequirementEnum.cezihCertificate))
            {
                lock (_cezihCertificateLock)
                {
                    if (!_cezihCertificateInstalled)
                    {
                        _cezihCertificateInstalled = CheckCezihCertificate();
                        if (!_cezihCertificateInstalled)
                        {
                            _messageHub.Publish(new CezihCertificateProblem {ProgramName = programName});
                            return false;
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Turns the server answer for the rmq certificate asset into pass or fail, falling back to
        /// a local copy of the file where the server cannot help.
        /// </summary>
        private bool RmqCertificateRequirementSatisfied(Pelneto.Core.StartRequirementEnum requires, string programName)
        {
            if (!requires.HasFlag(Pelneto.Core.StartRequirementEnum.rmqCertificate)) return true;
            var prefix = string.Format("{0}.{1} {2}", nameof(ServiceRequireManager), nameof(RequiresSatisfied),
                Pelneto.Core.StartRequirementEnum.rmqCertificate);

            // No cert path in the dl3 file means this station uses no rmq certificate, so the
            // requirement counts as met.
            if (string.IsNullOrWhiteSpace(_certPath))
            {
                _context.Logger.LogDebug(prefix + " nije upisan u " + _secretsFileName);
                return true;
            }

            lock (_rmqLock)
            {

                if (_rmqCertificateInstalled) return true;

                var fileName = _certPath;

                // Relative paths are resolved against the context DataFolder; for example
                // "certs/a.crt" becomes DataFolder/certs/a.crt.
                if(!Path.IsPathRooted(fileName)) fileName = Path.Combine(_context.DataFolder, fileName);

                // Card id is empty because the rmq certificate is requested by asset name, not per
                // card.
                var res = CheckCertAssetAsync(string.Empty, programName, fileName).ConfigureAwait(false).GetAwaiter()
                    .GetResult();


                // ok and set_new cache success. Missing info or entry, and exception, pass only if
                // the file exists locally. download_error and cancelled fail, unknown passes
                // without caching, and anything else fails.
                switch (res)
                {
                    case AssetStoreResult.ok:
                    case AssetStoreResult.set_new:
                        _rmqCertificateInstalled = true;
                        return true;
                    // The server has no such asset; a local file is accepted, otherwise an
                    // AssetProblem is published so the failure is visible outside the log.
                    case AssetStoreResult.info_missing:
                    case AssetStoreResult.do_not_exists:
                        if (FileEx.Exists(fileName))
                        {
                            _context.Logger.LogDebug(prefix + " NE postoji na serveru, koristim '" + fileName + "'");
                            return true;
                        }

                        _messageHub.Publish(new AssetProblem
                        {
                            ProgramName = programName,
                            AssetType = AssetType.rmq_certificate,
                            Description = "RmqCertificate NE postoji " + fileName
                        });

                        return false;
                    case AssetStoreResult.cancelled:
                        return false;
                    // A server communication failure does not block the start when a local copy is
                    // present.
                    case AssetStoreResult.exception:
                        if (FileEx.Exists(fileName))
                        {
                            _context.Logger.LogError($"{prefix} {res}: komunikacija sa serverom, koristim '{fileName}'");
                            return true;
                        }

                        _context.Logger.LogError($"{prefix} {res}: komunikacija sa serverom");
                        return FileEx.Exists(fileName);
                    // The server has the asset but it could not be fetched, so the start is
                    // refused even if an older local file exists.
                    case AssetStoreResult.download_error:
                        _context.Logger.LogError($"{prefix} {res}");

                        _messageHub.Publish(new AssetProblem
                        {
                            ProgramName = programName,
                            AssetType = AssetType.rmq_certificate,
                            Description = prefix + " NE mogu downloadirati sa servera"
                        });

                        return false;
                    // Logged as an error but allowed; the installed flag stays false, so the next
                    // call asks the server again.
                    case AssetStoreResult.unknown:
                        _context.Logger.LogError($"{prefix} {res}");
                        return true;
                    default:
                        _context.Logger.LogError($"{prefix} {res}");
                        return false;
                }
            }
        }

        /// <summary>
        /// Installs data/cacert.crt from the startup folder into the current user's Root store with
        /// an empty password. A failed Result is only logged, while a thrown exception is also
        /// written as an ALM report.
        /// </summary>
        private bool CheckCezihCertificate()
        {
            var fileName = Path.Combine(_context.StartupPath, "data", "cacert.crt");

            var cert = new Certificate();
            try
            {
                var res = cert.Install(fileName, "", StoreName.Root, StoreLocation.CurrentUser, _context.Logger);
                if (res.Failure)
                {
                    _context.Logger.LogError("ServiceRequireManager.RequiresSatisfied " + res.Error);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                _context.AlmReporter.WriteAlmReport("Ne mogu instalirati " + fileName,
                    AlmCategory.CertificateInstallIssue, string.Empty, string.Empty, ex.Message,
                    DateTimeOffset.Now);
                _context.Logger.LogException("ServiceRequireManager.RequiresSatisfied cert: " + fileName, ex);
                return false;
            }
        }

        /// <summary>
        /// Maps each known program name to its virtual host field. Unlisted names are never treated
        /// as missing, so they always pass; for example "TaldaRio" with an empty _cezihWsVHost is
        /// refused.
        /// </summary>
        private bool CheckAppSecrets(string programName, string dl3Id)
        {
            bool missing = false;
            switch (programName)
            {
                case "SolteVex":
                    missing = string.IsNullOrWhiteSpace(_signerVHost);
                    break;
                case "CytaviaHzzoWsClient":
                    missing = string.IsNullOrWhiteSpace(_hzzoWsVHost);
                    break;
                case "CalraVex":
                    missing = string.IsNullOrWhiteSpace(_cezihVhost);
                    break;
                case "TaldaRio":
                    missing = string.IsNullOrWhiteSpace(_cezihWsVHost);
                    break;
                case "SolriVik":
                    missing = string.IsNullOrWhiteSpace(_cezdlihVHost);
                    break;
                case "TelriVia":
                    missing = string.IsNullOrWhiteSpace(_jaldenoVHost);
                    break;
            }

            if (missing)
            {
                _context.Logger.LogInfo(programName +
                                         " komunicira preko RabbitMq servera. Za dl3Id=" + dl3Id +
                                         " nije definiran virtual_host: ne startam program !");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The server name comes from the station id via StationIdParser.GetOuName. A parse failure
        /// or any exception returns AssetStoreResult.exception rather than cancelled, so callers go
        /// on to use the local dl3 file.
        /// </summary>
        private async Task<AssetStoreResult> CheckDl3AssetAsync(string dl3Id, string programName, string name,
            string surname)
        {
            try
            {
                var n = StationIdParser.GetOuName(_context.StationId);
                if (n.Failure)
                {
                    _context.Logger.LogError("CheckDl3AssetAsync " + n.Error);
                    return AssetStoreResult.exception;
                }

                AssetRefreshRequest req = new AssetRefreshRequest
                    {AssetType = AssetType.dl3, CardId = dl3Id, ServerName = n.Value, CardName = name, CardSurname = surname};
                var res = await _assetManager.IsAssetOkAsync(req, programName).ConfigureAwait(false);
                return res;
            }
            catch (Exception ex)
            {
                _context.Logger.LogException("CheckDl3AssetAsync " + programName + " dl3Id=" + dl3Id, ex);
                return AssetStoreResult.exception;
            }
        }
        /// <summary>
        /// Same pattern as the dl3 check, but the request carries the asset type rmq_certificate
        /// and only the file name of the local path as AssetName.
        /// </summary>
        private async Task<AssetStoreResult> CheckCertAssetAsync(string cardId, string programName, string localFileName)
        {
            try
            {
                var n = StationIdParser.GetOuName(_context.StationId);
                if (n.Failure)
                {
                    _context.Logger.LogError("CheckDl3AssetAsync " + n.Error);
                    return AssetStoreResult.exception;
                }

                var name = Path.GetFileName(localFileName);

                AssetRefreshRequest req = new AssetRefreshRequest
                    { AssetType = AssetType.rmq_certificate, CardId = cardId, ServerName = n.Value, AssetName = name };
                var res = await _assetManager.IsAssetOkAsync(req, programName).ConfigureAwait(false);
                return res;
            }
            catch (Exception ex)
            {
                _context.Logger.LogException("CheckCertAssetAsync programName=" + programName, ex);
                return AssetStoreResult.exception;
            }

        }

        /// <summary>
        /// Finds and reads the .dl3 file for the id. On failure the previous values stay untouched;
        /// on success every host, _cardId, _certPath and the secrets file name are overwritten
        /// together and _dl3Loaded is set.
        /// </summary>
        private Result ReadDl3Asset(string cardId, string secretsFilePrefix)
        {
            var dl3 = Dl3Utils.FindAndReadForUserId(cardId, _context.StartupPath,
                _context.Logger, secretsFilePrefix, _dataFolder, ".dl3");
            if (dl3.Failure)
                return Result.Fail(dl3.Error);

            var d = dl3.Value;
            _signerVHost = d.SolteVexVHost;
            _hzzoWsVHost = d.CytaviaHzzoWsVHost;
            _cezdlihVHost = d.BrasaVelVHost;
            _cezihVhost = d.FenmeNexVhost;
            _cezihWsVHost = d.FenmeNexWsVHost;
            _jaldenoVHost = d.CytaviaJaldenoVHost;

            _cardId = cardId;

            _certPath = d.CertPath;
            _secretsFileName = d.SecretsFileName;
            _dl3Loaded = true;

            return Result.Ok();
        }

        /// <summary>
        /// If nothing is loaded, this only logs and resets the retry budget. Otherwise a different
        /// card id clears the secrets under the lock, and the restart request is published after
        /// the lock is released.
        /// </summary>
        private void SmartCardVerifier_SmartCardChangeTest(SmartCardChangeTest e)
        {
            var logPrefix = "SmartCardVerifier_SmartCardChangeTest novi dl3Id=" +
                            e.CardId;

            var oldCardId = string.Empty;
            var changed = false;

            using (_appSecretsLock.Lock())
            {
                if (string.IsNullOrWhiteSpace(_cardId))
                {
                    _context.Logger.LogInfo(logPrefix);
                    _currentSmartCardRetry = SmartCardMaxRetry;
                    return;
                }

                oldCardId = _cardId;
                changed = oldCardId != e.CardId;
                if (changed)
                    _cardId = _jaldenoVHost = _signerVHost = _hzzoWsVHost = _cezdlihVHost = _cezihVhost 
                    = _cezihWsVHost = _certPath = string.Empty;
            }

            // Any change test shows a card is present, so the missing-card budget is refilled
            // whether or not the id changed.
            _currentSmartCardRetry = SmartCardMaxRetry;
            if (changed)
            {
                _context.Logger.LogInfo(logPrefix + " SMARTCARD CHANGED (stari dl3Id=" + oldCardId + ")");
                _messageHub.Publish(new SmartCardRequestRestartServices());
            }
        }

        /// <summary>
        /// Clears the card id, hosts and cert path under the same lock the start checks use;
        /// _dl3Loaded and _secretsFileName are kept.
        /// </summary>
        private void DeleteSecretData()
        {
            using (_appSecretsLock.Lock())
                _cardId = _jaldenoVHost = _signerVHost = _hzzoWsVHost = _cezdlihVHost 
                = _cezihVhost = _cezihWsVHost = _certPath = string.Empty;
        }

        /// <summary>
        /// Ignores the first SmartCardMaxRetry missing events, publishes one restart, then stays
        /// silent until the counter passes -60, when it clears the secrets, refills the budget and
        /// publishes again. With a maximum of 3: three events ignored, the 4th restarts, the next
        /// 59 are silent, and the 64th clears.
        /// </summary>
        private void SmartCardVerifier_SmartCardMissing(SmartCardMissing e)
        {
            _context.Logger.LogDebug2($"{nameof(SmartCardVerifier_SmartCardMissing)} _currentSmartCardRetry={_currentSmartCardRetry}");

            // Post-decrement: the test uses the old value, so with a counter of 3 the logged
            // attempt number is 3 and the counter becomes 2.
            if (_currentSmartCardRetry-- > 0)
            {
                _context.Logger.LogInfo(
                    $"{nameof(SmartCardVerifier_SmartCardMissing)} Ignoriram smartcard problem ({_currentSmartCardRetry+1})");
                return;
            }

            // A counter of exactly -1 falls through and publishes, which happens only on the first
            // event after the budget runs out.
            if (_currentSmartCardRetry < -1)
            {
                if (_currentSmartCardRetry < -60)
                {
                    DeleteSecretData();
                    _currentSmartCardRetry = SmartCardMaxRetry;
                }
                else
                {
                    return;
                }
            }

            _context.Logger.LogDebug2("SmartCardVerifier_SmartCardMissing prije SmartCardRequestRestartServices");
            _messageHub.Publish(new SmartCardRequestRestartServices());
        }
        /// <summary>
        /// A different card makes every cached secret invalid, so they are cleared before services
        /// are asked to restart, and the missing budget starts over.
        /// </summary>
        private void SmartCardVerifier_SmartCardChanged(SmartCardChanged e)
        {
            DeleteSecretData();
            _messageHub.Publish(new SmartCardRequestRestartServices());
            _currentSmartCardRetry = SmartCardMaxRetry;
        }

        /// <summary>
        /// Suppresses finalization after the shared Dispose(bool) path has run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once, guarded by _disposed. The disposing flag is not consulted, so subscriptions
        /// are removed and the verifier released on every first call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            _context.Logger.LogDebug2("ServiceRequireManager.Dispose started.");

            foreach (var subscription in _subscriptions)
            {
                _messageHub?.Unsubscribe(subscription);
            }
            // The verifier exists only if a start check took the smart card path, hence the
            // null-conditional call.
            _smartCardVerifier?.GuardedDispose();
            _smartCardVerifier = null;

            _disposed = true;
        }

       

    }
}
