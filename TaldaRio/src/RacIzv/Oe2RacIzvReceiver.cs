/*
 * Takes request headers and content parts from the message feed and checks them. Base64 payloads
 * are written to disk after a hash check, and each finished request is handed to the enqueue
 * function. A status header is a request in a single message and is enqueued at once. A file
 * header announces Size bytes cut into parts of PartSize, and its Data, if given, is part 1.
 * Requests that still wait for content stay in _oeRequests under their Id, where
 * OnOe2RacIzvContent finds them, writes each part and enqueues the request once all parts are in.
 * Rejections send an error ack and an ALM report, while accepted messages get an ack with an empty
 * code and a ReceivedRacIzvFromOe is published on the message hub.
 */
using Pelneto.Core.Alm;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Hash;
using Pelneto.Log;
using Pelneto.Util;
using FenmeNexWs;
using TaldaRio.Infrastructure;
using TaldaRio.Infrastructure.Rabbit;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace TaldaRio.RacIzv
{
    /// <summary>
    /// Keeps pending requests in a plain dictionary and counter, so it holds state across calls for
    /// one user's feed.
    /// </summary>
    public class Oe2RacIzvReceiver : IOe2RacIzvReceiver
    {
        /// <summary>
        /// The hash of the decoded bytes is compared as a string with the Hash a message carries,
        /// so the sender must use this same hash type and encoding.
        /// </summary>
        private const HashType DataHashType = HashType.SHA256_B64;
        private readonly string _userId;
        private readonly string _dataPath;
        private readonly Func<RacIzvRequest, Result> _enqueueRequest;
        /// <summary>
        /// Keyed by the header Id. It holds status requests and file requests that waited for
        /// content, and it is also what the duplicate check looks at.
        /// </summary>
        private readonly Dictionary<string, RacIzvRequest> _oeRequests;
        private readonly IRmqAckSender _rmqAckSender;
        private readonly ILogger _logger;
        private readonly IAlmReportFileHandler _almReporter;
        private readonly IMessageHub _messageHub;

        /// <summary>
        /// Counts accepted headers. Content for an unknown Id is rejected with an ack only after at
        /// least one header was counted; before that it is only logged.
        /// </summary>
        private int _headersReceived;
        /// <summary>
        /// Appended to most rejection texts.
        /// </summary>
        private const string IgnoreMessage = " Ignoriram poruku.";

        public Oe2RacIzvReceiver(string userId, string dataPath, Func<RacIzvRequest, Result> enqueueRequestAction,
            IRmqAckSender fileReceiverAckSender, ILogger logger, IAlmReportFileHandler almReporter, IMessageHub messageHub)
        {
            _userId = userId;
            _dataPath = dataPath;
            _enqueueRequest = enqueueRequestAction;
            _rmqAckSender = fileReceiverAckSender;
            _logger = logger;
            _almReporter = almReporter;
            _messageHub = messageHub;
            _oeRequests = new Dictionary<string, RacIzvRequest>();
        }

        /// <summary>
        /// Checks run in order: known operation, Id not already pending, matching user, parseable
        /// timestamp. The status branch or the file branch follows, and every rejection returns
        /// before anything is stored.
        /// </summary>
        public void OnOe2RacIzvHeader(Oe2RacIzvHeader header)
        {
            if (header == null)
            {
                return;
            }

            var op = $"Oe2RacIzvHeader RacIzvOp={header.RacIzvOp} Id={header.Id} MsgTs={header.CurrentTs}";
            _logger.LogDebug($"{op} stigla poruka");

            // RacIzvOp.None marks an operation string the converter did not recognise.
            var forward = RacIzvOpConverter.FromString(header.RacIzvOp);

            if (forward == RacIzvOp.None)
            {
                var message = $"{op} nepoznati request (RacIzvOp). Ignoriram.";
                _rmqAckSender.SendRacIzvHeaderAck(header.UserId, header.Id, header.RacIzvOp, "ERR_UNKNOWN_REQUEST", message);
                _almReporter.WriteAlmReport(message, AlmCategory.RmqReceived);

                return;
            }

            // Only Ids kept in _oeRequests count here, so a single-part header that was enqueued
            // together with its data is not stored and does not block a later header with that Id.
            if (_oeRequests.ContainsKey(header.Id))
            {
                var message = $"{op} dupli request (isti Id). Ignoriram.";
                _rmqAckSender.SendRacIzvHeaderAck(header.UserId, header.Id, header.RacIzvOp, "ERR_DUPLICATE_REQUEST", message);
                _almReporter.WriteAlmReport(message, AlmCategory.RmqReceived);

                return;
            }

            // The error ack is addressed to the header's own UserId.
            if (header.UserId != _userId)
            {
                var message = op + $" poruka je za UserId={header.UserId}. Imam UserId={_userId}.{IgnoreMessage}";
                _rmqAckSender.SendRacIzvHeaderAck(header.UserId, header.Id, header.RacIzvOp, "ERR_WRONG_USER_ID", message);
                _almReporter.WriteAlmReport(message, AlmCategory.RmqReceived);

                return;
            }

            // Parsed with the current culture. The value becomes RequestTs and later the start
            // point of the Last time that is published.
            if (!DateTime.TryParse(header.CurrentTs, out var requestUtc))
            {
                var message = $"{op} CurrentTs format problem.{IgnoreMessage}";
                _rmqAckSender.SendRacIzvHeaderAck(header.UserId, header.Id, header.RacIzvOp, "ERR_CURRENT_TS_FORMAT_INVALID", message);
                _almReporter.WriteAlmReport(message, AlmCategory.RmqReceived);

                return;
            }

            // Status requests carry no file: Data holds the single value being asked about, stored
            // as IzvjestajId or as SifraUstanove depending on the operation.
            if (forward == RacIzvOp.StatusIzvjestaja || forward == RacIzvOp.StatusRacuna)
            {
                // Counted before the Data check, so a status header rejected for empty Data still
                // lets later unknown content be acked as an error.
                _headersReceived++;

                if (string.IsNullOrWhiteSpace(header.Data))
                {
                    var message = op + $" Problem. Nema podataka (Data=''){IgnoreMessage}";
                    _rmqAckSender.SendRacIzvHeaderAck(header.UserId, header.Id, header.RacIzvOp, "ERR_PART_SIZE_FORMAT_INVALID", message);
                    _almReporter.WriteAlmReport(message, AlmCategory.RmqReceived);

                    return;
                }

                var singleMessageRequest = new RacIzvRequest
                {
                    Id = header.Id,
                    RequestTs = requestUtc,
                    RacIzvOp = forward,
                    FileSize = 0,
                    UserId = header.UserId
                };

                if (forward == RacIzvOp.StatusIzvjestaja)
                {
                    singleMessageRequest.IzvjestajId = header.Data;
                }
                else if (forward == RacIzvOp.StatusRacuna)
                {
                    singleMessageRequest.SifraUstanove = header.Data;
                }

                // Storing it makes a repeated header with this Id a duplicate. TotalParts stays 0,
                // so any content for this Id fails the part range check.
                _oeRequests[header.Id] = singleMessageRequest;

                _logger.LogInfo($"{op} Received OK.");

                // The enqueue function also sends the ack, success or failure.
                EnqueueHeaderRequest(singleMessageRequest, header);
                return;
            }

            // Size is the full file length in bytes. A Size of 0 gives zero parts, and the request
            // then takes the single-part path.
            if (!long.TryParse(header.Size, out var fileLength))
            {
                var message = op + $" format problem (Size='{header.Size}'){IgnoreMessage}";
                _rmqAckSender.SendRacIzvHeaderAck(header.UserId, header.Id, header.RacIzvOp, "ERR_FILE_SIZE_FORMAT_INVALID", message);
                _almReporter.WriteAlmReport(message, AlmCategory.RmqReceived);

                return;
            }

            if (!int.TryParse(header.PartSize, out var partSize) || partSize <= 0)
            {
                var message = op + $" format problem (PartSize='{header.PartSize}'){IgnoreMessage}";
                _rmqAckSender.SendRacIzvHeaderAck(header.UserId, header.Id, header.RacIzvOp, "ERR_PART_SIZE_FORMAT_INVALID", message);
                _almReporter.WriteAlmReport(message, AlmCategory.RmqReceived);

                return;
            }

            _headersReceived++;

            // Ceiling division. Size 2500 with PartSize 1000 gives 2, and 2*1000 < 2500 raises it
            // to 3; Size 2000 stays at 2.
            var totalParts = fileLength / partSize;

            if (totalParts * partSize < fileLength)
            {
                totalParts++;
            }

            var totalPartsInt = (int)totalParts;

            // Files go under a folder per UTC day of receipt, named yyyyMMdd.
            var dateFolder = Path.Combine(_dataPath, DateTimeHelper.IsoDateUtcNow("yyyyMMdd"));
            // A request in several parts gets its own subfolder named by its Id, while a single
            // part goes straight into the day folder.
            var messageFolder = totalPartsInt > 1 ? GetMessageFolder(dateFolder, header.Id) : dateFolder;
            // The Id names the request's folder and files: one that is not a plain file name is
            // refused like a folder that cannot be made.
            if (Path.GetFileName(header.Id) != header.Id || FileSystemWrapper.DirectoryCreate(messageFolder).Failure)
            {
                var message = op + $" Problem. Ne mogu napraviti messageFolder='{messageFolder}'.{IgnoreMessage}";
                _rmqAckSender.SendRacIzvHeaderAck(header.UserId, header.Id, header.RacIzvOp, "ERR_CANT_CREATE_FOLDER", message);
                _almReporter.WriteAlmReport(message, AlmCategory.RmqReceived);

                return;
            }

            // Uses the raw RacIzvOp string from the header, so names look like "{RacIzvOp}_{Id}".
            var fileBase = GetFileBase(header.RacIzvOp, header.Id);
            // Digit count of the part total. For 12 parts it is 2, so parts are named .01 to .12
            // and sort in order.
            var extensionLength = totalPartsInt.ToString(CultureInfo.InvariantCulture).Length;
            // The request's own file, named by its fileBase: a request in one part is written to it,
            // the parts of a longer one are joined into it; the header's data is part 1 of them.
            string assembledFileName = Path.Combine(messageFolder, fileBase);
            // With one part, the header's data is written directly to the request's file.
            string firstPartFileName = assembledFileName;

            if (totalPartsInt > 1)
            {
                var fileName = GetFileName(fileBase, 1, extensionLength);
                firstPartFileName = Path.Combine(messageFolder, fileName);
            }

            // Holds everything a later content message needs to rebuild its part file name and
            // check its part number.
            var racIzvRequest = new RacIzvRequest
            {
                Id = header.Id,
                RequestTs = requestUtc,
                RacIzvOp = forward,
                FileSize = fileLength,
                TotalParts = totalPartsInt,
                UserId = header.UserId,
                FileBase = fileBase,
                ExtensionLength = extensionLength,
                MessageFolder = messageFolder,
                PartSize = partSize,
                AssembledFileName = assembledFileName
            };

            // Header data is optional; without it part 1 must come in a content message.
            if (!string.IsNullOrWhiteSpace(header.Data))
            {
                // On failure the ack and ALM report are already sent. The request is not stored,
                // so later content for this Id is treated as unknown.
                if (!WriteB64toFile(firstPartFileName, header.Data, header.Hash, header.Id, header.RacIzvOp, op))
                {
                    return;
                }

                if (totalPartsInt > 1)
                {
                    // Only multi-part requests track received parts; a single part with data is
                    // enqueued below.
                    racIzvRequest.AddReceivedPart(1);
                }
            }

            _logger.LogInfo($"{op} Received OK.");

            // A header without data waits for its data in the content messages, even in one part.
            if (totalPartsInt > 1 || string.IsNullOrWhiteSpace(header.Data))
            {
                // Stored to wait for content, and the empty-code ack tells the sender the header
                // was accepted.
                _oeRequests[header.Id] = racIzvRequest;
                _rmqAckSender.SendRacIzvHeaderAck(header.UserId, header.Id, header.RacIzvOp, "", "");

                return;
            }

            EnqueueHeaderRequest(racIzvRequest, header);
        }

        /// <summary>
        /// Enqueues a request that came complete in its header, then acks it. A failed enqueue
        /// sends ERR_SHUTDOWN_STARTED with the error text, while success sends an empty-code ack
        /// and publishes the receipt.
        /// </summary>
        private Result EnqueueHeaderRequest(RacIzvRequest racIzvRequest, Oe2RacIzvHeader header)
        {
            var enqueueResult = _enqueueRequest(racIzvRequest);

            if (enqueueResult.Failure)
            {
                _logger.LogError(enqueueResult.Error);
                _rmqAckSender.SendRacIzvHeaderAck(header.UserId, header.Id, header.RacIzvOp, "ERR_SHUTDOWN_STARTED", enqueueResult.Error);
            }
            else
            {
                _rmqAckSender.SendRacIzvHeaderAck(header.UserId, header.Id, header.RacIzvOp, "", "");
                ReceivedRacIzv(racIzvRequest);
            }

            return enqueueResult;
        }

        /// <summary>
        /// Adds one part to a request its header announced. The request is enqueued when its single
        /// part or the last missing part arrives.
        /// </summary>
        public void OnOe2RacIzvContent(Oe2RacIzvContent content)
        {
            if (content == null)
            {
                return;
            }

            var op = $"OnOe2RacIzvContent request_id={content.Id} part no: {content.Part}";
            _logger.LogDebug($"{op}: stigla poruka");

            if (!_oeRequests.ContainsKey(content.Id))
            {
                var message = $"{op}: nepoznati Id (nemam Oe2RacIzvHeader) problem.{IgnoreMessage}";

                // Before any header was accepted, content for an unknown Id is only logged at
                // debug level and not acked.
                if (_headersReceived > 0)
                {
                    // The operation is unknown for this Id, so the ack has an empty operation and
                    // our own UserId.
                    _rmqAckSender.SendRacIzvContentAck(_userId, content.Id, string.Empty, content.Part, "ERR_UNKNOWN_REQUEST", message);
                    _almReporter.WriteAlmReport(message, AlmCategory.RmqReceived);

                    return;
                }
                else
                {
                    _logger.LogDebug(message);
                }

                return;
            }

            var racIzvRequest = _oeRequests[content.Id];
            // The enum name, not the header's raw string, is used in content acks.
            var racIzvOp = racIzvRequest.RacIzvOp.ToString();
            op = $"{op} RacIzvOp={racIzvOp}";

            if (!int.TryParse(content.Part, out var partNo))
            {
                var message = $"{op}: Part format problem ('{content.Part}').{IgnoreMessage}";
                _rmqAckSender.SendRacIzvContentAck(racIzvRequest.UserId, racIzvRequest.Id, racIzvOp, content.Part, "ERR_FILE_PART_FORMAT_INVALID", message);
                _almReporter.WriteAlmReport(message, AlmCategory.RmqReceived);

                return;
            }

            // Valid parts run from 1 to TotalParts. A status request has TotalParts 0, so every
            // part number fails here.
            if (partNo < 1 || partNo > racIzvRequest.TotalParts)
            {
                var message = $"{op}: Part number {partNo} problem (TotalParts={racIzvRequest.TotalParts}).{IgnoreMessage}";
                _rmqAckSender.SendRacIzvContentAck(racIzvRequest.UserId, racIzvRequest.Id, racIzvOp, content.Part, "ERR_FILE_PART_VALUE", message);
                _almReporter.WriteAlmReport(message, AlmCategory.RmqReceived);

                return;
            }

            // A part already on disk is acked as success without being written again.
            if (racIzvRequest.IsPartReceived(partNo))
            {
                var message = $"{op}: already received. Ignoriram poruku.";
                _logger.LogInfo(message);

                _rmqAckSender.SendRacIzvContentAck(racIzvRequest.UserId, racIzvRequest.Id, racIzvOp, content.Part, "", "");

                return;
            }

            // A single-part request writes its content straight to the request's file.
            var filePath = racIzvRequest.AssembledFileName;

            if (racIzvRequest.TotalParts > 1)
            {
                // For example fileBase "Op_abc", part 3 and extension length 2 give "Op_abc.03".
                var partFileName = GetFileName(racIzvRequest.FileBase, partNo, racIzvRequest.ExtensionLength);
                filePath = Path.Combine(racIzvRequest.MessageFolder, partFileName);
            }

            // Passing the part makes a failed write send a content ack instead of a header ack.
            if (!WriteB64toFile(filePath, content.Data, content.Hash, content.Id, racIzvOp, op, content.Part))
            {
                return;
            }

            // No part is recorded for a single-part request; it is acked and enqueued right away.
            if (racIzvRequest.TotalParts == 1)
            {
                _rmqAckSender.SendRacIzvContentAck(racIzvRequest.UserId, racIzvRequest.Id, racIzvOp, content.Part, "", "");
                _logger.LogInfo($"{op}: received request {racIzvRequest.RacIzvOp}");

                EnqueueContentRequest(racIzvRequest);
                return;
            }

            // Recorded only after a successful write, so a failed part stays missing and a resend
            // of it is accepted.
            racIzvRequest.AddReceivedPart(partNo);

            _rmqAckSender.SendRacIzvContentAck(racIzvRequest.UserId, racIzvRequest.Id, racIzvOp, content.Part, "", "");

            // Only a newly written part can complete the request, because repeated parts return
            // earlier.
            if (racIzvRequest.IsAllReceived)
            {
                _logger.LogInfo($"{op}: received request");

                EnqueueContentRequest(racIzvRequest);
            }
        }

        /// <summary>
        /// The content ack was already sent before this call, so an enqueue failure is only logged
        /// and the sender gets no error ack for it.
        /// </summary>
        private Result EnqueueContentRequest(RacIzvRequest racIzvRequest)
        {
            var enqueueResult = _enqueueRequest(racIzvRequest);

            if (enqueueResult.Failure)
            {
                _logger.LogError(enqueueResult.Error);
            }
            else
            {
                ReceivedRacIzv(racIzvRequest);
            }

            return enqueueResult;
        }

        /// <summary>
        /// Decodes, hashes, compares and writes, and returns false after sending its own error ack
        /// and ALM report. An empty part selects a header ack and any other part selects a content
        /// ack. Data that is not valid base64 makes Convert.FromBase64String throw a
        /// FormatException, which propagates to the caller.
        /// </summary>
        private bool WriteB64toFile(string filePath, string data, string hash, string reqId, string racIzvOp, string op, string part = "")
        {
            var content = Convert.FromBase64String(data);
            var dataHash = MessageHelper.ComputeHash(content, DataHashType);

            // Ordinal, case-sensitive string comparison of the two hash texts.
            if (dataHash != hash)
            {
                var message = $"{op}: Problem. Hash mismatch.{IgnoreMessage}";

                if (!string.IsNullOrWhiteSpace(part))
                {
                    // Acks here use this receiver's UserId; on the header path it has already been
                    // checked to equal the message's.
                    _rmqAckSender.SendRacIzvContentAck(_userId, reqId, racIzvOp, part, "ERR_FILE_HASH_MISMATCH", message);
                }
                else
                {
                    _rmqAckSender.SendRacIzvHeaderAck(_userId, reqId, racIzvOp, "ERR_FILE_HASH_MISMATCH", message);
                }
                _almReporter.WriteAlmReport(message, AlmCategory.RmqReceived);

                return false;
            }

            if (!WriteBytes2File(filePath, content))
            {
                var message = $"{op}: Problem. Ne mogu zapisati datoteku na disk (file='{filePath}').{IgnoreMessage}";

                if (!string.IsNullOrWhiteSpace(part))
                {
                    _rmqAckSender.SendRacIzvContentAck(_userId, reqId, racIzvOp, part, "ERR_CANT_WRITE_FILE", message);
                }
                else
                {
                    _rmqAckSender.SendRacIzvHeaderAck(_userId, reqId, racIzvOp, "ERR_CANT_WRITE_FILE", message);
                }
                _almReporter.WriteAlmReport(message, AlmCategory.RmqReceived);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Only an IOException becomes false; any other exception from the write passes to the
        /// caller.
        /// </summary>
        private bool WriteBytes2File(string filePath, byte[] content)
        {
            try
            {
                FileEx.WriteAllBytes(filePath, content);

                return true;
            }
            catch (IOException ioex)
            {
                _logger.LogException($"Oe2RacIzvReceiver.WriteBytes2File: ne mogu snimiti datoteku {filePath}", ioex);

                return false;
            }
        }

        /// <summary>
        /// The request Id becomes a subfolder under the given folder.
        /// </summary>
        private static string GetMessageFolder(string dataPath, string id)
        {
            return Path.Combine(dataPath, id);
        }

        private static string GetFileBase(string op, string id)
        {
            return $"{op}_{id}";
        }

        /// <summary>
        /// The "D" format pads the part number with leading zeros to extensionLength digits.
        /// </summary>
        private static string GetFileName(string fileBase, int part, int extensionLength)
        {
            return $"{fileBase}.{part.ToString("D" + extensionLength, CultureInfo.InvariantCulture)}";
        }

        /// <summary>
        /// Last is the time from the header's CurrentTs to the moment the request is enqueued.
        /// </summary>
        private void ReceivedRacIzv(RacIzvRequest request)
        {
            var data = new ReceivedRacIzvFromOe
            {
                Id = request.Id,
                RacIzvOp = request.RacIzvOp.ToString(),
                UserId = request.UserId,
                Last = DateTime.UtcNow - request.RequestTs
            };

            _messageHub.Publish(data);
        }
    }
}
