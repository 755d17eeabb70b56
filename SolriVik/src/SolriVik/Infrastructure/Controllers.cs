/*
 * Two message types: QuitRequest holds a maximum wait in milliseconds, -1 unless given, and
 * CezdlihReady carries no data.
 */
namespace SolriVik.Infrastructure
{
    public sealed class QuitRequest
    {
        public int MaxWaitForCezdlihResponseMs { get; }

        public QuitRequest(int maxWait = -1)
        {
            MaxWaitForCezdlihResponseMs = maxWait;
        }
    }

    public sealed class CezdlihReady
    {
        public CezdlihReady()
        { }
    }
}
