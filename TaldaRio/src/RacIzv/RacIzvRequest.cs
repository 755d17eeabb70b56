/*
 * Holds one request coming from the OE, the file it names and how that file arrives in parts, plus
 * the part numbers received so far.
 */
using System;
using System.Collections.Generic;

namespace TaldaRio.RacIzv
{
    /// <summary>
    /// Predstavlja zahtjev za obradu imena datoteke RacIzv_OE_izvjestaja
    /// </summary>
    public class RacIzvRequest
    {
        public RacIzvOp RacIzvOp { get; set; }
        public string Id { get; set; }
        public string SifraUstanove { get; set; }
        public string IzvjestajId { get; set; }
        public string FileName { get; set; }
        public long FileSize { get; set; }
        public int TotalParts { get; set; }
        public string FileBase { get; set; }
        public string MessageFolder { get; set; }
        public string AssembledFileName { get; set; }
        public DateTime RequestTs { get; set; }
        public string UserId { get; set; }
        public int ExtensionLength { get; set; }
        public int PartSize { get; set; }
        /// <summary>
        /// Only AddReceivedPart writes to this list, and it keeps duplicates.
        /// </summary>
        private readonly List<int> _receivedParts = new List<int>();

        public RacIzvRequest()
        {
        }

        public void AddReceivedPart(int receivedPart)
        {
            _receivedParts.Add(receivedPart);
        }

        public bool IsPartReceived(int receivedPart)
        {
            return _receivedParts.Contains(receivedPart);
        }

        /// <summary>
        /// True once the entry count reaches TotalParts, so with TotalParts 0 or less it is true at
        /// once; a part added twice counts twice.
        /// </summary>
        public bool IsAllReceived => _receivedParts.Count >= TotalParts;
    }
}
