/*
 * Mutable state for one signing job: request time and size, part count and part size, base, temp,
 * assembled and signed file names, the part numbers received so far, and the signed content and
 * header acknowledgements, with the content ones stored in a dictionary keyed by int.
 */
using System;
using System.Collections.Generic;
using Pelneto.Hash;

namespace SolteVex.Signature
{
    public class SignTaskData
    {
        public DateTime RequestTs { get; set; }
        public string Id { get; set; }
        public string FileName { get; set; }
        public long RequestSize { get; set; }
        public int TotalParts { get; set; }
        public int PartSize { get; set; }
        public string UserId { get; set; }
        public string FileBase { get; set; }
        public int ExtensionLength { get; set; }
        public string TempFolder { get; set; }
        public string AssembledFileName { get; set; }
        /// <summary>
        /// None of the collections are created here, so they stay null until a caller assigns them.
        /// </summary>
        public List<int> ReceivedParts { get; set; }
        public string SignedFileName { get; set; }
        public HashType DataHashType { get; set; }

        public Dictionary<int, SignedContentAck> SignedContentAcksReceived { get; set; }
        public SignedHeaderAck SignedHeaderAckReceived { get; set; }
    }
}
