/*
 * Fixed settings for CEZIH smart-card access: two card library file names with their CSP provider
 * names, the SHA1 digest name, retry counts, waits in milliseconds, a buffer limit and two flags
 * that are both false.
 */
namespace Pelneto.CezihSupport
{
    public static class CezihCardConvention
    {
        public const string CezihCardFile = "cezihCard.dll";
        public const string AkdSHCardDLLFile = "akdSHCardDLL.dll";

        public const string DigestAlgorithm = "SHA1";

        public const string CezihCardCspProviderName = "CezihCard CSP";
        public const string AkdSHCardCspProviderName = "AKDSHCard CSP";

        public const int ProviderType = 1; // PROV_RSA_FULL

        /// <summary>
        /// If each of the 20 retries waits WaitOnCardMs, the total wait comes to 20 × 50 = 1000 ms.
        /// </summary>
        public const int MaxRetries = 20;

        public const int WaitOnCardMs = 50;

        public const int MaxBufferLengthBytes = 3000;

        public const bool IsCachedDataUsageAllowed = false;

        public const bool IsUserInteractionAllowed = false;

        public const int MaxCardSigningRetries = 2;

        public const int WaitOnCardSigningExceptionMs = 2000;
    }
}
