/*
 * Models one report and the text format it is stored in. Create fills a report from the running
 * program's context. Serialize writes Content, a run of 50 dots, Description, a run of 50 dashes,
 * key=value Data lines, a run of 50 '=' and then key=value context lines. Deserialize fills an
 * empty instance back from that text by cutting at the last occurrence of each run, working from
 * the end. The report kind is not stored in the text; Deserialize takes it from the file
 * extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Pelneto.Extensions;
using Pelneto.FailureHandling;

namespace Pelneto.Core.Alm
{
    /// <summary>
    /// .problem, .review, .exception
    /// </summary>
    public class AlmReport
    {
        #region context konstante
        /// <summary>
        /// BaseContext writes this constant rather than the ContextVersion property, so a report
        /// that is read back and serialized again always carries this value.
        /// </summary>
        public const string CurrentContextVersion = "1.0.0";
        public const string SerializeDelimiter = "\n\n";
        private const string ContextKeyVersion = "ContextVersion";
        private const string ContextKeyPacketName = "PacketName";
        private const string ContextKeyPacketVersion = "PacketVersion";
        private const string ContextKeyBuildTechnology = "BuildTechnology";
        private const string ContextKeyDeployTechnology = "DeployTechnology";
        private const string ContextKeyStationId = "StationId";
        private const string ContextKeyOsRelease = "OsRelease";
        private const string ContextKeyNetVersion = "NetVersion";
        private const string ContextKeyMachineGuid = "MachineGuid";
        private const string ContextKeyStartupPath = "StartupPath";
        private const string ContextKeyLastReviewId = "LastReviewId";
        private const string ContextKeyProgramStarted = "ProgramStarted";
        private const string ContextKeyReportId = "ReportId";
        private const string ContextKeyReportTs = "ReportTs";
        private const string ContextKeyCategories = "Categories";
        private const string ContextKeyUserInfo = "UserInfo";


        /// <summary>
        /// Deserialize cuts at the last occurrence of each run, so the text after a run must not
        /// contain that same run: context text must not hold 50 '=', Data must not hold 50 '-', and
        /// Description must not hold 50 '.'.
        /// </summary>
        private readonly string _dataEndDelimiter = "=".Repeat(50);

        private readonly string _contentEndDelimiter = ".".Repeat(50);

        private readonly string _descriptionEndDelimiter = "-".Repeat(50);

        /// <summary>
        /// Splitting on both characters and removing empty entries lets lines ending in '\r\n' or
        /// '\n' parse alike.
        /// </summary>
        private static readonly char[] s_contextStringDelimiter = new char[] {'\r', '\n'};
        #endregion

        public string ContextVersion { get; private set; }
        public string PacketName { get; private set; }
        public string PacketVersion { get; private set; }
        public string BuildTechnology { get; private set; }

        public string DeployTechnology { get; private set; }

        public string StationId { get; private set; }
        public string OsRelease { get; private set; }
        public string NetVersion { get; private set; }
        public string MachineGuid { get; private set; }
        public string StartupPath { get; private set; }
        public string LastReviewId { get; private set; }
        public DateTime ProgramStarted { get; private set; }

        public string ReportId { get; private set; }
        public DateTime ReportTs { get; private set; }
        public AlmCategory Categories { get; private set; }

        public string UserInfo { get; private set; }
        /// <summary>
        /// Null when the report was created without data; Deserialize always sets a dictionary,
        /// possibly an empty one.
        /// </summary>
        public Dictionary<string, string>? Data { get; private set; }
        public string Content { get; private set; }
        public string Description { get; private set; }
        /// <summary>
        /// Rebuilt from the current properties on every read; it holds only the machine and build
        /// keys, not the report keys that Serialize appends after them.
        /// </summary>
        public string Context => BaseContext();

        public string FileName { get; private set; }

        public AlmReportEnum AlmReportType { get; private set; }

        public AlmReport()
        {
        }

        /// <summary>
        /// Blank or null input yields a new GUID string; any other value is kept, so callers can
        /// supply their own id.
        /// </summary>
        public static string GenerateReportId(string? reportId = "") => string.IsNullOrWhiteSpace(reportId) ? Guid.NewGuid().ToString() : reportId;

        /// <summary>
        /// Copies the program context into the report at call time. A default reportTs becomes the
        /// current UTC time; any other value is converted to UTC. FileName stays empty until
        /// Deserialize sets it.
        /// </summary>
        public static AlmReport Create(
            AlmReportEnum reportType,
            string content,
            string reportId,
            IProgramContextSimple context,
            AlmCategory categories,
            string userInfo = "",
            string description="",
            DateTimeOffset reportTs = default,
            Dictionary<string, string>? data = null)
        {
            var almReport = new AlmReport
            {
                AlmReportType = reportType,
                ContextVersion = CurrentContextVersion,
                PacketName = context.ApplicationName,
                PacketVersion = context.ApplicationVersion,
                BuildTechnology = context.BuildTechnologyName,
                DeployTechnology = context.DeployTechnologyName,
                StationId = context.StationId,
                OsRelease = context.OsRelease,
                NetVersion = context.LatestInstalledNetVersion,
                MachineGuid = context.MachineGuid,
                StartupPath = context.StartupPath,
                LastReviewId = context.LastReviewId,
                ProgramStarted = context.ProgramStarted.UtcDateTime,
                Content = content,
                Description = description,
                ReportId = reportId,
                Categories = categories,
                UserInfo = userInfo,
                ReportTs = reportTs == default ? DateTime.UtcNow : reportTs.UtcDateTime,
                Data = data,
                FileName = string.Empty
            };
            return almReport;
        }

        /// <summary>
        /// Meant for a fresh instance: it overwrites this object's fields and returns the same
        /// object on success. Any exception during parsing is turned into a failed Result with the
        /// file name in its message.
        /// </summary>
        public Result<AlmReport> Deserialize(string rawContent, string fileName)
        {
            string message = $"AlmReport.Deserialize fileName='{fileName}'";
            try
            {
                FileName = fileName;
                // The type comes from the extension, e.g. 'x.problem' gives AlmReportEnum.problem;
                // an extension with no matching name gives unknown.
                AlmReportType = GetAlmReportFromFileName(fileName);

                int iDataEndDelimiter = rawContent.LastIndexOf(_dataEndDelimiter);
                // An index of 0 also fails, because the run must have text before it; for the
                // content run this means a report with empty Content cannot be read back.
                if (iDataEndDelimiter < 1)
                {
                    return Result.Fail<AlmReport>($"{message} format datoteke: nema DataEndDelimiter");
                }
                // Everything after the '=' run is the context block; everything before it still
                // holds content, description and data.
                string contextRaw = rawContent.Substring(iDataEndDelimiter + _dataEndDelimiter.Length);
                string noData = rawContent.Substring(0, iDataEndDelimiter);

                int iDescriptionEndDelimiter = noData.LastIndexOf(_descriptionEndDelimiter);
                if (iDescriptionEndDelimiter < 1)
                {
                    return Result.Fail<AlmReport>($"{message} format datoteke: nema DescriptionEndDelimiter");
                }
                string dataRaw = noData.Substring(iDescriptionEndDelimiter + _descriptionEndDelimiter.Length);
                string noDescription = noData.Substring(0, iDescriptionEndDelimiter);

                int iContenEndDelimiter = noDescription.LastIndexOf(_contentEndDelimiter);
                if (iContenEndDelimiter < 1)
                {
                    return Result.Fail<AlmReport>($"{message} format datoteke: nema ContentEndDelimiter");
                }
                string descriptionRaw = noDescription.Substring(iContenEndDelimiter + _contentEndDelimiter.Length);
                string contentRaw = noDescription.Substring(0, iContenEndDelimiter);

                var context = DeserializeAsDict(contextRaw);
                DeserializeContext(context);

                // Data goes through the same line rules as the context block.
                Data = DeserializeAsDict(dataRaw);
                Content = contentRaw;
                Description = descriptionRaw;
            }
            catch (Exception ex)
            {
                return Result.Fail<AlmReport>($"{message} {ex.Message}");
            }
            return Result.Ok<AlmReport>(this);
        }

        /// <summary>
        /// Values are written with each type's default ToString, so the DateTime fields appear in
        /// the current culture's general format with whole seconds, and they are read back with
        /// DateTime.TryParse.
        /// </summary>
        private string BaseContext()
        {
            return $"{ContextKeyVersion}={CurrentContextVersion}\r\n" +
                   $"{ContextKeyBuildTechnology}={BuildTechnology}\r\n" +
                   $"{ContextKeyDeployTechnology}={DeployTechnology}\r\n" +
                   $"{ContextKeyMachineGuid}={MachineGuid}\r\n" +
                   $"{ContextKeyOsRelease}={OsRelease}\r\n" +
                   $"{ContextKeyNetVersion}={NetVersion}\r\n" +
                   $"{ContextKeyProgramStarted}={ProgramStarted}\r\n" +
                   $"{ContextKeyLastReviewId}={LastReviewId}\r\n";
        }

        /// <summary>
        /// Example for Content 'boom', an empty Description and no Data: 'boom' + 50 dots + 50
        /// dashes + 50 '=' + the context lines. Categories is written by enum name, which
        /// String2AlmCategory parses back.
        /// </summary>
        public string Serialize()
        {
            return Content + _contentEndDelimiter +
                   Description + _descriptionEndDelimiter +
                   SerializeData(Data) + _dataEndDelimiter +
                   BaseContext() +
                   $"{ContextKeyReportId}={ReportId}\r\n" +
                   $"{ContextKeyReportTs}={ReportTs}\r\n" +
                   $"{ContextKeyPacketName}={PacketName}\r\n" +
                   $"{ContextKeyPacketVersion}={PacketVersion}\r\n" +
                   $"{ContextKeyStartupPath}={StartupPath}\r\n" +
                   $"{ContextKeyUserInfo}={UserInfo}\r\n" +
                   $"{ContextKeyStationId}={StationId}\r\n" +
                   $"{ContextKeyCategories}={Categories}\r\n";
        }

        /// <summary>
        /// Null and empty both give an empty string, so the dash and '=' runs end up adjacent; each
        /// entry becomes one 'key=value' line ending in Environment.NewLine.
        /// </summary>
        private static string SerializeData(Dictionary<string, string>? data)
        {
            if (data == null)
            {
                return string.Empty;
            }
            if (data.Count == 0)
            {
                return string.Empty;
            }
            var b = new StringBuilder();
            foreach (var item in data)
            {
                b.AppendLine(item.Key + "=" + item.Value);
            }
            return b.ToString();
        }

        /// <summary>
        /// Lines without '=', or that start with '=', are ignored. Only the first '=' splits, so
        /// 'a=b=c' gives key 'a' and value 'b=c'. A repeated key keeps its last value.
        /// </summary>
        private static Dictionary<string, string> DeserializeAsDict(string context)
        {
            var result = new Dictionary<string, string>();
            if (string.IsNullOrWhiteSpace(context))
            {
                return result;
            }

            foreach (var section in context.Split(s_contextStringDelimiter, StringSplitOptions.RemoveEmptyEntries))
            {
                int iEqual = section.IndexOf('=');
                if (iEqual >= 1)
                {
                    var key = section.Substring(0, iEqual);
                    var value = section.Substring(iEqual + 1);
                    result[key] = value;
                }
            }
            return result;
        }

        /// <summary>
        /// Missing string keys become empty strings, missing or unparseable timestamps become
        /// DateTime.MinValue, and a missing or unknown category becomes Unknown.
        /// </summary>
        private void DeserializeContext(Dictionary<string, string> context)
        {
            ContextVersion = context.TryGetValue(ContextKeyVersion, out string? contextVersion) ? contextVersion : string.Empty;
            PacketName = context.TryGetValue(ContextKeyPacketName, out string? packetName) ? packetName : string.Empty;
            PacketVersion = context.TryGetValue(ContextKeyPacketVersion, out string? packetVersion) ? packetVersion : string.Empty;
            BuildTechnology = context.TryGetValue(ContextKeyBuildTechnology, out string? buildTechnology) ? buildTechnology : string.Empty;
            DeployTechnology = context.TryGetValue(ContextKeyDeployTechnology, out string? deployTechnology) ? deployTechnology : string.Empty;
            StationId = context.TryGetValue(ContextKeyStationId, out string? stationId) ? stationId : string.Empty;
            OsRelease = context.TryGetValue(ContextKeyOsRelease, out string? osRelease) ? osRelease : string.Empty;
            NetVersion = context.TryGetValue(ContextKeyNetVersion, out string? netVersion) ? netVersion : string.Empty;
            MachineGuid = context.TryGetValue(ContextKeyMachineGuid, out string? machineGuid) ? machineGuid : string.Empty;
            StartupPath = context.TryGetValue(ContextKeyStartupPath, out string? startupPath) ? startupPath : string.Empty;
            LastReviewId = context.TryGetValue(ContextKeyLastReviewId, out string? lastReviewId) ? lastReviewId : string.Empty;
            UserInfo  = context.TryGetValue(ContextKeyUserInfo, out string? userInfo) ? userInfo : string.Empty;
            ReportId = context.TryGetValue(ContextKeyReportId, out string? reportId) ? reportId : string.Empty;

            ProgramStarted = ContextValueToDateTime(context, ContextKeyProgramStarted);
            Categories = AlmCategory.Unknown;
            if (context.TryGetValue(ContextKeyCategories, out string? categories))
            {
                Categories = AlmHelper.String2AlmCategory(categories);
            }
            ReportTs = ContextValueToDateTime(context, ContextKeyReportTs);
        }


        /// <summary>
        /// Parsed values are marked as UTC without any conversion, matching Create, which stores
        /// both timestamps in UTC.
        /// </summary>
        private static DateTime ContextValueToDateTime(Dictionary<string, string> context, string key)
        {
            if (context.TryGetValue(key, out var value) && DateTime.TryParse(value, out var dateTime))
            {
                return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            }
            return DateTime.MinValue;
        }

        private static AlmReportEnum GetAlmReportFromFileName(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return AlmReportEnum.unknown;
            }
            // Path.GetExtension keeps the dot, which is trimmed here; Enum.TryParse is
            // case-sensitive, so '.Problem' gives unknown.
            string ending = Path.GetExtension(fileName).TrimStart(new char[] { '.' });
            if (Enum.TryParse(ending, out AlmReportEnum value))
            {
                return value;
            }
            return AlmReportEnum.unknown;
        }
    }
}
