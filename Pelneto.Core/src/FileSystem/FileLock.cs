using System.IO;

namespace Pelneto.FileSystem
{
    public static class FileLock
    {
        /// <summary>
        /// True while another handle holds the file so that it cannot be opened for reading and writing
        /// alone (e.g. a writer has not finished it yet).
        /// </summary>
        public static bool IsFileLocked(IFileInfo fileInfo)
        {
            try
            {
                using (new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
