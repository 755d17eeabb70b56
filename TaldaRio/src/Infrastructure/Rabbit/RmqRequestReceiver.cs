/*
 * Receives a file in two steps: first a header message, then numbered content messages that carry
 * the file as base64 parts. Every message gets an acknowledgement through the ack sender, and
 * every rejection carries an error code. Failures after the duplicate check are also written to
 * the ALM report. A header that passes all checks is stored in a dictionary under its Id, so a
 * part is accepted only after its header has arrived. A single-part file is written straight to
 * its final path. Larger files are written part by part into a temp folder. Once every part has
 * arrived, the request goes to the enqueue delegate, is removed from the dictionary and is
 * announced on the message hub.
 */
using Pelneto.Core.Alm;
using Pelneto.FileSystem;
using Pelneto.Hash;
using Pelneto.Log;
using Pelneto.Util;
using FenmeNexWs;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace TaldaRio.Infrastructure.Rabbit
{
  public class RmqRequestReceiver : IRmqRequestReceiver
  {
    /// <summary>
    /// The only user Id whose headers are accepted; it is also the ack recipient when a part
    /// arrives for an unknown Id.
    /// </summary>
    private readonly string _userId;
    /// <summary>
    /// Root folder; each header creates or uses a subfolder named after the current UTC date in
    /// yyyyMMdd form.
    /// </summary>
    private readonly string _dataPath;
    /// <summary>
    /// Not readonly because SetEnqueueSignAction can replace it; it is invoked once per completed
    /// request and its bool result is ignored.
    /// </summary>
    private Func<Oe2CezihRequest, bool> _enqueueRequest;
    /// <summary>
    /// Requests whose header was accepted but whose parts are not all in yet, keyed by Id; an entry
    /// is removed right after it is handed to the enqueue delegate.
    /// </summary>
    private readonly Dictionary<string, Oe2CezihRequest> _requests;
    private readonly IRmqAckSender _rmqAckSender;
    private readonly ILogger _logger;
    private readonly IAlmReportFileHandler _almReporter;
    private readonly IMessageHub _messageHub;
    
    public RmqRequestReceiver(
      string userId,
      string dataPath, 
      Func<Oe2CezihRequest, bool> enqueueSignAction,
      IRmqAckSender rmqAckSender,
      ILogger logger, 
      IAlmReportFileHandler almReporter,
      IMessageHub messageHub)
    {
      _userId = userId;
      _dataPath = dataPath;
      _enqueueRequest = enqueueSignAction;
      _rmqAckSender = rmqAckSender;
      _logger = logger;
      _almReporter = almReporter;
      _messageHub = messageHub;
      _requests = new Dictionary<string, Oe2CezihRequest>();
    }

    /// <summary>
    /// Only requests that complete after this call use the new delegate.
    /// </summary>
    public void SetEnqueueSignAction(Func<Oe2CezihRequest, bool> enqueueSignAction)
    {
      _enqueueRequest = enqueueSignAction;
    }

    public void RequestHeaderAction(OdooRequestHeader fileReq)
    {
      if (fileReq == null) { return; }
      string logPrefix = $"OdooRequestHeader(id={fileReq.Id})";
      _logger.LogDebug($"{logPrefix} stigla poruka");

      // The duplicate check runs first, so a repeated header is rejected by ack only, with no ALM
      // report, even if it has other problems.
      if (_requests.ContainsKey(fileReq.Id))
      {
        string msg = $"{logPrefix} stiglo je vise OdooRequestHeader poruka (za isti Id). Ignoriram poruku. FileName: {fileReq.Name} currentTs: {fileReq.CurrentTs}";
        _rmqAckSender.SendFileHeaderAck(fileReq.UserId, fileReq.Id, "ERR_DUPLICATE_REQUEST", msg);
        return;
      }
      if (fileReq.UserId != _userId)
      {
        string msg = $"{logPrefix} poruka je za UserId={fileReq.UserId}. Očekivani UserId={_userId}. Ignoriram poruku. FileName: {fileReq.Name} currentTs: {fileReq.CurrentTs}";
        _rmqAckSender.SendFileHeaderAck(fileReq.UserId, fileReq.Id, "ERR_WRONG_USER_ID", msg);
        _almReporter.WriteAlmReport(msg, AlmCategory.ERR_UNSPECIFIED, "", "", "");
        return;
      }
      // TryParse without a culture argument uses the current culture to read CurrentTs.
      if (!DateTime.TryParse(fileReq.CurrentTs, out DateTime requestTs))
      {
        string msg = $"{logPrefix} CurrentTs format problem. Ignoriram poruku. FileName: {fileReq.Name} currentTs: {fileReq.CurrentTs}";
        _rmqAckSender.SendFileHeaderAck(fileReq.UserId, fileReq.Id, "ERR_CURRENT_TS_FORMAT_INVALID", msg);
        _almReporter.WriteAlmReport(msg, AlmCategory.ERR_UNSPECIFIED, "", "", "");
        return;
      }
      // Size and PartSize arrive as strings and are parsed here; a failed parse rejects the header
      // before anything touches the disk.
      if (!long.TryParse(fileReq.Size, out long fileSize))
      {
        string msg = $"{logPrefix} Size format problem. Ignoriram poruku. FileName: {fileReq.Name} Size: {fileReq.Size}";
        _rmqAckSender.SendFileHeaderAck(fileReq.UserId, fileReq.Id, "ERR_FILE_SIZE_FORMAT_INVALID", msg);
        _almReporter.WriteAlmReport(msg, AlmCategory.ERR_UNSPECIFIED, "", "", "");
        return;
      }
      if (!int.TryParse(fileReq.PartSize, out int partSize))
      {
        string msg = $"{logPrefix} PartSize format problem. Ignoriram poruku. FileName: {fileReq.Name} PartSize: {fileReq.PartSize}";
        _rmqAckSender.SendFileHeaderAck(fileReq.UserId, fileReq.Id, "ERR_PART_SIZE_FORMAT_INVALID", msg);
        _almReporter.WriteAlmReport(msg, AlmCategory.ERR_UNSPECIFIED, "", "", "");
        return;
      }
      // This is ceiling division: Size 2500 and PartSize 1000 give 2, then 2000 < 2500 raises it
      // to 3 parts.
      long partInt = fileSize / partSize;
      if (partInt * partSize < fileSize) { partInt++; }
      int totalParts = (int)partInt;
      string tempFolder = string.Empty;
      // The day folder is fixed at header time and stored in the request, so parts arriving after
      // UTC midnight still go to the same folders.
      string dataFolder = Path.Combine(_dataPath, DateTimeHelper.IsoDateUtcNow("yyyyMMdd"));
      // Only multi-part files get their own subfolder named after the Id; a TotalParts of 0 or 1
      // uses the day folder directly.
      if (totalParts > 1)
      {
        tempFolder = Path.Combine(dataFolder, fileReq.Id);
        // An Id that is not a plain file name would put the folder elsewhere.
        if (Path.GetFileName(fileReq.Id) != fileReq.Id || FileSystemWrapper.DirectoryCreate(tempFolder).Failure)
        {
          string msg = $"{logPrefix} OK. Ne mogu napraviti temp folder '{tempFolder}' problem. Ignoriram poruku. FileName: {fileReq.Name}";
          _rmqAckSender.SendFileHeaderAck(fileReq.UserId, fileReq.Id, "ERR_CANT_CREATE_TEMP_FOLDER", msg);
          _almReporter.WriteAlmReport(msg, AlmCategory.ERR_UNSPECIFIED, "", "", "");
          return;
        }
      }
      else
      {
        if (FileSystemWrapper.DirectoryCreate(dataFolder).Failure)
        {
          string msg = $"{logPrefix} OK. Ne mogu napraviti dataFolder '{dataFolder}' problem. Ignoriram poruku. FileName: {fileReq.Name}";
          _rmqAckSender.SendFileHeaderAck(fileReq.UserId, fileReq.Id, "ERR_CANT_CREATE_FOLDER", msg);
          _almReporter.WriteAlmReport(msg, AlmCategory.ERR_UNSPECIFIED, "", "", "");
          return;
        }
      }

      // The entry is added only after every check and folder creation succeed, so a rejected
      // header leaves nothing behind and the same Id can be sent again.
      _requests[fileReq.Id] = new Oe2CezihRequest {
        Id = fileReq.Id,
        RequestTs = requestTs,
        FileName = fileReq.Name,
        FileFilters = fileReq.FileFilters,
        FileSize = fileSize,
        TotalParts = totalParts,
        UserId = fileReq.UserId,
        FileBase = Path.GetFileNameWithoutExtension(fileReq.Name),
        ExtensionLength = totalParts.ToString(CultureInfo.InvariantCulture).Length,
        TempFolder = tempFolder,
        PartSize = partSize,
        AssembledFileName = Path.Combine(dataFolder, Path.GetFileName(fileReq.Name)),
        // ne bi trebalo postaviti DataHashType za chunk nego za cijelu datoteku
        DataHashType = HashType.MD5
      };
      // An ack with no error code tells the sender that the header was accepted and parts may
      // follow.
      _rmqAckSender.SendFileHeaderAck(fileReq.UserId, fileReq.Id);
      _logger.LogInfo($"{logPrefix} OK, file: {fileReq.Name}");
    }

    public void RequestContentAction(OdooRequestContent filePart)
    {
      if (filePart == null) { return; }
      string logPrefix = $"{nameof(RmqRequestReceiver)}.{nameof(RequestContentAction)}(id={filePart.Id},part={filePart.Part})";
      _logger.LogDebug($"{logPrefix}: stigla poruka");
      // If a part arrives before its header, or after its request has completed and been removed,
      // it lands here; the ack goes to _userId because no request is known.
      if (!_requests.TryGetValue(filePart.Id, out Oe2CezihRequest request))
      {
        string msg = $"{logPrefix}: nepoznati Id (nemam OdooRequestHeader) problem. Ignoriram poruku.";
        _rmqAckSender.SendFileContentAck(_userId, filePart.Id, filePart.Part, "ERR_UNKNOWN_REQUEST", msg);
        _almReporter.WriteAlmReport(msg, AlmCategory.ERR_UNSPECIFIED, "", "", "");
        return;
      }
      if (!int.TryParse(filePart.Part, out int part))
      {
        string msg = $"{logPrefix}: Part format problem. Ignoriram poruku. FileName: {request.FileName}";
        _rmqAckSender.SendFileContentAck(request.UserId, request.Id, filePart.Part, "ERR_FILE_PART_FORMAT_INVALID", msg);
        _almReporter.WriteAlmReport(msg, AlmCategory.ERR_UNSPECIFIED, "", "", "");
        return;
      }
      // Part numbers are 1-based: with TotalParts 3, only 1, 2 and 3 pass.
      if (part < 1 || part > request.TotalParts)
      {
        string msg = $"{logPrefix}: Part problem (TotalParts={request.TotalParts}). Ignoriram poruku. FileName: {request.FileName}";
        _rmqAckSender.SendFileContentAck(request.UserId, request.Id, filePart.Part, "ERR_FILE_PART_VALUE", msg);
        _almReporter.WriteAlmReport(msg, AlmCategory.ERR_UNSPECIFIED, "", "", "");
        return;
      }
      // A repeated part is acknowledged as success without being written again, so the sender can
      // stop resending it.
      if (request.IsPartReceived(part))
      {
        string msg = $"{logPrefix}: already received. Ignoriram OdooFileContent. FileName: {request.FileName}";
        _logger.LogInfo(msg);
        _rmqAckSender.SendFileContentAck(request.UserId, request.Id, filePart.Part);
        return;
      }
      // The hash is taken over the decoded bytes with the request's hash type and compared as a
      // string to the hash sent with the part.
      byte[] content = Convert.FromBase64String(filePart.Data);
      if (MessageHelper.ComputeHash(content, request.DataHashType) != filePart.Hash)
      {
        string msg = $"{logPrefix}: Hash mismatch problem. Ignoriram OdooFileContent. FileName: {request.FileName} file_id: {request.Id}, part_id: {filePart.Part}";
        _rmqAckSender.SendFileContentAck(request.UserId, request.Id, filePart.Part, "ERR_FILE_HASH_MISMATCH", msg);
        _almReporter.WriteAlmReport(msg, AlmCategory.ERR_UNSPECIFIED, "", "", "");
        return;
      }
      // A single part is the whole file, so it is written straight to AssembledFileName and the
      // request completes at once.
      if (request.TotalParts == 1)
      {
        if (WriteBytes2File(request.AssembledFileName, content) == false)
        {
          string msg = $"{logPrefix}: OK. Ne mogu zapisati datoteku na disk problem. Ignoriram OdooFileContent. FileName: {request.FileName} file_id: {request.Id}, part_id: {filePart.Part} path: {request.AssembledFileName}";
          _rmqAckSender.SendFileContentAck(request.UserId, request.Id, filePart.Part, "ERR_CANT_WRITE_FILE", msg);
          _almReporter.WriteAlmReport(msg, AlmCategory.ERR_UNSPECIFIED, "", "", "");
          return;
        }
        // Order here: ack, enqueue, remove from the dictionary, then publish. Last is the time
        // elapsed since the header's CurrentTs.
        _rmqAckSender.SendFileContentAck(request.UserId, request.Id, filePart.Part);
        _logger.LogInfo($"{logPrefix}: received request {request.FileName}");
        _enqueueRequest(request);
        _requests.Remove(request.Id);
        _messageHub.Publish(new ReceivedFileFromOe { Id = request.Id, FileName = request.FileName, UserId = request.UserId , Last = DateTime.UtcNow - request.RequestTs });
        return;
      }
      // TotalParts > 1
      string partFileName = GetFileName(request.FileBase, part, request.ExtensionLength);
      string partFile = Path.Combine(request.TempFolder, partFileName);
      // nema potrebe provjeravati da li file part-a već postoji, ne bi trebalo postojati
      if (WriteBytes2File(partFile, content) == false)
      {
        string msg = $"{logPrefix}: OK. Ne mogu zapisati datoteku na disk problem. Ignoriram OdooFileContent. FileName: {request.FileName} file_id: {request.Id}, part_id: {filePart.Part} path: {request.AssembledFileName}";
        _rmqAckSender.SendFileContentAck(request.UserId, request.Id, filePart.Part, "ERR_CANT_WRITE_FILE", msg);
        _almReporter.WriteAlmReport(msg, AlmCategory.ERR_UNSPECIFIED, "", "", "");
        return;
      }
      // A part is recorded only after its write succeeds, so after a failed write a resend of that
      // part is accepted.
      request.AddReceivedPart(part);
      _rmqAckSender.SendFileContentAck(request.UserId, request.Id, filePart.Part);
      // The part files stay in TempFolder; this method only hands the completed request on.
      if (request.IsAllReceived)
      {
        _logger.LogInfo($"{logPrefix}: received request {request.FileName}");
        _enqueueRequest(request);
        _requests.Remove(request.Id);
        _messageHub.Publish(new ReceivedFileFromOe { Id = request.Id, FileName = request.FileName, UserId = request.UserId, Last = DateTime.UtcNow - request.RequestTs });
      }
    }
    
    /// <summary>Snima byte niz <paramref name="content"/> u datoteku <paramref name="filePath"/></summary>
    /// <returns>true=ok / false=greška</returns>
    private bool WriteBytes2File(string filePath, byte[] content)
    {
      // Only IOException is caught and turned into false; any other exception from the write
      // reaches the caller.
      try
      {
        FileEx.WriteAllBytes(filePath, content);
        return true;
      }
      catch (IOException exc)
      {
        _logger.LogException($"{nameof(RmqRequestReceiver)}.{nameof(WriteBytes2File)}: ne mogu snimiti datoteku {filePath}", exc);
        return false;
      }
    }

    /// <summary>Osnovni file naam <paramref name="fileBase"/> plus <paramref name="part"/></summary>
    private static string GetFileName(string fileBase, int part, int extensionLength)
    {
      // The "D" format with a digit count pads with leading zeros, so part numbers share one width
      // and part names sort in order.
      return fileBase + "."+part.ToString("D"+extensionLength.ToString(), CultureInfo.InvariantCulture);
    }
  }
}
