/*
 * A flag kept as a named file in a folder with optional content; setting, removing and testing it
 * each return a Result.
 */
using Pelneto.FailureHandling;

namespace Pelneto.Core
{
    public interface ILocalFileSystemFlag
    {
        string Folder { get; }
        string Name { get; }
        string FullName { get; }
        string Content { get; }

        Result SetFlag(string content = "");

        Result RemoveFlag();

        Result<bool> IsSetFlag();
    }
}
