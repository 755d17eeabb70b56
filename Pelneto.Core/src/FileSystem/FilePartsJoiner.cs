/*
 * Rebuilds one file from numbered part files. It lists fileBase.* in folder and keeps only names
 * whose whole extension is digits and whose base name equals fileBase. The kept parts are sorted
 * by number and must run 1..n with no gap; their bytes are then appended to outFile in that order.
 * Any detected problem or thrown exception is logged and gives false, and success logs the number
 * of parts joined.
 */
using System;
using System.IO;
using System.Linq;
using Pelneto.Log;

namespace Pelneto.FileSystem
{
    /// <summary>
    /// Joins the parts "fileBase.1", "fileBase.2", ... (any zero padding) found in a folder, in the
    /// order of their numbers, into one file. The parts must run from 1 with no gap.
    /// </summary>
    public class FilePartsJoiner : IFilePartsJoiner
    {
        private readonly ILogger _logger;

        public FilePartsJoiner(ILogger logger)
        {
            _logger = logger;
        }

        public bool AssembleFile(string folder, string fileBase, string outFile)
        {
            string op = $"FilePartsJoiner.AssembleFile('{folder}', '{fileBase}', '{outFile}')";
            try
            {
                // Example: data.1, data.02 and data.3 give numbers 1, 2 and 3. data.x is dropped
                // for its non-digit extension, and data.tar.1 is dropped because its name without
                // extension is data.tar.
                var parts = Directory.GetFiles(folder, fileBase + ".*")
                    .Select(p => new { Path = p, Ext = Path.GetExtension(p).TrimStart('.') })
                    .Where(p => p.Ext.Length > 0 && p.Ext.All(char.IsDigit) && Path.GetFileNameWithoutExtension(p.Path) == fileBase)
                    .Select(p => new { p.Path, No = int.Parse(p.Ext) })
                    .OrderBy(p => p.No)
                    .ToList();
                for (int i = 0; i < parts.Count; i++)
                {
                    // The part at zero-based index i must carry number i+1. With parts 1 and 3 the
                    // check fails at i=1 and logs that part 2 is missing. Duplicates such as
                    // data.1 and data.01 also fail here, since the second one sits where 2 is
                    // expected.
                    if (parts[i].No != i + 1)
                    {
                        _logger.LogError($"{op}: part {i + 1} missing");
                        return false;
                    }
                }
                // This is tested after the loop because an empty list passes the loop untouched.
                if (parts.Count == 0)
                {
                    _logger.LogError($"{op}: no parts");
                    return false;
                }
                // File.Create truncates any existing outFile before the parts are copied into it.
                using (FileStream output = File.Create(outFile))
                {
                    foreach (var part in parts)
                    {
                        using (FileStream input = File.OpenRead(part.Path))
                            input.CopyTo(output);
                    }
                }
                _logger.LogInfo($"{op}: {parts.Count} parts joined");
                return true;
            }
            catch (Exception ex)
            {
                // Reached for a missing folder, an unreadable part, a digit string too long for
                // int.Parse, or a write error.
                _logger.LogException(op, ex);
                return false;
            }
        }
    }
}
