/*
 * Defines an empty sealed marker type with no state.
 */
namespace CezihClient.Infrastructure
{

	public sealed class QuitRequest
	{
		public QuitRequest()
		{
		}

	}
}
