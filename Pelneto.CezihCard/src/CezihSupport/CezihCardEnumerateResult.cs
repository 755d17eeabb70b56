/*
 * Holds the status code of an enumeration call together with a reader id buffer and a card id
 * buffer. Each buffer has its own separately stored length.
 */
namespace Pelneto.CezihSupport
{
    public class CezihCardEnumerateResult
    {
        private readonly byte[] _readerIdData;
        private readonly byte[] _cardIdData;

        public int Result
        {
            get; private set;
        }
        /// <summary>
        /// Returns the stored array itself rather than a copy, so callers share it and can change
        /// its contents.
        /// </summary>
        public byte[] ReaderIdData() => _readerIdData;
        public int ReaderIdLength { get; private set; }
        public byte[] CardIdData() => _cardIdData;
        public int CardIdLength { get; private set; }

        public CezihCardEnumerateResult(int result, byte[] readerIdData, int readerIdLength, byte[] cardIdData, int cardIdLength)
        {
            Result = result;
            _readerIdData = readerIdData;
            ReaderIdLength = readerIdLength;
            _cardIdData = cardIdData;
            CardIdLength = cardIdLength;
        }
    }
}
