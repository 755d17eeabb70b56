/*
 * Builds and connects the RacIzv components around one local storage repository. Requests from the
 * OE come in through the receiver; EnqueueRequest writes them to storage and passes them to
 * RacIzvSender. Its responses come back through EnqueueResponse, are stored and queued on
 * RacIzv2oeSender, and once that sender publishes SentRacIzvResponseToOe the stored record gets
 * its sent time. The calls have an order: PrepareStorage creates _storage, which every handler
 * uses; StartRecovery starts the OE sender thread and requeues unsent responses; RunRacIzv starts
 * RacIzvSender only after that recovery task completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Pelneto.CytaviaEvent;
using Pelneto.Config;
using Pelneto.FailureHandling;
using Pelneto.CezihSupport;
using Pelneto.CezihWebServices;
using Pelneto.CezihWsStorage;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.IpcClient;
using Pelneto.Log;
using Pelneto.Util;
using Easy.MessageHub;
using TaldaRio.Infrastructure;
using TaldaRio.Infrastructure.Rabbit;
using TaldaRio.StartUp;

namespace TaldaRio.RacIzv
{
    /// <summary>
    /// Upravljanje RacIzv sustavom slanja / primanja poruka
    /// </summary>
    public class RacIzvCallCentre : IRacIzvCallCentre
    {
        private readonly IFenmeNexWsContext _context;
        private readonly IMessageHub _messageHub;
        private readonly IRmqAckSender _rmqReceiverAckSender;
        private readonly IRmqConnector _rmqConnector;

        private readonly IIpcClient _ipcClient;
        private readonly ILogger _logger;
        private readonly IRacIzvWsClient _racIzvWsClient;
        private readonly IOe2RacIzvReceiver _oe2RacIzvReceiver; // ovo primamo od OE
        private readonly IRacIzvSender _racIzvSender; // ovdje odgovaramo
        private readonly IRacIzv2OeSender _racIzv2OeSender; // ovdje saljemo zahtjeve prema OE
        /// <summary>
        /// Subscription ids, kept so that Dispose can unsubscribe them.
        /// </summary>
        private readonly List<Guid> _subscriptions; // MessageHub lista pretplata

        /// <summary>
        /// Null until PrepareStorage runs; every enqueue, recovery and sent handler dereferences
        /// it.
        /// </summary>
        private ICezihWsRepository _storage;
        /// <summary>
        /// Set only by StartRecovery; RunRacIzv continues from it.
        /// </summary>
        private Task _recoveryTask;

        private bool _disposed;

        public RacIzvCallCentre(IFenmeNexWsContext context, IMessageHub messageHub, IIpcClient ipcClient, IRmqConnector rmqConnector, IRmqAckSender rmqReceiverAckSender)
        {
            _context = context;
            _logger = _context.Logger;
            _messageHub = messageHub;
            _ipcClient = ipcClient;
            _rmqConnector = rmqConnector;
            _rmqReceiverAckSender = rmqReceiverAckSender;

            _subscriptions = new List<Guid>();

            // With a smart card the certificate comes from the card, otherwise from the context's
            // user certificate.
            X509Certificate2 certificate = _context.SmartCardType != SmartCardType.None
                ? _context.SmartCard.GetX509Certificate2(false)
                : _context.UserCertificate;
            _racIzvWsClient = new RacIzvWsClient(_logger, _context.RacuniWsUri, certificate);
            _racIzv2OeSender = new RacIzv2oeSender(_context.StationId, _context.MaxContentSize, new FileSplitter(_logger),
                _rmqConnector, _logger, _context.AlmReporter, _messageHub, _context.MainCancellationToken);
            // The components get methods of this class as callbacks: RacIzvSender hands its
            // results to EnqueueResponse, and the receiver below hands requests to EnqueueRequest.
            _racIzvSender = new RacIzvSender(_messageHub, new FilePartsJoiner(_logger), _racIzvWsClient,
                EnqueueResponse, _rmqConnector, _logger, _context.AlmReporter, _context.MainCancellationToken);
            _oe2RacIzvReceiver = new Oe2RacIzvReceiver(_context.UserId, _context.CachePath, EnqueueRequest,
                _rmqReceiverAckSender, _logger, _context.AlmReporter, _messageHub);

            // Messages coming from the OE are routed to the receiver, and acks for responses sent
            // to the OE go to the sender, so the connector calls into these objects.
            _rmqConnector.SetOe2RacIzvHeaderAction(_oe2RacIzvReceiver.OnOe2RacIzvHeader);
            _rmqConnector.SetOe2RacIzvContentAction(_oe2RacIzvReceiver.OnOe2RacIzvContent);

            _rmqConnector.SetRacIzv2oeHeaderAckAction(_racIzv2OeSender.OnHeaderAck);
            _rmqConnector.SetRacIzv2oeContentAckAction(_racIzv2OeSender.OnContentAck);

            // A request received from the OE is reported over IPC as an OeRac event.
            _subscriptions.Add(_messageHub.Subscribe<ReceivedRacIzvFromOe>(message =>
                _ipcClient.SendCytaviaEvent(CytaviaEventCategory.RacunId, (CytaviaEventType)RacunEventType.OeRac,
                    DateTime.UtcNow, message.Last, CytaviaExitStatus.Ok,
                    message.RacIzvOp, string.Empty, $"UserId={message.UserId}", message.Id)));
            _subscriptions.Add(_messageHub.Subscribe<SentRacIzvResponseToOe>(message => SentResponseToOe(message)));
        }

        private void SentResponseToOe(SentRacIzvResponseToOe message)
        {
            string op = $"{nameof(RacIzvCallCentre)}.{nameof(SentResponseToOe)} id='{message.Id}'";
            // Only a failed lookup returns early. A record that is not found, or an update that
            // fails, is only logged, and the OeRacAcq event below is still sent.
            var storageResponse = _storage.FindResponseById(message.Id);
            if (storageResponse.Failure)
            {
                _logger.LogError(storageResponse.Error);
                return;
            }

            Response storageResp = storageResponse.Value;
            // A result with a blank Id stands for no matching record.
            if (string.IsNullOrWhiteSpace(storageResp.Id))
            {
                _logger.LogError($"{op} storage NEMA response. Ignoriram");
            }
            else
            {
                storageResp.SentToOeTs = DateTimeHelper.PyIsoDateTime(DateTime.UtcNow);
                _storage.UpdateResponse(storageResp)
                    .OnFailure(() =>
                        _logger.LogError($"{op} storage: NE mogu upisati da je response poslan. Ignoriram"))
                    .OnSuccess(() =>
                        _logger.LogDebug($"{op} response poslan"));
            }


            _ipcClient.SendCytaviaEvent(CytaviaEventCategory.RacunId, (CytaviaEventType)RacunEventType.OeRacAcq,
                DateTime.UtcNow, message.Last, CytaviaExitStatus.Ok,
                message.RacIzvOp.ToString(), string.Empty, $"UserId={message.UserId}", message.Id);
        }

        /// <summary>
        /// Metoda koja dodaje zahtjev u queue za obradu
        /// </summary>
        /// <param name="request">RacIzv_OE izvjestaj</param>
        /// <returns></returns>
        private Result EnqueueRequest(RacIzvRequest request)
        {
            // The storage keeps the whole request, so a request sent in parts is joined first.
            if (request.TotalParts > 1 && !new FilePartsJoiner(_logger).AssembleFile(request.MessageFolder, request.FileBase, request.AssembledFileName))
            {
                // A request that arrived in parts but cannot be joined is neither stored nor
                // queued.
                return Result.Fail($"{nameof(RacIzvCallCentre)}.{nameof(EnqueueRequest)} ne mogu sastaviti request {request.Id}");
            }

            // The request is written to storage before it is queued, so a failed write leaves it
            // unqueued.
            return _storage.WriteRequest(RacIzvStorageAdapter.CreateStorageRequest(request))
                .OnSuccess(() => _racIzvSender.EnqueueRequest(request))
                .OnFailure(() => _logger.LogError(
                    $"{nameof(RacIzvCallCentre)}.{nameof(EnqueueRequest)} NE MOGU dodati request {request.Id} u queue za obradu"));
        }

        /// <summary>
        /// Metoda koja dodaje response u queue za obradu
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private Result EnqueueResponse(RacIzvResponse response)
        {
            // Storage first, then the OE sender queue. Both failures log the same text, and a
            // response that was stored but not queued is left in storage.
            Result wr = _storage.WriteResponse(RacIzvStorageAdapter.CreateStorageResponse(response));
            if (wr.Failure)
            {
                _logger.LogError($"{nameof(RacIzvCallCentre)}.{nameof(EnqueueResponse)} NE " +
                                 $"MOGU dodati response {response.Id} u queue za obradu");
                return wr;
            }

            Result er = _racIzv2OeSender.EnqueueResponse(response);
            if (er.Failure)
            {
                _logger.LogError($"{nameof(RacIzvCallCentre)}.{nameof(EnqueueResponse)} NE " +
                                 $"MOGU dodati response {response.Id} u queue za obradu");
            }

            return er;
        }

        /// <summary>
        /// Metoda koja pokrece thread koji je zadužen za obradu zahtjeva za slanje RacIzv-a prema CEZIH-u
        /// (ovu metodu se ne ceka, vec je samo pokrene)
        ///
        /// uvjetno je potrebno prvo pokrenuti Recovery odgovora prema (PHP) OE-u, sto je razlog zasto cekamo completion recovery task-a
        /// </summary>
        /// <returns>Nista, samo se pokrene metoda</returns>
        public async Task RunRacIzv()
        {
            // _recoveryTask must have been set by StartRecovery. With OnlyOnRanToCompletion, a
            // recovery that was cancelled or threw cancels the continuation: RacIzvReady is not
            // published and the await throws. A recovery that returned false still counts as
            // completed, so the sender starts.
            await _recoveryTask
                .ContinueWith(_ =>
                {
                    _messageHub.Publish(new RacIzvReady());
                    _racIzvSender.Run();
                }, _context.MainCancellationToken, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Current)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Zaustavi metodu koja je zadužena za obradu zahtjeva za slanje RacIzv-a prema CEZIH-u
        /// </summary>
        public void StopRacIzv()
        {
            // Stops only RacIzvSender; the OE sender is stopped by its own Dispose.
            _racIzvSender.StopRacIzvSender();
        }

        private Task RecoverResponses()
        {
            // LongRunning asks for a dedicated thread. The result is true once the loop ends
            // without an exception, and false when the first lookup fails or an exception is
            // thrown.
            return Task.Factory.StartNew(() =>
            {
                DefaultConfigSimple.SetDefaultCurrentThreadName("DataRecovery");

                int queued = 0;
                try
                {
                    // The first lookup passes no exclusions.
                    var responseFind = _storage.FindUnsentResponse();
                    if (responseFind.Failure)
                    {
                        _logger.LogInfo(responseFind.Error);
                        return false;
                    }

                    Response storageResponse = responseFind.Value;

                    // The loop runs until the repository returns a record with an empty Id or has no
                    // unsent answer not yet queued: an answer stays unsent until the office acks it,
                    // so each lookup passes over the ones queued here, and each is queued once.
                    var queuedIds = new HashSet<string>();
                    while (!string.IsNullOrWhiteSpace(storageResponse.Id) && queuedIds.Add(storageResponse.Id))
                    {

                        // When queueing fails, the loop waits 10 ms and goes on. The Id is already
                        // in queuedIds, so it is not tried again in this run.
                        _racIzv2OeSender.EnqueueResponse(RacIzvStorageAdapter.CreateRacIzvResponse(storageResponse))
                            .OnFailure(() =>
                            {
                                _logger.LogError($"{nameof(RacIzvCallCentre)}.{nameof(RecoverResponses)} " +
                                                 $"NE MOGU dodati response {storageResponse.Id} u queue za obradu. " +
                                                 "Wait 10ms");
                                Task.Delay(10).Wait();
                            })
                            .OnSuccess(() => queued++);

                        // Passing queuedIds keeps the repository from returning the answers
                        // already queued here.
                        responseFind = _storage.FindUnsentResponse(queuedIds);
                        if (responseFind.Failure)
                        {
                            _logger.LogInfo(responseFind.Error);
                            break;
                        }

                        storageResponse = responseFind.Value;
                    }
                }
                catch (Exception e)
                {
                    _logger.LogException($"RecoverResponses sent={queued}", e);
                    return false;
                }

                _logger.LogStatus($"Recovery sent={queued}");
                return true;

            }, _context.MainCancellationToken, TaskCreationOptions.LongRunning, TaskScheduler.Current);
        }

        public CytaviaExitStatus PrepareStorage()
        {
            // Encryption is on unless the context sets IsDontEncrypt.
            _storage = new CezihWsRepository(_logger, "", "1M", 3, _context.DataPath, "CezihWsStorage", !_context.IsDontEncrypt, true, null, null);
            var r = _storage.Init();
            // On failure the process is told over IPC to stop with a local storage warning, an ALM
            // report is written, and the same status is returned.
            if (r.Failure)
            {
                _logger.LogError(r.Error);
                string errStorage = "Ne mogu inicijalizirati lokalni storage, lokacija: " + _context.DataPath;
                _ipcClient.SendStop(CytaviaExitStatus.RuntimeWarningLocalStorageInit, errStorage);
                _context.AlmReporter.WriteAlmReport(
                    errStorage,
                    AlmCategory.PhpOeClientFileHanderStorageFail, "", "", "");
                return CytaviaExitStatus.RuntimeWarningLocalStorageInit;
            }

            return CytaviaExitStatus.Ok;
        }

        public void StartRecovery()
        {
            // The null check makes a second call do nothing. The OE sender thread starts first, so
            // recovered responses are sent as soon as they are queued.
            if (_recoveryTask == null)
            {
                _racIzv2OeSender.Run();
                _recoveryTask = RecoverResponses();
            }
        }

        private CytaviaExitStatus FailedToInitStorage(Result result)
        {
            // Runs the same log, IPC stop and ALM steps as the failure branch of PrepareStorage,
            // for a given failed result.
            _logger.LogError(result.Error);
            string errStorage = "Ne mogu inicijalizirati lokalni storage, lokacija: " + _context.DataPath;
            _ipcClient.SendStop(CytaviaExitStatus.RuntimeWarningLocalStorageInit, errStorage);
            _context.AlmReporter.WriteAlmReport(
                errStorage,
                AlmCategory.PhpOeClientFileHanderStorageFail, "", "", "");
            return CytaviaExitStatus.RuntimeWarningLocalStorageInit;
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
        /// Ciscenje svih unmanaged resursa
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) { return; }

            // unregister MessageHub subscriptions
            foreach (Guid sub in _subscriptions)
            {
                // Unsubscribing first means no hub message reaches the handlers while the
                // components are torn down.
                _messageHub.Unsubscribe(sub);
            }

            StopRacIzv();

            // Only disposing true releases the components and sets _disposed; the Dispose of each
            // sender waits for its own thread.
            if (disposing)
            {
                _racIzvSender.GuardedDispose();
                _racIzv2OeSender.GuardedDispose();
                _logger.LogInfo($"{nameof(RacIzvCallCentre)}.{nameof(Dispose)} finished");

                _disposed = true;
            }
        }
    }
}
