/*
 * An immutable snapshot of the card id, MBO, name and surname read from an
 * IAdvancedSecurityProvider. ReadCard copies the four properties into the constructor.
 */
namespace Pelneto.Core
{
    using Pelneto.CezihSupport;
    using Pelneto.FailureHandling;

    public class SecurityProviderData : ISecurityProviderData
    {
        public SecurityProviderData(string cardId, string userMbo, string userName, string userSurname)
        {
            this.CardId = cardId;
            this.UserMbo = userMbo;
            this.UserName = userName;
            this.UserSurname = userSurname;
        }

        public string CardId { get; }

        public string UserMbo { get; }

        public string UserName { get; }

        public string UserSurname { get; }

        /// <summary>
        /// Any exception thrown while reading, including one from a null card, becomes a failed
        /// Result carrying only the message; the stack trace is not kept.
        /// </summary>
        public static Result<SecurityProviderData> ReadCard(IAdvancedSecurityProvider card)
        {
            try
            {
                var securityProviderData = new SecurityProviderData(
                    card.CardId,
                    card.UserMbo,
                    card.UserName,
                    card.UserSurname);

                return Result.Ok(securityProviderData);
            }
            catch (System.Exception ex)
            {
                return Result.Fail<SecurityProviderData>(ex.Message);
            }
        }
    }
}
