/*
 * Immutable holder of one millisecond wait limit, set only by the constructor and defaulting to
 * -1.
 */
namespace Pelneto.JaldenoClient
{
	public sealed class QuitRequest
	{
		public int MaxWaitForJaldenoResponseMs { get; }
		public QuitRequest(int maxWait = -1)
		{
			MaxWaitForJaldenoResponseMs = maxWait;
		}
	}
}
