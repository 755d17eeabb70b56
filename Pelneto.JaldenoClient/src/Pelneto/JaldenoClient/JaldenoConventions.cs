/*
 * Holds test and live endpoint URLs as string constants, one per IHE ITI transaction. Each test
 * constant pairs with a live one that has the same path on a different host and port.
 */
namespace Pelneto.JaldenoClient
{
    public static class JaldenoConventions
    {
        // TEST
        public const string CertITI18 = "https://certws.cezih.hr:48443/WS/IHE/XDS_DocumentRegistry";
        public const string CertITI41 = "https://certws.cezih.hr:48443/WS/IHE/XDS_DocumentRepository";
        public const string CertITI43 = "https://certws.cezih.hr:48443/WS/IHE/XDS_DocumentRepository43";
        public const string CertITI57 = "https://certws.cezih.hr:48443/WS/IHE/XDS_UpdateDocumentSet";

        // LIVE
        public const string ProdITI18 = "https://ws.cezih.hr:16443/WS/IHE/XDS_DocumentRegistry";
        /// <summary>
        /// Because these are const, their values are copied into calling assemblies at compile
        /// time, so changing a URL means rebuilding those callers.
        /// </summary>
        public const string ProdITI41 = "https://ws.cezih.hr:16443/WS/IHE/XDS_DocumentRepository";
        public const string ProdITI43 = "https://ws.cezih.hr:16443/WS/IHE/XDS_DocumentRepository43";
        public const string ProdITI57 = "https://ws.cezih.hr:16443/WS/IHE/XDS_UpdateDocumentSet";
    }
}
