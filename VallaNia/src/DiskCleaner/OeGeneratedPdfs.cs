using Pelneto.Log;
using Pelneto.FileSystem;

namespace VallaNia.DiskCleaner
{
    /// <summary>
    /// Brisanje generiraniIh PDF dok.
    /// </summary>
    public class OeGeneratedPdfs : DiskCleanerBase
    {
        /// <summary>
        /// The same folder name goes in as both own folder and target folder, unlike the other
        /// cleaners.
        /// </summary>
        public OeGeneratedPdfs(ILogger logger, string dataPath, string myFolder)
            : base(logger, dataPath, myFolder, myFolder)
        {
        }

        /// <summary>
        /// Briše generirani PDF koji je proizveo Aplinea.
        /// </summary>
        public void Delete(string fromFolder, string filenamePattern = ConfigConvention.DefaultOeGeneratedPdfFilter)
        {
            // pdf-ovi generirani u Aplineu nisu kriogeni podaci -> briši
            SimpleDeleteFiles(fromFolder, filenamePattern);
        }
    }
}
