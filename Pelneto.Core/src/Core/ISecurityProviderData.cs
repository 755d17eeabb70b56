/*
 * Card holder data from a security provider: card id, MBO, name and surname.
 */
namespace Pelneto.Core
{
    public interface ISecurityProviderData
    {
        string CardId { get; }
        string UserMbo { get; }
        string UserName { get; }
        string UserSurname { get; }
    }
}
