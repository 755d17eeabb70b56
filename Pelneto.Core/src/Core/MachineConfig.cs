/*
 * Holds keys that describe the machine, read from a data folder under a common path, preferring an
 * encrypted si1 file and falling back to a key=value text file. ParseMachineConfigFromFile must
 * run before GetMachineConfig; it either fills Si1Secrets and sets MachineConfigFormat to "si1",
 * or loads the text file into the dictionary. Writing always targets the text file: an existing
 * one is first moved to a timestamped backup, then the new content is written and marked hidden.
 */
using System.Collections.Generic;
using System.IO;

using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Security.Si1;
using Pelneto.Util;

namespace Pelneto.Core
{
    /// <summary>MachineConfig sadrži raznorazne kljuceve koji opisuju računalo na kojem se program vrti</summary>
    public class MachineConfig
    {
        private const char KvDelimiter = '=';

        /// <summary>
        /// Null until a text-format parse starts; GetMachineConfig uses null to tell that no text
        /// file was loaded.
        /// </summary>
        private Dictionary<string, string> _machineConfig = null;

        /// <summary>Get CommonApplicationData path</summary>
        public string CommonCytaviaData { get; }
        
        public string MachineConfigFormat { get; private set; }
        public Si1Secrets Si1Secrets { get; private set; }

        public MachineConfig(string commonCytaviaData)
        {
            CommonCytaviaData = commonCytaviaData;
            //Set default format so function works in case _machineConfig were not supplied
            MachineConfigFormat = "original";
        }

        public Result<string> GetMachineConfig(string key)
        {
            // After an si1 parse this dictionary stays null, so lookups here fail and callers read
            // Si1Secrets instead.
            if (_machineConfig == null)
                return Result.Fail<string>($"MachineConfig.GetMachineConfig treba pozvati ParseMachineConfigFromFile");

            if (!_machineConfig.TryGetValue(key, out var val))
                return Result.Fail<string>($"MachineConfig.GetMachineConfig NE postoji {key}");

            return Result.Ok(val);
        }

        /// <returns>
        /// RETURN CommonAppliData/data
        /// </returns>
        public string GetMachineConfigFolder()
        {
            return Path.Combine(CommonCytaviaData, "data");
        }

        /// <returns>
        /// RETURN CommonAppliData/data/.machine
        /// </returns>
        public string GetMachineConfigFilename()
        {
            return Path.Combine(GetMachineConfigFolder(), ".machine");
        }

        /// <returns>
        /// RETURN CommonAppliData/data/machine.si1
        /// </returns>
        public string GetSi1MachineConfigFilename()
        {
            return Path.Combine(GetMachineConfigFolder(), "machine.si1");
        }

        /// <returns>
        /// RETURN CommonAppliData/data/.machine.yyyyMMddHHmmss
        /// </returns>
        private string GetMachineConfigBackupFilename(string ts = null)
        {
            // Without a caller-given stamp, the current UTC time in yyyyMMddHHmmss form names the
            // backup, so backup names sort by age.
            if (string.IsNullOrWhiteSpace(ts))
                ts = DateTimeHelper.IsoDateTimeUtcNow("yyyyMMddHHmmss");

            return Path.Combine(CommonCytaviaData, "data", $".machine.{ts}");
        }

        public Result<string> ParseMachineConfigFromFile()
        {
            var path = GetSi1MachineConfigFilename();
            // An si1 file that exists but cannot be decrypted is not an error here: control falls
            // through to the text file.
            if (FileEx.Exists(path))
            {
                var res = Si1FileHandler.DecryptFromFile(path);
                if (res.Success)
                {
                    Si1Secrets = res.Value;
                    MachineConfigFormat = "si1";
                    return Result.Ok(path);
                }
            }

            var legacyPath = GetMachineConfigFilename();
            try
            {
                if (!FileEx.Exists(legacyPath))
                    return Result.Fail<string>($"ParseMachineConfigFromFile ne postoji machineConfig={legacyPath}");

                // The dictionary is replaced before reading, so a failed read leaves it empty but
                // non-null, and later lookups report a missing key rather than a missing parse.
                _machineConfig = new Dictionary<string, string>();
                var keyValues = FileSystemWrapper.ReadAllLines(GetMachineConfigFilename());
                if (keyValues.Failure)
                    return Result.Fail<string>($"ParseMachineConfigFromFile {keyValues.Error}");

                // Each line is split on '=': the first part is the key and the second the value,
                // and a repeated key keeps its last value. Any exception here, as from a line
                // without '=', comes back as a failed Result.
                foreach (var kv in keyValues.Value)
                {
                    var items = kv.Split(KvDelimiter);
                    _machineConfig[items[0]] = items[1];
                }

                return Result.Ok(legacyPath);
            }
            catch (System.Exception err)
            {
                return Result.Fail<string>("ParseMachineConfigFromFile " + err.Message);
            }
        }

        public static string CreateNewMachineGuid()
        {
            return System.Guid.NewGuid().ToString();
        }

        public Result WriteNewMachineGuid(string newGuid = null)
        {
            // A version of "2" and a UTC creation time are written together with the guid, and
            // they replace the whole file.
            if (string.IsNullOrWhiteSpace(newGuid)) newGuid = System.Guid.NewGuid().ToString();
            var machineConfig = new Dictionary<string, string>() {
                { "guid",newGuid },
                { "version", "2"},
                { "created",DateTimeOffsetHelper.PyIsoDateTimeUtcNow("Z")}
            };

            return WriteMachineConfigFile(machineConfig);
        }

        public Result WriteMachineConfigFile(Dictionary<string, string> machineConfig)
        {
            if (machineConfig == null)
                return Result.Fail<string>($"WriteMachineConfigFile novi machineConfig je null");
            if (machineConfig.Count < 1)
                return Result.Fail<string>($"WriteMachineConfigFile novi machineConfig je prazan");

            string path = GetMachineConfigFilename();
            // The old file is moved aside before writing; if the move fails, nothing is written
            // and the old file stays where it was.
            if (FileEx.Exists(path))
            {
                var backupFn = GetMachineConfigBackupFilename();
                var moveRes = FileSystemWrapper.FileMove(path, backupFn);
                if (moveRes.Failure)
                    return moveRes;
            }

            var toWrite = new List<string>(machineConfig.Count);
            foreach (var kv in machineConfig)
                toWrite.Add(string.Format("{0}{1}{2}", kv.Key, KvDelimiter, kv.Value));

            // Lines are joined with the platform newline in the dictionary's enumeration order,
            // one key=value per line, which is the form ParseMachineConfigFromFile splits.
            string fileContent = string.Join(System.Environment.NewLine, toWrite);

            var dirCreate = FileSystemWrapper.DirectoryCreate(GetMachineConfigFolder());
            if (dirCreate.Failure)
                return dirCreate;

            var writeRes = FileSystemWrapper.WriteAllText(path, fileContent);
            if (writeRes.Failure)
                return writeRes;

            // The hidden attribute is set last, so a failure here leaves the file written but
            // visible.
            return FileSystemWrapper.SetFileAttrs(path, new List<string>() { "Hidden" });
        }
    }
}
