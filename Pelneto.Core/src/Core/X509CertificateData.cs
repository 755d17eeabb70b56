/*
 * An immutable, string-only summary of an X.509 certificate: friendly name, version, subject,
 * issuer, serial, thumbprint and validity dates. The two ReadCertificate overloads build it either
 * from the card's certificate or from a given X509Certificate2. Both fill it the same way: Version
 * is formatted with the invariant culture, and both dates go through DateTimeHelper.PyIsoDateTime.
 * Any exception becomes a failed Result that carries only its message.
 */
namespace Pelneto.Core
{
    using System;
    using System.Globalization;

    using Pelneto.CezihSupport;
    using Pelneto.FailureHandling;
    using Pelneto.Util;

    public class X509CertificateData : Ix509CertificateData
    {
        public X509CertificateData(
            string friendlyName,
            string version,
            string subject,
            string issuer,
            string serialNumber,
            string thumbprint,
            string notBefore,
            string notAfter)
        {
            this.FriendlyName = friendlyName;
            this.Version = version;
            this.Subject = subject;
            this.Issuer = issuer;
            this.SerialNumber = serialNumber;
            this.Thumbprint = thumbprint;
            this.NotBefore = notBefore;
            this.NotAfter = notAfter;
        }

        public string FriendlyName { get; }

        public string Version { get; }

        public string Subject { get; }

        public string Issuer { get; }

        public string SerialNumber { get; }

        public string Thumbprint { get; }

        public string NotBefore { get; }

        public string NotAfter { get; }

        public static Result<X509CertificateData> ReadCertificate(IAdvancedSecurityProvider card)
        {
            try
            {
                // The card returns the certificate; false is passed through as it stands.
                var myCert = card.GetX509Certificate2(false);

                var certData = new X509CertificateData(
                    myCert.FriendlyName,
                    myCert.Version.ToString(CultureInfo.InvariantCulture),
                    myCert.Subject,
                    myCert.Issuer,
                    myCert.SerialNumber,
                    myCert.Thumbprint,
                    DateTimeHelper.PyIsoDateTime(myCert.NotBefore),
                    DateTimeHelper.PyIsoDateTime(myCert.NotAfter));

                return Result.Ok(certData);
            }
            catch (Exception ex)
            {
                // ovakve exceptione nema smisla logirati
                return Result.Fail<X509CertificateData>(ex.Message);
            }
        }

        /// <summary>
        /// A null certificate throws inside the try, so it comes back as a failed Result rather
        /// than an exception.
        /// </summary>
        public static Result<X509CertificateData> ReadCertificate(System.Security.Cryptography.X509Certificates.X509Certificate2 myCert)
        {
            try
            {
                var certData = new X509CertificateData(
                    myCert.FriendlyName,
                    myCert.Version.ToString(CultureInfo.InvariantCulture),
                    myCert.Subject,
                    myCert.Issuer,
                    myCert.SerialNumber,
                    myCert.Thumbprint,
                    DateTimeHelper.PyIsoDateTime(myCert.NotBefore),
                    DateTimeHelper.PyIsoDateTime(myCert.NotAfter));

                return Result.Ok(certData);
            }
            catch (Exception ex)
            {
                // ovakve exceptione nema smisla logirati
                return Result.Fail<X509CertificateData>(ex.Message);
            }
        }
    }
}
