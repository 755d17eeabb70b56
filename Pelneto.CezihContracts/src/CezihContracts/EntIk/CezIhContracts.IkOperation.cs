/*
 * Declares a container that exposes one sender per message family: traditional, Pomagala, Ftuk and
 * Njega. It also declares the last three sender contracts. Each send method takes the message
 * entity and an afterSendAction callback of type Func<string, bool>, and returns a string.
 */
using System;
using CezihContracts.Metadata;

namespace CezihContracts.EntIk
{
    public interface ICezihMessageSenders
    {
        ICezihTraditionalMessageSender CezihTraditionalMessageSender { get; }
        ICezihPomagalaMessageSender PomagalaMessageSender { get; }
        ICezihFtukMessageSender FtukMessageSender { get; }
        ICezihNjegaMessageSender NjegaMessageSender { get; }
    }

    /// <summary>
    /// Offers Zahtjev, Dohvat, Rezervacija and Isporuka. The Njega sender has Izvrsenje in place of
    /// Isporuka, and the Ftuk sender has no Rezervacija.
    /// </summary>
    public interface ICezihPomagalaMessageSender
    {
        /// <summary>
        /// The callback receives a string and returns a bool. When it runs and what the string
        /// holds are left to the implementation.
        /// </summary>
        string SendEPomagalaZahtjev(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendEPomagalaDohvat(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendEPomagalaRezervacija(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendEPomagalaIsporuka(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
    }

    public interface ICezihNjegaMessageSender
    {
        string SendENjegaUKuciZahtjev(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendENjegaUKuciDohvat(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendENjegaUKuciRezervacija(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendENjegaUKuciIzvrsenje(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
    }

    public interface ICezihFtukMessageSender
    {
        string SendEFtukZahtjev(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendEFtukDohvat(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendEFtukIzvrsenje(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
    }
}
