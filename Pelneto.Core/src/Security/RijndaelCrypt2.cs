/*
 * Encrypts a string with AES under a freshly generated key and IV, and writes it into one padded
 * file together with that key and IV; it also reads such a file back. EncryptToFile writes a
 * random prefix, then delimiter-separated header fields: version, cipher length, key length, IV
 * length, raw key, raw IV and cipher offset. Random filler follows, then the Base64 ciphertext,
 * then more filler up to a fixed size ending in an end-of-file byte. DecryptFromFile walks the
 * same layout: it skips the prefix by its fixed length, parses the text fields with ReadChunk,
 * reads key and IV by their stated lengths and seeks straight to the recorded offset. Encrypt and
 * Decrypt must use the same padding mode for the round trip to work.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Pelneto.Core;
using Pelneto.Random;

namespace Pelneto.Security
{
    public class RijndaelCrypt2 : ICrypt2
    {
        /// <summary>
        /// Written as the second header field, right after the random prefix.
        /// </summary>
        private readonly string _rijndaelCrypt2Version = "2.0";
        /// <summary>
        /// Number of random bytes that open every file; DecryptFromFile skips exactly this many
        /// plus one delimiter, so both sides depend on this value.
        /// </summary>
        private readonly int _randomStartLength = 21;
        /// <summary>
        /// Separates header fields; text fields are parsed up to this byte, while the raw key and
        /// IV are read by length because their random bytes may contain it.
        /// </summary>
        private readonly byte _fieldDelimiter = 17;
        /// <summary>
        /// Always the final byte of a written file.
        /// </summary>
        private readonly byte _endOfFile = 26;

        /// <summary>
        ///     Kriptiranje stringa i snimanje u datoteku
        /// </summary>
        /// <param name="originalString">string za kriptiranje</param>
        /// <param name="outFilename">Naziv datoteke za kriptirani string</param>
        /// <param name="minFileSize">Minimalna velicina datoteke u bajtima (max 65536</param>
        /// <param name="keySize">256, 512, 1024 ili 2048; AES kljuc je najvise 256 bitova, veci broj samo povecava datoteku</param>
        public void EncryptToFile(string originalString,
            string outFilename,
            int minFileSize = 2 * 1024,
            int keySize = 256)
        {
            // Only these values are accepted; any other keySize silently becomes 256.
            var keySizes = new List<int>
            {
                256,
                512,
                1024,
                2048
            };

            if (string.IsNullOrWhiteSpace(originalString)) throw new PelnetoCoreException("Prazan string za kriptiranje !");
            if (string.IsNullOrWhiteSpace(outFilename)) throw new PelnetoCoreException("Naziv datoteke u koju treba snimiti kriptirani tekst nije naveden !");
            if (keySizes.Contains(keySize) == false)
            {
                keySize = 256;
            }

            var fileSize = minFileSize;
            // Files are never smaller than 1024 bytes, whatever minFileSize says.
            if (fileSize < 1024) fileSize = 1024;

            using (var aesAlg = new AesManaged())
            {
                // AES keys top out at 256 bits, so 512, 1024 and 2048 still yield a 32-byte key;
                // the larger keySize only raises the size floor below.
                aesAlg.KeySize = Math.Min(keySize, 256);
                aesAlg.GenerateKey();
                aesAlg.GenerateIV();
                var key = aesAlg.Key;
                var iv = aesAlg.IV;

                var encrypted = Encrypt(originalString, aesAlg);

                // Base64 text is pure ASCII, so the byte count equals the character count and the
                // reader can recover the text with the same encoding.
                var encryptedBytes = Encoding.ASCII.GetBytes(encrypted);
                var encryptedSize = encryptedBytes.Length;

                // The size floor is twice the cipher length plus keySize; for a 44-character
                // cipher and keySize 256 that is (44 + 256) * 2 = 600, so the default of 2048
                // wins.
                var minSize = (encryptedSize + keySize) * 2;
                if (fileSize < minSize) fileSize = minSize;

                // The check runs after the floor is applied, so a long input or keySize 2048 can
                // push the size past 64 KiB and throw even with a small minFileSize.
                if (fileSize > 64 * 1024) throw new PelnetoCoreException("Datoteke u koju treba snimiti kriptirani je max 65536 bytes. (" + fileSize + ") !");

                using (var fs = new FileStream(outFilename, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    // OpenOrCreate keeps an existing file's bytes, so truncating here stops a
                    // longer old file from leaving its tail after the new end-of-file byte.
                    fs.SetLength(0);

                    // The reader never parses these bytes; it jumps over them by count.
                    byte[] index = RandomBytes.GetNonZeroArray(_randomStartLength);
                    fs.Write(index, 0, index.Length);
                    fs.WriteByte(_fieldDelimiter);

                    byte[] teg = Encoding.ASCII.GetBytes(_rijndaelCrypt2Version);
                    fs.Write(teg, 0, teg.Length);
                    fs.WriteByte(_fieldDelimiter);

                    // Lengths are written as invariant-culture decimal text so that
                    // DecryptFromFile can parse them with int.Parse in any locale.
                    byte[] lenby = Encoding.ASCII.GetBytes(encryptedSize.ToString(CultureInfo.InvariantCulture));
                    fs.Write(lenby, 0, lenby.Length);
                    fs.WriteByte(_fieldDelimiter);

                    byte[] keyLen = Encoding.ASCII.GetBytes(key.Length.ToString(CultureInfo.InvariantCulture));
                    fs.Write(keyLen, 0, keyLen.Length);
                    fs.WriteByte(_fieldDelimiter);

                    byte[] ivLen = Encoding.ASCII.GetBytes(iv.Length.ToString(CultureInfo.InvariantCulture));
                    fs.Write(ivLen, 0, ivLen.Length);
                    fs.WriteByte(_fieldDelimiter);

                    // Key and IV are stored next to the ciphertext; the reader takes exactly the
                    // number of bytes given in the length fields.
                    fs.Write(key, 0, key.Length);
                    fs.WriteByte(_fieldDelimiter);

                    fs.Write(iv, 0, iv.Length);
                    fs.WriteByte(_fieldDelimiter);

                    // Worked example with a 44-character cipher, a 32-byte key and a 16-byte IV:
                    // the header so far is 22 + 4 + 3 + 3 + 3 + 33 + 17 = 85 bytes, so position is
                    // 85.
                    int position = (int)fs.Position;

                    int spareBytes = fileSize - position - encryptedSize;
                    // Continuing the example with fileSize 2048: spareBytes = 2048 - 85 - 44 =
                    // 1919 and encryptedStringPos = 85 + (1919 - 44) / 2 = 85 + 937 = 1022.
                    int encryptedStringPos = position + (spareBytes - encryptedSize) / 2;

                    // Writing the offset field moves the stream itself (to 90 in the example),
                    // which is why the filler below is sized from the new position.
                    byte[] intBytes = Encoding.ASCII.GetBytes(encryptedStringPos.ToString(CultureInfo.InvariantCulture));
                    fs.Write(intBytes, 0, intBytes.Length);
                    fs.WriteByte(_fieldDelimiter);

                    position = (int)fs.Position;

                    // The filler length brings the stream to exactly encryptedStringPos once the
                    // delimiter is written: 1022 - 90 - 1 = 931 bytes in the example.
                    byte[] nonZeroArray = RandomBytes.GetNonZeroArray(encryptedStringPos - position - 1);
                    fs.Write(nonZeroArray, 0, nonZeroArray.Length);
                    fs.WriteByte(_fieldDelimiter);

                    fs.Write(encryptedBytes, 0, encryptedSize);
                    fs.WriteByte(_fieldDelimiter);

                    position = (int)fs.Position;

                    // Pads to one byte short of fileSize so the end-of-file byte lands last and
                    // the file is exactly fileSize bytes; in the example the cipher and its
                    // delimiter end at 1067, leaving 980 filler bytes.
                    nonZeroArray = RandomBytes.GetNonZeroArray(fileSize - position - 1);
                    fs.Write(nonZeroArray, 0, nonZeroArray.Length);

                    fs.WriteByte(_endOfFile);
                }
            }
        }

        public string DecryptFromFile(string inFilename)
        {
            var ret = string.Empty;
            if (string.IsNullOrWhiteSpace(inFilename)) throw new PelnetoCoreException("The filename which needs to be decrypted can not be null.");
            using (var fileStream = new FileStream(inFilename, FileMode.Open, FileAccess.Read))
            {
                fileStream.Seek(0, SeekOrigin.End);
                _ = fileStream.Position;
                // Skips the random prefix and its delimiter, landing on the version field.
                fileStream.Seek(_randomStartLength + 1, SeekOrigin.Begin);

                // A text header field longer than 16 bytes makes ReadChunk throw.
                int maxLength = 16;
                byte[] buffer = null;

                int readBytes;
                buffer = ReadChunk(fileStream, maxLength, out readBytes);
                // ReadChunk reports the index of the last stored byte, hence the + 1 to get a
                // count; an empty field gives -1 + 1 = 0.
                var version = Encoding.ASCII.GetString(buffer, 0, readBytes + 1);

                buffer = ReadChunk(fileStream, maxLength, out readBytes);
                // An empty or non-numeric field makes int.Parse throw a FormatException.
                var encryptedSize = int.Parse(Encoding.ASCII.GetString(buffer, 0, readBytes + 1), CultureInfo.InvariantCulture);
                buffer = ReadChunk(fileStream, maxLength, out readBytes);
                var keySize = int.Parse(Encoding.ASCII.GetString(buffer, 0, readBytes + 1), CultureInfo.InvariantCulture);
                buffer = ReadChunk(fileStream, maxLength, out readBytes);
                var ivSize = int.Parse(Encoding.ASCII.GetString(buffer, 0, readBytes + 1), CultureInfo.InvariantCulture);

                var key = new byte[keySize];
                // Read by length rather than up to a delimiter because raw key bytes can equal the
                // delimiter value.
                readBytes = fileStream.Read(key, 0, keySize);
                if (readBytes != keySize) throw new PelnetoCoreException("Neispravan format datoteke");
                // Consumes the delimiter after the key so the IV read starts on its first byte.
                fileStream.ReadByte();

                var iv = new byte[ivSize];
                readBytes = fileStream.Read(iv, 0, ivSize);
                if (readBytes != ivSize) throw new PelnetoCoreException("Neispravan format datoteke");
                fileStream.ReadByte();

                buffer = ReadChunk(fileStream, maxLength, out readBytes);
                var position = int.Parse(Encoding.ASCII.GetString(buffer, 0, readBytes + 1), CultureInfo.InvariantCulture);

                // Seeks straight to the recorded offset and skips the random filler, whose
                // contents are therefore never parsed.
                fileStream.Seek(position, SeekOrigin.Begin);
                var encrypted = new byte[encryptedSize];
                readBytes = fileStream.Read(encrypted, 0, encryptedSize);
                if (readBytes != encryptedSize) throw new PelnetoCoreException("Neispravan format datoteke");

                // The key length stored in the file decides the AES key size used in Decrypt.
                ret = Decrypt(Encoding.ASCII.GetString(encrypted, 0, readBytes), key, iv);
            }

            return ret;
        }

        /// <summary>
        /// Collects bytes up to the next field delimiter or end of stream into a maxLength buffer
        /// and consumes the delimiter; readBytes is the index of the last stored byte, one less
        /// than the count and -1 for an empty field, and more than maxLength bytes before a
        /// delimiter throws.
        /// </summary>
        private byte[] ReadChunk(FileStream stream, int maxLength, out int readBytes)
        {
            byte[] buff = new byte[maxLength];
            int val;
            int pos = -1;
            while ((val = stream.ReadByte()) != -1 && val != _fieldDelimiter)
            {
                if (pos + 1 >= maxLength) throw new PelnetoCoreException("Neispravan format datoteke");
                buff[++pos] = (byte)val;
            }

            readBytes = pos;
            return buff;
        }

        /// <summary>
        /// Encrypts the text, written as UTF-8 by StreamWriter, with the given algorithm's key and
        /// IV and returns the ciphertext as Base64; it also sets ISO10126 padding on the passed
        /// object, and Decrypt must use the same padding.
        /// </summary>
        private static string Encrypt(string originalString, Aes aesAlg)
        {
            aesAlg.Padding = PaddingMode.ISO10126;
            var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            using (var msEncrypt = new MemoryStream())
            {
                using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    using (var swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(originalString);
                        swEncrypt.Flush();
                        // FlushFinalBlock is what writes the final padded block to the memory
                        // stream, so it must run before the buffer is read.
                        csEncrypt.FlushFinalBlock();
                        // GetBuffer can return a backing array larger than the data, so the length
                        // bound limits the Base64 to the bytes actually written.
                        return Convert.ToBase64String(msEncrypt.GetBuffer(), 0, (int)msEncrypt.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Reverses Encrypt: it decodes the Base64, rebuilds AES from the stored key and IV with
        /// the same ISO10126 padding, and reads the plaintext back as text.
        /// </summary>
        private static string Decrypt(string cryptedString, byte[] key, byte[] initVector)
        {
            var cipherText = Convert.FromBase64String(cryptedString);
            using (var aesAlg = new AesManaged())
            {
                aesAlg.Padding = PaddingMode.ISO10126;
                // 32 key bytes give a 256-bit key size; the size is set before the key.
                aesAlg.KeySize = key.Length * 8;
                aesAlg.Key = key;
                aesAlg.IV = initVector;

                var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                using (var msDecrypt = new MemoryStream(cipherText))
                {
                    using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (var srDecrypt = new StreamReader(csDecrypt))
                        {
                            return srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
        }
    }
}
