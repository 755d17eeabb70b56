/*
 * Declares two send strategies. One dispatches a send by an explicitly given CezihMessage type and
 * reports timing statistics per type. The other sends an entity through the
 * ICezihTraditionalMessageSender passed to it.
 */
using CezihContracts.Entity;
using CezihContracts.MessageCache;
using Pelneto.Core;
using System;
using System.Collections.Generic;
using CezihContracts.Metadata;

namespace CezihContracts.EntIk
{
    /// <summary>
    /// Concrete SendCezihMessage strategy.
    /// </summary>
    public interface IConcreteSendCezihMessageStrategy
    {
        string ExecuteStrategy(CezihMessage forMessageType, Entity.ICezihMessageEntity msg, Func<string, bool> afterSendAction);
        /// <summary>
        /// Returns the statistics keyed by message type as a read-only dictionary.
        /// </summary>
        IReadOnlyDictionary<CezihMessage, ITimeOperationStat> GetMessageStats();
    }

    public interface ISendCezihMessageStrategy
    {
        string Send(Entity.ICezihMessageEntity msg, ICezihTraditionalMessageSender sender);
    }
}
