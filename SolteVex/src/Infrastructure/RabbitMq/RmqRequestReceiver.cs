/*
 * Receives file-signing requests that arrive as one header message followed by one or more base64
 * content messages, and answers each message it processes through the ack sender, with an error
 * code or with empty strings on success. RequestHeaderAction checks the header, computes the part
 * count, prepares a target folder and registers a SignTaskData under the request Id.
 * RequestContentAction then looks that entry up, verifies each part's hash and writes the part to
 * disk. When all parts of a request are stored, the task goes to the enqueue delegate, moves from
 * the pending map to the history map, and a ReceivedFileFromOdoo message is published. A header
 * must therefore arrive before its content, and most rejections are also written as ALM reports.
 */
using Pelneto.Core.Alm;
using Pelneto.FileSystem;
using Pelneto.Hash;
using Pelneto.Log;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using SolteVex.Signature;

namespace SolteVex.Infrastructure.RabbitMq
{
    public class RmqRequestReceiver : IRmqRequestReceiver
    {
        private readonly string _userId;
        private readonly string _dataPath;
        private readonly Func<SignTaskData, bool> _enqueueSign;
        /// <summary>
        /// Holds requests whose header was accepted but whose parts are not all stored yet, keyed
        /// by the header Id. If a key is already here, a repeated header is rejected with code
        /// -1215.
        /// </summary>
        private readonly Dictionary<string, SignTaskData> _requests;
        /// <summary>
        /// Holds requests already passed to the enqueue delegate. Content that arrives later for
        /// such an Id gets -1216 instead of the unknown-Id error. This class only ever adds entries
        /// to it.
        /// </summary>
        private readonly Dictionary<string, SignTaskData> _signRequestsHistory;
        private readonly IRmqAckSender _rmqAckSender;
        private readonly ILogger _logger;
        private readonly IAlmReportFileHandler _almReporter;
        private readonly IMessageHub _messageHub;
        private readonly CancellationToken _ct;

        public RmqRequestReceiver(string userId, string dataPath, Func<SignTaskData, bool> enqueueSignAction, IRmqAckSender fileReceiverAckSender, ILogger logger,
        IAlmReportFileHandler almReporter, IMessageHub messageHub, CancellationToken ctsToken)
        {
            this._userId = userId;
            this._dataPath = dataPath;
            this._enqueueSign = enqueueSignAction;
            this._rmqAckSender = fileReceiverAckSender;
            this._logger = logger;
            this._almReporter = almReporter;
            this._messageHub = messageHub;
            this._ct = ctsToken;
            _requests = new Dictionary<string, SignTaskData>();
            _signRequestsHistory =  new Dictionary<string, SignTaskData>();
        }
        /// <summary>
        /// Validates in a fixed order: duplicate Id, user, timestamp, size, part size, path
        /// containment and folder creation. It stops at the first failure and sends a header ack
        /// with that failure's code. Only the final step registers the request and sends an ack
        /// with an empty code and message.
        /// </summary>
        public void RequestHeaderAction(SignRequestHeader fileReq)
        {
            if (fileReq == null) return;

            string fn = "SignRequestHeader(id=" + fileReq.Id + ")";
            _logger.LogDebug($"{fn} stigla poruka");

            if (_requests.ContainsKey(fileReq.Id))
            {
                string msg = $"{fn} stiglo je vise poruka (za isti Id). Ignoriram poruku." +
                    $" File_name: {fileReq.Name} currentTs: {fileReq.CurrentTs}";
                _rmqAckSender.SendSignRequestHeaderAck(fileReq.UserId, fileReq.Id,"-1215", msg);
                return;
            }
            // A wrong user gets the same kind of ack plus an ALM report, while the duplicate case
            // above only sends the ack.
            if (fileReq.UserId != this._userId)
            {
                string msg = $"{fn} poruka je za UserId={fileReq.UserId}. Očekivani UserId={this._userId}. Ignoriram poruku." +
                    $" File_name: {fileReq.Name} currentTs: {fileReq.CurrentTs}";
                _rmqAckSender.SendSignRequestHeaderAck(fileReq.UserId, fileReq.Id, "WrongUserId", msg);
                _almReporter.WriteAlmReport(msg, AlmCategory.Integration, string.Empty, string.Empty);
                return;
            }
            // The parsed timestamp becomes RequestTs, which later drives the elapsed time
            // published when the file is complete. DateTime.TryParse uses the current culture.
            if (!DateTime.TryParse(fileReq.CurrentTs, out DateTime dateTime))
            {
                string msg = $"{fn} CurrentTs format problem. Ignoriram poruku." +
                    $" File_name: {fileReq.Name} currentTs: {fileReq.CurrentTs}";
                _rmqAckSender.SendSignRequestHeaderAck(fileReq.UserId, fileReq.Id,"-1214", msg);
                _almReporter.WriteAlmReport(msg, AlmCategory.Integration, string.Empty, string.Empty);
                return;
            }
            if (!long.TryParse(fileReq.Size, out long totalSizeInBytes))
            {
                string msg = $"{fn} Size format problem. Ignoriram poruku." +
                    $" File_name: {fileReq.Name} Size: {fileReq.Size}";
                _rmqAckSender.SendSignRequestHeaderAck(fileReq.UserId, fileReq.Id,"-1213", msg);
                _almReporter.WriteAlmReport(msg, AlmCategory.Integration, string.Empty, string.Empty);
                return;
            }
            // Rejecting a zero or negative part size here also protects the division below.
            if (!Int32.TryParse(fileReq.PartSize, out int partSize) || partSize <= 0)
            {
                string msg = $"{fn} PartSize format problem. Ignoriram poruku." +
                    $" File_name: {fileReq.Name} PartSize: {fileReq.PartSize}";
                _rmqAckSender.SendSignRequestHeaderAck(fileReq.UserId, fileReq.Id, "-1212", msg);
                _almReporter.WriteAlmReport(msg, AlmCategory.Integration, string.Empty, string.Empty);
                return;
            }
            // Ceiling division of the total size by the part size. For Size 10 and PartSize 4, 10
            // / 4 = 2 and 2 * 4 = 8 < 10, so totalParts becomes 3. A Size of 0 gives 0 parts.
            long longSum = totalSizeInBytes / partSize;
            if (longSum * partSize < totalSizeInBytes)
                longSum++;
            int totalParts = (int)longSum;
            // The file name must resolve inside the data folder. For multi-part requests the Id
            // must too, because the Id then becomes the name of a temp subfolder.
            if (!IsUnderDataPath(fileReq.Name) || (totalParts > 1 && !IsUnderDataPath(fileReq.Id)))
            {
                string msg = $"{fn} putanja izlazi izvan foldera '{_dataPath}' problem. Ignoriram poruku." +
                    $" File_name: {fileReq.Name}";
                _rmqAckSender.SendSignRequestHeaderAck(fileReq.UserId, fileReq.Id, "-1211", msg);
                _almReporter.WriteAlmReport(msg, AlmCategory.Integration, string.Empty, string.Empty);
                return;
            }
            string tempFolder = string.Empty;
            // Each multi-part request gets its own folder under the data path, named after the Id,
            // so parts of different requests do not mix. Single-part requests write straight into
            // the data path, which is created in the else branch if absent.
            if (totalParts > 1)
            {
                tempFolder = Path.Combine(_dataPath, fileReq.Id);
                var fs = FileSystemWrapper.DirectoryCreate(tempFolder);
                if (fs.Failure)
                {
                    string msg = $"{fn} OK. Ne mogu napraviti temp folder '{tempFolder}' problem. Ignoriram poruku." +
                        $" File_name: {fileReq.Name}";
                    _rmqAckSender.SendSignRequestHeaderAck(fileReq.UserId, fileReq.Id,"-1211", msg);
                    _almReporter.WriteAlmReport(msg, AlmCategory.Integration, string.Empty, string.Empty);
                    return;
                }
            }
            else
            {
                var fs = FileSystemWrapper.DirectoryCreate(_dataPath);
                if (fs.Failure)
                {
                    string msg = $"{fn} OK. Ne mogu napraviti folder '{_dataPath}' problem. Ignoriram poruku." +
                        $" File_name: {fileReq.Name}";
                    _rmqAckSender.SendSignRequestHeaderAck(fileReq.UserId, fileReq.Id,"-1211", msg);
                    _almReporter.WriteAlmReport(msg, AlmCategory.Integration, string.Empty, string.Empty);
                    return;
                }
            }
            // ExtensionLength is the digit count of totalParts (120 parts gives 3), so every part
            // file gets a zero-padded suffix of the same width. AssembledFileName is the target
            // path in the data folder. TempFolder stays empty for single-part requests.
            _requests[fileReq.Id] = new SignTaskData
            {
                Id = fileReq.Id,
                RequestTs = dateTime,
                FileName = fileReq.Name,
                RequestSize = totalSizeInBytes,
                TotalParts = totalParts,
                UserId = _userId,
                FileBase = Path.GetFileNameWithoutExtension(fileReq.Name),
                ExtensionLength = totalParts.ToString(CultureInfo.InvariantCulture).Length,
                TempFolder = tempFolder,
                ReceivedParts = new List<int>(),
                PartSize = partSize,
                AssembledFileName = Path.Combine(_dataPath, fileReq.Name),
                DataHashType = HashType.Sha256
            };
            // An empty code and message tell the sender the header was accepted.
            _rmqAckSender.SendSignRequestHeaderAck(fileReq.UserId, fileReq.Id,string.Empty, string.Empty);
            _logger.LogInfo($"{fn} OK, file: {fileReq.Name}");
        }
        /// <summary>
        /// Handles one content part. It resolves the part's request, checks the part number, skips
        /// duplicates, verifies the hash and writes the bytes. When that completes the request, it
        /// hands the request on for signing.
        /// </summary>
        public void RequestContentAction(SignRequestContent filePart)
        {
            if (filePart == null) return;

            string fn = $"RmqRequestReceiver.RequestContentAction(id={filePart.Id},part={filePart.Part})";
            _logger.LogDebug($"{fn}: stigla poruka");
            var taskData = _requests.TryGetValue(filePart.Id, out var existingTaskData) ? existingTaskData : null;
            if (taskData is null)
            {
                // da li je file vec potpisan ?
                if( _signRequestsHistory.TryGetValue(filePart.Id, out var sentForSignaturTaskData))
                {
                    string msgHistory = $"{fn}: za file koji je potpisan. Ignoriram poruku,";
                    _rmqAckSender.SendSignRequestContentAck(_userId, filePart.Id, filePart.Part, "-1216", msgHistory);
                    return;
                }
                string msg = $"{fn}: za nepoznati Id (nemam SignRequestHeader) problem. Ignoriram poruku.";
                _rmqAckSender.SendSignRequestContentAck(_userId, filePart.Id, filePart.Part, "-1204", msg);
                _almReporter.WriteAlmReport(msg, AlmCategory.Integration, string.Empty, string.Empty);
                return;
            }
            if (!Int32.TryParse(filePart.Part, out int partNo))
            {
                string msg = $"{fn}: Part format problem. Ignoriram poruku. FileName: {taskData.FileName}";
                _rmqAckSender.SendSignRequestContentAck(_userId, taskData.Id, filePart.Part, "-1203", msg);
                _almReporter.WriteAlmReport(msg, AlmCategory.Integration, string.Empty, string.Empty);
                return;
            }
            // Parts are numbered from 1 to TotalParts inclusive.
            if (partNo < 1 || partNo > taskData.TotalParts)
            {
                string msg = string.Format("{0}: Part problem (TotalParts={1}). Ignoriram poruku. FileName: {2}",
                    fn, taskData.TotalParts, taskData.FileName);
                _rmqAckSender.SendSignRequestContentAck(_userId, taskData.Id, filePart.Part, "ERR_FILE_PART_VALUE", msg);
                _almReporter.WriteAlmReport(msg, AlmCategory.Integration, string.Empty, string.Empty);
                return;
            }
            // A repeated part is acked as success with an empty code. A resend is therefore
            // accepted without rewriting the file or counting the part twice.
            if (taskData.ReceivedParts.Contains(partNo))
            {
                string msg = $"SignRequestContent already received. Ignoriram SignRequestContent. File_name: {taskData.FileName} file_id: {taskData.Id}, part_id: {filePart.Part}";
                _logger.LogInfo(msg);
                _rmqAckSender.SendSignRequestContentAck(_userId, taskData.Id, filePart.Part, string.Empty, string.Empty);
                return;
            }
            // Convert.FromBase64String throws FormatException on invalid base64 and
            // ArgumentNullException on null. Neither is caught in this method, so the exception
            // reaches the caller and no ack is sent.
            byte[] byteContent = Convert.FromBase64String(filePart.Data);
            string hash = Hasher.ComputeHash(byteContent, taskData.DataHashType);
            // The comparison is ordinal and case-sensitive, so the sender's hash string must match
            // the exact text Hasher.ComputeHash returns for SHA-256.
            if (hash != filePart.Hash)
            {
                string msg =
                    $"SignRequestContent Hash mismatch problem. Ignoriram SignRequestContent. File_name: {taskData.FileName} file_id: {taskData.Id}, part_id: {filePart.Part}";
                _rmqAckSender.SendSignRequestContentAck(_userId, taskData.Id, filePart.Part, "-1202", msg);
                _almReporter.WriteAlmReport(msg, AlmCategory.Integration, string.Empty, string.Empty);
                return;
            }

            // A single-part request is complete as soon as its one part is written. It is written
            // directly to AssembledFileName and handed on without touching ReceivedParts.
            if (taskData.TotalParts == 1)
            {
                if (!WriteB64toFile(taskData.AssembledFileName, byteContent))
                {
                    string msg = $"SignRequestContent OK. Ne mogu zapisati datoteku na disk problem. Ignoriram SignRequestContent. File_name: {taskData.FileName} file_id: {taskData.Id}, part_id: {filePart.Part} path: {taskData.AssembledFileName}";
                    _rmqAckSender.SendSignRequestContentAck(_userId, taskData.Id, filePart.Part, "-1201", msg);
                    _almReporter.WriteAlmReport(msg, AlmCategory.Integration, string.Empty, string.Empty);
                    return;
                }
                _rmqAckSender.SendSignRequestContentAck(_userId, taskData.Id, filePart.Part, string.Empty, string.Empty);
                _logger.LogInfo($"Received request {taskData.FileName}");

                // The delegate runs before the entry moves to history. The published message
                // carries the time elapsed since the header's timestamp.
                _enqueueSign(taskData);
                _signRequestsHistory[taskData.Id] = _requests[taskData.Id];
                _requests.Remove(taskData.Id);
                _messageHub.Publish(new ReceivedFileFromOdoo { Id = taskData.Id, FileName = taskData.FileName, UserId = taskData.UserId,
                    Last = (DateTime.UtcNow - taskData.RequestTs) });
            }
            else
            {
                // Part files go into the request's temp folder as FileBase plus a padded part
                // number, for example report.007 for part 7 of 120.
                string currentFileName = GetFileName(taskData.FileBase, partNo, taskData.ExtensionLength);
                string currentFilePath = Path.Combine(taskData.TempFolder, currentFileName);
                if (!WriteB64toFile(currentFilePath, byteContent))
                {
                    string msg = $"SignRequestContent OK. Ne mogu zapisati datoteku na disk problem. Ignoriram SignRequestContent. File_name: {taskData.FileName} file_id: {taskData.Id}, part_id: {filePart.Part} path: {taskData.AssembledFileName}";
                    _rmqAckSender.SendSignRequestContentAck(taskData.UserId, taskData.Id, filePart.Part, "-1201", msg);
                    _almReporter.WriteAlmReport(msg, AlmCategory.Integration, string.Empty, string.Empty);
                    return;
                }
                // A part counts as received only after a successful write, so after a failed write
                // the same part can be resent and stored.
                taskData.ReceivedParts.Add(partNo);
                _rmqAckSender.SendSignRequestContentAck(taskData.UserId, taskData.Id, filePart.Part, string.Empty, string.Empty);
                // Duplicates and out-of-range numbers are filtered out above. So once the list
                // holds TotalParts entries, every part from 1 to TotalParts is on disk.
                if (taskData.ReceivedParts.Count == taskData.TotalParts)
                {
                    _logger.LogInfo($"Received request {taskData.FileName}");
                    _enqueueSign(taskData);
                    _signRequestsHistory[taskData.Id] = _requests[taskData.Id];
                    _requests.Remove(taskData.Id);
                    _messageHub.Publish(new ReceivedFileFromOdoo { Id = taskData.Id, FileName = taskData.FileName, UserId = taskData.UserId,
                        Last = (DateTime.UtcNow - taskData.RequestTs) });
                }
            }
        }
        /// <summary>
        /// Writes the bytes in up to four attempts. Only a DirectoryNotFoundException leads to
        /// another attempt, after trying to create the missing directory. Any other exception, or a
        /// failed directory creation, returns false at once.
        /// </summary>
        private bool WriteB64toFile(string filePath, byte[] content)
        {
            // With cnt starting at 3, the post-decrement check passes for 3, 2 and 1, so the body
            // runs four times before the final error is logged.
            int cnt = 3;
            do
            {
                try
                {
                    FileEx.WriteAllBytes(filePath, content);
                    return true;
                }
                catch (DirectoryNotFoundException ex)
                {
                    // Creates the parent directory of the target path, then loops back to retry
                    // the write.
                    var directory = Path.GetDirectoryName(filePath);
                    var fsTransaction = new FileSystemTransaction(20, 500);
                    var dcr = fsTransaction.DirectoryCreate(directory);
                    if (!dcr)
                    {
                        _logger.LogException($"Ne mogu napraviti {directory}", ex);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogException($"Ne mogu snimiti datoteku {filePath}", ex);
                    return false;
                }
            }
            while (cnt-- > 0);
            _logger.LogError($"Ne mogu snimiti {filePath}. Odustajem.");
            return false;
        }

        /// <summary>
        /// Returns true only when name, resolved against the data folder, lands strictly below it.
        /// For a data path /srv/data, "a/b.pdf" passes, while "../x.pdf" resolves to /srv/x.pdf and
        /// fails. An empty name resolves to the folder itself and fails the length check. Any
        /// exception from path resolution, such as a null name, yields false.
        /// </summary>
        private bool IsUnderDataPath(string name)
        {
            try
            {
                // An empty or null data path falls back to the current directory.
                string basePath = Path.GetFullPath(string.IsNullOrEmpty(_dataPath) ? "." : _dataPath);
                string separator = Path.DirectorySeparatorChar.ToString();
                // The trailing separator stops a sibling such as /srv/data2 from passing the
                // prefix test against /srv/data. The prefix test below ignores case.
                if (!basePath.EndsWith(separator, StringComparison.Ordinal))
                    basePath += separator;
                string fullPath = Path.GetFullPath(Path.Combine(basePath, name));
                return fullPath.Length > basePath.Length &&
                    fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Pads the part number with the "D" format specifier to extensionLength digits, so
        /// ("report", 7, 3) gives "report.007".
        /// </summary>
        private static string GetFileName(string fileBase, int part, int extensionLength)
        {
            return $"{fileBase}.{part.ToString("D" + extensionLength.ToString(), CultureInfo.InvariantCulture)}";
        }
    }
}
