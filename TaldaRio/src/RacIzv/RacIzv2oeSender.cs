/*
 * Sends finished RacIzv responses to the OE through the Rmq connector, one at a time, on a
 * dedicated thread started by Run. EnqueueResponse puts responses in a blocking queue. The thread
 * takes each one, registers it by Id in a progress map, sends a header that carries the first
 * chunk of the data and waits for the header ack, then sends each remaining chunk and waits for
 * its content ack. OnHeaderAck and OnContentAck are called by the connector; they look up the
 * transfer in the map, store the ack on the shared response object and wake the waiting thread
 * through two reset events. A fully acknowledged transfer is published on the message hub, and
 * Dispose releases the queue and events only once the thread has exited.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.FileSystem;
using Pelneto.Util;
using Easy.MessageHub;
using TaldaRio.Infrastructure;
using TaldaRio.Infrastructure.Rabbit;
using FenmeNexWs;

namespace TaldaRio.RacIzv
{
    /// <summary>
    /// Klasa koja cita jednu po jednu poruku iz queue-a i salje response prema OE
    /// </summary>
    public class RacIzv2oeSender : IRacIzv2OeSender
    {
        private readonly string _stationId;
        /// <summary>
        /// Chunk length in characters of the response string; zero or less turns splitting off, so
        /// the whole string goes in the header.
        /// </summary>
        private readonly int _maxContentSize;
        private readonly IFileSplitter _fileSplitter;
        private readonly IRmqConnector _rmqConnector;
        private readonly IRmqConventions _rmqConventions;
        private readonly ILogger _logger;
        private readonly IAlmReportFileHandler _almReporter;
        private readonly IMessageHub _messageHub;
        private readonly CancellationToken _ct;

        /// <summary>
        /// Unbounded queue, filled by EnqueueResponse from any thread and drained only by the Run
        /// thread.
        /// </summary>
        private readonly BlockingCollection<RacIzvResponse> _responseQueue;
        /// <summary>
        /// Transfers in flight keyed by response Id. The Run thread writes it and the ack callbacks
        /// read it; an ack whose Id is not here is dropped.
        /// </summary>
        private readonly ConcurrentDictionary<string, RacIzvResponse> _responseSendProgress;
        /// <summary>
        /// Set by the Run thread as its last step; StopSender and Dispose wait on it.
        /// </summary>
        private readonly ManualResetEvent _runStopped;

        /// <summary>
        /// Both ack events are shared by all transfers, which holds up only because the Run thread
        /// sends one response at a time; each event is reset just before the matching send.
        /// </summary>
        private readonly ManualResetEvent _headerAckReceived;
        private readonly ManualResetEvent _contentAckReceived;

        /// <summary>
        /// Becomes true only after a Dispose(true) that found the thread already stopped.
        /// </summary>
        private bool _disposed;

        public RacIzv2oeSender(string stationId, int maxContentSize, IFileSplitter fileSplitter,
            IRmqConnector rmqConnector, ILogger logger, IAlmReportFileHandler almReporter, IMessageHub messageHub,
            CancellationToken token)
        {
            _stationId = stationId;
            _maxContentSize = maxContentSize;
            _fileSplitter = fileSplitter;
            _rmqConnector = rmqConnector;
            _rmqConventions = rmqConnector.RmqConventions;
            _logger = logger;
            _almReporter = almReporter;
            _messageHub = messageHub;
            _ct = token;

            _responseQueue = new BlockingCollection<RacIzvResponse>();
            _responseSendProgress = new ConcurrentDictionary<string, RacIzvResponse>();
            _runStopped = new ManualResetEvent(false);

            _headerAckReceived = new ManualResetEvent(false);
            _contentAckReceived = new ManualResetEvent(false);
        }

        /// <summary>
        /// Dodaje response u queue za slanje prema OE
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public Result EnqueueResponse(RacIzvResponse response)
        {
            try
            {
                // A zero timeout means the caller never blocks. The queue is created unbounded, so
                // a full queue is not the cause of a false result; a cancelled token or a disposed
                // queue ends in the catches below.
                return _responseQueue.TryAdd(response, 0, _ct)
                    ? Result.Ok()
                    : Result.Fail($"RacIzv2oeSender ne mogu dodati response {response.Id} u queue");
            }
            catch (OperationCanceledException)
            {
                return Result.Fail($"RacIzv2oeSender ne mogu dodati response {response.Id} u queue, gasim se");
            }
            catch (ObjectDisposedException)
            {
                return Result.Fail($"RacIzv2oeSender ne mogu dodati response {response.Id} u queue, gotov je rad");
            }
        }

        /// <summary>
        /// Glavna metoda za obradu zahtjeva za slanje RacIzv-a. Pokrece thread koji cita jednu po jednu poruku
        /// iz queue-a, posalje je prema OE i ceka response.
        /// </summary>
        public void Run()
        {
            // The loop runs on its own named thread, so Run returns at once.
            Thread thread = new Thread(() =>
            {
                _logger.LogDebug($"RacIzv2oeSender.Run started");
                // After CompleteAdding, Take still hands out the items already queued and then
                // throws InvalidOperationException, which breaks the loop; a cancelled token makes
                // Take throw OperationCanceledException, which also breaks it.
                while (!_ct.IsCancellationRequested && !_responseQueue.IsCompleted)
                {
                    try
                    {
                        // blokira i ceka da se pojavi nesto za obradu
                        RacIzvResponse response = _responseQueue.Take(_ct);
                        // Every transfer is removed from the progress map when it ends; a failed one
                        // is also logged and reported to ALM. It is not requeued here.
                        Result sr;
                        // An exception from the send becomes a failure result, so one bad response
                        // cannot end the loop.
                        try { sr = SendResponse2rmq(response); }
                        catch (Exception ex) { _logger.LogException("RacIzv2oeSender.Run SendResponse2rmq", ex); sr = Result.Fail(ex.Message); }
                        if (sr.Failure)
                        {
                            string err = sr.Error;
                            _logger.LogError(err);
                            _almReporter.WriteAlmReport(err, AlmCategory.RacIzvWsClientRacIzvError, "", "", "");
                        }
                        // Removal happens whether the send failed or not, so a late ack for this
                        // Id is then rejected as unknown.
                        DeleteFromQueue(response.Id);
                    }
                    catch (InvalidOperationException) { break; }
                    catch (OperationCanceledException) { break; }
                }

                // Set however the loop ended, including by cancellation, so the wait in StopSender
                // returns.
                _runStopped.Set();
                _logger.LogDebug($"RacIzv2oeSender.Run stopped");
            })
            { Name = "RacIzv2oeSender.Run Dispatcher Thread" };

            thread.Start();
        }

        /// <summary>
        /// Zaustavlja petlju koja redom salje response-ove
        /// </summary>
        private void StopSender()
        {
            const string op = "RacIzv2oeSender.StopSender";

            _logger.LogDebug($"{op} requested");

            if (_responseQueue != null)
            {
                // CompleteAdding lets the thread finish what is already queued and then leave.
                // Exceptions here, for example from a disposed queue, are ignored.
                try { _responseQueue.CompleteAdding(); }
                catch (Exception) { }
            }

            bool run = false;
            try
            {
                // Waits up to 5 s for the thread to exit, then up to 1 s more below, so a stop can
                // take about 6 s. A thread still busy with a transfer after that keeps running.
                run = _runStopped.WaitOne(5000);
            }
            catch (Exception) { }

            if (!run)
            {
                try { _runStopped.WaitOne(1000); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Metoda koja se poziva na receive RacIzv2oeHeaderAck-a
        /// </summary>
        /// <param name="racIzv2oeHeaderAck"></param>
        public void OnHeaderAck(RacIzv2oeHeaderAck racIzv2oeHeaderAck)
        {
            Preconditions.CheckNotNull(racIzv2oeHeaderAck, nameof(racIzv2oeHeaderAck));

            // An ack is taken only for the transfer currently in the progress map. An ack with an
            // unknown Id or from another user is logged and dropped, and the sender then runs into
            // its timeout.
            if (!_responseSendProgress.TryGetValue(racIzv2oeHeaderAck.Id, out var response))
            {
                string infoe = $"RacIzv2oeHeaderAck for unknown transfer. Ignoriram ack. Id={racIzv2oeHeaderAck.Id}";
                _logger.LogError(infoe);
                return;
            }

            if (racIzv2oeHeaderAck.UserId != response.UserId)
            {
                string infoe = $"RacIzv2oeHeaderAck UserId problem. Ignoriram ack. Id={racIzv2oeHeaderAck.Id}, response userId={response.UserId}, ack userId={racIzv2oeHeaderAck.UserId}";
                _logger.LogError(infoe);
                return;
            }

            _logger.LogDebug($"RacIzv2oeHeaderAck stigao ack Id={racIzv2oeHeaderAck.Id}");
            // The ack is stored on the same object the Run thread holds, and it is stored before
            // the event is set, so the woken thread can read it.
            response.HeaderAck = racIzv2oeHeaderAck;
            _headerAckReceived.Set();
        }

        /// <summary>
        /// Metoda koja se poziva na receive RacIzv2oeContentAck-a
        /// </summary>
        /// <param name="racIzv2oeContentAck"></param>
        public void OnContentAck(RacIzv2oeContentAck racIzv2oeContentAck)
        {
            Preconditions.CheckNotNull(racIzv2oeContentAck, nameof(racIzv2oeContentAck));

            if (!_responseSendProgress.TryGetValue(racIzv2oeContentAck.Id, out RacIzvResponse response))
            {
                string infoe = $"RacIzv2oeContentAck for unknown transfer. Ignoriram poruku. file_id: {racIzv2oeContentAck.Id}, part_id: {racIzv2oeContentAck.Part}";
                _logger.LogError(infoe);
                return;
            }

            if (racIzv2oeContentAck.UserId != response.UserId)
            {
                string infoe = $"RacIzv2oeContentAck UserId problem. Ignoriram poruku. Id: {response.Id}, part_id: {racIzv2oeContentAck.Part}, request_user_id: {response.UserId}, ack_user_id: {racIzv2oeContentAck.UserId}";
                _logger.LogError(infoe);
                return;
            }

            // Part arrives as a string. A non-numeric value cannot be matched to a part, so
            // besides being logged it is reported to ALM.
            if (!int.TryParse(racIzv2oeContentAck.Part, out int partId))
            {
                string infoe = $"RacIzv2oeContentAck Part format problem. Ignoriram poruku. Id: {response.Id}, part_id: {racIzv2oeContentAck.Part}";
                _logger.LogError(infoe);
                _almReporter.WriteAlmReport(infoe, AlmCategory.RacIzvWsClientRacIzvError, "", "", "");
                return;
            }

            _logger.LogDebug($"RacIzv2oeContentAck stigao ack Id={response.Id}");
            // Acks are kept per part number, so SendContentPart can fetch the ack for the part it
            // just sent.
            response.SetContentAck(partId, racIzv2oeContentAck);
            _contentAckReceived.Set();
        }

        /// <summary>
        /// 1. slanje RacIzv_OE izvjestaja prema OE prvo na RacIzv2oeHeader nakon cega ceka ACK od OE na RacIzv2oeHeaderAck
        /// 2-Nn. za 2 do N cekaju se RacIzv2oeContentAck odgovori od OE
        /// </summary>
        /// <param name="racIzvResponse"></param>
        /// <returns></returns>
        private Result SendResponse2rmq(RacIzvResponse racIzvResponse)
        {
            string op = $"SendResponse2rmq(id={racIzvResponse.Id})";

            _logger.LogInfo($"{op} start");

            // The transfer is registered before anything is sent, so an ack that arrives quickly
            // still finds it.
            _responseSendProgress[racIzvResponse.Id] = racIzvResponse;
            // Removes content acks stored on this object by an earlier send, so they cannot count
            // for this one.
            racIzvResponse.ClearContentAcks();
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            string resData = racIzvResponse.Result;

            string BASEXX_64_XML = resData;
            // Sizes are string lengths in characters.
            int bytesSize = resData.Length;
            int sentSize = bytesSize;
            int partsCount = 1;

            // Example: 2500 characters with a maximum of 1000 gives 2500/1000 = 2, and since
            // 2*1000 < 2500 partsCount becomes 3, with the first 1000 characters in the header.
            if (_maxContentSize > 0 && bytesSize > _maxContentSize)
            {
                sentSize = _maxContentSize;
                partsCount = bytesSize / _maxContentSize;

                if (partsCount * _maxContentSize < bytesSize) { partsCount++; }

                // Only the header data is cut here; SendContentPart cuts parts 2 to partsCount
                // from the full string resData.
                BASEXX_64_XML = BASEXX_64_XML.Substring(0, _maxContentSize);
            }

            _logger.LogDebug($"{op} id={racIzvResponse.Id} size={bytesSize} partsCount={partsCount} partSize={sentSize} ErrorMessage={racIzvResponse.ErrorMessage}");

            // 2 - posalji header
            RacIzv2oeHeader racIzv2oeHeader = new RacIzv2oeHeader
            {
                Id = racIzvResponse.Id,
                CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                StationId = _stationId,
                UserId = racIzvResponse.UserId,
                RacIzvOp = racIzvResponse.RacIzvOp.ToString(),
                ErrorCode = racIzvResponse.ErrorCode,
                ErrorMessage = racIzvResponse.ErrorMessage,
                Data = BASEXX_64_XML,
                Size = bytesSize.ToString(CultureInfo.InvariantCulture),
                PartSize = sentSize.ToString(CultureInfo.InvariantCulture),
                Hash = MessageHelper.ComputeHash(BASEXX_64_XML, Pelneto.Hash.HashType.SHA512Mng)
            };

            // Reset before sending, not after: an ack that arrived between the send and a later
            // reset would be wiped out and the wait would time out.
            _headerAckReceived.Reset();

            // On a failed send the transfer ends here; Run then logs it, reports it and removes it
            // from the map.
            Result sr = _rmqConnector.SendRacIzv2oeHeader(racIzv2oeHeader);
            if (sr.Failure)
            {
                stopwatch.Stop();
                return sr;
            }

            // 3 - cekaj odgovor od servera na Header
            bool ackReceived = false;
            try
            {
                // The timeout in milliseconds comes from the connector conventions.
                ackReceived = _headerAckReceived.WaitOne(_rmqConventions.WaitOeHeaderAck);
            }
            catch (Exception ex)
            {
                stopwatch.Stop();
                _logger.LogException($"{op} wait RacIzv2oeHeaderAck", ex);
                return Result.Fail(ex.Message);
            }
            if (!ackReceived)
            {
                stopwatch.Stop();
                return Result.Fail(
                    $"{op} stop. {nameof(RacIzv2oeHeaderAck)} nije stigao za {_rmqConventions.WaitOeHeaderAck} ms.");
            }

            // 4 - dohvati stigli header ack
            racIzvResponse = _responseSendProgress[racIzvResponse.Id];
            // OnHeaderAck stores HeaderAck before it sets the event, so a null value here means
            // the event was set without an ack for this transfer.
            if (racIzvResponse.HeaderAck == null)
            {
                stopwatch.Stop();
                return Result.Fail($"{op} stop. RacIzv2oeHeaderAck je null ?!");
            }

            RacIzv2oeHeaderAck ra2h = racIzvResponse.HeaderAck;
            // ERR_DUPLICATE_REQUEST counts as success, so the transfer goes on to the content
            // parts. Any other non-blank code stops it.
            if (!string.IsNullOrWhiteSpace(ra2h.ErrorCode) && ra2h.ErrorCode != "ERR_DUPLICATE_REQUEST") // imamo error!
            {
                stopwatch.Stop();
                return Result.Fail($"{op} stop. RacIzv2oeHeaderAck Error servera: ({ra2h.ErrorCode}) '{ra2h.ErrorMessage}'");
            }

            _logger.LogDebug($"{op} stigao RacIzv2oeHeaderAck OK");

            // 5- posalji contente
            for (int partNo = 2; partNo <= partsCount; partNo++)
            {
                // Parts go strictly in order, and each waits for its own ack; the first failure
                // ends the transfer and no later part is sent.
                Result cr = SendContentPart(racIzvResponse, resData, partNo, partsCount);
                if (cr.Failure)
                {
                    stopwatch.Stop();
                    _logger.LogError($"{op} prekidam slanje, partNo={partNo} Error={cr.Error}.");
                    return cr;
                }
            }

            stopwatch.Stop();

            // Only a fully acknowledged transfer is published. RacIzvCallCentre.SentResponseToOe
            // handles this message, and Last carries the elapsed send time.
            _messageHub.Publish(new SentRacIzvResponseToOe
            { 
                Id = racIzvResponse.Id,
                RacIzvOp = racIzvResponse.RacIzvOp,
                UserId = racIzvResponse.UserId,
                Last = stopwatch.Elapsed
            });

            _logger.LogInfo($"{op} OK");
            return Result.Ok();
        }

        /// <summary>
        /// Funkcija kojom se salje sljedeci dio RacIzv_OE izvjestaja, i ceka odgovor od OE
        /// </summary>
        /// <param name="racIzvResponse"></param>
        /// <param name="data"></param>
        /// <param name="partNo"></param>
        /// <param name="partsCount"></param>
        /// <returns></returns>
        private Result SendContentPart(RacIzvResponse racIzvResponse, string data, int partNo, int partsCount)
        {
            const string op = "SendContentPart";

            // Part numbers start at 2 because part 1 travelled in the header. With a maximum of
            // 1000 and 2500 characters, part 2 covers 1000..1999, and part 3, the last, takes the
            // rest, 2000..2499.
            int from = _maxContentSize * (partNo - 1);
            int to = from + _maxContentSize;
            string sendPart = partNo < partsCount ? data.Substring(from, to - from) : data.Substring(from);
            RacIzv2oeContent racIzv2oeContent = new RacIzv2oeContent
            {
                Id = racIzvResponse.Id,
                CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                StationId = _stationId,
                UserId = racIzvResponse.UserId,
                Part = partNo.ToString(CultureInfo.InvariantCulture),
                Data = sendPart,
                Hash = MessageHelper.ComputeHash(sendPart, Pelneto.Hash.HashType.SHA512Mng)
            };

            // Reset before sending for the same reason as the header event.
            _contentAckReceived.Reset();

            Result sr = _rmqConnector.SendRacIzv2oeContent(racIzv2oeContent);
            if (sr.Failure) return sr;

            // cekaj odgovor
            bool ackReceived = false;
            try
            {
                // An exception while waiting is only logged; ackReceived stays false, so the part
                // is reported as timed out.
                ackReceived = _contentAckReceived.WaitOne(_rmqConventions.WaitOeContentAck);
            }
            catch (Exception ex)
            {
                _logger.LogException($"{op} wait RacIzv2oeContentAck part={racIzv2oeContent.Part}", ex);
            }
            if (!ackReceived)
            {
                return Result.Fail(
                    $"{op} stop. {nameof(RacIzv2oeContentAck)} nije stigao za {_rmqConventions.WaitOeContentAck} ms. dio={racIzv2oeContent.Part}");
            }

            // dohvati stigli content ack
            racIzvResponse = _responseSendProgress[racIzvResponse.Id];
            RacIzv2oeContentAck racIzv2oeContentAcknowledge = racIzvResponse.GetContentAck(partNo);
            if (racIzv2oeContentAcknowledge == null)
            {
                return Result.Fail($"{op} stop. RacIzv2oeContentAck je null ?! dio={racIzv2oeContent.Part}");
            }
            // Content acks are judged by ErrorMessage, while header acks are judged by ErrorCode.
            if (!string.IsNullOrWhiteSpace(racIzv2oeContentAcknowledge.ErrorMessage)) // imamo error
            {
                return Result.Fail($"{op} stop. RacIzv2oeContentAck Error sa servera, dio={racIzv2oeContent.Part}, error=({racIzv2oeContentAcknowledge.ErrorCode}) '{racIzv2oeContentAcknowledge.ErrorMessage}'");
            }
            _logger.LogDebug($"{op} stigao RacIzv2oeContentAck dio={racIzv2oeContent.Part} OK");

            return Result.Ok();
        }

        /// <summary>
        /// Brise response u petlji u dictionary-u
        /// </summary>
        /// <param name="id"></param>
        private void DeleteFromQueue(string id)
        {
            // Removes the entry from the progress map, not from the blocking queue; an Id that is
            // not there is not an error.
            try { _responseSendProgress.TryRemove(id, out _); }
            catch (Exception ex)
            {
                _logger.LogException($"RacIzv2oeSender.DeleteFromQueue({id}", ex);
            }
        }

        /// <summary>
        /// Implementacija IDisposable.Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) { return; }

            // StopSender runs on every call, including one that then returns early, so a repeated
            // Dispose waits for the thread again.
            StopSender();

            // While the sender thread still runs, the queue and events it uses stay undisposed.
            if (!_runStopped.WaitOne(0)) { return; }

            // With disposing false nothing is released and _disposed stays false.
            if (disposing)
            {
                _responseQueue.GuardedDispose();
                _runStopped.GuardedDispose();
                _contentAckReceived.GuardedDispose();
                _headerAckReceived.GuardedDispose();

                _logger.LogInfo("RacIzv2oeSender.Dispose finished");

                _disposed = true;
            }
        }
    }
}
