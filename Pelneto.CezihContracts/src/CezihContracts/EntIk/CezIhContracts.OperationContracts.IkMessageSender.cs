/*
 * Declares the sender for traditional message types, with one method per message. Every method
 * takes the message entity and an afterSendAction callback and returns a string. Most also take a
 * medicalActivity string, and some add overseer, recipient or pharmacy values as optional
 * parameters that default to null or to an empty string.
 */
using System;
using System.Collections.Generic;
using Pelneto.FailureHandling;
using CezihContracts.Entity;
using CezihContracts.EntIk;
using CezihContracts.Metadata;
using CezihContracts.MessageCache;

namespace CezihContracts.EntIk
{
    public interface ICezihTraditionalMessageSender
    {
        /// <summary>
        /// Takes only the entity and the callback, with no medicalActivity.
        /// </summary>
        string SendUputnicaLijecnickomPovjerenstvu(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendPrijavaMaligneNeoplazme(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity);
        /// <summary>
        /// The only method that takes a name, a last name and a personId directly; it has no
        /// medicalActivity.
        /// </summary>
        string SendRacun(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string name, string lastName, string personId);
        string SendPrijedlogZaProvodjenjeNjegeUKuci(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendSkraceniPompidouObrazac(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendPrijavaOzljedeBolesti(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendPrijavaNepozeljnihPojavaPriImunizaciji(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendPrijavaZarazneBolesti(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendStorno(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        /// <summary>
        /// overseerType and subjectId default to null, so callers may omit them. The entity also
        /// exposes OverseerType, and the signature does not say which source the implementation
        /// reads.
        /// </summary>
        string SendIzvjesceOBolovanju(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity, string overseerType = null, string subjectId = null);
        string SendUputnicaULabPZZ2(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity, string overseerType = null, string overseerId = null);
        string SendUzorciZaUputnicaULabPZZ(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity);
        /// <summary>
        /// SendOdgovorNaUputnicaULabPZZ2, SendOdgovorNaSKZZIBOLUputnica2 and SendOdgovorNaReceptHRV
        /// share this shape. The recipient id and organization id are required, while the first and
        /// last name default to empty strings rather than null.
        /// </summary>
        string SendOdgovorNaUputnicaULabPZZ2(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity,
            string recipientId, string recipientOrganizationId, string recipientFirstName = "", string recipientLastName = "");
        /// <summary>
        /// The Preuzimanje request needs a medicalActivity, but the plain Zahtjev for the same
        /// referral on the next line does not.
        /// </summary>
        string SendZahtjevZaPreuzimanjeSKZZIBOLUputnica2(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity);
        string SendZahtjevZaSKZZIBOLUputnica2(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        string SendOdgovorNaSKZZIBOLUputnica2(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity,
            string recipientId, string recipientOrganizationId, string recipientFirstName = "", string recipientLastName = "");
        /// <summary>
        /// Has the most optional parameters: overseer type and id plus receiving pharmacist and
        /// pharmacy ids, each defaulting to null.
        /// </summary>
        string SendReceptHRV(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity, string overseerType = null, string overseerId = null, string receivingPharmacistId = null, string receivingPharmacyId = null);
        string SendOdgovorNaReceptHRV(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity,
            string recipientId, string recipientOrganizationId, string recipientFirstName = "", string recipientLastName = "");
        string SendZahtjevZaPreuzimanjemReceptHRV(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        /// <summary>
        /// The four IzvjesceOPosjetu methods differ only in name; each takes the entity, the
        /// callback and medicalActivity.
        /// </summary>
        string SendIzvjesceOPosjetuGP(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity);
        string SendIzvjesceOPosjetuGinekologu(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity);
        string SendIzvjesceOPosjetuStomatologu(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity);
        string SendIzvjesceOPosjetuPedijatru(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity);
        string SendSKZZIBOLUputnica_NMW(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity, string overseerType = null, string overseerId = null);
        /// <summary>
        /// Recipients come in as a List&lt;CezihInformationRecipient&gt;. ICezihMessageEntity also
        /// exposes a Recipients list of that element type, and the signature does not say which one
        /// is used.
        /// </summary>
        string SendCommunicationMessage(Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity, List<CezihInformationRecipient> recipients);
    }
}
