/*
 * Sends an outgoing message through a sender call chosen by its message kind, times the call, and
 * records timing or error statistics per kind. The constructor builds a lookup from each supported
 * kind to a delegate. Each delegate forwards the entity and the after-send callback to one of four
 * injected senders, adding the extra arguments it reads from the entity. ExecuteStrategy runs the
 * matching delegate and treats a non-blank returned string as success and a null or blank one as
 * failure. One stopwatch is shared by all calls on an instance, so overlapping calls would mix
 * their timings.
 */
using CezihContracts.EntIk;
using CezihContracts.Metadata;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.Log;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using CezihContracts.Entity;

namespace CezihIk.Messages
{
    public class SendCezihMessageStrategyNMW : IConcreteSendCezihMessageStrategy
    {
        private readonly ICezihTraditionalMessageSender _traditionalSender;
        /// <summary>
        /// Keyed by message kind. A kind with no entry here makes the lookup in ExecuteStrategy
        /// throw KeyNotFoundException, and then no statistic is recorded.
        /// </summary>
        private readonly Dictionary<CezihMessage, Func<ICezihMessageEntity, Func<string, bool>, string>> _strategy;
        private readonly Stopwatch _stopWatch;
        /// <summary>
        /// Holds one entry for every enum value, filled in the constructor, so the AddCall and
        /// AddError lookups in ExecuteStrategy always find a key, even for kinds with no delegate.
        /// </summary>
        private readonly Dictionary<CezihMessage, ITimeOperationStat> _messageStats;
        /// <summary>
        /// Kinds whose failure is reported to the callback and the caller as the string "error".
        /// Such failures return early, so they are never counted with AddError.
        /// </summary>
        private readonly List<CezihMessage> _ignoreErrorsFor;
        private readonly ILogger _logger;

        public SendCezihMessageStrategyNMW(ICezihTraditionalMessageSender traditionalSender, ICezihPomagalaMessageSender pomagalaMessageSender, ICezihFtukMessageSender eFtukMessageSender,
          ICezihNjegaMessageSender eNjegaMessageSender, ILogger logger)
        {
            _logger = logger;
            _traditionalSender = traditionalSender;
            // Most entries call the traditional sender. Racun goes through the local SendRacun,
            // which first extracts patient data from the XML. OdgovorNaSKZZIBOLUputnica passes
            // empty strings where the similar reply entries pass the recipient's names.
            _strategy = new Dictionary<CezihMessage, Func<ICezihMessageEntity, Func<string, bool>, string>>
            {
                { CezihMessage.ReceptHRV, (msg, f) => _traditionalSender.SendReceptHRV(msg, f, msg.MedicalActivity, msg.OverseerType, msg.OverseerId) },
                { CezihMessage.UputnicaULabPZZ2, (msg, f) => _traditionalSender.SendUputnicaULabPZZ2(msg, f, msg.MedicalActivity, msg.OverseerType, msg.OverseerId) },
                { CezihMessage.UzorciZaUputnicaULabPZZ, (msg, f) => _traditionalSender.SendUzorciZaUputnicaULabPZZ(msg, f, msg.MedicalActivity) },
                { CezihMessage.IzvjesceOPosjetuGP, (msg, f) => _traditionalSender.SendIzvjesceOPosjetuGP(msg, f, msg.MedicalActivity) },
                { CezihMessage.IzvjesceOPosjetuGinekologu, (msg, f) => _traditionalSender.SendIzvjesceOPosjetuGinekologu(msg, f, msg.MedicalActivity) },
                { CezihMessage.IzvjesceOPosjetuStomatologu, (msg, f) => _traditionalSender.SendIzvjesceOPosjetuStomatologu(msg, f, msg.MedicalActivity) },
                { CezihMessage.IzvjesceOPosjetuPedijatru, (msg, f) => _traditionalSender.SendIzvjesceOPosjetuPedijatru(msg, f, msg.MedicalActivity) },
                { CezihMessage.SKZZIBOLUputnica_NMW, (msg, f) => _traditionalSender.SendSKZZIBOLUputnica_NMW(msg, f, msg.MedicalActivity, msg.OverseerType, msg.OverseerId) },
                { CezihMessage.ZahtjevZaPreuzimanjeSKZZIBOLUputnica, (msg, f) => _traditionalSender.SendZahtjevZaPreuzimanjeSKZZIBOLUputnica2(msg, f, msg.MedicalActivity) },
                { CezihMessage.ZahtjevZaSKZZIBOLUputnica, (msg, f) => _traditionalSender.SendZahtjevZaSKZZIBOLUputnica2(msg, f) },
                { CezihMessage.OdgovorNaSKZZIBOLUputnica, (msg, f) => _traditionalSender.SendOdgovorNaSKZZIBOLUputnica2(msg, f, msg.MedicalActivity, msg.RecipientId, msg.RecipientOrganizationId, "", "") },
                { CezihMessage.ZahtjevZaPreuzimanjemReceptHRV, (msg, f) => _traditionalSender.SendZahtjevZaPreuzimanjemReceptHRV(msg, f) },
                { CezihMessage.OdgovorNaReceptHRV, (msg, f) => _traditionalSender.SendOdgovorNaReceptHRV(msg, f, msg.MedicalActivity, msg.RecipientId, msg.RecipientOrganizationId, msg.RecipientFirstName, msg.RecipientLastName) },
                { CezihMessage.OdgovorNaUputnicaULabPZZ, (msg, f) => _traditionalSender.SendOdgovorNaUputnicaULabPZZ2(msg, f, msg.MedicalActivity, msg.RecipientId, msg.RecipientOrganizationId, msg.RecipientFirstName, msg.RecipientLastName) },
                { CezihMessage.CommunicationMessage, (msg, f) => _traditionalSender.SendCommunicationMessage(msg, f, msg.MedicalActivity, msg.Recipients) },
                { CezihMessage.UputnicaLijecnickomPovjerenstvu, (msg, f) => _traditionalSender.SendUputnicaLijecnickomPovjerenstvu(msg, f) },
                { CezihMessage.PrijavaMaligneNeoplazme, (msg, f) => _traditionalSender.SendPrijavaMaligneNeoplazme(msg, f, msg.MedicalActivity) },
                { CezihMessage.Racun, (msg, f) => SendRacun(msg, f) },
                { CezihMessage.PrijedlogZaProvodjenjeNjegeUKuci, (msg, f) => _traditionalSender.SendPrijedlogZaProvodjenjeNjegeUKuci(msg, f) },
                { CezihMessage.IzvjesceOSkracenomPomPreporuceneDiete, (msg, f) => _traditionalSender.SendSkraceniPompidouObrazac(msg, f) },
                { CezihMessage.PrijavaOzljedeBolesti, (msg, f) => _traditionalSender.SendPrijavaOzljedeBolesti(msg, f) },
                { CezihMessage.NepozeljnePojaveUDjetinjstvu, (msg, f) => _traditionalSender.SendPrijavaNepozeljnihPojavaPriImunizaciji(msg, f) },
                { CezihMessage.PrijavaZarazneBolestiNePreuzimatiKodLogOut, (msg, f) => _traditionalSender.SendPrijavaZarazneBolesti(msg, f) },
                { CezihMessage.StornoPosluzivanje, (msg, f) => _traditionalSender.SendStorno(msg, f) },
                { CezihMessage.IzvjesceOBolovanju, (msg, f) => _traditionalSender.SendIzvjesceOBolovanju(msg, f, msg.MedicalActivity, msg.OverseerType, msg.OverseerId) },
                { CezihMessage.ePomagalaZahtjev, (msg, f) => pomagalaMessageSender.SendEPomagalaZahtjev(msg, f) },
                { CezihMessage.ePomagalaDohvat, (msg, f) => pomagalaMessageSender.SendEPomagalaDohvat(msg, f) },
                { CezihMessage.ePomagalaRezervacija, (msg, f) => pomagalaMessageSender.SendEPomagalaRezervacija(msg, f) },
                { CezihMessage.ePomagalaIsporuka, (msg, f) => pomagalaMessageSender.SendEPomagalaIsporuka(msg, f) },
                { CezihMessage.eFtukZahtjev, (msg, f) => eFtukMessageSender.SendEFtukZahtjev(msg, f) },
                { CezihMessage.eFtukDohvat, (msg, f) => eFtukMessageSender.SendEFtukDohvat(msg, f) },
                { CezihMessage.eFtukIzvršenje, (msg, f) => eFtukMessageSender.SendEFtukIzvrsenje(msg, f) },
                { CezihMessage.ENjegaZahtjev, (msg, f) => eNjegaMessageSender.SendENjegaUKuciZahtjev(msg, f) },
                { CezihMessage.ENjegaDohvat, (msg, f) => eNjegaMessageSender.SendENjegaUKuciDohvat(msg, f) },
                { CezihMessage.ENjegaRezervacija, (msg, f) => eNjegaMessageSender.SendENjegaUKuciRezervacija(msg, f) },
                { CezihMessage.ENjegaIzvrsenje, (msg, f) => eNjegaMessageSender.SendENjegaUKuciIzvrsenje(msg, f) },
            };

            _ignoreErrorsFor = new List<CezihMessage>()
      {
        CezihMessage.eFtukZahtjev,
        CezihMessage.eFtukDohvat,
        CezihMessage.eFtukIzvršenje,
        CezihMessage.ENjegaZahtjev,
        CezihMessage.ENjegaDohvat,
        CezihMessage.ENjegaRezervacija,
        CezihMessage.ENjegaIzvrsenje,
      };
            _stopWatch = new Stopwatch();
            _messageStats = new Dictionary<CezihMessage, ITimeOperationStat>();
            // Enumerates every declared enum value, so statistics exist for all kinds, not only
            // those mapped in _strategy.
            var types = Enum.GetValues(typeof(CezihMessage));
            foreach (CezihMessage type in types)
            {
                _messageStats[type] = new TimeOperationStat(type.ToString());
            }
        }

        /// <summary>
        /// Returns the live field rather than a snapshot, so a caller sees counts keep changing as
        /// later messages are sent.
        /// </summary>
        public IReadOnlyDictionary<CezihMessage, ITimeOperationStat> GetMessageStats()
        {
            return _messageStats;
        }

        public string ExecuteStrategy(CezihMessage forMessageType, ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            // Both checks run before logging, which reads msg.ServerId.
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));
            _logger.LogInfo(nameof(ExecuteStrategy) + $" forMessageType={forMessageType} ServerId={msg.ServerId}");
            // Restart zeroes the elapsed time left by the previous call before timing this one.
            _stopWatch.Restart();
            var result = _strategy[forMessageType](msg, afterSendAction);
            _stopWatch.Stop();
            // A result that is null, empty or only whitespace counts as a failed send.
            if (!string.IsNullOrWhiteSpace(result))
            {
                _messageStats[forMessageType].AddCall(_stopWatch.Elapsed);
            }
            else
            {
                // Example: eFtukDohvat returning "" calls the callback with "error" and returns
                // "error" with no error recorded. ReceptHRV returning null calls the callback with
                // an empty string, records an error and returns null.
                if (_ignoreErrorsFor.Contains(forMessageType))
                {
                    afterSendAction.Invoke("error");
                    return "error";
                }
                else
                    afterSendAction.Invoke(string.Empty);
                // Reached only for kinds outside _ignoreErrorsFor, because those kinds return
                // before this line.
                _messageStats[forMessageType].AddError();
            }

            // On success the sender's string is returned unchanged. This method calls the callback
            // only on failure; on success any callback call happens inside the sender.
            return result;
        }

        /// <summary>
        /// Extracts the patient's identification number, first name and last name from the bill XML
        /// and passes them to the traditional sender. Any value that cannot be found is passed as
        /// null.
        /// </summary>
        private string SendRacun(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            string oib = null, lastname = null, firstname = null;
            XmlNode root = null;
            try
            {
                // If reading the document element throws XPathException, root stays null and all
                // three patient values are sent as null.
                root = msg.Xml.DocumentElement;
            }
            catch (System.Xml.XPath.XPathException)
            {
            }
            if (root != null)
            {
                // The paths are absolute, so they match only when the document's root element is
                // Racun with a Pacijent child.
                oib = GetValueFromXml(root, "/Racun/Pacijent/IdentifikacijskiBroj");
                firstname = GetValueFromXml(root, "/Racun/Pacijent/Ime");
                lastname = GetValueFromXml(root, "/Racun/Pacijent/Prezime");
            }

            return _traditionalSender.SendRacun(msg, afterSendAction, firstname, lastname, oib);
        }

        /// <summary>
        /// Returns the value of the first child of the first node matching xpath. Returns null when
        /// nothing matches, when the node has no children, or when the expression is rejected with
        /// XPathException.
        /// </summary>
        private static string GetValueFromXml(XmlNode root, string xpath)
        {
            try
            {
                // For an element holding only text, FirstChild is that text node and its Value is
                // the text. If the first child is an element instead, Value is null.
                return root.SelectSingleNode(xpath)?.FirstChild?.Value;
            }
            catch (System.Xml.XPath.XPathException)
            {
            }

            return null;
        }
    }
 }
