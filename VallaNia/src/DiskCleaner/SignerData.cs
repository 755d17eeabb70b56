using System;
using System.IO;

using Pelneto.FileSystem;
using Pelneto.Log;

namespace VallaNia.DiskCleaner
{
    /// <summary>
    /// Brisanje privremenih datoteka starijih od neke UTC latencije. Potrebno za multi deployment scenario
    /// zbog sigurnosti kriogenih datoteka.
    /// </summary>
    public class SignerData : DiskCleanerBase
    {
        private const string SolteVexFolder = "SolteVex";
        /// <summary>
        /// Temporary files go under DataPath in the SolteVex folder.
        /// </summary>
        public SignerData(ILogger logger, string dataPath, string myFolder)
            : base(logger, dataPath, myFolder, SolteVexFolder)
        {
        }

        /// <summary>
        /// Briše privremene datoteke (*.*) starije od navedenog vremena.
        /// Ovdje ne ide history već delete jer nisu kriogeni PKI podaci.
        /// </summary>
        public void DeleteOlderTmpFiles(DateTime olderThan)
        {
            string tmpFolder = Path.Combine(DataPath, SolteVexFolder);
            // Deletes first, then prunes folders, so folders emptied by the delete are removed in
            // the same run.
            SimpleDeleteFiles(tmpFolder, "*.*", false, olderThan);
            SimpleDeleteEmptyFoldersSubTree(tmpFolder);
        }
    }
}
