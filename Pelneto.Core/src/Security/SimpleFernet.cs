/*
 * Builds and checks Fernet-style tokens with a 32-byte key: the first 16 bytes sign with
 * HMAC-SHA256 and the last 16 bytes encrypt with AES-128-CBC. Encrypt lays out a version byte,
 * 8-byte big-endian Unix seconds, the IV, PKCS7-padded ciphertext and a 32-byte HMAC over
 * everything before it, then encodes the token as URL-safe Base64. Decrypt decodes the token and
 * checks its length, version and HMAC, optionally enforces a time-to-live, and only then decrypts.
 * GenerateKey returns a key in that encoded form, which callers decode before passing it in.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using Pelneto.Core;
using Pelneto.FailureHandling;
using Pelneto.Random;

namespace Pelneto.Security;

public static class SimpleFernet
{
    private const int FernetVersion = 0x80;
    private const int VersionSize = 1;
    private const int TimestampSize = 8;
    private const int InitializationVectorStart = VersionSize + TimestampSize;
    private const int InitializationVectorSize = 16;
    private const int HeaderSize = VersionSize + TimestampSize + InitializationVectorSize;
    private const int AesBlockSize = 128 / 8;
    private const int SigningKeySize = 16;
    private const int EncryptionKeySize = 16;
    private const int HmacSize = 256 / 8;
    /// <summary>
    /// 1 + 8 + 16 + 32 = 57 bytes, a token with one cipher block; because the IV is also 16 bytes,
    /// 57 plus the padded size equals header plus ciphertext plus HMAC.
    /// </summary>
    private const int MinTokenSize = VersionSize + TimestampSize + AesBlockSize + HmacSize;
    /// <summary>
    /// 16 signing bytes plus 16 encryption bytes; both methods reject any other key length.
    /// </summary>
    private const int KeyLength = SigningKeySize + EncryptionKeySize;

    /// <summary>
    /// PKCS7 always adds 1 to 16 bytes, so this rounds up to the next whole block: 5 bytes give 16,
    /// and 16 bytes give 32.
    /// </summary>
    private static int DataPaddedSize(int originalSize) => ((originalSize + AesBlockSize) / AesBlockSize) * AesBlockSize;

    public static Result<string> Encrypt(byte[] key, byte[] data, DateTime? timestamp = null, byte[] iv = null, bool trimEnd = false)
    {
        var op = nameof(SimpleFernet) + "." + nameof(Encrypt);
        if (key == null) return Result.Fail<string>(op + " key is null.");
        if (key.Length != KeyLength) return Result.Fail<string>($"{op} Length of {nameof(key)} should be {KeyLength}.");
        if (data == null) return Result.Fail<string>(op + " data is null.");

        if (iv != null && iv.Length != AesBlockSize) return Result.Fail<string>($"{op} Length of {nameof(iv)} should be {AesBlockSize}.");
        // A caller timestamp with DateTimeKind.Unspecified is treated as local time by the
        // DateTimeOffset conversion below.
        if (!timestamp.HasValue) timestamp = DateTime.UtcNow;


        // For 5 data bytes the token is 57 + 16 = 73 bytes.
        var token = new byte[MinTokenSize + DataPaddedSize(data.Length)];

        token[0] = FernetVersion;

        // copy timestamp based on local endianess
        var timestampRepresenation = BitConverter.GetBytes(IPAddress.NetworkToHostOrder(new DateTimeOffset(timestamp.Value).ToUnixTimeSeconds()));
        // On little-endian hosts NetworkToHostOrder swaps the bytes, so GetBytes yields big-endian
        // seconds; Decrypt applies the same swap to read them back.
        Buffer.BlockCopy(timestampRepresenation, 0, token, VersionSize, timestampRepresenation.Length);

        // init encryptor
        using (var encryptor = new AesManaged())
        {
            encryptor.Mode = CipherMode.CBC;

            // copy encryption key
            var encryptionKey = new byte[EncryptionKeySize];
            // The encryption key is the second half of key (bytes 16 to 31); the signing key below
            // is the first half.
            Buffer.BlockCopy(key, EncryptionKeySize, encryptionKey, 0, EncryptionKeySize);
            encryptor.Key = encryptionKey;

            if (iv != null)
            {
                // A caller-supplied IV together with a fixed timestamp makes the token
                // deterministic.
                encryptor.IV = iv;
            }
            else
            {
                encryptor.GenerateIV();
            }

            // The IV goes right after the version and timestamp, at offset 9.
            Buffer.BlockCopy(encryptor.IV, 0, token, InitializationVectorStart, AesBlockSize);

            encryptor.Padding = PaddingMode.PKCS7;

            using (var eEncryptor = encryptor.CreateEncryptor())
            {
                var cipherText = eEncryptor.TransformFinalBlock(data, 0, data.Length);
                // The ciphertext starts at offset 25 and fills exactly DataPaddedSize bytes,
                // leaving the last 32 bytes for the HMAC.
                Buffer.BlockCopy(cipherText, 0, token, HeaderSize, cipherText.Length);
            }
        }

        var signingKey = new byte[SigningKeySize];
        Buffer.BlockCopy(key, 0, signingKey, 0, SigningKeySize);
        using (var hmac = new HMACSHA256(signingKey))
        {
            // this also includes iv for integrity
            hmac.TransformFinalBlock(token, 0, token.Length - HmacSize);
            // hmac.Hash is available once TransformFinalBlock has run; it is written into the
            // final 32 bytes.
            Buffer.BlockCopy(hmac.Hash, 0, token, token.Length - HmacSize, HmacSize);
        }

        return token.UrlSafe64Encode(trimEnd);
    }

    public static Result<byte[]> Decrypt(byte[] key, string token, out DateTime timestamp, int? ttl = null)
    {
        var op = nameof(SimpleFernet) + "." + nameof(Decrypt);
        // The out value must be assigned on every path, so failures report the current time.
        timestamp = DateTime.UtcNow;
        if (key == null) return Result.Fail<byte[]>(op + " key is null.");
        if (key.Length != KeyLength) return Result.Fail<byte[]>($"{op} Length of {nameof(key)} should be {KeyLength}.");
        if (token == null) return Result.Fail<byte[]>(op + " token is null.");

        var decodedTokenResult = token.UrlSafe64Decode();
        if (decodedTokenResult.Failure) return decodedTokenResult;
        var decodedToken = decodedTokenResult.Value;

        // Fewer than 57 bytes cannot hold the header, one block and the HMAC.
        if (decodedToken.Length < MinTokenSize) return Result.Fail<byte[]>($"{op} Length of {nameof(token)} should be greater or equal {MinTokenSize}.");
        if (decodedToken[0] != FernetVersion) return Result.Fail<byte[]>($"{op} Invalid version.");

        var signingKey = new byte[SigningKeySize];
        Buffer.BlockCopy(key, 0, signingKey, 0, SigningKeySize);
        using (var hmac = new HMACSHA256(signingKey))
        {
            // this also includes iv for integrity
            hmac.TransformFinalBlock(decodedToken, 0, decodedToken.Length - HmacSize);
            var hash = hmac.Hash;
            var tokenSignature = decodedToken.Skip(decodedToken.Length - HmacSize).Take(HmacSize);

            // The HMAC is checked before the timestamp or ciphertext are used, so a token signed
            // with another key, or changed anywhere, fails here.
            if (!tokenSignature.SequenceEqual(hash))
            {
                return Result.Fail<byte[]>($"{op} Wrong HMAC!");
            }
        }

        // copy timestamp based on local endianess
        var timestampDto = DateTimeOffset.FromUnixTimeSeconds(IPAddress.NetworkToHostOrder(BitConverter.ToInt64(decodedToken, VersionSize)));
        timestamp = timestampDto.UtcDateTime;

        // check expiry if ttl is present
        if (ttl != null)
        {
            var exp = timestampDto.ToUnixTimeSeconds() + ttl.Value;
            var now = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
            // Example: a token time of 1000 and ttl 60 give exp 1060; the token still passes at
            // now = 1060 and fails once now reaches 1061.
            if (exp < now)
            {
                return Result.Fail<byte[]>($"{op} Token is expired.");
            }
        }

        byte[] plaintext;
        using (var cipher = new AesManaged())
        {
            cipher.Mode = CipherMode.CBC;
            cipher.Padding = PaddingMode.PKCS7;

            var encryptionKey = new byte[EncryptionKeySize];
            Buffer.BlockCopy(key, EncryptionKeySize, encryptionKey, 0, EncryptionKeySize);
            cipher.Key = encryptionKey;
            var iv = new byte[InitializationVectorSize];
            Buffer.BlockCopy(decodedToken, InitializationVectorStart, iv, 0, InitializationVectorSize);
            cipher.IV = iv;

            using (var decryptor = cipher.CreateDecryptor())
            {
                // Everything between the 25-byte header and the 32-byte HMAC; for a 73-byte token
                // that is 16 bytes.
                var cipherTextSize = decodedToken.Length - HmacSize - HeaderSize;
                // Invalid padding, or a length that is not a whole number of blocks, makes this
                // throw a CryptographicException rather than return a failed Result.
                plaintext = decryptor.TransformFinalBlock(decodedToken, HeaderSize, cipherTextSize);
            }
        }

        return Result.Ok(plaintext);
    }

    /// <summary>
    /// 32 random bytes, URL-safe Base64 encoded; callers decode it back to the 32 bytes that
    /// Encrypt and Decrypt expect.
    /// </summary>
    public static Result<string> GenerateKey() => RandomBytes.GenerateArray(KeyLength).UrlSafe64Encode();
}
