/*
 * Sends each kind of outgoing request to the web service through one CezdlihClient, keeps a stored
 * copy of each request so that a message the service accepted is not sent again, and hands each
 * successful reply to the response handler. Every public Send method follows one pattern: refuse
 * null or a stopped handler, refuse when a reply is already stored under ServerId, get or write
 * the stored request, parse any JSON list fields, then call the client up to three times with
 * growing pauses. On success the stored request is stamped with RequestSentTs, timing statistics
 * are updated and the reply is converted and handed on. Per-type statistics and a map of PorukaId
 * to attempt start time are shared through concurrent dictionaries and exposed read-only.
 * StopRequest sets a flag and cancels the token the client holds, and the loops check that flag
 * before each attempt and before each pause.
 */
using Pelneto.Cezdlih;
using Pelneto.Core;
using Pelneto.CezdlihStorage;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.IpcClient;
using SolriVik.StartUp;
using Easy.MessageHub;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace SolriVik.Cezdlih
{

    /// <summary>
    /// Each instance owns its own CezdlihClient, statistics and in-process map, so the figures
    /// returned by GetMessageStats and GetMessageInProcess cover only sends made through this
    /// instance. Concurrent Send calls share that state through the concurrent dictionaries alone,
    /// and no lock is held across a web call.
    /// </summary>
    public class CezdlihRequestHandler : ICezdlihRequestHandler
    {
        #region local variables

        /// <summary>
        /// Source of the logger, the client timeouts, AlmReporter and IsDontEncrypt, which are read
        /// once in the constructor, and of UserId, which every Send method puts into both the
        /// stored request and the stored response.
        /// </summary>
        private readonly IBrasaVelContext _context;
        private readonly IMessageHub _messageHub;
        private readonly IIpcClient _ipcClient;
        private readonly ICezdlihClient _cezdlihClient;
        private readonly ICezdlihResponseHandler _cezdlihResponseHandler;
        /// <summary>
        /// One repository serves both sides of an exchange: requests are looked up, written and
        /// updated through it, and HasResponse checks it for a stored reply before anything is
        /// sent.
        /// </summary>
        private readonly ICezdlihRepository _storageHandler;
        private readonly Pelneto.Log.ILogger _logger;
        /// <summary>
        /// The caller's token. IsStopRequested reads it directly and the retry pauses wait on it;
        /// cancelling it also cancels _cts, because that source is linked to it.
        /// </summary>
        private readonly CancellationToken _ct;
        /// <summary>
        /// Linked source whose token is handed to CezdlihClient. StopRequest cancels it, which
        /// signals the client but leaves _ct untouched, so the retry pauses are not cut short by
        /// StopRequest alone.
        /// </summary>
        private readonly CancellationTokenSource _cts;
        /// <summary>
        /// Filled once in the constructor with one entry per request type and never extended
        /// afterwards, so the indexer reads in the Send methods rely on each key they use having
        /// been added there; a missing key throws KeyNotFoundException, which the surrounding catch
        /// turns into a failed Result.
        /// </summary>
        private readonly ConcurrentDictionary<CezdlihRequest, ITimeOperationStat> _messageStats;
        /// <summary>
        /// Maps PorukaId to the UTC time at which the latest attempt for that message started. The
        /// entry is written before each attempt and stays during the pause between attempts; the
        /// loop's returns, the return after the loop and the catch block each call TryRemove.
        /// </summary>
        private readonly ConcurrentDictionary<string, DateTime> _messageInProcess;
        /// <summary>
        /// Stop flag kept as an int so that Thread.VolatileRead and Thread.VolatileWrite can be
        /// used on it. Only StopRequest writes it and nothing resets it to 0, so once it is set,
        /// every later Send call returns a failure before it touches storage.
        /// </summary>
        private int _consumingStopRequested;

        #endregion

        #region constructor and public general

        /// <summary>
        /// Wires the collaborators, pre-fills the statistics and builds the client. The two Uris
        /// and the certificate are not kept as fields: they go only to CezdlihClient, together with
        /// the timeouts and the encryption switch from the context. The linked source has to exist
        /// before the client, because the client is given its token.
        /// </summary>
        public CezdlihRequestHandler(Uri cezdlihWsUri, Uri eVacUri, X509Certificate2 cert, IBrasaVelContext context, IMessageHub messageHub, IIpcClient ipcClient,
            ICezdlihResponseHandler cezdlihResponseHandler, ICezdlihRepository storageHandler, CancellationToken ct)
        {
            _context = context;
            _logger = _context.Logger;
            _messageHub = messageHub;
            _ipcClient = ipcClient;
            _cezdlihResponseHandler = cezdlihResponseHandler;
            _storageHandler = storageHandler;
            _ct = ct;
            _messageStats = new ConcurrentDictionary<CezdlihRequest, Pelneto.Core.ITimeOperationStat>();
            // Enum.GetValues returns the values sorted by their underlying number, and the loop
            // starts at index 1, so the value that sorts first gets no statistics entry. For an
            // enum whose sorted values are A, B and C, only B and C receive a TimeOperationStat.
            var msgNames = Enum.GetValues(typeof(CezdlihRequest));
            for (var ix = 1; ix < msgNames.Length; ix++)
            {
                var type = (CezdlihRequest) msgNames.GetValue(ix);
                // Each stat is named by the enum value's ToString(), so the statistics read
                // through GetMessageStats carry the request type's name.
                _messageStats[type] = new TimeOperationStat(type.ToString());
            }

            // Starts empty; entries come and go only inside the Send methods' retry loops.
            _messageInProcess = new ConcurrentDictionary<string, DateTime>();

            // Cancelling _ct propagates into this source, but cancelling this source through
            // StopRequest does not propagate back to _ct.
            _cts = CancellationTokenSource.CreateLinkedTokenSource(_ct);
            // Created once and reused by all the Send methods; it holds _cts.Token, so both
            // StopRequest and a cancelled outer token are signalled to any call it has in flight.
            _cezdlihClient = new CezdlihClient(cezdlihWsUri, eVacUri, cert, _context.OpenTimeout, _context.SendTimeout, _context.CloseTimeout, _context.AlmReporter,
                _logger, _context.IsDontEncrypt, _cts.Token);

        }

        /// <summary>
        /// Returns the live dictionary itself rather than a copy, so a caller sees the counts
        /// change as attempts finish.
        /// </summary>
        public IReadOnlyDictionary<CezdlihRequest, ITimeOperationStat> GetMessageStats()
        {
            return _messageStats;
        }

        /// <summary>
        /// Also live: an entry exists from a message's first attempt until its final return, and
        /// its value is the start of the latest attempt, not of the first one.
        /// </summary>
        public IReadOnlyDictionary<string, DateTime> GetMessageInProcess()
        {
            return _messageInProcess;
        }

        /// <summary>
        /// The flag is set before the token is cancelled, so when a client call returns because of
        /// the cancellation, the next IsStopRequested check in the retry loop already sees the
        /// stop. A second call just writes 1 again and cancels a source that is already cancelled,
        /// which has no further effect.
        /// </summary>
        public void StopRequest()
        {
            Thread.VolatileWrite(ref _consumingStopRequested, 1);
            _cts.Cancel();
        }

        /// <summary>
        /// Reads the flag and _ct but not _cts, so a stop made through StopRequest is seen only
        /// through the flag. Any value above 0 counts as stopped.
        /// </summary>
        private bool IsStopRequested => Thread.VolatileRead(ref _consumingStopRequested) > 0 || _ct.IsCancellationRequested;

        /// <summary>
        /// A stored response for the ServerId (the Id it is stored under) means the exchange already
        /// finished, and the Send methods refuse to repeat it.
        /// </summary>
        private bool HasResponse(string serverId)
        {
            // Any failed lookup, whether the reply is missing or the read itself failed, is
            // treated as no reply, and the send goes ahead.
            var foundResponse = _storageHandler.FindResponseById(serverId);
            return foundResponse.Success;
        }

        /// <summary>
        /// This returns the stored request for the Id, writing the new one first if none exists. A
        /// stored request whose RequestSentTs is no longer NotSentMark is refused, so a message the
        /// service accepted is never sent a second time. An unsent stored request is reused as it
        /// is, so the retry loop works on the stored copy rather than on the freshly built one.
        /// </summary>
        private Result<StorageRequestDTO> GetOrAddToStorage(StorageRequestDTO newStorageRequest)
        {
            // A failed lookup counts as not found, so the new request is written; a failed write
            // is passed back as the error and the caller sends nothing.
            var foundRequest = _storageHandler.FindRequestById(newStorageRequest.Id);
            if (!foundRequest.Success)
            {
                StorageRequestDTO storageRequest;
                var saveRes = _storageHandler.WriteRequest(newStorageRequest);
                if (saveRes.Failure) return Result.Fail<StorageRequestDTO>(saveRes.Error);
                // The caller later sets RequestSentTs on this same object and passes it to
                // UpdateRequest, so the row written here is the one that gets updated.
                storageRequest = newStorageRequest;
                return Result.Ok(storageRequest);
            }
            var storageRequest2 = foundRequest.Value;
            // RequestSentTs keeps NotSentMark until a successful web call. Any other value therefore
            // means the service already took this message, even if no reply was stored.
            if (storageRequest2.RequestSentTs != StorageConventions.NotSentMark) return Result.Fail<StorageRequestDTO>($"poruka je ranije poslana ({storageRequest2.RequestSentTs})");
            // The stored copy is returned even if its fields differ from the new message. The
            // client call still reads the incoming message's fields, while the response conversion
            // reads CezdlihRequest from this copy.
            return Result.Ok(storageRequest2);
        }

        #endregion

        #region CIMS send messages

        /// <summary>
        /// Sends one LagerRequest with up to three attempts and returns the response handler's
        /// result on success or a failed Result otherwise. The checks run in this order: null,
        /// stop, stored reply under ServerId, stored request already marked sent; only then is the
        /// JSON list parsed and the client called. The other Send methods repeat this flow with
        /// their own client call, statistics key and response converter.
        /// </summary>
        public async Task<Result> SendLagerAsync(LagerRequest message)
        {
            // Checked before op is built, because op reads ServerId and PorukaId from the message;
            // this early failure is not logged and leaves storage and statistics untouched.
            if (message == null)
            {
                // The generic failure is returned through the method's non-generic Result return
                // type, as every failure in these methods is.
                return Result.Fail<CezdlihResponseWithStatusDTO>("Message is null");
            }

            // op prefixes each log entry for this send and the duplicate-send error text, so the
            // lines for one message can be found by its ServerId and PorukaId.
            string op = $"{nameof(SendLagerAsync)} id={message.ServerId} porukaId={message.PorukaId}";
            _logger.LogInfo($"{op} start message handling");
            // Checked before storage is read, so a stopped handler neither reads nor writes rows.
            if (IsStopRequested) return Result.Fail<CezdlihResponseWithStatusDTO>("StopRequested");
            // Checked before GetOrAddToStorage, so a finished exchange is refused without writing
            // a request row. This check runs outside the try, so an exception from the lookup
            // reaches the caller instead of becoming a failed Result.
            if (HasResponse(message.ServerId))
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>(op + " Message already sent");
            }

            // Counts attempts left, not extra retries: starting at 3 gives at most three client
            // calls in all.
            var retries = 3;

            // Everything from building the stored request to handing on the reply sits inside this
            // try; an exception, including the TaskCanceledException a cancelled pause throws, is
            // reported to AlmReporter, logged and returned as a failed Result carrying its
            // message.
            try
            {
                //priprema
                var newStorageRequest = StorageAdapter.LagerRequestToStorageRequest(message, _context.UserId);
                // Runs before the JSON is parsed, so a request row written here remains even if
                // parsing then throws into the catch.
                var storageResult = GetOrAddToStorage(newStorageRequest);
                if (storageResult.Failure)
                {
                    _logger.LogError($"{op} {storageResult.Error}");
                    // The storage failure is returned as it is, so the caller sees either the
                    // write error or the already-sent text built by GetOrAddToStorage.
                    return storageResult;
                }
                // May be the copy stored by an earlier unsent call rather than newStorageRequest.
                var storageRequest = storageResult.Value;
                // One stopwatch serves all attempts; the Restart before each call means Elapsed
                // covers only the latest call, without the pauses or the earlier attempts.
                var stopWatch = new Stopwatch();

                // Parsed once, before the loop, so every attempt sends the same list object;
                // malformed JSON throws into the catch before any call is made.
                var lagerList = JsonConvert.DeserializeObject<List<LagerDTO>>(message.LagerList);

                // Declared outside the loop so that, after the final break, the last attempt's
                // error is the one returned.
                Result<CezdlihResponseWithStatusDTO> result;
                while (true)
                {
                    // Checked at the top of each attempt, so a stop seen here ends the send
                    // without another call.
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        // On the first pass the map has no entry yet, and TryRemove just returns
                        // false.
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije {nameof(ICezdlihClient.SlanjeLageraAsync)}");
                    stopWatch.Restart();
                    // Overwritten before each attempt, so the stored time moves forward on every
                    // retry.
                    _messageInProcess[message.PorukaId] = DateTime.UtcNow;
                    var responseTask = _cezdlihClient.SlanjeLageraAsync(message.PorukaId, message.SifraUstanove, lagerList, true).ConfigureAwait(false);
                    result = await responseTask;
                    stopWatch.Stop();
                    // Only the Result's Success decides; the reply content is not inspected before
                    // it is handed on.
                    if (result.Success)
                    {
                        // Timing is recorded only for successful calls; each failed attempt adds
                        // one error further down instead.
                        _messageStats[CezdlihRequest.SlanjeLagera].AddCall(stopWatch.Elapsed);
                        //zapiši kad skinuh zahtjev
                        storageRequest.RequestSentTs = Pelneto.Util.DateTimeHelper.IsoDateTimeUtcNow();
                        // A failed update is only logged, and the reply is still forwarded. In
                        // that case the stored request keeps NotSentMark, so GetOrAddToStorage
                        // allows a later resend of the same message.
                        var savedRequest = _storageHandler.UpdateRequest(storageRequest);
                        if (savedRequest.Failure)
                        {
                            _logger.LogError($"{op} {savedRequest.Error}");
                        }

                        // Built from the client's reply plus UserId, the incoming ServerId and the
                        // CezdlihRequest of the stored copy rather than of newStorageRequest.
                        var messageBody =
                            StorageAdapter.CezdlihResponseWithStatusToStorageResponse(result.Value, _context.UserId, message.ServerId, storageRequest.CezdlihRequest);
                        // Removed before the handler is awaited, so the in-process map stops
                        // listing the message as soon as the web call has succeeded.
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        // The handler's result becomes this method's result; a handler failure is
                        // not retried, since the web call itself already went through and the
                        // stored request was stamped.
                        return await _cezdlihResponseHandler.SendStandardResponseAsync(messageBody, op, stopWatch.Elapsed, true).ConfigureAwait(false);
                    }

                    //ERROR HANDLING
                    _messageStats[CezdlihRequest.SlanjeLagera].AddError();
                    // Pre-decrement: after the first failure retries goes from 3 to 2 and the loop
                    // continues, after the second from 2 to 1, and after the third from 1 to 0,
                    // which breaks the loop with no pause after the last failure.
                    if (--retries <= 0) break;
                    // A stop that arrived during the failed call ends the send here instead of
                    // after a pause.
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }
                    // The pause grows with each failure: 2000*(3-2)=2000 ms after the first and
                    // 2000*(3-1)=4000 ms after the second. It waits on _ct, not _cts, so
                    // StopRequest does not shorten it and the stop is caught at the next loop top;
                    // cancelling _ct makes Task.Delay throw into the catch.
                    await Task.Delay(2000 * (3-retries), _ct);
                }

                // Reached only after the third failed attempt.
                _messageInProcess.TryRemove(message.PorukaId, out _);
                // Carries the last attempt's error; the errors of earlier attempts are not kept.
                return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
            }
            catch (Exception e)
            {
                // Each exception that reaches here is reported to AlmReporter before it is logged,
                // including cancelled pauses and JSON parsing errors.
                _context.AlmReporter.WriteAlmReport(e);
                _logger.LogException(op, e);
                // Covers exceptions thrown during an attempt or a pause, when the entry for
                // PorukaId is still present.
                _messageInProcess.TryRemove(message.PorukaId, out _);
                // Only the exception's message is kept in the returned failure; its type and stack
                // trace go to the log and the report.
                return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
            }
        }

        /// <summary>
        /// Same guarded, three-attempt flow as SendLagerAsync, for a NarudzbaRequest. Its
        /// statistics go under SlanjeNarudzbenice and its reply is converted with
        /// CezdlihResponseWithStatusToStorageResponse.
        /// </summary>
        public async Task<Result> SendNarudzbaAsync(NarudzbaRequest message)
        {
            if (message == null)
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>("Message is null");
            }

            string op = $"{nameof(SendNarudzbaAsync)} id={message.ServerId} porukaId={message.PorukaId}";
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested) return Result.Fail<CezdlihResponseWithStatusDTO>("StopRequested");
            // A stored reply under ServerId means the exchange ended earlier; the refusal text
            // includes op, so the caller can tell which message was refused.
            if (HasResponse(message.ServerId))
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>(op + " Message already sent");
            }

            var retries = 3;

            try
            {
                //priprema
                var newStorageRequest = StorageAdapter.NarudzbaRequestToStorageRequest(message, _context.UserId);
                // Refuses when the stored copy for this Id has a RequestSentTs other than
                // NotSentMark, which keeps a message the service already accepted from being sent
                // again.
                var storageResult = GetOrAddToStorage(newStorageRequest);
                if (storageResult.Failure)
                {
                    _logger.LogError($"{op} {storageResult.Error}");
                    return storageResult;
                }
                var storageRequest = storageResult.Value;
                var stopWatch = new Stopwatch();

                // GrupeCjepiva is the only JSON field this request carries; it becomes the list
                // passed on each attempt.
                var grupeCjepiva = JsonConvert.DeserializeObject<List<GrupaCjepivaNarudzbeDTO>>(message.GrupeCjepiva);

                Result<CezdlihResponseWithStatusDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije {nameof(ICezdlihClient.SlanjeNarudzbenicaAsync)}");
                    stopWatch.Restart();
                    _messageInProcess[message.PorukaId] = DateTime.UtcNow;
                    // DatumKreiranjaNarudzbenice is converted with ToDateTime(true) on each
                    // attempt, inside the try, so a conversion error is handled like any other
                    // exception.
                    var responseTask = _cezdlihClient.SlanjeNarudzbenicaAsync(message.PorukaId, message.BrojNarudzbenice, message.PodaciOLokacijiSkladista,
                        message.PodaciOSkladistu, message.SifraUstanoveNarucitelj, message.SifraUstanoveOdKojegSeNarucuje, grupeCjepiva, message.DatumKreiranjaNarudzbenice.ToDateTime(true), true).ConfigureAwait(false);
                    result = await responseTask;
                    stopWatch.Stop();
                    if (result.Success)
                    {
                        // The SlanjeNarudzbenice key has to be among those the constructor loop
                        // added.
                        _messageStats[CezdlihRequest.SlanjeNarudzbenice].AddCall(stopWatch.Elapsed);
                        //zapiši kad skinuh zahtjev
                        storageRequest.RequestSentTs = Pelneto.Util.DateTimeHelper.IsoDateTimeUtcNow();
                        var savedRequest = _storageHandler.UpdateRequest(storageRequest);
                        if (savedRequest.Failure)
                        {
                            _logger.LogError($"{op} {savedRequest.Error}");
                        }

                        var messageBody =
                            StorageAdapter.CezdlihResponseWithStatusToStorageResponse(result.Value, _context.UserId, message.ServerId, storageRequest.CezdlihRequest);
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        // Success ends the loop at once; the number of earlier failed attempts has
                        // no effect on what is returned.
                        return await _cezdlihResponseHandler.SendStandardResponseAsync(messageBody, op, stopWatch.Elapsed, true).ConfigureAwait(false);
                    }

                    _messageStats[CezdlihRequest.SlanjeNarudzbenice].AddError();
                    if (--retries <= 0) break;
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }
                    // Worst case for three failures: two pauses, 2 s and then 4 s, so about 6 s of
                    // waiting on top of the three call times.
                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
            }
            catch (Exception e)
            {
                _context.AlmReporter.WriteAlmReport(e);
                _logger.LogException(op, e);
                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
            }
        }

        /// <summary>
        /// Three-attempt send of an ObavijestOCijepljenjuRequest, the variant with the most JSON
        /// fields to parse before the first call.
        /// </summary>
        public async Task<Result> SendObavijestOCijepljenjuRequestAsync(ObavijestOCijepljenjuRequest message)
        {
            if (message == null)
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>("Message is null");
            }

            string op = $"{nameof(SendObavijestOCijepljenjuRequestAsync)} id={message.ServerId} porukaId={message.PorukaId}";
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested) return Result.Fail<CezdlihResponseWithStatusDTO>("StopRequested");
            // An early return here happens before any storage write and before the message enters
            // the in-process map.
            if (HasResponse(message.ServerId))
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>(op + " Message already sent");
            }

            var retries = 3;
            try
            {
                //priprema
                var newStorageRequest = StorageAdapter.ObavijestOCijepljenjuRequestToStorageRequest(message, _context.UserId);
                // Storage is prepared before any of the five JSON fields is parsed.
                var storageResult = GetOrAddToStorage(newStorageRequest);
                if (storageResult.Failure)
                {
                    _logger.LogError($"{op} {storageResult.Error}");
                    return storageResult;
                }
                var storageRequest = storageResult.Value;
                var stopWatch = new Stopwatch();

                #region deserializacija

                // All five lists are parsed in order before the loop; if one of them is malformed,
                // the exception goes to the catch, the lists after it are not parsed and no call
                // is made.
                var alergijeList = JsonConvert.DeserializeObject<List<AlergijaDTO>>(message.Alergije);
                var lijekoviList = JsonConvert.DeserializeObject<List<PodaciOLijekuDTO>>(message.PodaciOLijeku);
                var oboljenjaList = JsonConvert.DeserializeObject<List<OboljenjaCijepljenjeDTO>>(message.Oboljenja);
                var preparatiReakcijeList = JsonConvert.DeserializeObject<List<PreparatReakcijaDTO>>(message.PreparatReakcija);
                var reakcijeList = JsonConvert.DeserializeObject<List<ReakcijaDTO>>(message.Reakcije); ;

                #endregion

                Result<CezdlihResponseWithStatusDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije {nameof(ICezdlihClient.ObavijestOCijepljenjuAsync)}");
                    stopWatch.Restart();
                    _messageInProcess[message.PorukaId] = DateTime.UtcNow;
                    // OsobniPodaci, Cijepljenje, Ustanova and OznakaCijepljenja are passed
                    // straight from the message; only the five lists were parsed from JSON.
                    var responseTask = _cezdlihClient.ObavijestOCijepljenjuAsync(message.PorukaId, message.OsobniPodaci, message.Cijepljenje,
                        message.Ustanova, message.OznakaCijepljenja, alergijeList, lijekoviList, oboljenjaList, preparatiReakcijeList, reakcijeList, true).ConfigureAwait(false);
                    result = await responseTask;
                    stopWatch.Stop();
                    if (result.Success)
                    {
                        // Records the elapsed time of the successful attempt only, under
                        // ObavijestOCijepljenjuRequest.
                        _messageStats[CezdlihRequest.ObavijestOCijepljenjuRequest].AddCall(stopWatch.Elapsed);
                        //zapiši kad skinuh zahtjev
                        storageRequest.RequestSentTs = Pelneto.Util.DateTimeHelper.IsoDateTimeUtcNow();
                        var savedRequest = _storageHandler.UpdateRequest(storageRequest);
                        if (savedRequest.Failure)
                        {
                            _logger.LogError($"{op} {savedRequest.Error}");
                        }

                        var messageBody =
                            StorageAdapter.CezdlihResponseWithStatusToStorageResponse(result.Value, _context.UserId, message.ServerId, storageRequest.CezdlihRequest);
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        // Whatever the handler returns is passed back unchanged to the caller.
                        return await _cezdlihResponseHandler.SendStandardResponseAsync(messageBody, op, stopWatch.Elapsed, true).ConfigureAwait(false);
                    }

                    // Counted per failed attempt, so one message that fails all three times adds
                    // three errors.
                    _messageStats[CezdlihRequest.ObavijestOCijepljenjuRequest].AddError();
                    if (--retries <= 0) break;
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }
                    // With retries now at 2 or 1, the pause is 2000 ms or 4000 ms.
                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
            }
            catch (Exception e)
            {
                _context.AlmReporter.WriteAlmReport(e);
                _logger.LogException(op, e);
                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
            }
        }

        /// <summary>
        /// Three-attempt send of an OtpremnicaRequest; one JSON list is parsed up front and two
        /// date fields are converted on each attempt.
        /// </summary>
        public async Task<Result> SendOtpremnicaAsync(OtpremnicaRequest message)
        {
            if (message == null)
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>("Message is null");
            }

            string op = $"{nameof(SendOtpremnicaAsync)} id={message.ServerId} porukaId={message.PorukaId}";
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested) return Result.Fail<CezdlihResponseWithStatusDTO>("StopRequested");
            // Refuses before any storage write when a reply is already stored for this ServerId.
            if (HasResponse(message.ServerId))
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>(op + " Message already sent");
            }

            var retries = 3;

            try
            {
                //priprema
                var newStorageRequest = StorageAdapter.OtpremnicaRequestToStorageRequest(message, _context.UserId);
                var storageResult = GetOrAddToStorage(newStorageRequest);
                if (storageResult.Failure)
                {
                    _logger.LogError($"{op} {storageResult.Error}");
                    return storageResult;
                }
                var storageRequest = storageResult.Value;
                var stopWatch = new Stopwatch();

                // IzdanaCjepiva is parsed once; the same list instance is reused if the call has
                // to be repeated.
                var izdanaCjepivaList = JsonConvert.DeserializeObject<List<IzdanoCjepivoZaOtpremnicuDTO>>(message.IzdanaCjepiva);

                Result<CezdlihResponseWithStatusDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije {nameof(ICezdlihClient.SlanjeOtpremniceAsync)}");
                    stopWatch.Restart();
                    _messageInProcess[message.PorukaId] = DateTime.UtcNow;
                    // PlaniraniDatumDostave and DatumOtpremnice are both converted with
                    // ToDateTime(true) each time the call is made.
                    var responseTask = _cezdlihClient.SlanjeOtpremniceAsync(message.PorukaId, message.BrojOtpremnice, message.BrojNarudzbenice, message.SifraUstanovePosiljatelja,
                        message.SifraUstanovePrimatelja, message.PodaciOSkladistuSKojeSeIzdaje, message.PodaciOSkladistuNaKojeSeIzdaje, message.PodaciOLokacijiSkladista,
                        message.PlaniraniDatumDostave.ToDateTime(true), message.DatumOtpremnice.ToDateTime(true), izdanaCjepivaList, true).ConfigureAwait(false);
                    result = await responseTask;
                    stopWatch.Stop();
                    if (result.Success)
                    {
                        // Statistics for this request go under SlanjeOtpremnice.
                        _messageStats[CezdlihRequest.SlanjeOtpremnice].AddCall(stopWatch.Elapsed);
                        //zapiši kad skinuh zahtjev
                        storageRequest.RequestSentTs = Pelneto.Util.DateTimeHelper.IsoDateTimeUtcNow();
                        var savedRequest = _storageHandler.UpdateRequest(storageRequest);
                        if (savedRequest.Failure)
                        {
                            _logger.LogError($"{op} {savedRequest.Error}");
                        }

                        var messageBody =
                            StorageAdapter.CezdlihResponseWithStatusToStorageResponse(result.Value, _context.UserId, message.ServerId, storageRequest.CezdlihRequest);
                        // The map entry is cleared before the handler call, so a slow handler does
                        // not keep the message listed as in process.
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return await _cezdlihResponseHandler.SendStandardResponseAsync(messageBody, op, stopWatch.Elapsed, true).ConfigureAwait(false);
                    }

                    _messageStats[CezdlihRequest.SlanjeOtpremnice].AddError();
                    // With retries at 1 this decrement gives 0 and the loop breaks, so the stop
                    // check and pause below are skipped for the final failure.
                    if (--retries <= 0) break;
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }
                    // The pause is awaited without ConfigureAwait, unlike the client and handler
                    // calls in this method.
                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
            }
            catch (Exception e)
            {
                _context.AlmReporter.WriteAlmReport(e);
                _logger.LogException(op, e);
                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
            }
        }

        /// <summary>
        /// Three-attempt send of a PrimkaRequest, with PrimkaCjepivo parsed as the single JSON list
        /// and three document numbers passed through unchanged.
        /// </summary>
        public async Task<Result> SendPrimkaAsync(PrimkaRequest message)
        {
            if (message == null)
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>("Message is null");
            }

            string op = $"{nameof(SendPrimkaAsync)} id={message.ServerId} porukaId={message.PorukaId}";
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested) return Result.Fail<CezdlihResponseWithStatusDTO>("StopRequested");
            // The ServerId check comes before the adapter builds newStorageRequest, so a refused
            // message costs no conversion.
            if (HasResponse(message.ServerId))
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>(op + " Message already sent");
            }

            var retries = 3;

            try
            {
                //priprema
                var newStorageRequest = StorageAdapter.PrimkaRequestToStorageRequest(message, _context.UserId);
                // The Id looked up here is the one the adapter put into newStorageRequest.
                var storageResult = GetOrAddToStorage(newStorageRequest);
                if (storageResult.Failure)
                {
                    _logger.LogError($"{op} {storageResult.Error}");
                    return storageResult;
                }
                var storageRequest = storageResult.Value;
                var stopWatch = new Stopwatch();

                // Parsed after storage is prepared and before the first attempt.
                var primkeCjepivaList = JsonConvert.DeserializeObject<List<PrimkaCjepivoDTO>>(message.PrimkaCjepivo);

                Result<CezdlihResponseWithStatusDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije {nameof(ICezdlihClient.SlanjePrimkeAsync)}");
                    stopWatch.Restart();
                    _messageInProcess[message.PorukaId] = DateTime.UtcNow;
                    // SifraUstanove, BrojNarudzbenice, BrojOtpremnice and BrojPrimke are passed as
                    // they arrive; this request has no date to convert.
                    var responseTask = _cezdlihClient.SlanjePrimkeAsync(message.PorukaId, message.SifraUstanove, message.BrojNarudzbenice, message.BrojOtpremnice,
                        message.BrojPrimke, primkeCjepivaList, true).ConfigureAwait(false);
                    result = await responseTask;
                    stopWatch.Stop();
                    if (result.Success)
                    {
                        // Statistics for this request go under SlanjePrimke.
                        _messageStats[CezdlihRequest.SlanjePrimke].AddCall(stopWatch.Elapsed);
                        //zapiši kad skinuh zahtjev
                        storageRequest.RequestSentTs = Pelneto.Util.DateTimeHelper.IsoDateTimeUtcNow();
                        var savedRequest = _storageHandler.UpdateRequest(storageRequest);
                        if (savedRequest.Failure)
                        {
                            _logger.LogError($"{op} {savedRequest.Error}");
                        }

                        var messageBody =
                            StorageAdapter.CezdlihResponseWithStatusToStorageResponse(result.Value, _context.UserId, message.ServerId, storageRequest.CezdlihRequest);
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        // Returns from inside the loop, so no further attempt follows a success.
                        return await _cezdlihResponseHandler.SendStandardResponseAsync(messageBody, op, stopWatch.Elapsed, true).ConfigureAwait(false);
                    }

                    _messageStats[CezdlihRequest.SlanjePrimke].AddError();
                    // At most three calls are made; the third failure breaks here.
                    if (--retries <= 0) break;
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }
                    // Waits 2000 ms after the first failure and 4000 ms after the second.
                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
            }
            catch (Exception e)
            {
                _context.AlmReporter.WriteAlmReport(e);
                _logger.LogException(op, e);
                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
            }
        }

        /// <summary>
        /// Three-attempt send of an OtpisRequest; statistics go under
        /// ObavijestOPovratuOtpisuCjepiva, and the client method of that name is called.
        /// </summary>
        public async Task<Result> SendObavijestOPovratuOtpisuCjepivaAsync(OtpisRequest message)
        {
            if (message == null)
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>("Message is null");
            }

            string op = $"{nameof(SendObavijestOPovratuOtpisuCjepivaAsync)} id={message.ServerId} porukaId={message.PorukaId}";
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested) return Result.Fail<CezdlihResponseWithStatusDTO>("StopRequested");
            // A reply already stored under ServerId ends the call before storage is touched.
            if (HasResponse(message.ServerId))
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>(op + " Message already sent");
            }

            var retries = 3;

            try
            {
                //priprema
                var newStorageRequest = StorageAdapter.OtpisRequestToStorageRequest(message, _context.UserId);
                // A failure here returns before the list below is parsed.
                var storageResult = GetOrAddToStorage(newStorageRequest);
                if (storageResult.Failure)
                {
                    _logger.LogError($"{op} {storageResult.Error}");
                    return storageResult;
                }
                var storageRequest = storageResult.Value;
                var stopWatch = new Stopwatch();

                // VracenaCjepiva is the one JSON field parsed for this request.
                var vracenaCjepivaList = JsonConvert.DeserializeObject<List<VracenaCjepivaDTO>>(message.VracenaCjepiva);

                Result<CezdlihResponseWithStatusDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije {nameof(ICezdlihClient.ObavijestOPovratuOtpisuCjepivaAsync)}");
                    stopWatch.Restart();
                    _messageInProcess[message.PorukaId] = DateTime.UtcNow;
                    // DatumObavijesti is the only converted date; BrojObavijestiOPovratu,
                    // SifraRazloga and both institution codes pass through unchanged.
                    var responseTask = _cezdlihClient.ObavijestOPovratuOtpisuCjepivaAsync(message.PorukaId, message.BrojObavijestiOPovratu,
                        message.DatumObavijesti.ToDateTime(true), message.SifraRazloga, message.SifraUstanovePosiljatelja, message.SifraUstanovePrimatelja, vracenaCjepivaList,
                        true).ConfigureAwait(false);
                    result = await responseTask;
                    stopWatch.Stop();
                    if (result.Success)
                    {
                        // The timing added is that of the successful attempt alone.
                        _messageStats[CezdlihRequest.ObavijestOPovratuOtpisuCjepiva].AddCall(stopWatch.Elapsed);
                        //zapiši kad skinuh zahtjev
                        storageRequest.RequestSentTs = Pelneto.Util.DateTimeHelper.IsoDateTimeUtcNow();
                        var savedRequest = _storageHandler.UpdateRequest(storageRequest);
                        if (savedRequest.Failure)
                        {
                            _logger.LogError($"{op} {savedRequest.Error}");
                        }

                        var messageBody =
                            StorageAdapter.CezdlihResponseWithStatusToStorageResponse(result.Value, _context.UserId, message.ServerId, storageRequest.CezdlihRequest);
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        // The converted reply keeps the CezdlihRequest value from the stored
                        // request.
                        return await _cezdlihResponseHandler.SendStandardResponseAsync(messageBody, op, stopWatch.Elapsed, true).ConfigureAwait(false);
                    }

                    _messageStats[CezdlihRequest.ObavijestOPovratuOtpisuCjepiva].AddError();
                    // A third consecutive failure breaks here without a pause.
                    if (--retries <= 0) break;
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }
                    // The pause uses _ct, so cancelling the outer token ends it with an exception
                    // handled by the catch.
                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
            }
            catch (Exception e)
            {
                _context.AlmReporter.WriteAlmReport(e);
                _logger.LogException(op, e);
                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
            }
        }

        /// <summary>
        /// Three-attempt send of an ObavijestONedolazakNaCijepljenjeRequest; it has no JSON fields,
        /// so nothing is parsed between storage preparation and the first call.
        /// </summary>
        public async Task<Result> SendObavijestONedolazakNaCijepljenjeAsync(ObavijestONedolazakNaCijepljenjeRequest message)
        {
            if (message == null)
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>("Message is null");
            }

            string op = $"{nameof(SendObavijestONedolazakNaCijepljenjeAsync)} id={message.ServerId} porukaId={message.PorukaId}";
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested) return Result.Fail<CezdlihResponseWithStatusDTO>("StopRequested");
            if (HasResponse(message.ServerId))
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>(op + " Message already sent");
            }

            var retries = 3;

            try
            {
                //priprema
                var newStorageRequest = StorageAdapter.ObavijestONedolazakNaCijepljenjeRequestToStorageRequest(message, _context.UserId);
                // The stored copy found or written here is the one later stamped with
                // RequestSentTs.
                var storageResult = GetOrAddToStorage(newStorageRequest);
                if (storageResult.Failure)
                {
                    _logger.LogError($"{op} {storageResult.Error}");
                    return storageResult;
                }
                var storageRequest = storageResult.Value;
                var stopWatch = new Stopwatch();

                // Holds the latest attempt's result for the error returned after the loop.
                Result<CezdlihResponseWithStatusDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije {nameof(ICezdlihClient.ObavijestONedolazakNaCijepljenjeAsync)}");
                    stopWatch.Restart();
                    _messageInProcess[message.PorukaId] = DateTime.UtcNow;
                    // PlaniraniDatumCijepljenja is converted on each attempt;
                    // DozaSlijedCijepljenja, SifraVrsteCjepivo, NecijepljenaOsoba, Ustanova and
                    // Napomena go through unchanged.
                    var responseTask = _cezdlihClient.ObavijestONedolazakNaCijepljenjeAsync(message.PorukaId, message.PlaniraniDatumCijepljenja.ToDateTime(true), 
                        message.DozaSlijedCijepljenja, message.SifraVrsteCjepivo, message.NecijepljenaOsoba, message.Ustanova, message.Napomena, true).ConfigureAwait(false);
                    result = await responseTask;
                    stopWatch.Stop();
                    if (result.Success)
                    {
                        // Statistics for this request go under ObavijestONedolazakNaCijepljenje.
                        _messageStats[CezdlihRequest.ObavijestONedolazakNaCijepljenje].AddCall(stopWatch.Elapsed);
                        //zapiši kad skinuh zahtjev
                        storageRequest.RequestSentTs = Pelneto.Util.DateTimeHelper.IsoDateTimeUtcNow();
                        var savedRequest = _storageHandler.UpdateRequest(storageRequest);
                        if (savedRequest.Failure)
                        {
                            _logger.LogError($"{op} {savedRequest.Error}");
                        }

                        var messageBody =
                            StorageAdapter.CezdlihResponseWithStatusToStorageResponse(result.Value, _context.UserId, message.ServerId, storageRequest.CezdlihRequest);
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        // The handler's result is returned even when the request update above
                        // failed.
                        return await _cezdlihResponseHandler.SendStandardResponseAsync(messageBody, op, stopWatch.Elapsed, true).ConfigureAwait(false);
                    }

                    _messageStats[CezdlihRequest.ObavijestONedolazakNaCijepljenje].AddError();
                    // Three failed attempts at most before giving up.
                    if (--retries <= 0) break;
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }
                    // A stop requested during this pause is seen at the top of the next attempt.
                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
            }
            catch (Exception e)
            {
                _context.AlmReporter.WriteAlmReport(e);
                _logger.LogException(op, e);
                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
            }
        }

        /// <summary>
        /// Three-attempt send of a PrijavaNuspojaveCijepljenjaRequest. It parses three of the list
        /// fields that SendObavijestOCijepljenjuRequestAsync also parses, into the same DTO types.
        /// </summary>
        public async Task<Result> SendPrijavaNuspojaveCijepljenjaAsync(PrijavaNuspojaveCijepljenjaRequest message)
        {
            if (message == null)
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>("Message is null");
            }

            string op = $"{nameof(SendPrijavaNuspojaveCijepljenjaAsync)} id={message.ServerId} porukaId={message.PorukaId}";
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested) return Result.Fail<CezdlihResponseWithStatusDTO>("StopRequested");
            // Refuses a message whose exchange already has a stored reply.
            if (HasResponse(message.ServerId))
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>(op + " Message already sent");
            }

            var retries = 3;
            try
            {
                //priprema
                var newStorageRequest = StorageAdapter.PrijavaNuspojaveCijepljenjaRequestToStorageRequest(message, _context.UserId);
                var storageResult = GetOrAddToStorage(newStorageRequest);
                if (storageResult.Failure)
                {
                    _logger.LogError($"{op} {storageResult.Error}");
                    return storageResult;
                }
                var storageRequest = storageResult.Value;
                var stopWatch = new Stopwatch();

                #region deserializacija

                // The three lists are parsed in order; a failure in an earlier one leaves the
                // later ones unparsed, and no call is made.
                var oboljenjaList = JsonConvert.DeserializeObject<List<OboljenjaCijepljenjeDTO>>(message.Oboljenja);
                var preparatiReakcijeList = JsonConvert.DeserializeObject<List<PreparatReakcijaDTO>>(message.PreparatReakcija);
                var reakcijeList = JsonConvert.DeserializeObject<List<ReakcijaDTO>>(message.Reakcije);

                #endregion

                Result<CezdlihResponseWithStatusDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije {nameof(ICezdlihClient.PrijavaNuspojaveCijepljenjaAsync)}");
                    stopWatch.Restart();
                    _messageInProcess[message.PorukaId] = DateTime.UtcNow;
                    // OsobniPodaci, Ustanova and Preparat are passed straight from the message
                    // together with the three parsed lists.
                    var responseTask = _cezdlihClient.PrijavaNuspojaveCijepljenjaAsync(message.PorukaId, message.OsobniPodaci, message.Ustanova,
                        message.Preparat, oboljenjaList, preparatiReakcijeList, reakcijeList, true).ConfigureAwait(false);
                    result = await responseTask;
                    stopWatch.Stop();
                    if (result.Success)
                    {
                        // Statistics for this request go under PrijavaNuspojaveCijepljenja.
                        _messageStats[CezdlihRequest.PrijavaNuspojaveCijepljenja].AddCall(stopWatch.Elapsed);
                        //zapiši kad skinuh zahtjev
                        storageRequest.RequestSentTs = Pelneto.Util.DateTimeHelper.IsoDateTimeUtcNow();
                        var savedRequest = _storageHandler.UpdateRequest(storageRequest);
                        if (savedRequest.Failure)
                        {
                            _logger.LogError($"{op} {savedRequest.Error}");
                        }

                        var messageBody =
                            StorageAdapter.CezdlihResponseWithStatusToStorageResponse(result.Value, _context.UserId, message.ServerId, storageRequest.CezdlihRequest);
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        // The reply goes to the handler only after the in-process entry has been
                        // removed.
                        return await _cezdlihResponseHandler.SendStandardResponseAsync(messageBody, op, stopWatch.Elapsed, true).ConfigureAwait(false);
                    }

                    // Adds one error for this failed attempt before deciding whether to retry.
                    _messageStats[CezdlihRequest.PrijavaNuspojaveCijepljenja].AddError();
                    if (--retries <= 0) break;
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }
                    // The second pause, if reached, lasts twice as long as the first.
                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
            }
            catch (Exception e)
            {
                _context.AlmReporter.WriteAlmReport(e);
                _logger.LogException(op, e);
                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
            }
        }

        /// <summary>
        /// Three-attempt send of a SlanjePlanaImunizacijeRequest; GrupeCjepiva is parsed here as
        /// List&lt;GrupaCjepivaDTO&gt;, a different element type from the one SendNarudzbaAsync
        /// uses for its field of the same name.
        /// </summary>
        public async Task<Result> SendPlanImunizacijeAsync(SlanjePlanaImunizacijeRequest message)
        {
            if (message == null)
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>("Message is null");
            }

            string op = $"{nameof(SendPlanImunizacijeAsync)} id={message.ServerId} porukaId={message.PorukaId}";
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested) return Result.Fail<CezdlihResponseWithStatusDTO>("StopRequested");
            // Refuses before any storage work when a reply is already stored for this ServerId.
            if (HasResponse(message.ServerId))
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>(op + " Message already sent");
            }

            var retries = 3;

            try
            {
                //priprema
                var newStorageRequest = StorageAdapter.SlanjePlanaImunizacijeRequestToStorageRequest(message, _context.UserId);
                var storageResult = GetOrAddToStorage(newStorageRequest);
                if (storageResult.Failure)
                {
                    _logger.LogError($"{op} {storageResult.Error}");
                    return storageResult;
                }
                var storageRequest = storageResult.Value;
                var stopWatch = new Stopwatch();

                // Parsed once before the loop and reused on each attempt.
                var grupeCjepivaList = JsonConvert.DeserializeObject<List<GrupaCjepivaDTO>>(message.GrupeCjepiva);

                Result<CezdlihResponseWithStatusDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije {nameof(ICezdlihClient.SlanjePlanaImunizacijeAsync)}");
                    stopWatch.Restart();
                    _messageInProcess[message.PorukaId] = DateTime.UtcNow;
                    // GodinuZaKojuSeTraziPlan is passed as it is, while
                    // DatumDoKadaTrebaPoslatiIspunjeniPlan is converted with ToDateTime(true).
                    var responseTask = _cezdlihClient.SlanjePlanaImunizacijeAsync(message.PorukaId, message.SifraUstanove, message.GodinuZaKojuSeTraziPlan, 
                        grupeCjepivaList, message.DatumDoKadaTrebaPoslatiIspunjeniPlan.ToDateTime(true), true).ConfigureAwait(false);
                    result = await responseTask;
                    stopWatch.Stop();
                    if (result.Success)
                    {
                        // Statistics for this request go under SlanjePlanaImunizacije.
                        _messageStats[CezdlihRequest.SlanjePlanaImunizacije].AddCall(stopWatch.Elapsed);
                        //zapiši kad skinuh zahtjev
                        storageRequest.RequestSentTs = Pelneto.Util.DateTimeHelper.IsoDateTimeUtcNow();
                        var savedRequest = _storageHandler.UpdateRequest(storageRequest);
                        if (savedRequest.Failure)
                        {
                            _logger.LogError($"{op} {savedRequest.Error}");
                        }

                        var messageBody =
                            StorageAdapter.CezdlihResponseWithStatusToStorageResponse(result.Value, _context.UserId, message.ServerId, storageRequest.CezdlihRequest);
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        // The handler result ends the method; the loop does not run again after a
                        // success.
                        return await _cezdlihResponseHandler.SendStandardResponseAsync(messageBody, op, stopWatch.Elapsed, true).ConfigureAwait(false);
                    }

                    _messageStats[CezdlihRequest.SlanjePlanaImunizacije].AddError();
                    // Breaks after the third failure, with retries at 0.
                    if (--retries <= 0) break;
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }
                    // Pauses 2000 ms, then 4000 ms, between the three attempts.
                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
            }
            catch (Exception e)
            {
                _context.AlmReporter.WriteAlmReport(e);
                _logger.LogException(op, e);
                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
            }
        }

        /// <summary>
        /// Three-attempt request of type PreuzimanjeOtpremnice whose client call returns a
        /// CezdlihResponseOtpremniceDTO rather than the status DTO, so its reply goes through a
        /// converter of its own.
        /// </summary>
        public async Task<Result> SendPreuzimanjeOtpremniceAsync(PreuzimanjeOtpremniceRequest message)
        {
            if (message == null)
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>("Message is null");
            }

            string op = $"{nameof(SendPreuzimanjeOtpremniceAsync)} id={message.ServerId} porukaId={message.PorukaId}";
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested) return Result.Fail<CezdlihResponseWithStatusDTO>("StopRequested");
            // The stored-reply check applies here as in the sending methods.
            if (HasResponse(message.ServerId))
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>(op + " Message already sent");
            }

            var retries = 3;

            try
            {
                //priprema
                var newStorageRequest = StorageAdapter.PreuzimanjeOtpremniceRequestToStorageRequest(message, _context.UserId);
                var storageResult = GetOrAddToStorage(newStorageRequest);
                if (storageResult.Failure)
                {
                    _logger.LogError($"{op} {storageResult.Error}");
                    return storageResult;
                }
                var storageRequest = storageResult.Value;
                var stopWatch = new Stopwatch();

                // Typed for this call's reply; the failures the method returns are still built as
                // Result.Fail<CezdlihResponseWithStatusDTO>.
                Result<CezdlihResponseOtpremniceDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije {nameof(ICezdlihClient.PreuzimanjeOtpremniceAsync)}");
                    stopWatch.Restart();
                    _messageInProcess[message.PorukaId] = DateTime.UtcNow;
                    // Only SifraUstanove and BrojNarudzbenice come from the message besides
                    // PorukaId; nothing needs parsing or converting.
                    var responseTask = _cezdlihClient.PreuzimanjeOtpremniceAsync(message.PorukaId, message.SifraUstanove, message.BrojNarudzbenice, true).ConfigureAwait(false);
                    result = await responseTask;
                    stopWatch.Stop();
                    if (result.Success)
                    {
                        // Statistics for this request go under PreuzimanjeOtpremnice.
                        _messageStats[CezdlihRequest.PreuzimanjeOtpremnice].AddCall(stopWatch.Elapsed);
                        //zapiši kad skinuh zahtjev
                        storageRequest.RequestSentTs = Pelneto.Util.DateTimeHelper.IsoDateTimeUtcNow();
                        var savedRequest = _storageHandler.UpdateRequest(storageRequest);
                        if (savedRequest.Failure)
                        {
                            _logger.LogError($"{op} {savedRequest.Error}");
                        }

                        // Unlike the status-reply methods, this converter gets no CezdlihRequest
                        // from the stored copy, only the reply, UserId and ServerId.
                        var messageBody = StorageAdapter.CezdlihResponseOtpremniceDTOToStorageResponse(result.Value, _context.UserId, message.ServerId);
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return await _cezdlihResponseHandler.SendStandardResponseAsync(messageBody, op, stopWatch.Elapsed, true).ConfigureAwait(false);
                    }

                    _messageStats[CezdlihRequest.PreuzimanjeOtpremnice].AddError();
                    // Decrements and breaks on the third failure, as in the other methods.
                    if (--retries <= 0) break;
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }
                    // The pause length is 2000 ms times the number of failures so far.
                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
            }
            catch (Exception e)
            {
                _context.AlmReporter.WriteAlmReport(e);
                _logger.LogException(op, e);
                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
            }
        }

        /// <summary>
        /// Three-attempt request of type PreuzimanjePlanaImunizacije; the reply arrives as a
        /// CezdlihResponsePlanImunizacijeDTO and has its own converter.
        /// </summary>
        public async Task<Result> SendPreuzimanjePlanaImunizacijeAsync(PreuzimanjePlanaImunizacijeRequest message)
        {
            if (message == null)
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>("Message is null");
            }

            string op = $"{nameof(SendPreuzimanjePlanaImunizacijeAsync)} id={message.ServerId} porukaId={message.PorukaId}";
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested) return Result.Fail<CezdlihResponseWithStatusDTO>("StopRequested");
            // A reply already stored for this ServerId stops the request before storage is
            // touched.
            if (HasResponse(message.ServerId))
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>(op + " Message already sent");
            }

            var retries = 3;

            try
            {
                //priprema
                var newStorageRequest = StorageAdapter.PreuzimanjePlanaImunizacijeRequestToStorageRequest(message, _context.UserId);
                var storageResult = GetOrAddToStorage(newStorageRequest);
                if (storageResult.Failure)
                {
                    _logger.LogError($"{op} {storageResult.Error}");
                    return storageResult;
                }
                var storageRequest = storageResult.Value;
                var stopWatch = new Stopwatch();

                // Typed for the plan reply so that result.Value can go to the matching converter.
                Result<CezdlihResponsePlanImunizacijeDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije {nameof(ICezdlihClient.PreuzimanjePlanaImunizacijeAsync)}");
                    stopWatch.Restart();
                    _messageInProcess[message.PorukaId] = DateTime.UtcNow;
                    // Only Godina and SifraUstanove come from the message besides PorukaId; there
                    // are no lists or dates to prepare.
                    var responseTask = _cezdlihClient.PreuzimanjePlanaImunizacijeAsync(message.PorukaId, message.Godina, message.SifraUstanove, true).ConfigureAwait(false);
                    result = await responseTask;
                    stopWatch.Stop();
                    if (result.Success)
                    {
                        // Statistics for this request go under PreuzimanjePlanaImunizacije.
                        _messageStats[CezdlihRequest.PreuzimanjePlanaImunizacije].AddCall(stopWatch.Elapsed);
                        //zapiši kad skinuh zahtjev
                        storageRequest.RequestSentTs = Pelneto.Util.DateTimeHelper.IsoDateTimeUtcNow();
                        var savedRequest = _storageHandler.UpdateRequest(storageRequest);
                        if (savedRequest.Failure)
                        {
                            _logger.LogError($"{op} {savedRequest.Error}");
                        }

                        // Like the other reply-specific converters, it takes no CezdlihRequest
                        // argument.
                        var messageBody = StorageAdapter.CezdlihResponsePlanImunizacijeDTOToStorageResponse(result.Value, _context.UserId, message.ServerId);
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return await _cezdlihResponseHandler.SendStandardResponseAsync(messageBody, op, stopWatch.Elapsed, true).ConfigureAwait(false);
                    }

                    _messageStats[CezdlihRequest.PreuzimanjePlanaImunizacije].AddError();
                    // The third failed attempt leaves the loop here.
                    if (--retries <= 0) break;
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }
                    // Waiting is skipped entirely once the attempts are used up, because the break
                    // comes first.
                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
            }
            catch (Exception e)
            {
                _context.AlmReporter.WriteAlmReport(e);
                _logger.LogException(op, e);
                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
            }
        }

        /// <summary>
        /// Three-attempt query whose reply is a CezdlihResponseUpitOCijepnomKartonuOsobeDTO. It is
        /// the only method here that stops retrying on one kind of failure: an error text that
        /// begins with the XmlException type name.
        /// </summary>
        public async Task<Result> SendUpitOCijepnomKartonuOsobeAsync(UpitOCijepnomKartonuOsobeRequest message)
        {
            if (message == null)
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>("Message is null");
            }

            string op = $"{nameof(SendUpitOCijepnomKartonuOsobeAsync)} id={message.ServerId} porukaId={message.PorukaId}";
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested) return Result.Fail<CezdlihResponseWithStatusDTO>("StopRequested");
            // Refuses when a reply for this ServerId is already stored.
            if (HasResponse(message.ServerId))
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>(op + " Message already sent");
            }

            var retries = 3;

            try
            {
                //priprema
                var newStorageRequest = StorageAdapter.UpitOCijepnomKartonuOsobeRequestToStorageRequest(message, _context.UserId);
                var storageResult = GetOrAddToStorage(newStorageRequest);
                if (storageResult.Failure)
                {
                    _logger.LogError($"{op} {storageResult.Error}");
                    return storageResult;
                }
                var storageRequest = storageResult.Value;
                var stopWatch = new Stopwatch();

                // Typed for the query reply, which has its own converter below.
                Result<CezdlihResponseUpitOCijepnomKartonuOsobeDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije {nameof(ICezdlihClient.UpitOCijepnomKartonuOsobeAsync)}");
                    stopWatch.Restart();
                    _messageInProcess[message.PorukaId] = DateTime.UtcNow;
                    // ItemId and ItemName are passed as they stand, with no parsing beforehand.
                    var responseTask = _cezdlihClient.UpitOCijepnomKartonuOsobeAsync(message.PorukaId, message.ItemId, message.ItemName, true).ConfigureAwait(false);
                    result = await responseTask;
                    stopWatch.Stop();
                    if (result.Success)
                    {
                        // Statistics for this request go under UpitOCijepnomKartonuOsobe.
                        _messageStats[CezdlihRequest.UpitOCijepnomKartonuOsobe].AddCall(stopWatch.Elapsed);
                        //zapiši kad skinuh zahtjev
                        storageRequest.RequestSentTs = Pelneto.Util.DateTimeHelper.IsoDateTimeUtcNow();
                        var savedRequest = _storageHandler.UpdateRequest(storageRequest);
                        if (savedRequest.Failure)
                        {
                            _logger.LogError($"{op} {savedRequest.Error}");
                        }

                        // Converted without a CezdlihRequest argument, as in the other
                        // reply-specific paths.
                        var messageBody = StorageAdapter.CezdlihResponseUpitOCijepnomKartonuOsobeDTOToStorageResponse(result.Value, _context.UserId, message.ServerId);
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return await _cezdlihResponseHandler.SendStandardResponseAsync(messageBody, op, stopWatch.Elapsed, true).ConfigureAwait(false);
                    }

                    // nameof(XmlException) yields the text XmlException, so an error such as
                    // "XmlException: ..." returns after one call, while any other error text goes
                    // on to the retry steps below.
                    if (result.Error.StartsWith(nameof(XmlException)))
                    {
                        _logger.LogError($"{op}: {result.Error}. Prekidam zahtjev.");
                        // The in-process entry is cleared on this early return as on the others.
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        // The error text is returned unchanged, without the CancellationRequested
                        // wording.
                        return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
                    }

                    // Reached only by failures other than XmlException ones, so those early
                    // returns add no error to the statistics.
                    _messageStats[CezdlihRequest.UpitOCijepnomKartonuOsobe].AddError();
                    if (--retries <= 0) break;
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }
                    // Pauses only before the second and third attempts.
                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
            }
            catch (Exception e)
            {
                _context.AlmReporter.WriteAlmReport(e);
                _logger.LogException(op, e);
                _messageInProcess.TryRemove(message.PorukaId, out _);
                return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
            }
        }

        /// <summary>
        /// Three-attempt send of an OtkazivanjeObavijestOCijepljenjeRequest, whose client call
        /// needs only PorukaId and StornoPorukaID.
        /// </summary>
        public async Task<Result> SendOtkazivanjeObavijestOCijepljenjeAsync(OtkazivanjeObavijestOCijepljenjeRequest message)
        {
            if (message == null)
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>("Message is null");
            }

            string op = $"{nameof(SendOtkazivanjeObavijestOCijepljenjeAsync)} id={message.ServerId} porukaId={message.PorukaId}";
            _logger.LogInfo($"{op} start message handling");
            if (IsStopRequested) return Result.Fail<CezdlihResponseWithStatusDTO>("StopRequested");
            // A stored reply under this ServerId refuses the request before storage is touched.
            if (HasResponse(message.ServerId))
            {
                return Result.Fail<CezdlihResponseWithStatusDTO>(op + " Message already sent");
            }

            var retries = 3;

            try
            {
                //priprema
                var newStorageRequest = StorageAdapter.OtkazivanjeObavijestOCijepljenjeRequestToStorageRequest(message, _context.UserId);
                // Refuses a repeat when the stored copy already has a RequestSentTs other than
                // NotSentMark.
                var storageResult = GetOrAddToStorage(newStorageRequest);
                if (storageResult.Failure)
                {
                    _logger.LogError($"{op} {storageResult.Error}");
                    return storageResult;
                }
                var storageRequest = storageResult.Value;
                var stopWatch = new Stopwatch();

                Result<CezdlihResponseWithStatusDTO> result;
                while (true)
                {
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }

                    _logger.LogDebug($"{op} prije {nameof(ICezdlihClient.OtkazivanjeObavijestOCijepljenjeAsync)}");
                    stopWatch.Restart();
                    _messageInProcess[message.PorukaId] = DateTime.UtcNow;
                    // StornoPorukaID is passed straight from the message; there is nothing to
                    // parse or convert.
                    var responseTask = _cezdlihClient.OtkazivanjeObavijestOCijepljenjeAsync(message.PorukaId, message.StornoPorukaID, true).ConfigureAwait(false);
                    result = await responseTask;
                    stopWatch.Stop();
                    if (result.Success)
                    {
                        // Statistics for this request go under OtkazivanjeObavijestOCijepljenje.
                        _messageStats[CezdlihRequest.OtkazivanjeObavijestOCijepljenje].AddCall(stopWatch.Elapsed);
                        //zapiši kad skinuh zahtjev
                        storageRequest.RequestSentTs = Pelneto.Util.DateTimeHelper.IsoDateTimeUtcNow();
                        var savedRequest = _storageHandler.UpdateRequest(storageRequest);
                        if (savedRequest.Failure)
                        {
                            _logger.LogError($"{op} {savedRequest.Error}");
                        }

                        var messageBody =
                            StorageAdapter.CezdlihResponseWithStatusToStorageResponse(result.Value, _context.UserId, message.ServerId, storageRequest.CezdlihRequest);
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        // The handler's result is returned as this method's result.
                        return await _cezdlihResponseHandler.SendStandardResponseAsync(messageBody, op, stopWatch.Elapsed, true).ConfigureAwait(false);
                    }

                    _messageStats[CezdlihRequest.OtkazivanjeObavijestOCijepljenje].AddError();
                    // The loop ends here after three failed attempts.
                    if (--retries <= 0) break;
                    if (IsStopRequested)
                    {
                        _logger.LogError($"{op}: CancellationRequested. Prekidam zahtjev.");
                        _messageInProcess.TryRemove(message.PorukaId, out _);
                        return Result.Fail<CezdlihResponseWithStatusDTO>("CancellationRequested");
                    }
                    // Same pause schedule as the other Send methods: 2 s after the first failure,
                    // 4 s after the second and none after the third.
                    await Task.Delay(2000 * (3 - retries), _ct);
                }

                _messageInProcess.TryRemove(message.PorukaId, out _);
                // Returns the error of the third attempt, after the in-process entry has been
                // removed.
                return Result.Fail<CezdlihResponseWithStatusDTO>(result.Error);
            }
            catch (Exception e)
            {
                _context.AlmReporter.WriteAlmReport(e);
                _logger.LogException(op, e);
                _messageInProcess.TryRemove(message.PorukaId, out _);
                // The exception's message becomes the failure text returned to the caller.
                return Result.Fail<CezdlihResponseWithStatusDTO>(e.Message);
            }
        }

        #endregion
    }
}
