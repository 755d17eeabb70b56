/*
 * Sends signed files over RabbitMQ one at a time from one background thread. Callers queue
 * SignTaskData with EnqueueSendFileRequest, and Run starts the thread that takes each entry and
 * passes it to SendFile. SendFile sends a header and waits for its acknowledgement, then sends
 * each chunk and waits for that chunk's acknowledgement before sending the next. Acknowledgements
 * arrive on other threads through SignedHeaderAckAction and SignedContentAckAction. These find the
 * transfer by id in _fileSendProgress, store the ack on it and set the event the sender thread is
 * waiting on. Dispose completes the queue and waits for the thread to stop before releasing the
 * events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Util;
using SolteVex.Signature;
using Easy.MessageHub;

namespace SolteVex.Infrastructure.RabbitMq
{
    /// <summary>
    /// The header and content ack events are shared by all transfers, which relies on the single
    /// dispatcher thread sending one file, and one part of it, at a time.
    /// </summary>
    public class RmqResponseSender : IRmqResponseSender, IDisposable
    {
        readonly string _stationId;
        readonly IRmqConventions _rmqConventions;
        readonly IRmqConnector _rmqConnector;
        /// <summary>
        /// Unbounded queue, filled by EnqueueSendFileRequest and drained by the thread started in
        /// Run.
        /// </summary>
        private readonly BlockingCollection<SignTaskData> _filesToSend;
        /// <summary>
        /// Set by the dispatcher thread when its loop exits; StopSender waits on it.
        /// </summary>
        private readonly ManualResetEvent _runStopped;
        private readonly ManualResetEvent _headerAckReceived;
        private readonly ManualResetEvent _contentAckReceived;
        /// <summary>
        /// Transfers in flight, keyed by file id, so the ack handlers can find the SignTaskData.
        /// Entries are added when SendFile starts and removed on success or failure.
        /// </summary>
        private readonly ConcurrentDictionary<string, SignTaskData> _fileSendProgress;
        readonly IFileSplitter _fileSplitter;
        readonly IAlmReportFileHandler _almReporter;
        readonly IMessageHub _messageHub;
        readonly ILogger _logger;
        /// <summary>
        /// Checked by the dispatcher loop and passed to TryAdd and Take, so cancellation also ends
        /// their waits.
        /// </summary>
        CancellationToken _ct;
        private bool _disposed;

        public RmqResponseSender(string stationId, IRmqConventions conversationConventions, IFileSplitter fileSplitter, IRmqConnector rabbitConnector,
            ILogger logger, IAlmReportFileHandler almReporter, IMessageHub messageHub, CancellationToken ct)
        {
            _stationId = stationId;
            _rmqConventions = conversationConventions;
            _fileSplitter = fileSplitter;
            _rmqConnector = rabbitConnector;
            _ct = ct;
            _logger = logger;
            _almReporter = almReporter;
            _messageHub = messageHub;
            _filesToSend = new BlockingCollection<SignTaskData>();
            _runStopped = new ManualResetEvent(false);
            _headerAckReceived = new ManualResetEvent(false);
            _contentAckReceived = new ManualResetEvent(false);
            _fileSendProgress = new ConcurrentDictionary<string, SignTaskData>();
        }

        // ****** PUBLIC ******

        public bool EnqueueSendFileRequest(SignTaskData request)
        {
            try
            {
                // A zero timeout means the call never waits for room; cancellation surfaces as
                // OperationCanceledException.
                return _filesToSend.TryAdd(request, 0, _ct);
            }
            catch (OperationCanceledException)
            {
                // After cancellation the queue is marked complete, so no later request is accepted
                // and the dispatcher loop ends once the queue is empty.
                _filesToSend.CompleteAdding();
            }
            return false;
        }

        public void Run()
        {
            string m = nameof(RmqResponseSender) + ".Run";
            var t = new Thread(() =>
            {
                _logger.LogDebug(m + " started");
                // Runs until the token is cancelled, or until the queue has been completed and
                // fully drained.
                while (!_ct.IsCancellationRequested && !_filesToSend.IsCompleted)
                {
                    try
                    {
                        // Take blocks until an item arrives. It throws InvalidOperationException
                        // once the queue is completed and empty, and OperationCanceledException on
                        // cancellation; both end the loop below.
                        SignTaskData fileData = _filesToSend.Take(_ct);
                        Result result;
                        try
                        {
                            // An exception from SendFile becomes a failed Result, so one bad file
                            // is logged and reported without stopping the thread.
                            result = SendFile(fileData);
                        }
                        catch (Exception x)
                        {
                            _logger.LogException(m + " SendFile", x);
                            result = Result.Fail(x.Message);
                        }
                        if (result.Failure)
                        {
                            string error1 = result.Error;
                            _logger.LogError(error1);

                            _almReporter.WriteAlmReport(error1, AlmCategory.FILE_SYSTEM_ERROR, "", "", "", default);

                            DeleteFromQueue(fileData.Id); // e.g send error, must retry same file with new id
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        break; // CompleteAdding()
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                }
                // Reached on every exit from the loop, so StopSender is released whether the loop
                // ended by cancellation or by completion.
                _runStopped.Set();
                _logger.LogDebug(m + " stopped");
            })
            { Name = m + " Dispatcher Thread" };
            t.Start();
        }

        private void StopSender()
        {
            string m = nameof(RmqResponseSender) + "." + nameof(StopSender);
            _logger.LogDebug(m + " requested");
            if (_filesToSend != null)
            {
                try
                {
                    // Marking the queue complete lets Take throw once the queue is empty, so the
                    // thread stops without the token being cancelled. A file already being sent
                    // keeps going until its own waits finish.
                    _filesToSend.CompleteAdding();
                }
                catch (Exception x)
                {
                    _logger.LogException(m + " SendFileQueue.CompleteAdding", x);
                }
            }
            var success = false;
            try
            {
                // Waits up to 5000 ms, then up to 1000 ms more, so Dispose blocks for about 6
                // seconds at most. The outcome of the second wait is ignored, and disposal goes on
                // either way.
                success = _runStopped.WaitOne(5000);
            }
            catch (Exception x)
            {
                _logger.LogException(m + " RunStopped.WaitOne 1st", x);
            }
            if (!success)
            {
                try
                {
                    _runStopped.WaitOne(1000);
                }
                catch (Exception x)
                {
                    _logger.LogException(m + " RunStopped.WaitOne 2nd", x);
                }
            }

        }

        public void SignedHeaderAckAction(SignedHeaderAck signedHeaderAck)
        {
            Preconditions.CheckNotNull(signedHeaderAck, nameof(signedHeaderAck));
            // An ack whose id has no transfer in progress is logged and dropped. This includes an
            // ack that arrives after a failed or finished send has removed the entry.
            if (!_fileSendProgress.TryGetValue(signedHeaderAck.Id, out SignTaskData fileData))
            {
                string m1 = $"SignedHeaderAck for unknown transfer. Ignoriram SignedHeaderAck {signedHeaderAck.Id}";
                _logger.LogError(m1);
                return;
            }
            // A mismatched user id is dropped without signalling, so the waiting SendFile ends
            // with a timeout failure.
            if (signedHeaderAck.UserId != fileData.UserId)
            {
                string m2 = $"SignedHeaderAck UserId problem. Ignoriram SignedHeaderAck. File_name: {fileData.FileName} file_id: {fileData.Id}, request_userid: {fileData.UserId}, ack_userid: {signedHeaderAck.UserId}";
                _logger.LogError(m2);
                return;
            }
            // The ack is stored before the event is set, so the sender thread finds it as soon as
            // it wakes.
            fileData.SignedHeaderAckReceived = signedHeaderAck;
            _headerAckReceived.Set();
        }

        public void SignedContentAckAction(SignedContentAck signedContentAck)
        {
            Preconditions.CheckNotNull(signedContentAck, nameof(signedContentAck));
            if (!_fileSendProgress.TryGetValue(signedContentAck.Id, out SignTaskData fileData))
            {
                string m1 = $"SignedContentAck for unknown transfer. Ignoriram SignedContentAck. file_id: {signedContentAck.Id}, part_id: {signedContentAck.Part}";
                _logger.LogError(m1);
                return;
            }
            // A content ack that carries an error code is dropped here without being stored or
            // signalled. SendFile therefore fails by timeout rather than through its own
            // error-code check.
            if (!string.IsNullOrWhiteSpace(signedContentAck.ErrorCode))
            {
                string m1 = $"SignedContentAck Error from server problem. Ignoriram SignedContentAck. File_name: {fileData.FileName} file_id: {fileData.Id}, part_id: {signedContentAck.Part}, error: {signedContentAck.ErrorCode} {signedContentAck.ErrorMessage}";
                _logger.LogError(m1);
                return;
            }
            if (signedContentAck.UserId != fileData.UserId)
            {
                string m2 = $"SignedContentAck UserId problem. Ignoriram SignedContentAck. File_name: {fileData.FileName} file_id: {fileData.Id}, part_id: {signedContentAck.Part}, request_userid: {fileData.UserId}, ack_userid: {signedContentAck.UserId}";
                _logger.LogError(m2);
                return;
            }
            // Part must be an integer string, for example "3" becomes key 3, which matches the
            // chunk.ChunkNo that SendFile looks up.
            if (!int.TryParse(signedContentAck.Part, out int partNo))
            {
                string m1 = $"SignedContentAck Part format problem. Ignoriram SignRequestContent. File_name: {fileData.FileName} file_id: {fileData.Id}, part_id: {signedContentAck.Part}";
                _logger.LogError(m1);

                _almReporter.WriteAlmReport(m1, AlmCategory.FILE_SYSTEM_ERROR, "", "", "", default);
                return;
            }
            // A repeated ack for the same part replaces the earlier one.
            fileData.SignedContentAcksReceived[partNo] = signedContentAck;
            _contentAckReceived.Set();
        }

        // ****** PRIVATE ******

        private Result SendFile(SignTaskData fileData)
        {
            string op = $"SendFile '{fileData.FileName}'";
            _logger.LogInfo(op + " start");
            // The transfer is registered before the header goes out, so an early ack can be
            // matched. Any entry with the same id is replaced.
            _fileSendProgress[fileData.Id] = fileData;
            // Each send attempt starts with an empty set of part acks.
            fileData.SignedContentAcksReceived = new Dictionary<int, SignedContentAck>();
            var f = new FileInfoEx(fileData.SignedFileName);
            // The byte length and PartSize go into the header as invariant-culture strings.
            long fileLength = f.Length;
            var signedHeader = new SignedHeader
            {
                CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                StationId = _stationId,
                UserId = fileData.UserId,
                ProductVersion = "25.02.01",
                RuntimeEnvironment = _rmqConventions.RunEnvironment,
                Name = System.IO.Path.GetFileName(fileData.SignedFileName),
                Id = fileData.Id,
                Size = fileLength.ToString(CultureInfo.InvariantCulture),
                PartSize = fileData.PartSize.ToString(CultureInfo.InvariantCulture)
            };

            // Reset before sending, so a signal left over from an earlier transfer cannot end this
            // wait. An ack that arrives between the send and WaitOne still counts, because the
            // event stays set.
            _headerAckReceived.Reset();
            Result sendResult = _rmqConnector.SendSignedHeader(signedHeader);
            if (sendResult.Failure)
            {
                return sendResult;
            }
            var success = false;
            try
            {
                // The timeout is in milliseconds, as the failure message below states.
                success = _headerAckReceived.WaitOne(_rmqConventions.WaitOnSignedHeaderAckTimeout);
            }
            catch (Exception x)
            {
                _logger.LogException(op + " waitOn SignedHeaderAck", x);
                return Result.Fail(x.Message);
            }
            if (!success)
            {
                return Result.Fail(string.Format("{0} stopped. {1} not received in {2} ms.", op, nameof(SignedHeaderAck), _rmqConventions.WaitOnSignedHeaderAckTimeout));
            }
            // Reads the ack that SignedHeaderAckAction stored on the tracked entry.
            fileData = _fileSendProgress[fileData.Id];
            if (fileData.SignedHeaderAckReceived == null)
            {
                return Result.Fail(op + " stopped. SignedHeaderAck is null ?! file_id: " + fileData.Id);
            }
            SignedHeaderAck ack = fileData.SignedHeaderAckReceived;
            // An error code from the server ends the transfer before any content is sent.
            if (!string.IsNullOrWhiteSpace(ack.ErrorCode))
            {
                return Result.Fail($"{op} stopped. SignedHeaderAck Error from server. file_id: {fileData.Id}, error: {ack.ErrorCode} {ack.ErrorMessage}");
            }

            // Chunks are sent in the order the splitter yields them, and each one must be
            // acknowledged before the next is sent.
            IEnumerable<FileChunk> chunks = _fileSplitter.SplitFileToChunks(fileData.SignedFileName, fileData.PartSize, fileData.DataHashType);
            foreach (FileChunk chunk in chunks)
            {
                var body = new SignedContent()
                {
                    CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                    StationId = _stationId,
                    UserId = fileData.UserId,
                    Id = fileData.Id,
                    Part = chunk.ChunkNo.ToString(CultureInfo.InvariantCulture),
                    Data = Convert.ToBase64String(chunk.Data()),
                    Hash = chunk.Hash
                };

                // Reset for every chunk, so the previous part's ack cannot end this part's wait.
                _contentAckReceived.Reset();
                Result sendSignedContentResult = _rmqConnector.SendSignedContent(body);
                if (sendSignedContentResult.Failure)
                {
                    return sendSignedContentResult;
                }
                var received = false;
                try
                {
                    received = _contentAckReceived.WaitOne(_rmqConventions.WaitOnSignedContentAckTimeout);
                }
                catch (Exception x)
                {
                    _logger.LogException(op + " waitOn SignedContentAck", x);
                    return Result.Fail(x.Message);
                }
                if (!received)
                {
                    return Result.Fail(string.Format("{0} stopped. {1} not received in {2} ms. id: {3}, part_no: {4}", op, nameof(SignedContentAck), _rmqConventions.WaitOnSignedContentAckTimeout, fileData.Id, chunk.ChunkNo));
                }
                fileData = _fileSendProgress[fileData.Id];
                // The event may have been set by an ack for another part, so the ack is looked up
                // by this chunk's number. If it is absent, the whole file fails.
                if (!fileData.SignedContentAcksReceived.TryGetValue(chunk.ChunkNo, out SignedContentAck ack2))
                {
                    return Result.Fail(string.Format("{0} stopped. {1} is null ?! id: {2}, part_no: {3}", op, nameof(SignedContentAck), fileData.Id, chunk.ChunkNo));
                }
                if (!string.IsNullOrWhiteSpace(ack2.ErrorCode))
                {
                    return Result.Fail(string.Format("{0} stopped. {1} Error from server. id: {2}, part_no: {3}, error: {4} {5}", op, nameof(SignedContentAck), fileData.Id, chunk.ChunkNo, ack2.ErrorCode, ack2.ErrorMessage));
                }

            }

            // The completion notice carries the time elapsed since the signed file was created.
            _messageHub.Publish(new SentFileToOdoo { FileName = fileData.FileName, Id = fileData.Id, UserId = fileData.UserId, Last = DateTime.UtcNow - f.CreationTimeUtc });
            // Once the entry is removed, any late ack for this id is ignored by the handlers.
            DeleteFromQueue(fileData.Id);
            _logger.LogInfo("Sending OK: " + fileData.SignedFileName);
            return Result.Ok();
        }

        /// <summary>
        /// Called after both a successful send and a failed one; removing an id that is absent does
        /// nothing.
        /// </summary>
        private void DeleteFromQueue(string id)
        {
            try
            {
                _fileSendProgress.TryRemove(id, out _);
            }
            catch (Exception x)
            {
                _logger.LogException(nameof(RmqResponseSender) + "." + nameof(DeleteFromQueue) + "(" + id, x);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return at once.
            if (_disposed)
            {
                return;
            }
            string m = nameof(RmqResponseSender) + "." + nameof(Dispose);
            _logger.LogInfo(m + " start");
            // The sender thread is stopped first, because it may still be waiting on the events
            // released below.
            StopSender();

            _runStopped.GuardedDispose();
            _filesToSend.GuardedDispose();
            _contentAckReceived.GuardedDispose();
            _headerAckReceived.GuardedDispose();
            _logger.LogInfo(nameof(RmqResponseSender) + "." + nameof(Dispose) + " finished");
            _disposed = true;
        }
    }
}
