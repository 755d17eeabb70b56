/*
 * Looks up a string for a program folder, with an optional program name that defaults to empty.
 */
namespace Pelneto.Core
{
    public interface ILastRunnableLocalVersionFinder
    {
        string Find(string programFolderName, string programName = "");
    }
}
