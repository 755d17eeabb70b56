/*
 * Sends response files to a RabbitMQ peer one at a time, each as a header message followed by
 * content chunks, waiting for a matching acknowledgement after every message. Callers queue files
 * with EnqueueResponse, and the thread started by Run takes them in order and passes each to
 * SendFile. The two ack handlers run on whichever thread delivers broker replies. They find the
 * transfer by id in _fileSendProgress, store the ack on it and set an event that SendFile is
 * blocked on. Dispose completes the queue, waits for the thread to finish, and only then frees the
 * queue and events.
 */
using Pelneto.Core.Alm;
using Pelneto.FailureHandling;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using FenmeNexWs;
using Easy.MessageHub;

namespace TaldaRio.Infrastructure.Rabbit
{
  public class RmqResponseSender : IRmqResponseSender, IDisposable
  {
    private readonly string _stationId;
    private readonly IRmqConventions _rmqConventions;
    private readonly IRmqConnector _rmqConnector;
    /// <summary>
    /// Unbounded queue of pending files. CompleteAdding lets the dispatcher thread drain the
    /// remaining items and then leave its loop.
    /// </summary>
    private readonly BlockingCollection<ToOeResponse> _filesToSend;
    /// <summary>
    /// Set by the dispatcher thread as it exits; StopSender and Dispose read it to learn whether
    /// the thread has finished.
    /// </summary>
    private readonly ManualResetEvent _runStopped;
    /// <summary>
    /// Shared by every transfer: only one dispatcher thread sends, so at most one header or chunk
    /// awaits an ack at a time.
    /// </summary>
    private readonly ManualResetEvent _headerAckReceived;
    private readonly ManualResetEvent _contentAckReceived;
    /// <summary>
    /// Transfers keyed by file id, so the ack handlers can find the ToOeResponse that SendFile is
    /// waiting on.
    /// </summary>
    private readonly ConcurrentDictionary<string, ToOeResponse> _fileSendProgress;
    private readonly IFileSplitter _fileSplitter;
    private readonly IAlmReportFileHandler _almReporter;
    private readonly IMessageHub _messageHub;
    private readonly ILogger _logger;
    private CancellationToken _ct;
    private bool _disposed;

    public RmqResponseSender(
      string stationId,
      IRmqConventions rmqConventions,
      IFileSplitter fileSplitter,
      IRmqConnector rmqConnector,
      ILogger logger,
      IAlmReportFileHandler almReporter,
      IMessageHub messageHub,
      CancellationToken ct)
    {
      _stationId = stationId;
      _rmqConventions = rmqConventions;
      _fileSplitter = fileSplitter;
      _rmqConnector = rmqConnector;
      _ct = ct;
      _logger = logger;
      _almReporter = almReporter;
      _messageHub = messageHub;
      _filesToSend = new BlockingCollection<ToOeResponse>();
      _runStopped = new ManualResetEvent(false);
      _headerAckReceived = new ManualResetEvent(false);
      _contentAckReceived = new ManualResetEvent(false);
      _fileSendProgress = new ConcurrentDictionary<string, ToOeResponse>();
    }

    public bool EnqueueResponse(ToOeResponse request)
    {
      // The collection has no capacity bound, so a zero timeout never refuses for lack of room; a
      // cancelled token throws here, and the method returns false.
      try { return _filesToSend.TryAdd(request, 0, _ct); } catch (OperationCanceledException) { }
      return false;
    }

    public void Run()
    {
      string method = $"{nameof(RmqResponseSender)}.{nameof(Run)}";
      Thread thread = new Thread(() =>
      {
        _logger.LogDebug($"{method} started");
        // IsCompleted turns true only after CompleteAdding and once the queue is empty, so items
        // already queued are still sent.
        while (!_ct.IsCancellationRequested && !_filesToSend.IsCompleted)
        {
          try
          {
            // Take throws InvalidOperationException when the queue is completed and empty, and
            // OperationCanceledException on cancellation; both leave the loop below.
            ToOeResponse fileData = _filesToSend.Take(_ct);
            
            Result res;
            try { res = SendFile(fileData); }
            catch (Exception exc) { _logger.LogException($"{method} SendFile", exc); res = Result.Fail(exc.Message); }
            if (res.Failure) {
              string errorMessage = res.Error;
              _logger.LogError(errorMessage);
              _almReporter.WriteAlmReport(errorMessage, AlmCategory.ERR_UNSPECIFIED, "", "", "");
              
              // ne mogu za svaki slučaj pokušati ponovo jer ne znam gdje je došlo do greške a moguće je pala konekcija
              // mogu samo obaviti daljnje slanje
            }
            // Runs after success and failure alike, so a late ack for this id is later logged as
            // an unknown transfer.
            DeleteFromQueue(fileData.Id);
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
        _logger.LogDebug($"{method} stopped");
      })
      { Name = method + " Dispatcher Thread" };
      thread.Start();
    }

    private void StopSender()
    {
      string method = $"{nameof(RmqResponseSender)}.{nameof(StopSender)}";
      _logger.LogDebug(method + " requested");
      if (_filesToSend != null)
      {
        // After this, the loop sends what is left in the queue and then exits, because Take throws
        // on the completed, empty queue.
        try { _filesToSend.CompleteAdding(); } catch (Exception) { }
      }
      bool stopOk = false;
      try
      {
        // Allows 5000 ms and then 1000 ms more. A long backlog can outlast both, and Dispose then
        // leaves its resources in place.
        stopOk = _runStopped.WaitOne(5000);
      }
      catch (ObjectDisposedException) { stopOk = true; } // ovo znači da je ManualResetEvent već disposed
      catch (Exception exc)
      {
        // A closed handle is treated as an already finished stop and is not logged.
        if (exc.Message == "Safe handle has been closed") return;
        _logger.LogError(method + " _runStopped.WaitOne 1st: " + exc.Message);
      }
      if (!stopOk)
      {
        try { _runStopped.WaitOne(1000); } catch (Exception) { }
      }
    }

    public void CezihWsFileHeaderAckAction(ResponseHeaderAck cezihWsFileHeaderAck)
    {
      cezihWsFileHeaderAck.CheckNotNull(nameof(cezihWsFileHeaderAck));
      // Only files that SendFile has registered and not yet removed are known; acks for anything
      // else are dropped.
      if (!_fileSendProgress.TryGetValue(cezihWsFileHeaderAck.Id, out ToOeResponse fileData))
      {
        string msg = $"{nameof(ResponseHeaderAck)} for unknown transfer. Ignoriram poruku. file_id: {cezihWsFileHeaderAck.Id}";
        _logger.LogError(msg);
        return;
      }
      if (cezihWsFileHeaderAck.UserId != fileData.UserId)
      {
        string msg = $"{nameof(ResponseHeaderAck)} UserId problem. Ignoriram poruku. File_name: {fileData.FileName} file_id: {fileData.Id}, request_user_id: {fileData.UserId}, ack_user_id: {cezihWsFileHeaderAck.UserId}";
        _logger.LogError(msg);
        return;
      }
      // Stores the ack even if it carries an ErrorCode; SendFile checks that once woken.
      fileData.Cws2oeResponseHeaderAckReceived = cezihWsFileHeaderAck;
      _headerAckReceived.Set();
    }

    public void CezihWsFileContentAckAction(ResponseContentAck cezihWsFileContentAck)
    {
      cezihWsFileContentAck.CheckNotNull(nameof(cezihWsFileContentAck));
      if (!_fileSendProgress.TryGetValue(cezihWsFileContentAck.Id, out ToOeResponse fileData))
      {
        string msg = $"{nameof(ResponseContentAck)} for unknown transfer. Ignoriram poruku. file_id: {cezihWsFileContentAck.Id}, part_id: {cezihWsFileContentAck.Part}";
        _logger.LogError(msg);
        return;
      }
      // Unlike the header ack, an error-coded content ack is not stored and does not set the
      // event, so SendFile sees that part as an ack timeout.
      if (!string.IsNullOrWhiteSpace(cezihWsFileContentAck.ErrorCode))
      {
        string msg = $"{nameof(ResponseContentAck)} Error from server problem. Ignoriram poruku. File_name: {fileData.FileName} file_id: {fileData.Id}, part_id: {cezihWsFileContentAck.Part}, error: {cezihWsFileContentAck.ErrorCode} {cezihWsFileContentAck.ErrorMessage}";
        _logger.LogError(msg);
        return;
      }
      if (cezihWsFileContentAck.UserId != fileData.UserId)
      {
        string msg = $"{nameof(ResponseContentAck)} UserId problem. Ignoriram poruku. File_name: {fileData.FileName} file_id: {fileData.Id}, part_id: {cezihWsFileContentAck.Part}, request_user_id: {fileData.UserId}, ack_user_id: {cezihWsFileContentAck.UserId}";
        _logger.LogError(msg);
        return;
      }
      // The part must parse as an integer because acks are stored by part number and read back
      // with chunk.ChunkNo.
      if (!int.TryParse(cezihWsFileContentAck.Part, out int partNo))
      {
        string msg = $"{nameof(ResponseContentAck)} Part format problem. Ignoriram poruku. File_name: {fileData.FileName} file_id: {fileData.Id}, part_id: {cezihWsFileContentAck.Part}";
        _logger.LogError(msg);
        _almReporter.WriteAlmReport(msg, AlmCategory.ERR_UNSPECIFIED, "", "", "");
        return;
      }

      // Stored before the event is set, so the woken SendFile finds the ack for its chunk.
      fileData.SetCws2oeResponseContentAckReceived(partNo, cezihWsFileContentAck);
      _contentAckReceived.Set();
    }

    private Result SendFile(ToOeResponse fileData)
    {
      string method = $"SendFile '{fileData.FileName}'";
      _logger.LogInfo($"{method} start");
      // Registered before the header is sent, so an ack that arrives at once is matched. A
      // repeated id overwrites the earlier entry.
      _fileSendProgress[fileData.Id] = fileData;

      // Drops content acks left from any earlier send of this same object.
      fileData.ClearCws2oeResponseContentAckReceived();

      FileInfoEx fInfo = new FileInfoEx(fileData.FileName);
      long fileSize = fInfo.Length;
      long partInt = fileSize / fileData.PartSize;
      if (partInt % fileData.PartSize > 0)
        partInt++;


      CezihWsFileHeader cezihWsFileHeader = new CezihWsFileHeader
      {
        CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow("Z"),
        StationId = _stationId,
        UserId = fileData.UserId,
        ProductVersion = "25.02.01",
        RuntimeEnvironment = _rmqConventions.RunEnvironment,
        Name = Path.GetFileName(fileData.FileName),
        Id = fileData.Id,
        Size = fileSize.ToString(CultureInfo.InvariantCulture),
        PartSize = fileData.PartSize.ToString(CultureInfo.InvariantCulture)
      };
      // Reset comes before the send, so a signal left from an earlier file cannot satisfy this
      // wait. An ack arriving before WaitOne still counts, because the event stays set.
      _headerAckReceived.Reset();
      Result sendResult = _rmqConnector.SendCezihWsFileHeader(cezihWsFileHeader);
      if (sendResult.Failure)
      {
        return sendResult;
      }
      bool isReceived = false;
      try
      {
        // Timeout is WaitOeHeaderAck, reported as milliseconds in the failure message; false means
        // no matching ack in time.
        isReceived = _headerAckReceived.WaitOne(_rmqConventions.WaitOeHeaderAck);
      }
      catch (Exception exc)
      {
        _logger.LogException($"{method} waitOn {nameof(ResponseHeaderAck)}", exc);
        return Result.Fail(exc.Message);
      }
      if (!isReceived)
      {
        return Result.Fail($"{method} stopped. {nameof(ResponseHeaderAck)} not received in {_rmqConventions.WaitOeHeaderAck} ms.");
      }
      // Reads the entry back by id; the ack handler wrote its ack onto that registered object.
      fileData = _fileSendProgress[fileData.Id];
      if (fileData.Cws2oeResponseHeaderAckReceived == null)
      {
        return Result.Fail($"{method} stopped. {nameof(ResponseHeaderAck)} is null ?!. file_id: {fileData.Id}");
      }
      ResponseHeaderAck reponseHeaderAck = fileData.Cws2oeResponseHeaderAckReceived;
      // A server error in the header ack stops the file before any content is sent.
      if (!string.IsNullOrWhiteSpace(reponseHeaderAck.ErrorCode))
      {
        return Result.Fail($"{method} stopped. {nameof(ResponseHeaderAck)} Error from server. file_id: {fileData.Id}, error: {reponseHeaderAck.ErrorCode} {reponseHeaderAck.ErrorMessage}");
      }
      // Stop-and-wait: the next chunk is sent only after the previous one is acknowledged, and any
      // failed chunk ends the whole file.
      foreach (FileChunk chunk in _fileSplitter.SplitFileToChunks(fileData.FileName, fileData.PartSize, fileData.DataHashType))
      {
        CezihWsFileContent fileContent = new CezihWsFileContent
        {
          CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow("Z"),
          StationId = _stationId,
          UserId = fileData.UserId,
          Id = fileData.Id,
          Part = chunk.ChunkNo.ToString(CultureInfo.InvariantCulture),
          Data = Convert.ToBase64String(chunk.Data()),
          Hash = chunk.Hash
        };
        // Reset per chunk so the ack of the previous part cannot release the wait for this one.
        _contentAckReceived.Reset();
        Result sendResult2 = _rmqConnector.SendCezihWsFileContent(fileContent);
        if (sendResult2.Failure)
        {
          return sendResult2;
        }
        bool isReceived2 = false;
        try
        {
          isReceived2 = _contentAckReceived.WaitOne(_rmqConventions.WaitOeContentAck);
        }
        catch (Exception exc)
        {
          _logger.LogException($"{method} waitOn {nameof(ResponseContentAck)}", exc);
          return Result.Fail(exc.Message);
        }
        if (!isReceived2)
        {
          return Result.Fail($"{method} stopped. {nameof(ResponseContentAck)} not received in {_rmqConventions.WaitOeContentAck} ms. File: {fileData.FileName}, id: {fileData.Id}, part_no: {chunk.ChunkNo}");
        }
        fileData = _fileSendProgress[fileData.Id];
        // Looked up by this chunk's number, so an ack stored for another part does not count as
        // this chunk's ack.
        ResponseContentAck reponseContentAck = fileData.GetCws2oeResponseContentAckReceived(chunk.ChunkNo);
        if (reponseContentAck == null)
        {
          return Result.Fail($"{method} stopped. {nameof(ResponseContentAck)} is null ?! id: {fileData.Id}, part_no: {chunk.ChunkNo}");
        }
        if (!string.IsNullOrWhiteSpace(reponseContentAck.ErrorCode))
        {
          return Result.Fail($"{method} stopped. {nameof(ResponseContentAck)} Error from server. id: {fileData.Id}, part_no: {chunk.ChunkNo}, error: {reponseContentAck.ErrorCode} {reponseContentAck.ErrorMessage}");
        }
      }
      // Published only after every chunk is acknowledged. Last is the time from the file's
      // creation to now, in UTC.
      _messageHub.Publish(new SentFileToOe { FileName = fileData.FileName, Id = fileData.Id, UserId = fileData.UserId, Last = DateTime.UtcNow - fInfo.CreationTimeUtc });
      _logger.LogInfo($"{method} OK");
      return Result.Ok();
    }

    /// <summary>
    /// Removes the transfer from the progress map; Take has already removed it from the blocking
    /// queue.
    /// </summary>
    private void DeleteFromQueue(string id)
    {
      try
      {
        _fileSendProgress.TryRemove(id, out _);
      }
      catch (Exception exc)
      {
        _logger.LogException($"{nameof(RmqResponseSender)}.{nameof(DeleteFromQueue)}({id}", exc);
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // Once a disposing call has completed, later calls return here.
      if (_disposed)
        return;
      string method = $"{nameof(RmqResponseSender)}.{nameof(Dispose)}";
      _logger.LogInfo($"{method} start");
      // zaustavit ćemo tj obrađivati dodatne zahtjeve nakon Dispose - a, tj RmqResponseSender će ignorirati dodatne zahtjeve
      StopSender();
      // While the sender thread still runs, the queue and events it uses stay undisposed.
      if (!_runStopped.WaitOne(0)) { return; }
      // _disposed is set only on this path, after the dispatcher thread has stopped, so an earlier
      // Dispose that returned early can be repeated.
      if (disposing)
      {
        _runStopped.GuardedDispose();
        _filesToSend.GuardedDispose();
        _contentAckReceived.GuardedDispose();
        _headerAckReceived.GuardedDispose();
        _logger.LogInfo($"{method} finished");
        _disposed = true;
      }
    }
  }
}
