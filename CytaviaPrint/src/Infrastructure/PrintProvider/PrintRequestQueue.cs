/*
 * Prints one printer's jobs one at a time on a dedicated thread. Producers add PrintTaskData to an
 * unbounded blocking queue through ProducePrintTask. The thread started by RunConsumer takes each
 * item, passes it to the print provider and publishes the result on the message hub. StopConsumer
 * closes the queue for adding, so the thread finishes the queued items and exits, and waits for it
 * to signal a ManualResetEvent. Dispose releases the event and the queue but does not stop the
 * thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Pelneto.Config;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.Log;
using CytaviaPrint.Infrastructure;
using CytaviaPrint.Print;
using CytaviaPrint.Stats;
using Easy.MessageHub;

namespace CytaviaPrint.Infrastructure.PrintProvider
{
  public class PrintRequestQueue : IPrintRequestQueue
  {
    /// <summary>
    /// The print provider holds the statistics; this property only exposes the provider's
    /// dictionary.
    /// </summary>
    public Dictionary<ReportTypeEnum, IStatsData> ReportStats => _printProvider.ReportStats;

    private bool _disposed;
    /// <summary>
    /// Volatile, so a second StopConsumer call on another thread sees that stopping has begun and
    /// returns at once.
    /// </summary>
    private volatile bool _stopStarted;
    private readonly BlockingCollection<PrintTaskData> _printTaskQueue;
    private readonly ManualResetEvent _runStopped;
    private CancellationToken _ct;
    private readonly IPrintProvider _printProvider;
    private readonly ILogger _logger;
    private readonly IAlmReportFileHandler _almReporter;
    private readonly IMessageHub _messageHub;
    private readonly string _queueName;

    public PrintRequestQueue(string name,
        IPrintProvider printProvider,
        IMessageHub messageHub, 
        ILogger logger,
        IAlmReportFileHandler almReporter,
        CancellationToken token)
    {
      _queueName = name;
      _printProvider = printProvider;
      _messageHub = messageHub;
      _ct = token;
      _logger = logger;
      _almReporter = almReporter;
      _printTaskQueue = new BlockingCollection<PrintTaskData>();
      _runStopped = new ManualResetEvent(false);
    }

    public bool ProducePrintTask(PrintTaskData request)
    {
      Preconditions.CheckNotNull(request, nameof(request));
      var op = $"PrintRequestQueue.ProducePrintTask {_queueName} ({request.FileName})";
      try
      {
        // The zero timeout never blocks the caller. A cancelled token throws here instead of
        // returning false.
        if (!_printTaskQueue.TryAdd(request, 0, _ct))
        {
          _logger.LogError($"{op} ne mogu dodati request za printanje u queue");
          return false;
        }
        _logger.LogDebug($"{op} dodan request za printanje u queue");
        return true;
      }
      catch (OperationCanceledException)
      {
        // After the shared token is cancelled the queue is closed for adding, and the request is
        // reported as not queued.
        _printTaskQueue.CompleteAdding();
      }
      return false;
    }
    public void RunConsumer()
    {
      var op = $"PrintRequestQueue.RunConsumer {_queueName}";
      // Each call starts another foreground thread on the same queue, and that thread keeps the
      // process alive until its loop ends.
      new Thread(() =>
      {
        DefaultConfigSimple.SetDefaultCurrentThreadName(op);
        _logger.LogDebug($"{op} started");
        while (!_ct.IsCancellationRequested && !_printTaskQueue.IsCompleted)
        {
          try
          {
            // Take blocks until an item arrives. It ends the loop by throwing
            // InvalidOperationException when the queue is empty and closed, or
            // OperationCanceledException when the token is cancelled.
            var printRequest = _printTaskQueue.Take(_ct);
            // Jobs print in queue order. PrintRequest catches its own exceptions, so a failed job
            // does not stop the thread.
            PrintRequest(printRequest);
          }
          catch (InvalidOperationException)
          {
            break;
          }
          catch (OperationCanceledException)
          {
            break;
          }
        }
        _runStopped.Set();
        _logger.LogDebug($"{op} stopped");

      }).Start();
    }

    public void StopConsumer()
    {
      if (_stopStarted == true)
      {
        return;
      }
      _stopStarted = true;
      var op = $"PrintRequestQueue.StopConsumer {_queueName}";
      _logger.LogDebug($"{op} requested");
      if (_printTaskQueue != null)
      {
        try
        {
          // Closing for adding, instead of cancelling, lets the consumer print everything already
          // queued before Take throws.
          _printTaskQueue.CompleteAdding();
        }
        catch (Exception ex)
        {
          _logger.LogException($"{op} PrintTaskQueue.CompleteAdding", ex);
        }
      }
      var runStoppedWasPulled = false;
      try
      {
        // Waits up to 5000 ms, then 1000 ms more if needed. A job still printing after that keeps
        // running, and the method returns anyway.
        runStoppedWasPulled = _runStopped.WaitOne(5000);
      }
      catch (Exception ex)
      {
        _logger.LogException($"{op} RunStopped.WaitOne 1st", ex);
      }
      if (!runStoppedWasPulled)
      {
        try
        {
          _runStopped.WaitOne(1000);
        }
        catch (Exception ex)
        {
          _logger.LogException($"{op} RunStopped.WaitOne 2nd", ex);
        }
      }
    }

    private void PrintRequest(PrintTaskData request)
    {
      var op = $"PrintRequestQueue.PrintRequest {_queueName}";
      _logger.LogDebug($"{op} start {request.FileName}");
      try
      {
        var landscape = request.PageOrientation == PageOrientation.Landscape;
        var printResult = _printProvider.Print(request.FileInfo, request.ReportType, _queueName, request.PaperName,
          landscape, request.PaperSourceName
        );
        // Only reached when Print returns; after an exception no PrintResultMessage is published.
        _messageHub.Publish(new PrintResultMessage
        {
          FileName = request.FileName,
          CreationTimeUtc = request.FileInfo.CreationTimeUtc,
          Result = printResult,
          QueueName = _queueName
        });
      }
      catch (Exception ex)
      {
        _logger.LogException($"{op} {request.FileName}", ex);
        _almReporter.WriteAlmReport(ex, AlmCategory.Err_Printing);
        return;
      }
      _logger.LogDebug($"{op} OK: {request.FileName}");
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    protected virtual void Dispose(bool disposing)
    {
      if (_disposed == true)
      {
        return;
      }
      if (disposing)
      {
        var op = $"PrintRequestQueue.Dispose {_queueName}";
        // Releases the event and the queue without stopping the consumer thread first.
        _runStopped.GuardedDispose();
        _printTaskQueue.GuardedDispose();
        _logger.LogInfo($"{op} finished");
        _disposed = true;// Indicate that the instance has been disposed.
      }
    }
  }

}
