/*
 * Cleans the TaldaRio... no: Cleans the SolriVik subfolder of the data path. Files there are
 * deleted by age, then empty folders are pruned, and the subfolder name is also handed to the base
 * as this cleaner's target folder.
 */
using Pelneto.Log;
using Pelneto.FileSystem;
using System;
using System.IO;

namespace VallaNia.DiskCleaner
{
    /// <summary>
    /// Removes old temporary files from the SolriVik folder.
    /// </summary>
    public class CezdlihData : DiskCleanerBase
    {
        private const string SolriVikFolder = "SolriVik";

        public CezdlihData(ILogger logger, string dataPath, string myFolder) : 
            base(logger, dataPath, myFolder, SolriVikFolder)
        {
        }

        public void DeleteOlderTmpFiles(DateTime olderThan)
        {
            string path = Path.Combine(DataPath, SolriVikFolder);
            // The file pass on the same path runs before the empty-folder pass. The "*.*" pattern,
            // the false flag and the cutoff are passed straight to the base method.
            SimpleDeleteFiles(path, "*.*", false, olderThan);
            SimpleDeleteEmptyFoldersSubTree(path);
        }
    }
}
