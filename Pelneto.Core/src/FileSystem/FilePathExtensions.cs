namespace Pelneto.FileSystem
{
    /// <summary>
    /// File reads on a path held in a string.
    /// </summary>
    public static class FilePathExtensions
    {
        public static string ReadAllText(this string path) => FileEx.ReadAllText(path);
    }
}
