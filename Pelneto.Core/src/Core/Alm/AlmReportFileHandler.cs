/*
 * Stores reports as encrypted files, in one subfolder per report type under the program's data
 * folder, and reads them back. The string and exception overloads of WriteAlmReport fill in
 * defaults (shared data, user info, report id) and build an AlmReport. They hand it to the
 * AlmReport overload, which serializes, sizes, names and encrypts it. ReadAlmReport decrypts a
 * file and deserializes it, taking the report type from the extension that CreateFileName wrote.
 * SetUserInfo and SetDefaultData change state used by later writes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Security;
using Pelneto.Util;

namespace Pelneto.Core.Alm
{
    public class AlmReportFileHandler: IAlmReportFileHandler
    {
        private readonly IProgramContextSimple _context;
        private readonly ICrypt2 _rc;

        public string BaseFolder { get; }
        public Dictionary<string, string> Folders { get; }
        public Dictionary<string,string> DefaultData { get; private set; }
        public string UserInfo { get; private set; }
        private const int MinFileSize = 2048;

        public AlmReportFileHandler(IProgramContextSimple context)
        {
            BaseFolder = context.DataFolder;
            Folders = new Dictionary<string, string>();
            // One folder path per enum name, e.g. '<DataFolder>/problem'; a folder is created only
            // when a report of that type is written.
            foreach (var p in Enum.GetNames(typeof(AlmReportEnum)))
            {
                Folders[p] = Path.Combine(BaseFolder, p);
            }
            DefaultData = new Dictionary<string, string>();
            UserInfo = string.Empty;
            _context = context;
            _rc = new RijndaelCrypt2();
        }

        /// <summary>
        /// Null is stored as an empty string.
        /// </summary>
        public void SetUserInfo(string userId) => UserInfo = userId ?? "";

        /// <summary>
        /// Calling it without an argument sets DefaultData to null, after which writes that pass no
        /// data of their own carry no Data section.
        /// </summary>
        public void SetDefaultData(Dictionary<string, string>? data=null) => DefaultData = data; 


        /// <returns>Full path to file</returns>
        public Result<string> WriteAlmReport(AlmReport almReport)
        {
            var destinationFolder = GetDestinationFolder(almReport.AlmReportType);
            if (string.IsNullOrWhiteSpace(destinationFolder))
            {
                string message = $"AlmReportFileHandler.WriteAlmReport ne mogu napraviti folder '{destinationFolder}'";
                Log(message);
                return Result.Fail<string>(message);
            }
            var content = almReport.Serialize();
            // The size is computed from the serialized text's character count, not its encoded
            // byte count.
            var desiredLength = GetEncryptedLength(content.Length);
            if (desiredLength < 1)
            {
                string message = $"AlmReportFileHandler.WriteAlmReport ne mogu napraviti datoteku";
                Log(message);
                return Result.Fail<string>(message);
            }

            var fileName = CreateFileName(almReport.AlmReportType, destinationFolder, almReport.ReportId);
            try
            {
                _rc.EncryptToFile(content, fileName, desiredLength, 256);
                _context.Logger?.LogInfo($"AlmReportFileHandler.WriteAlmReport napravljen {fileName}");
                return Result.Ok(fileName);
            }
            catch (Exception ex)
            {
                Log("AlmReportFileHandler.WriteAlmReport " + ex.Message);
                return Result.Fail<string>(ex.Message);
            }
        }

        public Result<string> WriteAlmReport(Exception ex, 
            AlmCategory categories = default,
            string? reportId = "", 
            string userInfo = "",
            string description = "",
            DateTimeOffset reportTs = default,
            Dictionary<string, string>? data = null, 
            AlmReportEnum reportType = AlmReportEnum.exception)
        {
            // The exception is flattened into text with '\n=====\n' between parts and, by default,
            // written as an exception report.
            return WriteAlmReport(
                ExceptionHelper.DetailedExceptionToString(ex, "\n=====\n"), 
                categories,
                reportId,
                userInfo,
                description,
                reportTs,
                data,
                reportType);
        }

        public Result<string> WriteAlmReport(
            string content,
            AlmCategory categories = default,
            string? reportId = "",
            string userInfo = "",
            string description = "",
            DateTimeOffset reportTs = default,
            Dictionary<string, string>? data = null,
            AlmReportEnum reportType = AlmReportEnum.problem)
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                return Result.Fail<string>("AlmReportFileHandler.WriteAlmReport ne zapisujem jer je content prazan");
            }

            // Missing keys from DefaultData are added into the caller's dictionary itself, and
            // keys the caller set win; with no caller data, the DefaultData instance is used as
            // is.
            if (data == null)
            {
                data = DefaultData;
            }
            else if (DefaultData != null)
            {
                foreach (var item in DefaultData)
                {
                    if (!data.ContainsKey(item.Key))
                    {
                        data[item.Key] = item.Value;
                    }
                }
            }
            if (string.IsNullOrWhiteSpace(userInfo))
            {
                userInfo = UserInfo;
            }
            // The id is fixed here so the report and its file name share it; GenerateReportId
            // inside CreateFileName then keeps it.
            reportId = AlmReport.GenerateReportId(reportId);
            var almReport = AlmReport.Create(reportType, content, reportId, _context, categories, userInfo, description, reportTs, data);
            return WriteAlmReport(almReport);
        }

        public Result<AlmReport> ReadAlmReport(string fileName)
        {
            Result<string> raw = RawReadAlmReport(fileName);
            if (raw.Failure)
            {
                return Result.Fail<AlmReport>(raw.Error);
            }
            var report = new AlmReport();
            // Deserialize fills report in place, so the report returned below is the same object
            // the Result carries.
            Result<AlmReport> deserialized = report.Deserialize(raw.Value, fileName);
            if (deserialized.Failure)
            {
                return Result.Fail<AlmReport>(deserialized.Error);
            }
            return Result.Ok(report);
        }

        public Result<string> RawReadAlmReport(string fileName)
        {
            try
            {
                // Any decryption or I/O exception becomes a failed Result naming the file; nothing
                // is thrown to the caller.
                string content = _rc.DecryptFromFile(fileName);
                return Result.Ok(content);
            }
            catch (Exception ex)
            {
                return Result.Fail<string>($"AlmReportFileHandler.RawReadAlmReport fileName={fileName} error={ex.Message}");
            }
        }

        /// <summary>
        /// Minimum is 2 KB.For sizes larger than 2 KB, increments are done by blocks of 1 KB.
        /// </summary>
        private static int GetEncryptedLength(int contentLength)
        {
            if (contentLength < 1)
            {
                return 0;
            }
            if (contentLength < MinFileSize)
            {
                return MinFileSize;
            }
            var encryptedLength = MinFileSize;
            while (contentLength > encryptedLength)
            {
                encryptedLength += 1024;
            }
            return encryptedLength;
        }

        private string GetDestinationFolder(AlmReportEnum reportType)
        {
            // A type missing from Folders (a value with no enum name) or a failed directory
            // creation yields an empty string, which WriteAlmReport reports as a failure.
            if (!Folders.TryGetValue(reportType.ToString(), out var destinationFolder))
            {
                return String.Empty;
            }
            if (!FileSystemWrapper.DirectoryCreate(destinationFolder).Success)
            {
                return String.Empty;
            }
            return destinationFolder;
        }


        private string CreateFileName(AlmReportEnum reportType, string folderPath, string? reportId = "")
        {
            // Names look like 'yyyyMMdd_HHmmss_<app>_<reportId>.<type>' with the stamp in UTC; the
            // extension is what GetAlmReportFromFileName parses on read.
            string stamp = DateTimeOffset.UtcNow.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
            string appName = _context.ApplicationName;
            string type = reportType.ToString();
            reportId = AlmReport.GenerateReportId(reportId);
            return Path.Combine(folderPath, stamp + "_" + appName + "_" + reportId + "." + type);
        }

        /// <summary>
        /// Returns whether a logger was present; the callers here ignore the value.
        /// </summary>
        private bool Log(string message)
        {
            if (_context.Logger == null)
            {
                return false;
            }
            _context.Logger.LogError(message);
            return true;
        }
    }
}
