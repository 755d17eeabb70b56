/*
 * Two classes of identical shape, each pairing a server id and a CezdlihRequest kind with a
 * TimeSpan named Last and a card id; they hold data only.
 */
using System;
using Pelneto.Cezdlih;

namespace TaldaRio.Infrastructure
{
    public class ReceivedOe2CezdlihRequest
    {
        public string ServerId { get; set; }
        public CezdlihRequest CezdlihRequest { get; set; }
        public TimeSpan Last { get; set; }
        public string CardId { get; set; }
    }
    public class SentCezdlihResponseToOe
    {
        public string ServerId { get; set; }
        public CezdlihRequest CezdlihRequest { get; set; }
        public TimeSpan Last { get; set; }
        public string CardId { get; set; }
    }
}
