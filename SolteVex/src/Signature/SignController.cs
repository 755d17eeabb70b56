using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using SolteVex.Infrastructure.RabbitMq;
using Pelneto.Log;
using Pelneto.Signature;
using System;
using System.Collections.Concurrent;
using System.Threading;
using Pelneto.Exceptions;
using Easy.MessageHub;
using Pelneto.InternalMessages;
using SolteVex.Infrastructure;

namespace SolteVex.Signature
{
  // Handles signing requests.
  // Requests are enqueued (SolteVex can accept multiple requests at once) and processed one by one in FIFO order:
  // - parts of a file are assembled when the request has more than one part,
  // - the assembled file is signed (.p7m),
  // - the signed request is handed over for sending.
  public class SignController : ISignController, IDisposable
  {
    private readonly IDigitalSignature _digitalSignature;
    private readonly BlockingCollection<SignTaskData> _signTaskQueue;
    private readonly ManualResetEvent _runStopped;
    private readonly IFilePartsJoiner _fileAssembler;
    private readonly Func<SignTaskData, bool> _enqueueSend;
    private readonly IRmqConnector _solteVexConnector;
    private readonly CancellationToken _ct;
    private readonly ILogger _logger;
    private readonly IAlmReportFileHandler _almReporter;
    private readonly IMessageHub _messageHub;
    private bool _disposed = false;
    private volatile bool _stopStarted;

    public SignController(IMessageHub messageHub,
      IDigitalSignature digitalSignature, IFilePartsJoiner fileAssembler, Func<SignTaskData, bool> enqueueSendAction, IRmqConnector solteVexConnector, 
      ILogger logger, IAlmReportFileHandler almReporter, CancellationToken ctsToken)
    {
      _messageHub = messageHub;
      _digitalSignature = digitalSignature;
      _fileAssembler = fileAssembler;
      _enqueueSend = enqueueSendAction;
      _solteVexConnector = solteVexConnector;
      _ct = ctsToken;
      _logger = logger;
      _almReporter = almReporter;
      _signTaskQueue = new BlockingCollection<SignTaskData>();
      _runStopped = new ManualResetEvent(false);
    }

    public bool EnqueueSignTask(SignTaskData request)
    {
      Preconditions.CheckNotNull(request, nameof(request));
      _ct.ThrowIfCancellationRequested();
      if (_stopStarted)
        return false;
      try
      {
        // The queue is unbounded, so a zero timeout never makes the caller wait.
        return _signTaskQueue.TryAdd(request, 0, _ct);
      }
      catch (OperationCanceledException)
      {
        _logger.LogError("Rad se prekida. Ne mogu obraditi datoteku " + request.FileName);
        // Marking the queue complete lets the Run loop exit through IsCompleted once it has
        // drained.
        _signTaskQueue.CompleteAdding();
        return false;
      }
    }

    public void Run()
    {
      const string op = "SignController.Run";
      new Thread(() =>
      {
        _logger.LogDebug(op + " started");
        while (!_ct.IsCancellationRequested && !_signTaskQueue.IsCompleted)
        {
          try
          {
            var request = _signTaskQueue.Take(_ct); // blocks until a request is available
            // Take can return an item in the same moment cancellation is requested. Checking again
            // keeps a request from being signed after cancellation.
            if (_ct.IsCancellationRequested)
              break;
            SignMessage(request);
          }
          catch (InvalidOperationException) // Dispose() was called before Take unblocked and got its element
          {
            break; // exit while loop
          }
          catch (OperationCanceledException)
          {
            break; // exit while loop
          }
          catch (Exception ex) when (ex is SmartCardException || ex is SmartCardChangedException)
          {
            // Already reported by SignMessage. Without the card nothing can be signed, so SolteVex is
            // stopped (NeedRestart); the requests still queued are drained meanwhile.
            _logger.LogException(op, ex);
            if (!_stopStarted)
              _messageHub.Publish(new NeedRestart(ex.Message));
          }
        }

        // QuitRequest is published only when the loop ended without cancellation, e.g. after Stop
        // completed the queue and it drained.
        if (_ct.IsCancellationRequested)
          _logger.LogDebug(op + " prekid rada (CancellationRequested).");
        else
          _messageHub.Publish(new QuitRequest());
        // This is set last, after the publish, so Stop's wait also covers the QuitRequest.
        _runStopped.Set();
        _logger.LogDebug(op + " stopped");
      })
      { Name = op + " Dispatcher Thread" }.Start();
    }

    private void Stop()
    {
      const string op = nameof(SignController) + "." + nameof(Stop);
      if (_stopStarted) return;
      _stopStarted = true;
      _logger.LogDebug(op + " requested");
      if (_signTaskQueue is not null)
      {
        try
        {
          _signTaskQueue.CompleteAdding(); // discard new enqueue-s, lets Run() loop to process all that remains in the queue
        }
        catch (Exception ex) { _logger.LogException(op + " SignTaskQueue.CompleteAdding", ex); }
      }
      var waitResult = false; // grace period to let SignTaskQueue drain
      // Stop waits at most 5000 + 1000 = 6000 ms in total. It returns either way and does not end
      // the worker thread.
      try { waitResult = _runStopped.WaitOne(5000); } // 5sec is max delay we can tolerate for Windows ServiceStop event before it calls Environment.Exit(0)
      catch (Exception ex) { _logger.LogException(op + " RunStopped.WaitOne 1st", ex); }
      if (!waitResult)
      { // if SignTaskQueue drain did not finish during grace time then give it one more second
        try { _runStopped.WaitOne(1000); }
        catch (Exception ex) { _logger.LogException(op + " RunStopped.WaitOne 2nd", ex); }
      }
    }

    private void SignMessage(SignTaskData request)
    {
      _ct.ThrowIfCancellationRequested();
      const string op = nameof(SignController) + "." + nameof(SignMessage);

      _logger.LogInfo(op + " start signing " + request.AssembledFileName);

      // Single-part requests skip assembly, so AssembledFileName must already name a file on disk.
      if (request.TotalParts > 1)
        if (!_fileAssembler.AssembleFile(request.TempFolder, request.FileBase, request.AssembledFileName))
        {
          string message = $"Ne mogu sastaviti datoteku (id={request.Id}, name={request.FileName})";
          _solteVexConnector.SendError("-1221", message);
          _almReporter.WriteAlmReport(message, AlmCategory.Code320, "", "", "", default, null, AlmReportEnum.Code257);
          // No signing and no send for this request. The Run loop continues with the next one.
          return;
        }

      // For example, "a.xml" becomes "a.xml.p7m".
      request.SignedFileName = request.AssembledFileName + ".p7m";
      try
      {
        _digitalSignature.SignFile(request.AssembledFileName, request.SignedFileName);
      }
      catch (SmartCardException ex)
      {
        string message = $"{op} Ne mogu potpisati datoteku (id={request.Id}, name={request.AssembledFileName}): {ex.Message}";
        _logger.LogException(message, ex);
        _solteVexConnector.SendError("-1222", message);
        _almReporter.WriteAlmReport(message, AlmCategory.Code320, "", "", "", default, null, AlmReportEnum.Code257);
        // SmartCardException and SmartCardChangedException are rethrown; the Run loop asks for a stop
        // (NeedRestart) and takes the next request. Any other signing failure is only reported,
        // and the next request is taken.
        throw;
      }
      catch (SmartCardChangedException ex)
      {
        string message = $"{op} Ne mogu potpisati datoteku (id={request.Id}, name={request.AssembledFileName}): {ex.Message}";
        _logger.LogException(message, ex);
        _solteVexConnector.SendError("-1222", message);
        _almReporter.WriteAlmReport(message, AlmCategory.Code320, "", "", "", default, null, AlmReportEnum.Code257);
        throw;
      }
      catch (Exception ex)
      {
        string message = $"{op} Ne mogu potpisati datoteku (id={request.Id}, name={request.AssembledFileName}): {ex.Message}";
        _logger.LogException(message, ex);
        _solteVexConnector.SendError("-1222", message);
        _almReporter.WriteAlmReport(message, AlmCategory.Code320, "", "", "", default, null, AlmReportEnum.Code257);
        // The signed file is not handed on for sending, and the queue moves to the next request.
        return;
      }
      _logger.LogInfo($"Signing OK: " + request.SignedFileName);

      _enqueueSend(request);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (_disposed)
        return;
      // Stop runs even when disposing is false. Once _stopStarted is set, later calls return at
      // once.
      Stop();
      if (disposing)
      {
        _runStopped.GuardedDispose();
        _signTaskQueue.GuardedDispose();
        _logger.LogInfo(nameof(SignController) + ".Dispose finished");
        // _disposed becomes true only on the disposing path.
        _disposed = true;
      }
    }
  }
}
