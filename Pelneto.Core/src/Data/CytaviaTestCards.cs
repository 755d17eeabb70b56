/*
 * Holds a fixed set of test card records keyed by card id and matches a provider's current card
 * against them. The constructor fills nine built-in entries, then adds any extra cards whose id is
 * not yet present. GetInsertedCardData probes the provider, reads its CardId and looks that id up.
 * CardIds copies the keys out. After construction these methods only read the dictionary, though
 * Cards hands out the dictionary itself.
 */
using System;
using System.Collections.Generic;
using Pelneto.CezihSupport;
using Pelneto.Exceptions;
using Pelneto.Extensions;

namespace Pelneto.Data
{
    public class CytaviaTestCards
    {
        /// <summary>
        /// There is no setter, but callers can still change the returned dictionary, and their
        /// changes show up in later lookups and in CardIds.
        /// </summary>
        public Dictionary<string, CardData> Cards { get; }

        public CytaviaTestCards(List<CardData> additionalCards = null)
        {
            // Uses the default string comparer, so keys match exactly and case-sensitively; each
            // built-in key repeats its CardId, the same key-equals-CardId rule the loop below
            // keeps.
            Cards = new Dictionary<string, CardData>()
            {
                {
                    "0033239", new CardData()
                    {
				    Pin= "12345",
	                CardId = "0033239",
                    UserName = "MILA",
                    UserSurName = "TES-DOK136 ARAPAN",
                    UserGender = "Ž",
                    UserBirthDate = "14.02.1945", 
                    UserJMBG = "1402945335143",
                    UserId = "990002956",
                    CardExpirationDate = "30.06.2026",
                    CertSerialNo = "65368C55"
                    }
                },
                {
                    "0033105", new CardData()
                    {
					Pin= "12345",
	                CardId = "0033105",
                    UserName = "IVANČICA",
                    UserSurName = "TES-DOK46 FELICITY",
                    UserGender = "Ž",
                    UserBirthDate = "06.05.1940", 
                    UserJMBG = "0605940385058",
                    UserId = "990001479",
                    CardExpirationDate = "30.06.2026",
                    CertSerialNo = "65368B49",
                    }
                },
                {
                    "0033132", new CardData()
                    {
						Pin= "12345",
	                    CardId = "0033132",
                    UserName = "VJERA",
                    UserSurName = "TES-SES46 PTIČAR",
                    UserGender = "Ž",
                    UserBirthDate = "30.08.1949", 
                    UserJMBG = "3008949316418",
                    UserId = "990001750",
                    CardExpirationDate = "30.06.2026",
                    CertSerialNo = "65368B7F",
                    }
                },
                {
                    "0033219", new CardData()
                    {
						Pin= "12345",
	                    CardId = "0033219",
                    UserName = "RUŽICA",
                    UserSurName = "TES-DOK116 GALKO",
                    UserGender = "Ž",
                    UserBirthDate = "10.07.1952", 
                    UserJMBG = "1007952335047",
                    UserId = "990002744",
                    CardExpirationDate = "30.06.2026",
                    CertSerialNo = "65368C2D",
                    }
                },
                {
                    "0033156", new CardData()
                    {
						Pin= "12345",
	                    CardId = "0033156",
                    UserName = "ADELA",
                    UserSurName = "TES-DOK79 GRABIĆ",
                    UserGender = "Ž",
                    UserBirthDate = "16.10.1942", 
                    UserJMBG = "1610942335047",
                    UserId = "990002034",
                    CardExpirationDate = "30.06.2026",
                    CertSerialNo = "65368BAF",
                    }
                },
                {
                    "0033279", new CardData()
                    {
						Pin= "12345",
	                    CardId = "0033279",
                    UserName = "VIDA",
                    UserSurName = "TES-SES136  MAJ",
                    UserGender = "Ž",
                    UserBirthDate = "11.10.1961", 
                    UserJMBG = "1110961375014",
                    UserId = "990003403",
                    CardExpirationDate = "30.06.2026",
                    CertSerialNo = "65368CA5",
                    }
                },
                {
                    "0033318", new CardData()
                    {
						Pin= "12345",
	                    CardId = "0033318",
                    UserName = "BOŠKO",
                    UserSurName = "TES-SES116 LOPT",
                    UserGender = "M",
                    UserBirthDate = "15.12.1956", 
                    UserJMBG = "1512956334009",
                    UserId = "990003831",
                    CardExpirationDate = "30.06.2026",
                    CertSerialNo = "65368CF3",
                    }
                },
                {
                    "0033100", new CardData()
                    {
						Pin= "12345",
	                    CardId = "0033100",
                    UserName = "MILAN",
                    UserSurName = "TES-DOK37 ROBOT",
                    UserGender = "M",
                    UserBirthDate = "03.12.1926", 
                    UserJMBG = "0312926363001",
                    UserId = "990001411",
                    CardExpirationDate = "30.06.2026",
                    CertSerialNo = "65368B3F",
                    }
                },
                {
                    "0033184", new CardData()
                    {
						Pin= "12345",
	                    CardId = "0033184",
                    UserName = "LUNA",
                    UserSurName = "TES-SES79 SEKVOJA",
                    UserGender = "Ž",
                    UserBirthDate = "11.12.1963", 
                    UserJMBG = "1112963365027",
                    UserId = "990002320",
                    CardExpirationDate = "30.06.2026",
                    CertSerialNo = "65368BE7",
                    }
                },
            };

            // A null or empty list leaves just the nine built-in cards.
            if (additionalCards != null)
            {
                foreach (var cardData in additionalCards)
                {
                    // Existing ids are never overwritten. A built-in card beats an added one with
                    // the same id, so an extra entry for 0033239 is skipped. Within the list, the
                    // first card with a given id wins. A null CardId makes ContainsKey throw
                    // ArgumentNullException, and a null list element fails when CardId is read.
                    if (!this.Cards.ContainsKey(cardData.CardId))
                    {
                        this.Cards[cardData.CardId] = cardData;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the record for the provider's current card. It returns null when the id is
        /// unknown or when probing or reading the card throws SmartCardException, and the null does
        /// not say which case happened.
        /// </summary>
        public CardData GetInsertedCardData(IAdvancedSecurityProvider card)
        {
            Preconditions.CheckNotNull(card, nameof(card));
            try
            {
                // The returned type is discarded; the call runs before CardId is read, and a
                // SmartCardException from it lands in the catch below.
                card.ProbeSmartCardType();
                CardData data;
                var cardId = card.CardId;
                // Exact text match: an id differing in padding, such as 33239 for 0033239, is not
                // found and yields null.
                if(this.Cards.TryGetValue(cardId, out data)) {
                    return data;
                }
                return null;
            }
            catch (SmartCardException)
            {
                return null;
            }
        }

        public string[] CardIds()
        {
            // A new array on every call, filled from index 0 in the dictionary's enumeration
            // order, not sorted; changing it leaves Cards untouched.
            var ret = new string[Cards.Keys.Count];
            Cards.Keys.CopyTo(ret, 0);
            return ret;
        }
    }
}
