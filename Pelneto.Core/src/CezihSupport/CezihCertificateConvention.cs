namespace Pelneto.CezihSupport
{
    /// <summary>
    /// Substrings used to pick certificates from the store by subject.
    /// </summary>
    public static class CezihCertificateConvention
    {
        public const string DefaultCertificateName = "cezih";

        public const string DefaultCertificateSubjectContains = "CN=www.cezih.hr";

        public const string DefaultCezihCertificateSubjectContains = "cezih.hr";

        public const string DefaultHzzoCertificateSubjectContains = "hzzo-net.hr";

    }
}
