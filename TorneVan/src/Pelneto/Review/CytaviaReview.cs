/*
 * Builds a machine status review, posts it to a server and can save it as a text file. Create
 * gathers data through ClientStatusReporter and the registry. MakeReview then formats each section
 * and assembles both the form fields to post and a plain-text report. It derives ReviewId from the
 * UTC time and a hash of that report. Send and Save depend on that state and return
 * CytaviaReviewException until a Create call has set ReviewId, while Create logs any exception and
 * returns an empty string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Pelneto.Config;
using Pelneto.Converter;
using Pelneto.Core;
using Pelneto.FileSystem;
using Pelneto.Hash;
using Pelneto.Log;
using Pelneto.Util;
using TorneVan;

namespace Pelneto.Review
{
    public class CytaviaReview : ICytaviaReview
    {
        /// <summary>
        /// Key names shared with the dictionaries ClientStatusReporter produces; SerializeWinData
        /// and SerializeDiskData index by them.
        /// </summary>
        private const string FreeMem = "FreeMem";
        private const string TotalMem = "TotalMem";
        private const string LastBootTime = "LastBootTime";
        private const string RegisteredUser = "RegisteredUser";
        private const string CountryCode = "CountryCode";
        private const string Caption = "Caption";
        private const string InstallDate = "InstallDate";
        private const string Size = "Size";
        private const string FreeSpace = "FreeSpace";
        private readonly Uri _postRewievUri;
        private readonly ILogger _logger;
        private readonly HumanReadableIEC _iecConverter;
        /// <summary>
        /// Holds the short request keys o, m and f with their values; MakeReview both posts them
        /// and prints them under labels from _humanReadableParams.
        /// </summary>
        private Dictionary<string, string> _data;
        private readonly Dictionary<string, string> _humanReadableParams;
        /// <summary>
        /// Full text report including the ReviewId line; this is what Save writes.
        /// </summary>
        private string _serializedData;
        /// <summary>
        /// Form fields that Send posts, built by MakeReview.
        /// </summary>
        private NameValueCollection _request;
        private readonly string _machineGuid;
        private readonly string _stationId;
        private readonly string _applicationVersion;

        public string ReviewId { get; private set; }
        public List<Dictionary<string, string>> Cpus { get; private set; }
        public List<Dictionary<string, string>> Disks { get; private set; }
        public List<Dictionary<string, string>> Printers { get; private set; }
        public List<Dictionary<string, string>> Windows { get; private set; }
        public List<Dictionary<string, string>> Networks { get; private set; }
        public string Cpu { get; private set; }
        public string Disk { get; private set; }
        public string Printer { get; private set; }
        public string Network { get; private set; }
        public string WindowsOs { get; private set; }
        public string Os { get; private set; }
        public string DotNetVersion { get; private set; }

        public CytaviaReview(ILogger logger, string machineGuid, string stationId, Uri postRewievUri, string applicationVersion)
        {
            _logger = logger;
            _machineGuid = machineGuid;
            _stationId = stationId;
            _postRewievUri = postRewievUri;
            _applicationVersion = applicationVersion;
            // Only these three keys get labels in the text report; any other key is printed raw.
            _humanReadableParams = new Dictionary<string, string> { { "o", "OS" }, { "m", "MachineGuid" }, { "f", "Net Framework" } };
            _iecConverter = new HumanReadableIEC();
        }

        public string Create()
        {
            var reporter = new ClientStatusReporter(_logger);
            try
            {
                Networks = reporter.GetNetworkData();
                Cpus = reporter.GetCpuData();
                Disks = reporter.GetDiskData();
                Printers = reporter.GetPrinterData();
                Windows = reporter.GetWinData();
                Os = ReadOsVersionFromRegistry();
                DotNetVersion = TorneVan.Info.FrameworkVersionDetection.LatestInstalledHumanReadable();
                
                _data = new Dictionary<string, string>
                { 
                    { "o", Os },
                    { "m", _machineGuid },
                    { "f", DotNetVersion },
                };
                
                // _data must be set before this call because MakeReview copies it into both the
                // request and the report.
                _request = MakeReview();

                // ReviewId is assigned inside MakeReview, so it is non-empty on success.
                return ReviewId;

            }
            catch (Exception e)
            {
                _logger.LogException("CytaviaReview.Create", e);
                return string.Empty;
            }
        }

        public CytaviaExitStatus Send()
        {
            const string fn = "CytaviaReview.Send";

            // Guards against calling Send before a successful Create.
            if (string.IsNullOrWhiteSpace(ReviewId))
            {
                return CytaviaExitStatus.CytaviaReviewException; //-9998;
            }

            try
            {
                using (var client = new WebClient())
                {
                    using (new HttpsHelper(_logger, true))
                    {
                        client.Encoding = Encoding.UTF8;

                        // UploadValues posts the fields form-encoded; the reply body is decoded as
                        // UTF-8.
                        byte[] responseBytes = client.UploadValues(_postRewievUri, "POST", _request);
                        string responseStr = Encoding.UTF8.GetString(responseBytes);
                        // An empty reply counts as success; any non-blank text is logged and
                        // returned as a server error.
                        if (!string.IsNullOrWhiteSpace(responseStr))
                        {
                            _logger.LogError(fn + " server response " + responseStr);
                            return CytaviaExitStatus.ReviewSendServerException; //-3005
                        }
                        _logger.LogInfo(fn + " review " + ReviewId + " poslan");
                    }
                }
            }
            catch (WebException e)
            {
                _logger.LogException(fn, e);
                return CytaviaExitStatus.FileException; //-1101;
            }

            return CytaviaExitStatus.ok; //0:
        }

        public CytaviaExitStatus Save(string dataPath)
        {
            if (string.IsNullOrWhiteSpace(ReviewId))
            {
                return CytaviaExitStatus.CytaviaReviewException; //-9998;
            }
            const string fn = "CytaviaReview.Save";
            if (string.IsNullOrWhiteSpace(dataPath))
            {
                _logger.LogError(fn + " nije definiran dataPath. Ne snimam review.");
                return CytaviaExitStatus.DataFolderError; //-7001;
            }
            // A missing path and a failed directory creation both return DataFolderError.
            if (FileSystemWrapper.DirectoryCreate(dataPath).Failure)
            {
                _logger.LogError(fn + " ne mogu napraviti " + dataPath);
                return CytaviaExitStatus.DataFolderError; //-7001;
            }

            var fileName = DefaultConfigSimple.MakeFileName(dataPath, "review", "txt", ReviewId);

            try
            {
                // Writes the text report, not the posted form fields.
                FileEx.WriteAllText(fileName, _serializedData);
                _logger.LogInfo(fn + " fileName=" + fileName);
                return CytaviaExitStatus.ok; //0:
            }
            catch (Exception e)
            {
                _logger.LogException(fn, e);
                return CytaviaExitStatus.FileException; //-1101;
            }
        }

        private NameValueCollection MakeReview()
        {
            // SerializeDiskData rewrites Size and FreeSpace inside the Disks dictionaries
            // themselves, so Disks holds converted text after this runs.
            Cpu = SerializeCpuData(Cpus, "Cpu");
            Disk = SerializeDiskData(Disks, "Disk");
            Printer = SerializeListDict(Printers, "Printer");
            WindowsOs = string.Empty;
            Network = SerializeListDict(Networks, "Network");

            var request = new NameValueCollection
            {
                { "v", _applicationVersion },
                { "s", _stationId },
                { "p", Printer },
                { "d", Disk },
                { "c", Cpu },
                { "i", Network }
            };
            // Only the first Windows entry is reported, and the w field is omitted when WMI
            // returned none.
            if (Windows.Count > 0)
            {
                WindowsOs = SerializeWinData(Windows[0]);
                request.Add("w", WindowsOs);
            }

            var sb = new StringBuilder();
            // The 14-digit yyyyMMddHHmmss stamp heads both the report and the ReviewId.
            string timeUtc = DateTimeHelper.IsoDateTimeUtcNow("yyyyMMddHHmmss");
            sb.AppendLine("UTC time: " + timeUtc);
            sb.AppendLine("Version: " + _applicationVersion);
            sb.AppendLine("StationId: " + _stationId);
            // These entries follow the fixed fields, so the request carries o, m and f alongside
            // v, s, p, d, c, i and, when present, w.
            foreach (KeyValuePair<string, string> datum in _data)
            {
                sb.AppendLine(HumanReadableParam(datum.Key) + ": " + datum.Value);
                request.Add(datum.Key, datum.Value);
            }
            sb.AppendLine();
            sb.AppendLine(WindowsOs);
            sb.AppendLine(Cpu);
            sb.AppendLine(Disk);
            // Append rather than AppendLine because each block from SerializeListDict already ends
            // with a blank line.
            sb.Append(Network);
            sb.Append(Printer);

            string toSend = sb.ToString();
            var dataBytes = Encoding.UTF8.GetBytes(toSend);
            //Uri važi na prijemnoj strani (iis) nakon hashiranja. Stoga hash napraviti u base64url formatu
            string hash = Hasher.ComputeHash(dataBytes, HashType.Sha1TextBase64Url);

            // The hash covers the report as built so far, so the ReviewId line appended next is
            // outside it; the id is the 14 time digits, a dot, then the base64url hash.
            ReviewId = timeUtc + "." + hash;
            sb.AppendLine("ReviewId: " + ReviewId);
            _serializedData = sb.ToString();
            request.Add("g", ReviewId);
            return request;
        }

        /// <summary>
        /// Changes the caller's dictionaries in place before serializing; disks use IEC.Decimal
        /// units while memory uses IEC.Binary.
        /// </summary>
        private string SerializeDiskData(List<Dictionary<string, string>> list, string name, string prefix = "")
        {
            foreach (Dictionary<string, string> disk in list)
            {
                disk[Size] = _iecConverter.UnitToString(disk[Size], IEC.Decimal);
                disk[FreeSpace] = _iecConverter.UnitToString(disk[FreeSpace], IEC.Decimal);
            }
            return SerializeListDict(list, name, prefix);
        }

        private string SerializeWinData(Dictionary<string, string> w)
        {
            // Indexing throws KeyNotFoundException if any of these seven keys is missing;
            // GetWinData always adds all of them.
            var printD = new Dictionary<string, string>
            {
                { FreeMem, _iecConverter.UnitToString(w[FreeMem], IEC.Binary) },
                { TotalMem, _iecConverter.UnitToString(w[TotalMem], IEC.Binary) },
                { LastBootTime, w[LastBootTime] },
                { RegisteredUser, w[RegisteredUser] },
                { CountryCode, w[CountryCode] },
                { Caption, w[Caption] },
                { InstallDate, w[InstallDate] }
            };
            // Each field line is indented by one space under the Windows header.
            return "Windows:\n" + SerializeDict(printD, " ");
        }

        private static string SerializeCpuData(List<Dictionary<string, string>> list, string name, string prefix = "")
        {
            var cpuRegistryinfo = string.Empty;
            // An empty registry result leaves out the Cpu_from_registry line; the registry is read
            // a second time to build it.
            if (!string.IsNullOrWhiteSpace(ReadCpuInfoFromRegistry()))
            {
                cpuRegistryinfo = "Cpu_from_registry: " + ReadCpuInfoFromRegistry() + "\n";
            }
            return cpuRegistryinfo + SerializeListDict(list, name, prefix);
        }

        private static string SerializeDict(Dictionary<string, string> dict, string prefix = " ")
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                sb.AppendLine(prefix + kvp.Key + ": " + kvp.Value);
            }
            return sb.ToString();
        }

        private static string SerializeListDict(List<Dictionary<string, string>> list, string name, string prefix = "")
        {
            // Each item becomes a header "name key:", indented key-value lines and a blank line;
            // an empty list gives an empty string.
            var sb = new StringBuilder();
            foreach (Dictionary<string, string> dict in list)
            {
                string key;
                if (dict.TryGetValue("Name", out key))
                {
                    // Trailing colons are trimmed so a disk named C: gives the header "Disk C:"
                    // rather than "Disk C::".
                    key = key.TrimEnd(':');
                    sb.Append(prefix + name + " " + key + ":\n");
                }
                else
                {
                    sb.Append(prefix + name + ":\n");
                }
                foreach (var kvp in dict)
                {
                    // Name already appears in the header, and blank values are dropped from the
                    // block.
                    if (kvp.Key == "Name" || string.IsNullOrWhiteSpace(kvp.Value)) continue;
                    sb.Append(prefix + " " + kvp.Key + ": " + kvp.Value + "\n");
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }

        private static string ReadCpuInfoFromRegistry()
        {
            try
            {
                // Only the first processor's registry key is read.
                const string subKey = @"HARDWARE\DESCRIPTION\System\CentralProcessor\0";
                const string key = "ProcessorNameString";
                return RegistryWrapper.GetHKLMvalue(subKey, key);
            }
            catch (Exception)
            {
                // Ignore due to WMI/Registry read issues
            }
            return string.Empty;
        }

		private static string ReadOsVersionFromRegistry()
        {
            var build = string.Empty;
            try
            {
                const string subKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
                const string key = "CurrentBuild";
                build = RegistryWrapper.GetHKLMvalue(subKey, key);
            }
            catch (Exception)
            {
                // Ignore due to WMI/Registry read issues
            }
            // Falls back to the build lab strings when CurrentBuild could not be read or was
            // blank.
            if (string.IsNullOrWhiteSpace(build))
            {
                return ReadVersionFromRegistry();
            }
            var revision = string.Empty;
            try
            {
                const string subKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
                const string key = "UBR";
                revision = RegistryWrapper.GetHKLMvalue(subKey, key);
            }
            catch (Exception)
            {
                // Ignore due to WMI/Registry read issues
            }
            // Build and update revision are joined by a dot, so build 19045 with UBR 3803 gives
            // "19045.3803".
            return build + "." + revision;
        }

        private static string ReadVersionFromRegistry()
        {
            // BuildLab is tried only when reading BuildLabEx throws; an empty BuildLabEx value is
            // returned as it is.
            try
            {
                const string subKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
                const string key = "BuildLabEx";
                return RegistryWrapper.GetHKLMvalue(subKey, key);
            }
            catch (Exception)
            {
                // Ignore due to WMI/Registry read issues
            }
            try
            {
                const string subKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
                const string key = "BuildLab";
                return RegistryWrapper.GetHKLMvalue(subKey, key);
            }
            catch (Exception)
            {
                // Ignore due to WMI/Registry read issues
            }
            return string.Empty;
        }

        private string HumanReadableParam(string param)
        {
            // Keys without a label are returned unchanged.
            if (!_humanReadableParams.TryGetValue(param, out string humanParam))
            {
                return param;
            }
            return humanParam;
        }
    }
}
