/*
 * Decides whether a message may still be sent. It checks whether a cancellation (Storno) is
 * blocked for the message type it cancels, and whether a message has expired. Both checks read the
 * cancelled type from the Storno XML and map it through the conventions. Allowed-message filtering
 * and per-type Storno settings then decide. Expiry also applies a global interval measured from
 * the message's creation time.
 */
using System;
using System.Globalization;
using System.Xml;
using Pelneto.Extensions;
using CezihContracts.Entity;
using CezihContracts.EntIk;
using CezihContracts.Metadata;

namespace CezihIk.Messages
{
    public class ExpireMessageStrategy : IExpireMessageStrategy
    {
        private readonly IEntIkConventions _entIkConventions;
        private readonly IStornoConfig _stornoConfig;
        private readonly IAllowedMessages _allowedMessagesFilter;

        public ExpireMessageStrategy(IEntIkConventions entIkConventions, IStornoConfig stornoConfig,
            IAllowedMessages allowedMessagesFilter)
        {
            _entIkConventions = entIkConventions;
            _stornoConfig = stornoConfig;
            _allowedMessagesFilter = allowedMessagesFilter;
        }

        /// <summary>
        /// Any message that is not a Storno is never reported as disabled.
        /// </summary>
        public bool IsStornoDisabled(ICezihMessageEntity cezihMessage)
        {
            Preconditions.CheckNotNull(cezihMessage, nameof(cezihMessage));

            if (cezihMessage.MessageType != CezihMessage.Storno)
                return false;

            return IsStornoDisabled(cezihMessage.Xml);
        }


        public bool IsStornoDisabled(XmlDocument xmlStorno)
        {
            Preconditions.CheckNotNull(xmlStorno, nameof(xmlStorno));

            // Throws if the XML has no /Storno/TipPoruke node or the node has no child.
            string messageType = xmlStorno.SelectSingleNode("/Storno/TipPoruke").FirstChild.Value;
            var messageTypeEnum = _entIkConventions.GetMessageType(messageType);

            // A repeated Storno skips the allowed-message filter but is still subject to the
            // Storno configuration below.
            if (CezihMessage.Storno_Ponavljanje != messageTypeEnum) // ovaj se može i za ovo jer ima TipMessage Storno
                if (!_allowedMessagesFilter.IsMessageAllowed(messageTypeEnum))
                    return true;

            if (_stornoConfig.IsStornoDisabled(messageTypeEnum))
                return true;

            return false;
        }


        public bool IsExpired(ICezihMessageEntity cezihMessage)
        {
            Preconditions.CheckNotNull(cezihMessage, nameof(cezihMessage));

            return IsExpired(
                cezihMessage.MessageType,
                DateTime.Parse(cezihMessage.ServerCreated, CultureInfo.InvariantCulture),
                cezihMessage.OriginalCreated,
                cezihMessage.Xml
            );
        }

        /// <summary>
        /// For a Storno, the per-type limit is measured from the cancelled message's creation time.
        /// An unparsable originalCreated returns false at once, without the global check. Every
        /// other case ends with the global expiry interval.
        /// </summary>
        public bool IsExpired(CezihMessage messageType, DateTime messageCreated, string originalCreated = "",
            XmlDocument xmlDoc = default)
        {
            if (messageType == CezihMessage.Storno)
            {
                // storno is org. message created time limit validation
                if (!DateTime.TryParse(originalCreated, out var originalMsgCreated))
                    return false;

                // The XML is required only for a Storno whose original creation time parsed.
                Preconditions.CheckNotNull(xmlDoc, nameof(xmlDoc));
                string stornoMessageType = xmlDoc.SelectSingleNode("/Storno/TipPoruke").FirstChild.Value;
                var messageTypeEnum = _entIkConventions.GetMessageType(stornoMessageType);

                if (_stornoConfig.IsExpired(messageTypeEnum, originalMsgCreated))
                    return true;
            }

            return CheckGlobalMessageExpiryInterval(messageCreated);
        }


        /// <summary>
        /// A creation time at or after UtcNow is never expired. For example, created 10:00 with a
        /// 2-hour interval is expired at 12:30 but not at 11:59. The creation time is compared
        /// directly with DateTime.UtcNow.
        /// </summary>
        private bool CheckGlobalMessageExpiryInterval(DateTime messageCreated)
        {
            if (messageCreated >= DateTime.UtcNow)
                return false;

            return (messageCreated + _entIkConventions.MessageExpiryInterval) < DateTime.UtcNow;
        }
    }
}
