/*
 * Writes ALM reports to files and reads them back, with each call returning a Result. A report can
 * be written from an AlmReport object, from text or from an exception. The text and exception
 * overloads share optional categories, ids, user info, description, timestamp and extra data. They
 * differ only in the default report type: problem for text, exception for an exception.
 * SetDefaultData and SetUserInfo take shared data and a user id, and Folders exposes named
 * folders.
 */
using Pelneto.FailureHandling;
using System;
using System.Collections.Generic;

namespace Pelneto.Core.Alm
{
    public interface IAlmReportFileHandler
    {
        Result<string> WriteAlmReport(AlmReport almReport);

        Result<string> WriteAlmReport(string content, AlmCategory categories = default, string reportId = "", string userInfo = "", string description = "",
            DateTimeOffset reportTs = default(DateTimeOffset), Dictionary<string, string> data = null, AlmReportEnum reportType = AlmReportEnum.problem);

        Result<string> WriteAlmReport(Exception ex, AlmCategory categories = default, string reportId = "", string userInfo = "", string description = "",
            DateTimeOffset reportTs = default(DateTimeOffset), Dictionary<string, string> data = null, AlmReportEnum reportType = AlmReportEnum.exception);

        Result<string> RawReadAlmReport(string fileName);

        Result<AlmReport> ReadAlmReport(string fileName);

        void SetDefaultData(Dictionary<string, string> data = null);

        void SetUserInfo(string userId);

        Dictionary<string, string> Folders { get; }
    }
}
