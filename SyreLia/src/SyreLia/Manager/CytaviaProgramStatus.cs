/*
 * Lists program states; Unknown is first, so it is the default value 0.
 */
namespace SyreLia.Manager
{
    public enum CytaviaProgramStatus
    {
        Unknown,
        Started,
        Running,
        Stopped,
        Error
    }
}
