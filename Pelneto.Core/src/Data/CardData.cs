/*
 * Plain settable record for one card: PIN, card id, holder name, expiry, user id, birth date,
 * gender, JMBG and certificate serial number, all as strings.
 */
namespace Pelneto.Data
{
    public class CardData
    {
        public string Pin { get; set; }
        public string CardId { get; set; }
        public string UserName { get; set; }
        public string UserSurName { get; set; }

        public string CardExpirationDate { get; set; }

        public string UserId { get; set; }

        public string UserBirthDate { get; set; }

        public string UserGender { get; set; }

        public string UserJMBG { get; set; }

        public string CertSerialNo { get; set; }
    }
}
