/*
 * Reads an si1 secrets file and returns its parsed secrets plus a verified raw key, reporting
 * format problems as failed Results. After a fixed lead-in it reads delimiter-separated header
 * fields: version, content length, key length, a URL-safe Base64 Fernet key and the content
 * offset. It then seeks to the content, decrypts it with SimpleFernet and turns it into Si1Secrets
 * through Si1SecretContent. The bytes after the content hold a raw key whose length comes from the
 * decrypted KEY_SIZE entry; Si1Secrets.SetKeyContent checks that key against the stored SHA-512
 * hash.
 */
using System;
using System.IO;
using System.Text;
using Pelneto.Core;
using Pelneto.FailureHandling;

namespace Pelneto.Security.Si1
{
    public class Si1FileHandler
    {
        public static Result<Si1Secrets> DecryptFromFile(string inFilename)
        {
            var op = nameof(DecryptFromFile) + " " + inFilename;
            if (string.IsNullOrWhiteSpace(inFilename)) return Result.Fail<Si1Secrets>(op + " nepoznato ime datoteke.");
            using (var fileStream = new FileStream(inFilename, FileMode.Open, FileAccess.Read))
            {
                fileStream.Seek(0, SeekOrigin.End);
                _ = fileStream.Position;
                // HeaderStart is 19, so this always skips 19 lead-in bytes plus one delimiter.
                if (Si1SecretConvention.HeaderStart > 0)
                {
                    fileStream.Seek(Si1SecretConvention.HeaderStart + 1, SeekOrigin.Begin);
                }

                // A header chunk longer than 16 bytes fails the read.
                const int maxLength = 16;
                var errorMessageBase = op + " neispravan format datoteke";
                Result<byte[]> bufferResult;
                int readBytes;
                bufferResult = ReadChunk(fileStream, maxLength, out readBytes);
                if (bufferResult.Failure)
                {
                    return Result.Fail<Si1Secrets>(errorMessageBase + " (version)");
                }

                Encoding.UTF8.GetString(bufferResult.Value, 0, readBytes).FromBase64String();

                bufferResult = ReadChunk(fileStream, maxLength, out readBytes);
                if (bufferResult.Failure)
                    return Result.Fail<Si1Secrets>(errorMessageBase + " (content length)");
                // The length is taken from the first four bytes of the chunk buffer as a binary
                // integer in machine byte order, not parsed as text; unused buffer bytes are zero.
                var encryptedSize = BitConverter.ToInt32(bufferResult.Value, 0);
                bufferResult = ReadChunk(fileStream, maxLength, out readBytes);
                if (bufferResult.Failure)
                    return Result.Fail<Si1Secrets>(errorMessageBase + " (key length)");
                var keySize = BitConverter.ToInt32(bufferResult.Value, 0);

                var readStringResult = ReadString(fileStream, keySize, out readBytes);
                if (readStringResult.Failure)
                {
                    return Result.Fail<Si1Secrets>(errorMessageBase + " (key)");
                }

                // Decodes to the key bytes that SimpleFernet.Decrypt takes; any length other than
                // 32 fails there.
                var keyResult = readStringResult.Value.UrlSafe64Decode();
                if (keyResult.Failure)
                    return Result.Fail<Si1Secrets>(errorMessageBase + " (key)");
                var key = keyResult.Value;

                bufferResult = ReadChunk(fileStream, maxLength, out readBytes);
                if (bufferResult.Failure)
                    return Result.Fail<Si1Secrets>(errorMessageBase + " (content position)");
                var position = BitConverter.ToInt32(bufferResult.Value, 0);

                // The offset counts from the start of the file, so any bytes between the header
                // and the content are skipped.
                fileStream.Seek(position, SeekOrigin.Begin);
                var encrypted = new byte[encryptedSize];
                readBytes = fileStream.Read(encrypted, 0, encryptedSize);
                if (readBytes != encryptedSize) return Result.Fail<Si1Secrets>(errorMessageBase + " (content)");
                // Skips the one byte after the content; the key-field delimiter must follow
                // immediately, as checked below.
                fileStream.ReadByte();

                var encryptedString = Encoding.UTF8.GetString(encrypted, 0, readBytes);
                // No ttl is passed, so the token's age is not checked, and its timestamp is
                // discarded.
                var decryptedResult = SimpleFernet.Decrypt(key, encryptedString, out _);
                if (decryptedResult.Failure) return Result.Fail<Si1Secrets>(decryptedResult.Error);

                var si1Secrets = new Si1Secrets(
                    Si1SecretContent.Deserialize(Encoding.UTF8.GetString(decryptedResult.Value)),
                    inFilename);

                if (fileStream.ReadByte() != Si1SecretConvention.KeyFieldDelimiter)
                {
                    return Result.Fail<Si1Secrets>(errorMessageBase + " (content)");
                }

                // The raw key length comes from the decrypted KEY_SIZE value, not from the header
                // key length read earlier; a missing KEY_SIZE gives 0, and SetKeyContent then
                // fails on the empty array.
                keySize = si1Secrets.KeySize;

                var keyContent = new byte[keySize];
                readBytes = fileStream.Read(keyContent, 0, keySize);
                if (readBytes != keySize) return Result.Fail<Si1Secrets>(errorMessageBase + " (content)");

                var setKeyResult = si1Secrets.SetKeyContent(keyContent);
                if (setKeyResult.Failure) return Result.Fail<Si1Secrets>(errorMessageBase + " " + setKeyResult.Error);

                return Result.Ok(si1Secrets);
            }
        }

        /// <summary>
        /// Collects bytes up to the next field delimiter or end of stream into a fresh maxLength
        /// buffer and consumes the delimiter; readBytes is the number of bytes stored, and more
        /// than maxLength bytes fails with an empty error message.
        /// </summary>
        private static Result<byte[]> ReadChunk(FileStream stream, int maxLength, out int readBytes)
        {
            readBytes = 0;
            byte[] buff = new byte[maxLength];
            int val;
            int pos = -1;
            while ((val = stream.ReadByte()) != -1 && val != Si1SecretConvention.FieldDelimiter)
            {
                if (pos + 1 >= maxLength) return Result.Fail<byte[]>(string.Empty);
                buff[++pos] = (byte)val;
            }

            readBytes = pos + 1;
            return Result.Ok(buff);
        }

        /// <summary>
        /// Reads bytes up to the next field delimiter or end of stream and turns each byte into one
        /// char, which keeps ASCII Base64 text intact.
        /// </summary>
        private static Result<string> ReadString(FileStream stream, int maxLength, out int readBytes)
        {
            var sb = new StringBuilder();
            readBytes = 0;
            int val;
            int pos = -1;
            while ((val = stream.ReadByte()) != -1 && val != Si1SecretConvention.FieldDelimiter)
            {
                if (pos > maxLength) return Result.Fail<string>(string.Empty);
                sb.Append((char)val);
            }

            readBytes = sb.Length;
            return Result.Ok(sb.ToString());
        }
    }
}
