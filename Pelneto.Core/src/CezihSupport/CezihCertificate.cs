/*
 * Finds, installs and removes X.509 certificates in the current user's certificate stores, and
 * parses a user id out of a certificate subject. On the smart-card path, the certificate read from
 * the card supplies its subject and serial, and these are then used to look up the matching
 * X509Certificate2 in the user's default store. The lookups by distinguished name, serial number
 * and MBO share GetFromStore, which opens a store without creating it, runs a find delegate and
 * takes the first hit. Every lookup throws CannotGetCertificateException when nothing matches or
 * the store cannot be read, and logs through the injected logger. Install and UnInstall act on the
 * current user's Root store.
 */
namespace Pelneto.CezihSupport
{
    using System;
    using System.Security;
    using System.Security.Cryptography.X509Certificates;

    using Pelneto.Exceptions;
    using Pelneto.Extensions;
    using Pelneto.FailureHandling;
    using Pelneto.Log;

    public class CezihCertificate : ICezihCertificate
    {
        private readonly ILogger _logger;

        public CezihCertificate(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns the text between the first '=' and the next ',' after it: for "CN=12345, O=X",
        /// startPos is 2 and endPos is 8, so Substring(3, 5) gives "12345". A subject with no comma
        /// after the '=' fails, and a null subject throws on IndexOf.
        /// </summary>
        public static Result<string> GetUserIdFromCertSubject(string subject)
        {
            int startPos = subject.IndexOf('=');
            if (startPos < 0)
            {
                return Result.Fail<string>("Missing startPos delimiter '='");
            }

            int endPos = subject.IndexOf(',', startPos + 1);
            if (endPos < 0)
            {
                return Result.Fail<string>("Missing endPos delimiter ','");
            }

            return Result.Ok(subject.Substring(startPos + 1, (endPos - startPos) - 1));
        }

        public X509Certificate GetX509Certificate(ISmartCard cezihSmartCard, SecureString pin)
        {
            Preconditions.CheckNotNull(cezihSmartCard, nameof(cezihSmartCard));

            // The pin is passed on unchanged to the card.
            return cezihSmartCard.GetX509Certificate(pin);
        }

        public X509Certificate2 GetX509Certificate2(ISmartCard cezihSmartCard, SecureString pin)
        {
            Preconditions.CheckNotNull(cezihSmartCard, nameof(cezihSmartCard));

            _logger.LogDebug(nameof(GetX509Certificate2));

            // The card's certificate is used only for its subject and serial; the returned
            // certificate is the store copy that matches both.
            var cardCertificate = cezihSmartCard.GetX509Certificate(pin);
            string certSubject = cardCertificate.Subject;
            string certSerialNo = cardCertificate.GetSerialNumberString();

            return this.GetX509Certificate2FromStore(certSubject, certSerialNo);
        }

        public X509Certificate2 GetX509Certificate2FromStore(string certSubject, string certSerialNo)
        {
            var opName = $"{nameof(CezihCertificate)}.{nameof(GetX509Certificate2FromStore)} certSubject='" + certSubject + "', certSerialNo='" + certSerialNo + "'";
            _logger.LogDebug(opName);

            X509Certificate2? certificate = null;
            // The location-only constructor opens the default store, which in .NET is My
            // (Personal).
            using (X509Store store = new X509Store(StoreLocation.CurrentUser))
            {
                try
                {
                    // OpenExistingOnly makes a missing store raise CryptographicException instead
                    // of being created.
                    store.Open(OpenFlags.OpenExistingOnly);

                    // validOnly: false also returns expired or untrusted certificates. A serial
                    // number alone can match certificates with different subjects, so the subject
                    // is compared below as well.
                    X509Certificate2Collection collection = store.Certificates.Find(X509FindType.FindBySerialNumber, certSerialNo, validOnly: false);

                    // Even a single hit must match both the subject and the exact serial string;
                    // on a mismatch, certificate stays null and the throw below runs.
                    if (collection.Count == 1)
                    {
                        var tmp = collection[0];
                        if (tmp.Subject == certSubject && tmp.SerialNumber == certSerialNo)
                        {
                            certificate = tmp;
                        }
                    }
                    else if (collection.Count != 0)
                    {
                        // With several hits, the first one whose subject and serial both match
                        // wins.
                        X509Certificate2Enumerator enumerator = collection.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            var tmp = enumerator.Current;
                            if (tmp.Subject == certSubject && tmp.SerialNumber == certSerialNo)
                            {
                                certificate = tmp;
                                break;
                            }
                        }
                    }
                }
                catch (System.Security.Cryptography.CryptographicException ex)
                {
                    // A store or search failure is logged and rethrown with the original exception
                    // kept as inner.
                    _logger.LogException($"{opName} Certifikat ne postoji: storeName='{store.Name}' u storeLocation='{store.Location}'", ex);
                    throw new CannotGetCertificateException($"{opName} Certifikat subject={certSubject} serial={certSerialNo} ne postoji u X509Certificates.StoreLocation.CurrentUser", ex);
                }
            }

            if (certificate is null)
            {
                // Reached when no certificate matched, after the store is closed; this exception
                // has no inner exception.
                throw new CannotGetCertificateException($"{opName} Certifikat subject={certSubject} serial={certSerialNo} ne postoji u X509Certificates.StoreLocation.CurrentUser");
            }

            return certificate;
        }

        public X509Certificate2 GetFromStoreByDN(string distinguishedName)
        {
            var opName = $"{nameof(CezihCertificate)}.{nameof(GetFromStoreByDN)} DistinguishedName='" + distinguishedName + "'";

            // Matches on the issuer distinguished name within the Root store.
            var storeName = StoreName.Root; // Certifikat za provjeru certifikata kartice
            var storeLocation = StoreLocation.CurrentUser;

            return this.GetFromStore(
                store => store.Certificates.Find(X509FindType.FindByIssuerDistinguishedName, distinguishedName, validOnly: false),
                storeName,
                storeLocation,
                opName);
        }

        public X509Certificate2 GetFromStoreBySerialNo(string certSerialNo)
        {
            var opName = $"{nameof(CezihCertificate)}.{nameof(GetFromStoreBySerialNo)} SerialNo='" + certSerialNo + "'";

            // Searches the Intermediate Certification Authorities store by serial number.
            var storeName = StoreName.CertificateAuthority; // Intermediate Certification Authorities
            var storeLocation = StoreLocation.CurrentUser;

            return this.GetFromStore(
                store => store.Certificates.Find(X509FindType.FindBySerialNumber, certSerialNo, validOnly: false),
                storeName,
                storeLocation,
                opName);
        }

        public X509Certificate2 GetCertFromStoreByCardMbo(string cardMbo)
        {
            var opName = $"{nameof(CezihCertificate)}.{nameof(GetCertFromStoreByCardMbo)} cardMbo='" + cardMbo + "'";

            // FindBySubjectName matches cardMbo as part of the subject name, so the first
            // certificate whose subject contains it is returned.
            var storeName = StoreName.My; // Personal
            var storeLocation = StoreLocation.CurrentUser;
            return this.GetFromStore(
                store => store.Certificates.Find(X509FindType.FindBySubjectName, cardMbo, validOnly: false),
                storeName,
                storeLocation,
                opName);
        }

        /// <summary>
        /// Does no filtering beyond the delegate: when several certificates match, the order of the
        /// Find result decides which one is returned.
        /// </summary>
        private X509Certificate2 GetFromStore(
            Func<X509Store, X509Certificate2Collection> getFromStoreFunc,
            StoreName storeName,
            StoreLocation storeLocation,
            string op)
        {
            X509Certificate2? certificate = null;
            using (X509Store store = new X509Store(storeName, storeLocation))
            {
                try
                {
                    store.Open(OpenFlags.OpenExistingOnly);

                    var findRes = getFromStoreFunc(store);
                    if (findRes.Count > 0)
                    {
                        certificate = findRes[0];

                        // Only a successful hit is logged, together with its subject and issuer.
                        _logger.LogDebug($"{op} certifikat OK: subject='" + certificate.SubjectName.Name + "' (issuer='" + certificate.IssuerName.Name + "')");
                    }
                }
                catch (System.Security.Cryptography.CryptographicException ex)
                {
                    _logger.LogException($"{op} ne postoji certifikat", ex);
                    throw new CannotGetCertificateException($"{op} ne postoji certifikat", ex);
                }
            }

            if (certificate is null)
            {
                // An empty result and a store failure both end in the same exception type; only
                // the failure carries an inner exception.
                throw new CannotGetCertificateException($"{op} ne postoji certifikat");
            }

            return certificate;
        }

        /// <summary>
        /// Adds a certificate loaded from a file to the current user's Root store, but only when no
        /// certificate with the same serial is already there, so repeated calls do not add
        /// duplicates. A file that cannot be read throws from GetFromFile before the store is
        /// opened.
        /// </summary>
        public void Install(string fileName)
        {
            string op = $"{nameof(CezihCertificate)}.{nameof(Install)} fileName='{fileName}'";

            var storeName = StoreName.Root; // Certifikat za provjeru certifikata kartice
            var storeLocation = StoreLocation.CurrentUser;

            using (X509Certificate2 certificate = GetFromFile(fileName))
            {
                using (X509Store store = new X509Store(storeName, storeLocation))
                {
                    try
                    {
                        var serialNo = certificate.SerialNumber;
                        // Windows always has the user's Root store; Mono makes it with the first certificate.
                        store.Open(OpenFlags.ReadWrite | (Environment.OSVersion.Platform != PlatformID.Unix ? OpenFlags.OpenExistingOnly : 0));
                        X509Certificate2Collection collection = store.Certificates.Find(X509FindType.FindBySerialNumber, serialNo, validOnly: false);
                        // The duplicate check uses the serial only, not the subject or the
                        // thumbprint.
                        if (collection.Count == 0)
                        {
                            store.Add(certificate);
                            _logger.LogInfo($"{op} instaliran certifikat {serialNo}");
                        }
                        else
                        {
                            _logger.LogDebug($"{op} certifikat postoji {serialNo}");
                        }
                    }
                    catch (System.Security.Cryptography.CryptographicException ex)
                    {
                        // A CryptographicException from opening the store, searching or adding is
                        // logged and wrapped with the original as inner.
                        _logger.LogException($"{op} ne postoji certifikat", ex);
                        throw new CannotGetCertificateException($"{op} ne postoji certifikat", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first certificate in the Root store whose serial matches. A serial that is
        /// absent is not an error: it is logged at debug level and the method returns.
        /// </summary>
        public void UnInstall(string certSerialNo)
        {
            string op = $"{nameof(CezihCertificate)}.{nameof(UnInstall)} SerialNo='" + certSerialNo + "'";

            var storeName = StoreName.Root;
            var storeLocation = StoreLocation.CurrentUser;

            using (X509Store store = new X509Store(storeName, storeLocation))
            {
                try
                {
                    // OpenExistingOnly means a missing Root store is not created here.
                    store.Open(OpenFlags.ReadWrite | OpenFlags.OpenExistingOnly);
                    X509Certificate2Collection collection = store.Certificates.Find(X509FindType.FindBySerialNumber, certSerialNo, validOnly: false);
                    if (collection.Count == 0)
                    {
                        _logger.LogDebug($"{op} ne postoji certifikat");
                        return;
                    }
                    else
                    {
                        store.Remove(collection[0]);
                        _logger.LogInfo($"{op} brisan certifikat");
                    }
                }
                catch (SecurityException ex)
                {
                    // Only a SecurityException is wrapped; a CryptographicException from Open or
                    // Remove propagates unchanged.
                    _logger.LogException($"{op} ne postoji certifikat", ex);
                    throw new CannotGetCertificateException($"{op} ne postoji certifikat", ex);
                }
            }
        }

        private X509Certificate2 GetFromFile(string fileName)
        {
            try
            {
                // The loader of .NET Framework's Microsoft.Bcl.Cryptography calls Windows' crypt32.
                return Environment.OSVersion.Platform != PlatformID.Unix ? X509CertificateLoader.LoadCertificateFromFile(fileName) : new X509Certificate2(fileName);
            }
            catch (Exception ex)
            {
                // Any load failure, such as a missing file or bad content, is rethrown with the
                // file name in the message and the cause as inner.
                throw new CannotGetCertificateException($"{nameof(CezihCertificate)}.{nameof(GetFromFile)} fileName='" + fileName + "'" + " cannot read X509Certificate2 from fileName=" + fileName, ex);
            }
        }
    }
}
