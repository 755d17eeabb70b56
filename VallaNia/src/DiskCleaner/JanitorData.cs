/*
 * Moves the review text files found in the data path into history folders grouped by year and
 * month. The folder name is passed to the base twice.
 */
using Pelneto.FileSystem;
using Pelneto.Log;

namespace VallaNia.DiskCleaner
{
    public  class JanitorData : DiskCleanerBase
    {
        public JanitorData(ILogger logger, string dataPath, string myFolder) : base(logger, dataPath, myFolder, myFolder)
        {
        }

        public void MoveReviewToHistory()
        {
            // Uses a "review" prefix and a "txt" suffix. The null and 1 arguments and the
            // ByYearMonth layout are passed through unchanged to the base method.
            base.MoveFilesToHistory(DataPath, "review", "txt", null, 1, DestinationFolderCreateMethods.ByYearMonth);
        }
    }
}
