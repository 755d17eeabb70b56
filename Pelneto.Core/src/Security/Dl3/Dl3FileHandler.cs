/*
 * Writes a string as an encrypted file with a fixed layout and reads it back. EncryptToFile drops
 * any DLVER line, encrypts the rest with a fresh random key through SimpleFernet, and writes a
 * header of Base64 version, ciphertext length, key and ciphertext offset, then non-zero random
 * padding around the ciphertext. DecryptFromFile walks the same header with ReadChunk,
 * ReadIntChunk and ReadString, seeks to the stored offset, decrypts, and appends a DLVER line from
 * the header. The two must change together: any change to field order, widths or delimiters makes
 * existing files unreadable.
 */
using System;
using System.IO;
using System.Text;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Random;

namespace Pelneto.Security.Dl3
{
    /// <summary>
    ///     Kriptira tajne podatke u datoteku na tvrdom disku, na način da se nakon kriptiranja ne zna što se sprema u datoteci
    ///     (ZAŠTITA PRIJE MALICIOZNOG PROGRAMA).
    /// </summary>
    /// <remarks>
    ///     Datoteka se generira prema formatu:
    ///
    ///     21 nasumičnih byteova
    ///     17 delimiter
    ///     verzija dl3 (Base64)
    ///     17 delimiter
    ///     4 bytova sadrži originalnu veličinu odnosno dužinu stringa koji je kriptiran
    ///     17 delimiter
    ///     4 bytova sadrži dužinu kriptiranog retka za AESkey
    ///     17 delimiter
    ///     encoded AESkey (Base64.UrlSafe)
    ///     17 delimiter
    ///     4 bytova sadrži početnu poziciju kriptiranih podataka
    ///     17 delimiter
    ///     nasumični byteovi
    ///     17 delimiter
    ///     encoded podaci (Fernet) se ne pišu u formatu Base64.URLsafe
    ///     17 delimiter
    ///     nasumični byteovi
    ///     26 delimiter END
    /// </remarks>
    public class Dl3FileHandler
    {
        /// <summary>
        /// Number of random bytes before the first delimiter; the reader skips them by seeking to
        /// HeaderStart + 1.
        /// </summary>
        private const int HeaderStart = 21;
        /// <summary>
        /// Integer header fields are read by fixed width rather than by scanning for this byte,
        /// because their bytes may equal it.
        /// </summary>
        private const byte FieldDelimiter = 0x11; // heksa vrijednosti 11 odnosno DC1 (device control 1), delimitira polja u HEADER dijelu
        private const byte EndOfFile = 0x1A; // heksa vrijednosti 1A (26) - ctrl+z (sub), delimiter na kraju datoteke

        private const int KeyLength = 32;

        private const int MinFileSize = 2048;
        /// <summary>
        /// When the size needed for the ciphertext exceeds this, EncryptToFile fails before it
        /// opens the file.
        /// </summary>
        private const int MaxFileSize = 64 * 1024;

        /// <summary>
        /// Returns Ok only after the whole file is written; every failure, including file system
        /// exceptions, comes back as a failed Result with the file name in the message. The file is
        /// at least max(minFileSize, 2048) bytes long and always ends with the EndOfFile byte.
        /// </summary>
        public static Result EncryptToFile(string content, string outFilename, int minFileSize = MinFileSize)
        {
            var fnName = $"EncryptToFile {outFilename}";

            // content ne sme biti null niti prazan
            if(string.IsNullOrWhiteSpace(content))
                return Result.Fail($"{fnName} prazan string za kriptiranje");

            // filename ne sme biti null niti prazan
            if(string.IsNullOrWhiteSpace(outFilename))
                return Result.Fail($"{fnName} naziv datoteke nije naveden");

            var fileSize = minFileSize;
            if(fileSize < MinFileSize)
                fileSize = MinFileSize;

            // The version goes into the header and is added back on read, so a DLVER line in the
            // input is dropped to keep it out of the encrypted text.
            content = RemoveDlVersion(content);

            // A Base64 round trip that yields the bytes passed to SimpleFernet.Encrypt; a decode
            // failure is returned as it is.
            var encoded = content.ToBase64String().UrlSafe64Decode();
            if(encoded.Failure)
                return encoded;

            // Svaki put se generira novi AESkey, za kriptiranje sadržaja
            var key = RandomBytes.GenerateArray(KeyLength);
            var ctry = key.UrlSafe64Encode(false);
            if(ctry.Failure)
                return ctry;

            var keyString = ctry.Value;
            var keylen = keyString.Length;

            // Kriptira se dl3 content datoteke, svaki put sa novim AESkey
            var encrypted = SimpleFernet.Encrypt(key, encoded.Value);
            if(encrypted.Failure)
                return encrypted;

            // Kriptirani sadržaj datoteke je ascii string
            var contry = Encoding.ASCII.GetBytes(encrypted.Value);
            // This is the ciphertext length, not the plaintext length; the reader allocates
            // exactly this many bytes for the data.
            var origFileSize = contry.Length;

            // For a 400-byte ciphertext, calcFileSize is (400 + 32) * 2 = 864, so the 2048 minimum
            // stays in force; a 1000-byte ciphertext raises the size to 2064.
            var calcFileSize = (origFileSize + KeyLength) * 2;
            if(fileSize < calcFileSize)
                fileSize = calcFileSize;

            if(fileSize > MaxFileSize)
                return Result.Fail($"{fnName} datoteka je max {MaxFileSize} bytes (fileSize={fileSize})");

            try
            {
                using(var stream = new FileStream(outFilename, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    // OpenOrCreate keeps an existing file, so it is truncated first. Without this,
                    // bytes from a longer earlier file would remain after the end marker.
                    stream.SetLength(0);

                    // ZAGLAVLJE

                    // PART 01 - 0..20 - 21 nasumičnih byteova
                    var randomDataStart = RandomBytes.GetNonZeroArray(HeaderStart);
                    stream.Write(randomDataStart, 0, randomDataStart.Length);

                    // PART 02 - delimiter
                    stream.WriteByte(FieldDelimiter);

                    // PART 03 - zapisujemo dl3 verziju u encoded obliku
                    var ver = Encoding.UTF8.GetBytes(Dl3SecretConvention.SecretsVersion.ToBase64String());
                    stream.Write(ver, 0, ver.Length);

                    // PART 04 - delimiter
                    stream.WriteByte(FieldDelimiter);

                    // PART 05 - zapisi original content length
                    var origlenData = origFileSize.Int2Bytes(true);
                    stream.Write(origlenData, 0, origlenData.Length);

                    // PART 06 - delimiter
                    stream.WriteByte(FieldDelimiter);

                    // PART 07 - zapisivanje dužine koda AES
                    var keylenData = keylen.Int2Bytes(true);
                    stream.Write(keylenData, 0, keylenData.Length);

                    // PART 08 - delimiter
                    stream.WriteByte(FieldDelimiter);

                    // PART 09 - zapisujemo kod AES
                    var keyData = Encoding.ASCII.GetBytes(keyString);
                    stream.Write(keyData, 0, keyData.Length);

                    // PART 10 - delimiter
                    stream.WriteByte(FieldDelimiter);

                    // Trace with the header ending at position 100, fileSize 2048 and a 400-byte
                    // ciphertext: space = 2048 - 100 - 400 = 1548, and orgdataStart = 100 + (1548
                    // - 400) / 2 = 674.
                    var prestartpos = (int)stream.Position;
                    var space = fileSize - prestartpos - origFileSize;

                    var orgdataStart = prestartpos + (space - origFileSize) / 2;

                    // PART 11 - zapisuje poziciju gdje se nalaze kriptirani podatci
                    var orgDataStart = orgdataStart.Int2Bytes(true);
                    stream.Write(orgDataStart, 0, orgDataStart.Length);

                    // PART 12 - delimiter
                    stream.WriteByte(FieldDelimiter);

                    // PART 13 - nasumični nizovi, da nema 0
                    prestartpos = (int)stream.Position;
                    // In the example the position here is 105, so 674 - 105 - 1 = 568 padding
                    // bytes are written. The delimiter after them lands at 673, which puts the
                    // ciphertext exactly at the stored offset 674.
                    var paddingBytes = RandomBytes.GetNonZeroArray(orgdataStart - prestartpos - 1);
                    stream.Write(paddingBytes, 0, paddingBytes.Length);

                    // PART 14 - delimiter
                    stream.WriteByte(FieldDelimiter);

                    // PART 15 - zapisivanje Orginal data
                    stream.Write(contry, 0, origFileSize);

                    // PART 16 - delimiter
                    stream.WriteByte(FieldDelimiter);

                    prestartpos = (int)stream.Position;
                    // Pads so that the end marker is the last byte. In the example the ciphertext
                    // ends at 1073 and its delimiter sits at 1074, so 2048 - 1075 - 1 = 972 bytes
                    // follow and EndOfFile lands at 2047.
                    paddingBytes = RandomBytes.GetNonZeroArray(fileSize - prestartpos - 1);
                    stream.Write(paddingBytes, 0, paddingBytes.Length);

                    stream.WriteByte(EndOfFile);
                }
            }
            catch(Exception e)
            {
                return Result.Fail($"{fnName} {e.Message}");
            }

            return Result.Ok();
        }

        /// <summary>
        /// Ukoliko postoji zapis "DLVER", miče taj zapis; verzija se zapisuje u zaglavlje datoteke
        /// </summary>
        private static string RemoveDlVersion(string content)
        {
            // Only the first DLVER occurrence is handled. With a newline after it, the whole line
            // and its newline are cut out, so "A=1\nDLVER=x\nB=2" becomes "A=1\nB=2".
            var start = content.IndexOf("DLVER");
            if(start >= 0)
            {
                var end = content.IndexOf('\n', start);
                // With no newline after the marker, the text from the marker to the end is cut off
                // together with the one character before it, or the whole text when the marker
                // comes first.
                if(end > 0)
                {
                    var before = content.Substring(0, start);
                    var after = content.Substring(end + 1);

                    content = before + after;
                }
                else
                    content = content.Substring(0, start > 0 ? start - 1 : 0);
            }

            return content;
        }

        /// <summary>
        /// Čita kriptiranu datoteku i dekriptira sadržaj
        /// </summary>
        public static Result<string> DecryptFromFile(string inFilename)
        {
            // Returns the decrypted text followed by a line DLVER=<header version>, so
            // Dl3SecretContent.Deserialize sees the version as an ordinary key. A bad header field
            // gives a failed Result that names the field, and exceptions such as a missing file
            // are returned as failures.
            var fnName = $"{nameof(DecryptFromFile)} {inFilename}";

            if(string.IsNullOrWhiteSpace(inFilename))
                return Result.Fail<string>($"{fnName} nepoznato ime datoteke.");

            try
            {
            // Reading starts at HeaderStart + 1, past the random prefix and its delimiter.
            using(var stream = new FileStream(inFilename, FileMode.Open, FileAccess.Read))
            {
                // SETUP FOR READING
                stream.Seek(HeaderStart + 1, SeekOrigin.Begin);

                // max length of header items
                const int maxLength = 16;

                var fnNameInvalid = $"{fnName} neispravan format datoteke";

                // PART 03 - vrijednost za ver
                var res = ReadChunk(stream, maxLength, out var readBytes);
                if(res.Failure)
                    return Result.Fail<string>($"{fnNameInvalid} (version)");
                // Only the readBytes valid bytes of the 16-byte buffer are decoded; the version is
                // kept as text and is not checked here.
                var version = Encoding.UTF8.GetString(res.Value, 0, readBytes).FromBase64String();

                // PART 05 - vrijednost za orig content length
                res = ReadIntChunk(stream);
                if(res.Failure)
                    return Result.Fail<string>($"{fnNameInvalid} (content length)");
                var origLen = BitConverter.ToInt32(res.Value, 0);

                // PART 07 - vrijednost za key length
                res = ReadIntChunk(stream);
                if(res.Failure)
                    return Result.Fail<string>($"{fnNameInvalid} (key length)");
                var keyLen = BitConverter.ToInt32(res.Value, 0);

                // PART 09 - vrijednost za key
                var resString = ReadString(stream, keyLen, out _);
                if(resString.Failure)
                    return Result.Fail<string>($"{fnNameInvalid} (key)");
                // The key field is URL-safe Base64 text and is decoded back to the raw key bytes
                // for SimpleFernet.Decrypt.
                var resDecode = resString.Value.UrlSafe64Decode();
                if(resDecode.Failure)
                    return Result.Fail<string>($"{fnNameInvalid} (key)");
                var key = resDecode.Value;

                // PART 11 - vrijednost za orig content position
                res = ReadIntChunk(stream);
                if(res.Failure)
                    return Result.Fail<string>($"{fnNameInvalid} (content position)");
                // The code seeks straight to this offset, so the padding between header and
                // ciphertext is never parsed and may hold any non-zero byte, including the
                // delimiter.
                var start = BitConverter.ToInt32(res.Value, 0);

                // PART 15 - čitanja kriptiranog content-a
                stream.Seek(start, SeekOrigin.Begin);
                var contentBytes = new byte[origLen];
                readBytes = stream.Read(contentBytes, 0, origLen);
                // A short read, such as a file that ends inside the ciphertext, fails here and
                // partial data is never decrypted.
                if(readBytes != origLen)
                    return Result.Fail<string>($"{fnNameInvalid} (content)");

                // Dekriptira se dl3 content datoteke ključem iz datoteke
                var contentDecoded = Encoding.UTF8.GetString(contentBytes, 0, readBytes);
                var decrypted = SimpleFernet.Decrypt(key, contentDecoded, out _);
                if(decrypted.Failure)
                    return Result.Fail<string>(decrypted.Error);

                var decryptedBytes = decrypted.Value;

                return Result.Ok($"{Encoding.UTF8.GetString(decryptedBytes)}{'\n'}DLVER={version}");
            }
            }
            catch(Exception e)
            {
                return Result.Fail<string>($"{fnName} {e.Message}");
            }
        }

        /// <summary>
        /// Čita 4 bytea cijelog broja i delimiter iza njih
        /// </summary>
        private static Result<byte[]> ReadIntChunk(FileStream stream)
        {
            // On success this consumes exactly five bytes: four value bytes and the delimiter. A
            // short read or a different fifth byte fails with an empty message, which the caller
            // replaces.
            var bytes = new byte[4];
            if(stream.Read(bytes, 0, 4) != 4 || stream.ReadByte() != FieldDelimiter)
                return Result.Fail<byte[]>(string.Empty);

            return Result.Ok(bytes);
        }

        /// <summary>
        /// Čita jedan red datoteke, prazan red znači da je pozicija na delimiteru
        /// </summary>
        /// <param name="stream">Datoteka</param>
        /// <param name="maxLength">Maksimalna veličina reda</param>
        /// <param name="readBytes">Broj očitanih bytova</param>
        private static Result<byte[]> ReadChunk(FileStream stream, int maxLength, out int readBytes)
        {
            // Reads up to the next delimiter, which is consumed, or to the end of the stream,
            // which is not a failure. More than maxLength bytes before the delimiter fails. The
            // returned buffer is always maxLength long, so readBytes tells how much of it is
            // valid.
            readBytes = 0;
            var bytes = new byte[maxLength];
            int onebyte;

            while((onebyte = stream.ReadByte()) != -1 && onebyte != FieldDelimiter)
            {
                if(readBytes >= maxLength)
                    return Result.Fail<byte[]>(string.Empty);

                bytes[readBytes++] = (byte)onebyte;
            }

            return Result.Ok(bytes);
        }

        /// <summary>
        /// Čita jedan red datoteke, prazan red znači da je pozicija na delimiteru
        /// </summary>
        /// <param name="stream">Datoteka</param>
        /// <param name="maxLength">Maksimalna veličina reda</param>
        /// <param name="readBytes">Broj očitanih bytova</param>
        private static Result<string> ReadString(FileStream stream, int maxLength, out int readBytes)
        {
            // Each byte becomes one char by a direct cast, which is lossless for the ASCII key
            // text the writer stores; the delimiter that ends the field is consumed.
            var strb = new StringBuilder();
            readBytes = 0;
            int onebyte;
            while((onebyte = stream.ReadByte()) != -1 && onebyte != FieldDelimiter)
            {
                if(readBytes > maxLength)
                    return Result.Fail<string>(string.Empty);

                strb.Append((char)onebyte);
            }

            readBytes = strb.Length;

            return Result.Ok(strb.ToString());
        }
    }
}
