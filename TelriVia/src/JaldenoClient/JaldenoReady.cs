/*
 * Holds no fields or behaviour, so an instance carries nothing beyond its type.
 */
namespace Pelneto.JaldenoClient
{
	public sealed class JaldenoReady
	{
		public JaldenoReady()
		{
		}
	}
}
