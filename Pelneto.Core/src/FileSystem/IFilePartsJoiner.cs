/*
 * Contract for joining numbered part files in a folder into one file.
 */
namespace Pelneto.FileSystem
{
    public interface IFilePartsJoiner
    {
        bool AssembleFile(string folder, string fileBase, string outFile);
    }
}
