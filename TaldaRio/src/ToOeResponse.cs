/*
 * Holds the state of a response sent back in parts: its identity, part size and hash type, plus
 * acknowledgements for the header and for each part.
 */
using System.Collections.Generic;
using FenmeNexWs;
using Pelneto.Hash;

namespace TaldaRio
{
    public class ToOeResponse
    {
        public string Id {get; set; }
        public string FileName {get; set; }
        public int PartSize {get; set; }

        public string UserId {get; set;}

        private Dictionary<int, ResponseContentAck> _cws2oeResponseContentAckReceived;

        public HashType DataHashType {get; set;}
        public ResponseContentAck GetCws2oeResponseContentAckReceived(int part)
        {
            // Until ClearCws2oeResponseContentAckReceived has run, the dictionary is null and this
            // method returns null.
            if (_cws2oeResponseContentAckReceived == null)
                return null;

            _cws2oeResponseContentAckReceived.TryGetValue(part, out var ack);
            return ack;
        }
        public void ClearCws2oeResponseContentAckReceived()
        {
            _cws2oeResponseContentAckReceived = new Dictionary<int, ResponseContentAck>();
        }
        /// <summary>
        /// ClearCws2oeResponseContentAckReceived must run first, because on a null dictionary this
        /// assignment throws a NullReferenceException. A repeated part number overwrites the
        /// earlier acknowledgement.
        /// </summary>
        public void SetCws2oeResponseContentAckReceived(int part, ResponseContentAck ack)
        {
            _cws2oeResponseContentAckReceived[part] = ack;
        }

        public ResponseHeaderAck Cws2oeResponseHeaderAckReceived { get; set; }
    }
}
