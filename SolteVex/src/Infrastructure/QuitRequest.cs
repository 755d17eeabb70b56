/*
 * Sealed message type with no fields, so an instance carries meaning only through its type.
 */
namespace SolteVex.Infrastructure
{
    public sealed class QuitRequest
    {
        public QuitRequest()
        {
        }
    }
}
