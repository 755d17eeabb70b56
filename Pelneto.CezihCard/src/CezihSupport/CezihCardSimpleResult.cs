/*
 * Holds a status code with a data buffer and a separately stored length. Data() returns the same
 * array that was given to the constructor.
 */
namespace Pelneto.CezihSupport
{
    public class CezihCardSimpleResult
    {
        private readonly byte[] _data;
        public int Result
        {
            get; private set;
        }
        public byte[] Data() => _data;
        public int Length { get; private set; }

        public CezihCardSimpleResult(int result, byte[] data, int length)
        {
            Result = result;
            _data = data;
            Length = length;
        }
    }
}
