using System.Runtime.Serialization;

namespace CezihContracts
{
    /// <summary>
    /// Acknowledgement for a received answer; either IkMessageId or IkAnswerId must be filled, so
    /// consumers cannot rely on both being present.
    /// </summary>
    [DataContract]
    public class AnswerAck
    {
        /// <summary>
        /// Potrebno je da se popuni jedan od id-eva
        /// </summary>
        [DataMember]
        public string IkMessageId { get; set; }

        /// <summary>
        /// Potrebno je da se popuni jedan od id-eva
        /// </summary>
        [DataMember]
        public string IkAnswerId { get; set; }

        /// <summary>
        /// Automatski flagovi obrade poruke (npr:osiguranje provjereno u AA, ...)
        /// </summary>
        [DataMember]
        public string AnswerFlags { get; set; }

        /// <summary>
        /// Serijalizacija klase za funkcionalnosti ugovorene izvan IK-a (npr. kontrola zakazivanja, naručivanja)
        /// </summary>
        [DataMember]
        public string ClientStore { get; set; }
    }
}
