/*
 * Reads and writes a symmetric key and IV in a small length-prefixed binary layout. The static
 * CryptSecrets helpers open or truncate files, check arguments and delegate to CryptSecretsData.
 * CryptSecretsData holds the two arrays and does the byte-level writing and parsing, with the key
 * and IV read by count rather than by delimiter.
 */
using System;
using System.IO;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;

namespace Pelneto.Security
{
    public static class CryptSecrets
    {
        /// <summary>
        /// The bool from the instance Deserialize is not passed on. When parsing stops early, Key()
        /// and InitVector() hold whatever was read so far, possibly null.
        /// </summary>
        public static CryptSecretsData Deserialize(Stream stream)
        {
            var result = new CryptSecretsData();
            result.Deserialize(stream);
            return result;
        }


        public static CryptSecretsData Deserialize(string inFilename)
        {
            // FileMode.Open requires the file to exist; a missing file throws instead of giving
            // empty data.
            using (Stream stream = new FileStream(inFilename, FileMode.Open, FileAccess.Read))
            {
                return Deserialize(stream);
            }
        }

        public static void Serialize(CryptSecretsData secrets, Stream stream)
        {
            Preconditions.CheckNotNull(secrets, nameof(secrets));
            secrets.Serialize(stream);
        }

        public static void Serialize(CryptSecretsData secrets, string outFilename)
        {
            Preconditions.CheckNotNull(secrets, nameof(secrets));
            using (Stream stream = new FileStream(outFilename, FileMode.OpenOrCreate, FileAccess.Write))
            {
                // Truncation is needed because OpenOrCreate keeps old content, and a shorter new
                // file would otherwise end in leftover bytes.
                stream.SetLength(0);
                secrets.Serialize(stream);
            }
        }
    }

    public class CryptSecretsData
    {
        private const string WrongFileFormatMessage = "Neispravan format datoteke";
        /// <summary>
        /// Written after every field. The reader relies on it only to end the two length fields.
        /// </summary>
        private readonly byte _fieldDelimiterByte = (byte)17;  // 17 = dec value for DC1
        private readonly byte _endOfFileByte = (byte)26;  // 26 = dec value for SUB

        /// <summary>
        /// Null until set by the constructor or by a successful read of that field.
        /// </summary>
        private byte[]? _myKey;
        private byte[]? _myInitVector;




        /// <summary>
        /// Returns the stored array itself, so changes made by the caller change this instance.
        /// </summary>
        public byte[] Key()
        {
            return _myKey;
        }

        public byte[] InitVector()
        {
            return _myInitVector;
        }

        public CryptSecretsData()
        {

        }

        public CryptSecretsData(byte[]? key, byte[]? iv)
        {
            _myKey = key;
            _myInitVector = iv;
        }


        /// <summary>
        /// Layout: key length as ASCII decimal, delimiter, IV length as ASCII decimal, delimiter,
        /// raw key, delimiter, raw IV, delimiter, end byte. A 32-byte key and 16-byte IV give "32",
        /// DC1, "16", DC1, 32 bytes, DC1, 16 bytes, DC1, SUB. Both arrays must be set, because
        /// their Length is read.
        /// </summary>
        public void Serialize(Stream stream)
        {
            Preconditions.CheckNotNull(stream, nameof(stream));
            // Invariant culture keeps the digits plain ASCII, so Int32.TryParse in Deserialize
            // reads them back.
            byte[] keyLenByte = System.Text.Encoding.ASCII.GetBytes(_myKey.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
            stream.Write(keyLenByte, 0, keyLenByte.Length);
            stream.WriteByte(_fieldDelimiterByte);

            byte[] ivLenByte = System.Text.Encoding.ASCII.GetBytes(_myInitVector.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
            stream.Write(ivLenByte, 0, ivLenByte.Length);
            stream.WriteByte(_fieldDelimiterByte);

            // Raw key bytes may contain the delimiter value. That does no harm, because the reader
            // takes exactly keyLen bytes.
            stream.Write(_myKey, 0, _myKey.Length);
            stream.WriteByte(_fieldDelimiterByte);

            stream.Write(_myInitVector, 0, _myInitVector.Length);
            stream.WriteByte(_fieldDelimiterByte);
            stream.WriteByte(_endOfFileByte);

            stream.Flush();
        }

        /// <summary>
        /// Returns false on malformed input instead of throwing. Fields are assigned as they are
        /// read, so a failure while reading the IV leaves the new key next to the previous IV.
        /// </summary>
        public bool Deserialize(Stream stream)
        {
            Preconditions.CheckNotNull(stream, nameof(stream));
            // Caps each length field at 16 characters.
            const int maxLength = 16;

            byte[]? ba;
            int readBytes;
            try
            {
                ba = ReadChunk(stream, maxLength, out readBytes);
            }
            catch (Exception)
            {
                return false;
            }
            // -1 means the field was empty or the stream ended before any digit.
            if (readBytes < 0)
            {
                return false;
            }
            int keyLen;
            // readBytes is the index of the last stored byte, so the count is readBytes + 1. For
            // example, "32" leaves readBytes at 1 and passes 2 bytes to the parser.
            if (!Int32.TryParse(System.Text.Encoding.ASCII.GetString(ba, 0, readBytes + 1), out keyLen))
            {
                return false;
            }
            try
            {
                ba = ReadChunk(stream, maxLength, out readBytes);
            }
            catch (Exception)
            {
                return false;
            }
            if (readBytes < 0)
            {
                return false;
            }
            int ivLen;
            if (!Int32.TryParse(System.Text.Encoding.ASCII.GetString(ba, 0, readBytes + 1), out ivLen))
            {
                return false;
            }

            byte[] key = new byte[keyLen];
            // A single Read must return the whole key; anything shorter is treated as a truncated
            // file.
            readBytes = stream.Read(key, 0, keyLen);
            if (readBytes != keyLen)
            {
                return false;
            }
            _myKey = key;
            stream.ReadByte(); //miči delimiter

            byte[] iv = new byte[ivLen];

            readBytes = stream.Read(iv, 0, ivLen);
            if (readBytes != ivLen)
            {
                return false;
            }
            _myInitVector = iv;

            // The trailing delimiter and end byte are left unread; the stream position stays after
            // the IV.
            return true;
        }

        /// <summary>
        /// Collects bytes up to the next delimiter or the end of the stream. The delimiter is
        /// consumed but not stored. readBytes ends as the index of the last stored byte, or -1 when
        /// none was stored. An overly long field throws PelnetoCoreException, which Deserialize
        /// turns into false.
        /// </summary>
        private byte[] ReadChunk(Stream stream, int maxLength, out int readBytes)
        {
            byte[] ba = new byte[maxLength];
            int ch;
            readBytes = -1;
            while ((ch = stream.ReadByte()) != -1 && ch != _fieldDelimiterByte)
            {
                if (++readBytes > maxLength)
                {
                    throw new PelnetoCoreException(WrongFileFormatMessage);
                }
                ba[readBytes] = (byte)ch;
            }
            return ba;
        }
    }

}
