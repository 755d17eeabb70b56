/*
 * Holds the certificate serial numbers, as lowercase hex strings, that AuthenticodeVerifier
 * compares with signer serials.
 */
namespace Pelneto.Core
{
    public sealed class WellKnownCytaviaCerts
    {
        // novi Cytavia certifikat iz 2024
        public const string CytaviaKey2024SerialNumber = "1764cf1a30267691419978c868d5215f";

        public const string CytaviaKey2020SerialNumber = "1876bdb48826f6af4e655aecde909a8c";
    }
}
