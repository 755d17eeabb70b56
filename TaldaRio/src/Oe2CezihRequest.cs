/*
 * Tracks an incoming file that arrives in numbered parts: its size, part layout, temporary and
 * assembled names, hash type, the parts received so far and the acknowledgements for its header
 * and for each part.
 */
using System;
using System.Collections.Generic;
using FenmeNexWs;
using Pelneto.Hash;

namespace TaldaRio
{
    public class Oe2CezihRequest
    {
        private List<int> _receivedParts = new List<int>();
        private Dictionary<int, ResponseContentAck> _oe2CwsFileContentAckReceived = new Dictionary<int, ResponseContentAck>();

        public DateTime RequestTs {
            get; set;
        }
        public string Id {get; set; }
        public string FileName {get; set; }
        public long FileSize {get; set; }
        public int TotalParts {get; set; }
        public int PartSize {get; set; }

        public string UserId {get; set;}

        /// <summary>
        /// These accessors hand out and replace the live collections, so a list passed to
        /// SetReceivedParts is shared with the caller rather than copied.
        /// </summary>
        public List<int> GetReceivedParts() => _receivedParts;
        public void AddReceivedPart(int receivedPart) => _receivedParts.Add(receivedPart);
        public bool IsPartReceived(int receivedPart) => _receivedParts.Contains(receivedPart);
        public void SetReceivedParts(List<int> value) => _receivedParts = value;
        /// <summary>
        /// Compares the number of recorded entries, not the number of distinct parts, with
        /// TotalParts. AddReceivedPart does not check for repeats, so recording part 1 twice and
        /// part 2 once satisfies a TotalParts of 3. A TotalParts of 0 is satisfied immediately.
        /// </summary>
        public bool IsAllReceived => _receivedParts.Count >= TotalParts;

        public string FileBase { get; set; }
        public int ExtensionLength { get; set; }
        public string TempFolder { get; set; }

        public string AssembledFileName {get; set; }
        public string ActualFileName { get; set; }
        public HashType DataHashType {get; set;}
        
        public string FileFilters { get; set; }

        public Dictionary<int, ResponseContentAck> GetOe2CwsFileContentAckReceived() => _oe2CwsFileContentAckReceived;
        public void SetOe2CwsFileContentAckReceived(Dictionary<int, ResponseContentAck> value) => _oe2CwsFileContentAckReceived = value;

        public ResponseHeaderAck Oe2CwsFileHeaderAckReceived { get; set; }
    }
}
