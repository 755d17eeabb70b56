/*
 * Fills the CardId, UserMbo, UserName and UserSurname properties, either entirely from the smart
 * card or from caller values with the card used only for blank ones. The constructor passes every
 * setting to AdvancedSecurityProvider and fixes the last base argument to "SHA1". Both init
 * methods return CardId. They throw SmartCardException when a value that is needed stays blank.
 */
using Pelneto.Core;
using Pelneto.Log;
using System.Security;
using System.Threading;
using Pelneto.Exceptions;

namespace Pelneto.CezihSupport
{
    public class CachedSecurityProvider : AdvancedSecurityProvider, ICachedSecurityProvider
    {
        public CachedSecurityProvider(SmartCardType smartCardType, ILogger logger, CancellationToken ct, string readerId = null, string cardId = null, int maxRetries = 20, int waitOnCard = 50, int maxBufferLength = 3000) : base(smartCardType, logger, ct, readerId, cardId, maxRetries, waitOnCard, maxBufferLength, "SHA1") { }

        /// <summary>
        /// Inicijalizira kljuc-vrijednost predmemoriju na temelju smartkartice.
        /// </summary>
        /// <returns>UlognikKarticaId</returns>
        public string InitCacheFromCard()
        {
            // CardId is checked after ReadCard. If it is still blank, the card is treated as
            // unreachable.
            ReadCard();

            if (string.IsNullOrWhiteSpace(CardId)) throw new SmartCardException("InitCacheFromCard Ne mogu pristupiti smartcardu.");

            return CardId;
        }

        /// <summary>
        /// Inicijalizira kljuc-vrijednost predmemoriju s podacima dobivenim iz parametara i po potrebi iz kartice za nedefinirane vrijednosti parametara.
        /// </summary>
        /// <param name="cardId">UlognikKarticaId</param>
        /// <param name="cardMbo"></param>
        /// <param name="cardName"></param>
        /// <param name="cardSurname"></param>
        /// <returns>UlognikKarticaId</returns>
        public string InitCache(string cardId, string cardMbo, string cardName, string cardSurname)
        {
            // Caller values are stored first, blanks included, so any property the card does not
            // overwrite keeps what was passed in.
            CardId = cardId;
            UserMbo = cardMbo;
            UserName = cardName;
            UserSurname = cardSurname;

            bool isInvalidCardId = string.IsNullOrWhiteSpace(cardId);
            bool isInvalidUserMbo = string.IsNullOrWhiteSpace(cardMbo);
            bool isInvalidUserName = string.IsNullOrWhiteSpace(cardName);
            bool isInvalidUserSurname = string.IsNullOrWhiteSpace(cardSurname);

            // When all four values are present the card is never opened, e.g. InitCache("1", "2",
            // "A", "B") returns "1" with no card access.
            if (!(isInvalidCardId || isInvalidUserMbo || isInvalidUserName || isInvalidUserSurname)) return CardId;

            // The card handle is disposed at the end of this block, after every blank value has
            // been read from it.
            using (var card = GetCezihCard(false, true))
            {
                if (isInvalidCardId)
                {
                    // Without a card id, MBO, name and surname are all taken from this same card,
                    // replacing even non-blank inputs.
                    isInvalidUserSurname = isInvalidUserName = isInvalidUserMbo = true;

                    CardId = card.CardId;

                    if (string.IsNullOrWhiteSpace(CardId)) throw new SmartCardException("InitCache Ne mogu pristupiti smartcardu (CardId).");
                }
                if (isInvalidUserMbo)
                {
                    // Each value read from the card must be non-blank, or SmartCardException names
                    // the field. Fields assigned before the failure keep their new values.
                    UserMbo = card.UserId;
                    if (string.IsNullOrWhiteSpace(UserMbo)) throw new SmartCardException("InitCache Ne mogu pristupiti smartcardu (UserMbo).");
                }
                if (isInvalidUserName)
                {
                    UserName = card.UserName;
                    if (string.IsNullOrWhiteSpace(UserName)) throw new SmartCardException("InitCache Ne mogu pristupiti smartcardu (UserName).");
                }
                if (isInvalidUserSurname)
                {
                    UserSurname = card.UserSurName;
                    if (string.IsNullOrWhiteSpace(UserSurname)) throw new SmartCardException("InitCache Ne mogu pristupiti smartcardu (UserSurname).");
                }
            }

            return CardId;
        }
    }
}
