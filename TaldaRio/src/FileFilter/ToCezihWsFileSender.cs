/*
 * Runs one background thread that drains a queue of Oe2CezihRequest items. For each request, its
 * parts are joined into one file, then the comma-separated filters named in FileFilters run in
 * order. The request goes to the next-action delegate only if every step succeeds. EnqueueFileTask
 * is the producer and Run starts the consumer; both share the blocking queue, the cancellation
 * token and the _runStopped event. Failures are reported through some mix of an RMQ error code, a
 * log entry and an ALM report. Dispose completes the queue and waits for the thread before it
 * releases the queue and the event.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Signature;
using TaldaRio.Infrastructure;
using TaldaRio.Infrastructure.Rabbit;
using Easy.MessageHub;

namespace TaldaRio.FileFilter
{
    public class ToCezihWsFileSender : IToCezihWsFileSender
    {
        /// <summary>
        /// ALM categories for signing, assembly and unknown-filter failures, in that order.
        /// </summary>
        const AlmCategory SignFileAlmCategory = (AlmCategory)320;
        const AlmCategory AssembleFileAlmCategory = (AlmCategory)513;
        const AlmCategory UnknownFilterAlmCategory = (AlmCategory)2064;

        readonly IDigitalSignature _digitalSignature;
        readonly ManualResetEvent _runStopped; // Event each sender sets when it is stopped.

        /// <summary>
        /// Unbounded queue: EnqueueFileTask adds to it and the Run thread takes from it.
        /// CompleteAdding ends the worker loop once the queue is empty.
        /// </summary>
        readonly BlockingCollection<Oe2CezihRequest> _fileTaskQueue;
        readonly IFilePartsJoiner _fileAssembler;
        /// <summary>
        /// Receives each fully processed request; the worker loop ignores the Result it returns.
        /// </summary>
        readonly Func<Oe2CezihRequest, Result> _nextAction;
        readonly IRmqConnector _rmqConnector;
        bool _disposed;
        CancellationToken _ct;
        readonly ILogger _logger;
        readonly IAlmReportFileHandler _almReporter;
        /// <summary>
        /// Maps a filter name to its handler. The default string comparer is used, so names must
        /// match exactly and by case; "PKCS7", for example, is unknown.
        /// </summary>
        readonly Dictionary<string, Func<Oe2CezihRequest, bool>> _knownFilters;
        readonly IMessageHub _messageHub;

        public ToCezihWsFileSender(IMessageHub messageHub, IDigitalSignature digitalSignature, IFilePartsJoiner fileAssembler,
            Func<Oe2CezihRequest, Result> nextAction, IRmqConnector rmqConnector, ILogger logger,
            IAlmReportFileHandler almReporter, CancellationToken ct)
        {
            _messageHub = messageHub;
            _digitalSignature = digitalSignature;
            _fileAssembler = fileAssembler;
            _nextAction = nextAction;
            _rmqConnector = rmqConnector;
            _ct = ct;
            _logger = logger;
            _almReporter = almReporter;
            _fileTaskQueue = new BlockingCollection<Oe2CezihRequest>();
            _runStopped = new ManualResetEvent(false);
            _knownFilters = new Dictionary<string, Func<Oe2CezihRequest, bool>>
                            {
                                [FileFilterConvention.Pkcs7Name] = SignMessage
                            };
        }

        /// <summary>
        /// Starts the worker thread and returns at once. Each call starts another thread that
        /// consumes the same queue, and all of them set the same _runStopped event.
        /// </summary>
        public void Run()
        {
            var op = $"{nameof(ToCezihWsFileSender)}.{nameof(Run)}";

            var thrd = new Thread(() =>
            {
                _logger.LogDebug($"{op} started");
                // Stops when the token is cancelled or the queue is completed and empty. Take also
                // throws in those cases, and the catches below turn that into a break.
                while (!_ct.IsCancellationRequested && !_fileTaskQueue.IsCompleted)
                {
                    try
                    {
                        var request = _fileTaskQueue.Take(_ct);
                        if (AssembleFile(request))
                        {
                            // A cancellation seen after assembly ends the thread at once, before
                            // the filters run and without reaching the shutdown block after the
                            // loop.
                            if (_ct.IsCancellationRequested)
                                return;

                            if (ApplyFilters(request)) // daje na kraju .p7m = potpis 
                                _nextAction.Invoke(request); // stavlja u red za slanje ka cezihWS
                        }
                    }
                    catch (ObjectDisposedException) { break; }
                    catch (InvalidOperationException) { break; }
                    catch (OperationCanceledException) { break; }
                }

                // Runs after the loop ends. If the token was not cancelled, the loop stopped
                // because the queue was completed or disposed, so a QuitRequest is published on
                // the message hub. After that, the event StopOe2CwsFile waits on is set.
                try
                {
                    if (_ct.IsCancellationRequested == false) // sam se odvezao/ugasio
                        _messageHub.Publish(new QuitRequest());

                    _runStopped.Set();
                }
                catch (ObjectDisposedException) { }
                _logger.LogDebug($"{op} stopped");
            });
            thrd.Name = $"{op}.Thread";
            thrd.Start();
        }

        /// <summary>
        /// Handler for the pkcs7 filter. It names the output by appending .p7m to the assembled
        /// file, so data.xml becomes data.xml.p7m, and signs into that file. ActualFileName is set
        /// before signing, so it holds the .p7m name even if signing throws. Any exception is
        /// reported and turned into false, which makes ApplyFilters stop.
        /// </summary>
        bool SignMessage(Oe2CezihRequest request)
        {
            var op = $"{nameof(ToCezihWsFileSender)}.{nameof(SignMessage)} {request.AssembledFileName}";
            _logger.LogInfo($"{op} Start signing");
            try
            {
                request.ActualFileName = request.AssembledFileName + ".p7m";
                _digitalSignature.SignFile(request.AssembledFileName, request.ActualFileName);
            }
            catch (Exception e)
            {
                var errm = $"{op} Ne mogu potpisati datoteku (id={request.Id}, name={request.FileName})";
                _rmqConnector.SendError(FenmeNexWsErrors.CantSignFile, errm);
                _logger.LogException(errm, e);
                _almReporter.WriteAlmReport(errm, SignFileAlmCategory);
                return false;
            }
            _logger.LogInfo($"{op} Signing OK: {request.ActualFileName}");
            return true;
        }

        /// <summary>
        /// Completes the queue so the worker leaves its loop after draining it. It then waits up to
        /// 5 s for _runStopped and, if the event is not set, up to 1 s more; the thread itself is
        /// never forced to end.
        /// </summary>
        void StopOe2CwsFile()
        {
            var op = $"{nameof(ToCezihWsFileSender)}.{nameof(StopOe2CwsFile)}";
            _logger.LogDebug($"{op} requested");


            if (_fileTaskQueue != null)
            {
                try
                {
                    _fileTaskQueue.CompleteAdding();
                }
                catch (ObjectDisposedException) { }
                catch (Exception e)
                {
                    // Errors whose message mentions disposal are treated like
                    // ObjectDisposedException and are not logged.
                    if (e.Message.Contains("disposed") == false) _logger.LogException($"{op} {nameof(Oe2CezihRequest)}.CompleteAdding", e);
                }
            }

            var stopped = false;

            try
            {
                stopped = _runStopped.WaitOne(5000);
            }
            catch (ObjectDisposedException) { }
            catch (Exception e)
            {
                // A closed handle means the event is already released, so there is nothing left to
                // wait on.
                if (e.Message == "Safe handle has been closed") return;
                _logger.LogException($"{op} _runStopped.WaitOne 1st", e);
            }

            if (stopped == false)
            {
                try
                {
                    _runStopped.WaitOne(1000);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Joins the parts only when TotalParts is above 1; with 0 or 1 it returns true without
        /// touching any files. A failed join sends CantAssembleFile and an ALM report, then returns
        /// false, so the request is never forwarded.
        /// </summary>
        bool AssembleFile(Oe2CezihRequest request)
        {
            if (request.TotalParts > 1)
            {
                var op = $"{nameof(ToCezihWsFileSender)}.{nameof(AssembleFile)}";
                _logger.LogDebug($"{op} start: {request.AssembledFileName}");

                if (!_fileAssembler.AssembleFile(request.TempFolder, request.FileBase, request.AssembledFileName))
                {
                    var errm = $"{op} Ne mogu sastaviti datoteku (id={request.Id}, name={request.FileName})";
                    _rmqConnector.SendError(FenmeNexWsErrors.CantAssembleFile, errm);
                    _almReporter.WriteAlmReport(errm, AssembleFileAlmCategory);
                    return false;
                }
                _logger.LogDebug($"{op} ok: {request.AssembledFileName}");
            }

            return true;
        }

        /// <summary>
        /// Runs each comma-separated filter in the listed order on the same request, so later
        /// filters see fields that earlier ones set. A null or blank FileFilters means no
        /// filtering. Blank entries are skipped and names are not trimmed: "pkcs7," runs one
        /// filter, while " pkcs7" counts as unknown and stops processing. The first unknown name,
        /// false return or exception makes it return false.
        /// </summary>
        bool ApplyFilters(Oe2CezihRequest request)
        {
            if (string.IsNullOrWhiteSpace(request.FileFilters))
                return true;
            var op = $"{nameof(ToCezihWsFileSender)}.{nameof(ApplyFilters)}";

            var filters = new List<string>(request.FileFilters.Split(FileFilterConvention.SpecDelimiter));

            foreach (var filter in filters)
            {
                // Cancellation is checked before each filter, so a long list stops early.
                if (_ct.IsCancellationRequested)
                    return false;

                if (!string.IsNullOrWhiteSpace(filter))
                {
                    if (!_knownFilters.TryGetValue(filter, out var knownFilterHandler))
                    {
                        var errm = $"{op}: nepoznat filter='{filter}'. Prekidam obradu datoteke !";
                        _rmqConnector.SendError(FenmeNexWsErrors.UnknownFileFilter, errm);
                        _almReporter.WriteAlmReport(errm, UnknownFilterAlmCategory);
                        return false;
                    }

                    try
                    {
                        if (!knownFilterHandler(request)) // kill current cycle ?
                            return false;
                    }
                    catch (CryptographicException cpex)
                    {
                        var errm = $"{op}: filter='{filter}' exception {cpex.Message}. Prekidam obradu datoteke !";
                        // For this one message, the full exception is logged once more under the
                        // bare op name.
                        if (cpex.Message.Contains("the context was acquired as silent"))
                            _logger.LogException(op, cpex); // full exception

                        _rmqConnector.SendError(FenmeNexWsErrors.CantApplyFilter, errm);
                        _logger.LogException(errm, cpex);
                        return false;
                    }
                    catch (Exception ex)
                    {
                        var errm = $"{op}: filter='{filter}' exception {ex.Message}. Prekidam obradu datoteke !";
                        _rmqConnector.SendError(FenmeNexWsErrors.CantApplyFilter, errm);
                        _logger.LogException(errm, ex);
                        return false;
                    }

                }
            }
            return true;
        }

        /// <summary>
        /// Producer side of the queue, where a null request is ignored and reported as success.
        /// TryAdd with a timeout of 0 does not wait, but once the queue is completed it throws
        /// InvalidOperationException, which reaches the caller. On cancellation the queue is
        /// completed so the worker winds down, and false is returned.
        /// </summary>
        public bool EnqueueFileTask(Oe2CezihRequest request)
        {
            if (request == null)
                return true;

            try
            {
                return _fileTaskQueue.TryAdd(request, 0, _ct);
            }
            catch (OperationCanceledException)
            {
                _logger.LogError($"{nameof(ToCezihWsFileSender)}.{nameof(EnqueueFileTask)} rad se prekida. Ne mogu obraditi datoteku {request.FileName}");
                _fileTaskQueue.CompleteAdding();
            }

            return false;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stops the worker first, so the thread has ended, or been waited on, before its event and
        /// queue are released. _disposed is set only on the disposing path, so after a call with
        /// false a later call runs the stop again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {

            if (_disposed == true) return;

            StopOe2CwsFile();

            if (disposing)
            {
                _runStopped.GuardedDispose();
                _fileTaskQueue.GuardedDispose();
                _logger.LogInfo($"{nameof(ToCezihWsFileSender)}.{nameof(Dispose)} finished");
                _disposed = true;
            }
        }
    }
}
