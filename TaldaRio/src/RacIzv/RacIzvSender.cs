/*
 * Runs a single worker thread that takes queued RacIzv requests and calls the matching web-service
 * operation. Three operations send a document: ZaprimanjeRacuna, ZaprimanjeIzvjestaja and
 * PromjenaPostojecegIzvjestaja. For these the worker first joins the file parts if there are
 * several, then reads the assembled file. The two status operations send only SifraUstanove or
 * IzvjestajId. A successful result is wrapped in a RacIzvResponse and handed to the
 * enqueueResponse callback; a failed one is only logged. StopRacIzvSender closes the queue and
 * waits on _runStopped for the thread to finish, and Dispose calls it before releasing the queue
 * and the event.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Pelneto.CezihWebServices;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Log;
using TaldaRio.Infrastructure;
using TaldaRio.Infrastructure.Rabbit;
using Easy.MessageHub;
using static System.Globalization.CultureInfo;

namespace TaldaRio.RacIzv;

public class RacIzvSender : IRacIzvSender, System.IDisposable
{
    /// <summary>
    /// Unbounded, so EnqueueRequest never has to wait for space. The worker thread is its only
    /// consumer.
    /// </summary>
    private readonly BlockingCollection<RacIzvRequest>  _racIzvRequestQueue;
    private readonly IMessageHub                        _messageHub;
    private readonly IRacIzvWsClient                    _racIzvWsClient;
    private readonly IFilePartsJoiner                   _fileAssembler;
    /// <summary>
    /// Receives every successful response; whatever Result it returns is not inspected here.
    /// </summary>
    private readonly System.Func<RacIzvResponse, Result> _enqueueResponse;
    private readonly IRmqConnector                      _rmqConnector;
    private readonly ILogger                            _logger;
    private readonly IAlmReportFileHandler              _almReporter;
    private readonly CancellationToken                  _ct;
    /// <summary>
    /// Starts unsignalled and is set once, as the worker thread exits; StopRacIzvSender waits on
    /// it.
    /// </summary>
    private readonly ManualResetEvent                   _runStopped;
    private bool _disposed;

    public RacIzvSender(
        IMessageHub                     messageHub,
        IFilePartsJoiner                fileAssembler,
        IRacIzvWsClient                 racIzvWsClient,
        System.Func<RacIzvResponse, Result> enqueueResponse,
        IRmqConnector                   rmqConnector,
        ILogger                         logger,
        IAlmReportFileHandler           almReporter,
        CancellationToken               ct
        )
    {
        _messageHub      = messageHub;
        _fileAssembler   = fileAssembler;
        _racIzvWsClient  = racIzvWsClient;
        _enqueueResponse = enqueueResponse;
        _rmqConnector    = rmqConnector;
        _ct              = ct;
        _logger          = logger;
        _almReporter     = almReporter;

        _racIzvRequestQueue = new   BlockingCollection<RacIzvRequest>();
        _runStopped         = new   ManualResetEvent(false);
    }

    /// <summary>
    /// Returns immediately after starting the thread. Requests enqueued before Run simply wait in
    /// the queue until the thread takes them.
    /// </summary>
    public void Run()
    {
        const string op = nameof(RacIzvSender) + "." + nameof(Run);

        var thread = new Thread(() =>
        {
            _logger.LogDebug(op + " started");

            // IsCompleted turns true only after CompleteAdding and once the queue is empty, so a
            // stop request still lets requests already queued be processed.
            while (!_ct.IsCancellationRequested && !_racIzvRequestQueue.IsCompleted)
                try
                {
                    // Blocks until an item arrives. It throws InvalidOperationException if the
                    // queue is completed while waiting, and OperationCanceledException on
                    // cancellation; both end the loop through the catch blocks below.
                    var request = _racIzvRequestQueue.Take(_ct);

                    string assembledFileContents = string.Empty;

                    if (request.RacIzvOp == RacIzvOp.ZaprimanjeRacuna ||
                        request.RacIzvOp == RacIzvOp.ZaprimanjeIzvjestaja ||
                        request.RacIzvOp == RacIzvOp.PromjenaPostojecegIzvjestaja)
                    {
                        if (!AssembleFile(request))
                        {
                            // AssembleFile has already reported the failure, so the request is
                            // dropped and no response is produced.
                            continue;
                        }

                        // Avoids a web-service call if shutdown was requested during the file
                        // join; the loop condition then ends the loop.
                        if (_ct.IsCancellationRequested)
                            continue;

                        try
                        {
                            // For a single-part request no joining happens, so the file at
                            // AssembledFileName must already exist when it is read here.
                            assembledFileContents = request.AssembledFileName.ReadAllText();
                        }
                        catch (System.Exception ex) when (ex is IOException || ex is System.UnauthorizedAccessException)
                        {
                            // A read failure is only logged; the request is dropped and no
                            // response is enqueued.
                            _logger.LogError(op + $" Ne mogu procitati datoteku (id={request.Id}, name={request.FileName}): " + ex.Message);
                            continue;
                        }
                    }

                    Result<ICezihWsResult>? result = null;

                    // The status operations use only SifraUstanove or IzvjestajId, and
                    // assembledFileContents stays empty for them.
                    switch (request.RacIzvOp)
                    {
                        case RacIzvOp.ZaprimanjeRacuna:
                            result = _racIzvWsClient.ZaprimanjeRacuna(assembledFileContents);
                            break;
                        case RacIzvOp.StatusRacuna:
                            result = _racIzvWsClient.StatusRacuna(request.SifraUstanove);
                            break;
                        case RacIzvOp.ZaprimanjeIzvjestaja:
                            result = _racIzvWsClient.ZaprimanjeIzvjestaja(assembledFileContents);
                            break;
                        case RacIzvOp.StatusIzvjestaja:
                            result = _racIzvWsClient.StatusIzvjestaja(request.IzvjestajId);
                            break;
                        case RacIzvOp.PromjenaPostojecegIzvjestaja:
                            result = _racIzvWsClient.PromjenaPostojecegIzvjestaja(assembledFileContents);
                            break;
                        // An operation not listed here is skipped silently: nothing is logged and
                        // no response is produced.
                        default:
                            continue;
                    }

                    // On success the response combines the request's identifiers with the
                    // web-service outcome; on failure only the error text is logged.
                    result
                        .OnSuccess(() => _enqueueResponse(RacIzvResponse.Create(request, result.Value)))
                        .OnFailure(() => _logger.LogError(result.Error));
                }
                catch (System.InvalidOperationException )
                {
                    break;
                }
                catch (System.OperationCanceledException)
                {
                    break;
                }

            // Reached without cancellation only when the queue was completed, for example through
            // StopRacIzvSender, and in that case a QuitRequest is announced on the hub.
            if (!_ct.IsCancellationRequested)
            {
                _messageHub.Publish(new QuitRequest());
            }

            // Releases StopRacIzvSender's wait. This happens before the final log line, so a
            // waiting caller may continue before "stopped" is written.
            _runStopped.Set();

            _logger.LogDebug(op + " stopped");
        })
        {
            // A new Thread is a foreground thread by default, so it keeps the process alive until
            // the loop ends.
            Name   = op + ".Thread",
        };

        // start a parallel thread
        thread.Start();
    }

    /// <summary>
    /// Joins parts only when TotalParts is greater than 1. A request with TotalParts 1 returns true
    /// without any file work, while one with TotalParts 3 has its fragments (matched by FileBase in
    /// MessageFolder) joined into AssembledFileName. On failure it sends ERR_CANT_ASSEMBLE_FILE
    /// over RabbitMQ, writes an ALM report in the Datastore category with empty extra fields and a
    /// default timestamp, and returns false.
    /// </summary>
    private bool AssembleFile(RacIzvRequest request)
    {
        const string op = nameof(RacIzvSender) + "." + nameof(AssembleFile);

        // ako je poruka jedina (nije split na vise dijelova), nag nema spajanja
        if (request.TotalParts > 1)
        {
            _logger.LogDebug(op + " start: " + request.AssembledFileName);

            // trebam paste all fragment files into one file in message folder
            if (!_fileAssembler.AssembleFile((request.MessageFolder), request.FileBase, request.AssembledFileName))
            {
                string emsg = op + $" Ne mogu sastaviti datoteku (id={request.Id}, name={request.FileName})";
                _rmqConnector.SendError("ERR_CANT_ASSEMBLE_FILE", emsg);
                _almReporter.WriteAlmReport(emsg, AlmCategory.Datastore, "", "", "", default(System.DateTimeOffset));
                return false;
            }

            _logger.LogDebug(op + " ok: " + request.AssembledFileName);
        }

        return true;
    }

    /// <summary>
    /// A zero timeout means the call never waits. Cancellation and a disposed queue are turned into
    /// failed Results instead of exceptions.
    /// </summary>
    public Result EnqueueRequest(RacIzvRequest request)
    {
        try
        {
            return _racIzvRequestQueue.TryAdd(request, 0, _ct)
                ? Result.Ok()
                : Result.Fail(
                    $"RacIzvSender ne mogu dodati response {request.Id} u queue"
                );
        }
        catch (System.OperationCanceledException)
        {
            return Result.Fail(
                $"RacIzvSender ne mogu dodati response {request.Id} u queue, gasim se"
            ); 
        }
        catch (System.ObjectDisposedException)
        {
            return Result.Fail(
                $"RacIzvSender ne mogu dodati response {request.Id} u queue, gotov je rad"
            );
        }
    }

    /// <summary>
    /// Closes the queue to new requests, then waits up to 5000 ms, and if needed another 1000 ms,
    /// for the worker to set _runStopped. It returns after at most about 6 s whether or not the
    /// thread has finished.
    /// </summary>
    public void StopRacIzvSender()
    {
        string op = nameof(RacIzvSender) + "." + nameof(StopRacIzvSender);

        _logger.LogDebug(op + " requested");

        if (_racIzvRequestQueue != null)
        {
            try
            {
                // A disposed queue means shutdown has already happened, so there is nothing to
                // wait for.
                _racIzvRequestQueue.CompleteAdding();
            }
            catch (System.ObjectDisposedException)
            {
                return;
            }
        }
            
        bool signaled = false;

        try
        {
            signaled = _runStopped.WaitOne(5000);
        }
        catch (System.ObjectDisposedException) 
        {
            return;
        }
        catch (System.Threading.AbandonedMutexException) 
        {
            return; // The wait completed because a thread exited without releasing a mutex. This exception is not thrown on Windows 98 or on Windows Millennium Edition.
        }
        catch (System.InvalidOperationException) 
        {
            return; // This instance already has an open handle. Only one open handle per instance is supported.
        }

        if (!signaled)
        {
            try
            {
                // The result of this second wait is ignored, and the method returns either way.
                _runStopped.WaitOne(1000);
            }
            catch (System.ObjectDisposedException) 
            {} // manual reset event already disposed, nothing to do
            catch (System.Threading.AbandonedMutexException) 
            {
                       // The wait completed because a thread exited without releasing a mutex. This exception is not thrown on Windows 98 or on Windows Millennium Edition.
            }
            catch (System.InvalidOperationException) 
            {
                // This instance already has an open handle. Only one open handle per instance is supported.
            }
        }
    }

    #region Implementation of IDisposable

    public void Dispose()
    {
        Dispose( true );
        System.GC.SuppressFinalize( this );
    }

    /// <summary>
    /// Guarded by _disposed so a repeated call does nothing. StopRacIzvSender runs before the
    /// handles are disposed so the worker can still set _runStopped and finish with the queue.
    /// </summary>
    protected virtual void Dispose ( bool disposing )
    {
        if ( this._disposed )
            return;

        StopRacIzvSender();

        if ( disposing )
        {
            _runStopped.GuardedDispose();
            _racIzvRequestQueue.GuardedDispose();

            _logger.LogInfo(nameof(RacIzvSender) + ".Dispose finished");
            _disposed = true;
        }
    }

    #endregion
}
