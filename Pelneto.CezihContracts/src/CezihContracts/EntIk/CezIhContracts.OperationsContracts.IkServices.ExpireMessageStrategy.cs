using Pelneto.Core;
using CezihContracts.MessageCache;
using System.Xml;
using CezihContracts.Entity;
using CezihContracts.Metadata;

namespace CezihContracts.EntIk
{
    /// <summary>
    /// Interface za known type expire message.
    /// </summary>
    public interface IExpireMessageStrategy
    {
        /// <summary>
        /// Oznaci isteklu poruku.
        /// </summary>
        bool IsExpired(Entity.ICezihMessageEntity msg);

        /// <summary>
        /// Provjeri otkazivanje poruke.
        /// </summary>
        bool IsStornoDisabled(Entity.ICezihMessageEntity msg);

        /// <summary>
        /// Overload that decides from a cancellation document instead of a message entity.
        /// </summary>
        bool IsStornoDisabled(XmlDocument xmlStorno);
    }
}
