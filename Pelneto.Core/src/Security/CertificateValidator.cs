/*
 * Decides whether a server certificate is accepted, either from a loaded X509Certificate2 or from
 * the certificate, chain and policy errors that a TLS validation callback receives. Both paths
 * apply the same rules. A subject that contains any configured "invalid CN part" is accepted at
 * once. Otherwise the subject CN must equal or end in a configured suffix, and if it does not, a
 * thumbprint must be in the allow list. The callback path accepts the platform's verdict when
 * there are no policy errors. Otherwise it rebuilds the chain, tolerates only an untrusted root,
 * and then applies the rules. The three public lists are read at check time, so changes through
 * the Add/Remove methods apply to the next check.
 */
using Pelneto.FailureHandling;
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Pelneto.Security
{

    /// <summary>
    /// Za prvi use case - uparivanje s downstream koji ima self signed certificates
    /// https://help.sap.com/docs/SAP_PI/af03dbe09ae54782b5531272d8e46ce9/1fe54c96444b4a10e10000000a42189b.html?version=CURRENT_VERSION
    /// za downloading one može pokušati ispitati SSL certifikate upotrebom openssl programa
    /// ovo funkcionira:
    /// openssl s_client -host trustauthority.fina.hr -port 443 </dev/null|openssl x509 -text >os_fina1.pem
    /// openssl s_client -host esb-test-v3.cezih.hr -port 443 </dev/null|openssl x509 -text >os_cezih2.pem
    /// openssl x509 -outform der -in os_fina1.pem -out cert_fina_hr.cer
    /// </summary>
    public class CertificateValidator
    {
        /// <summary>
        /// Thumbprints that are allowed. CheckThumbprint compares them ignoring case, so hex in
        /// either case matches.
        /// </summary>
        public List<string> ValidThumbprints { get; private set; }

        /// <summary>
        /// Domain suffixes accepted for the subject CN. A leading dot on an entry is ignored when
        /// matching.
        /// </summary>
        public List<string> ValidCNSuffixes{ get; private set; }

        /// <summary>
        /// Substrings that make both IsValid overloads return success as soon as the subject
        /// contains one, with no other rule checked. Matching is case-sensitive string.Contains.
        /// </summary>
        public List<string> InvalidCertsCNpart { get; private set; }

        public CertificateValidator()
        {
            ValidThumbprints = new List<string>();
            // These suffixes are present in every new validator until RemoveValidCNSuffix drops
            // them.
            ValidCNSuffixes = new List<string>()
            {
                "cezih.hr",
                "fina.hr",
                "pelneto.com", 
                "home.arpa"
            };
            InvalidCertsCNpart = new List<string>();
        }

        /// <summary>
        /// dodaje CEZIH certifikat koji je datum 2024.08.09T13:26:55
        /// https://help.sap.com/docs/SAP_PI/af03dbe09ae54782b5531272d8e46ce9/1fe54c96444b4a10e10000000a42189b.html?version=CURRENT_VERSION
        /// </summary>
        /// <returns></returns>
        public static CertificateValidator CreateCezihOk()
        {
            // Keeps the default suffixes and adds one fixed thumbprint, so a certificate passes by
            // either rule.
            CertificateValidator validator = new CertificateValidator();
            validator.AddValidThumbprint("1c0bc74ca35f9b8d8d1fd733882f66374cc230c2");
            return validator;
        }

        public void AddInvalidCNpart(string cnPart)
        {
            // Contains uses case-sensitive equality, so entries differing only in case are stored
            // separately.
            if (!InvalidCertsCNpart.Contains(cnPart))
            {
                InvalidCertsCNpart.Add(cnPart);
            }
        }

        public void AddValidCNSuffix(string cnSuffix)
        {
            if (!ValidCNSuffixes.Contains(cnSuffix))
            {
                ValidCNSuffixes.Add(cnSuffix);
            }
        }

        public void RemoveValidCNSuffix(string cnSuffix)
        {
            if (ValidCNSuffixes.Contains(cnSuffix))
            {
                ValidCNSuffixes.Remove(cnSuffix);
            }
        }

        public void AddValidThumbprint(string thumbprint)
        {
            // Duplicate check is case-sensitive, although CheckThumbprint ignores case when
            // looking entries up.
            if (!ValidThumbprints.Contains(thumbprint))
            {
                ValidThumbprints.Add(thumbprint);
            }
        }

        public void RemoveValidThumbprint(string thumbprint)
        {
            if (ValidThumbprints.Contains(thumbprint))
            {
                ValidThumbprints.Remove(thumbprint);
            }
        }
        /// <summary>
        /// Order of checks: null certificate, then the optional validity window, then the
        /// invalid-part bypass, then the CN/thumbprint rule. On this path the certificate's own
        /// thumbprint is used, not a chain root's.
        /// </summary>
        public Result IsValid(X509Certificate2 certificate, bool checkValidTime = true)
        {
            if (certificate == null)
            {
                return Result.Fail("cert je null");
            }
            if (checkValidTime)
            {
                // A CryptographicException raised while the dates are read becomes a failure
                // result instead of escaping.
                try
                {
                    var result = HaveValidTimes(certificate.NotBefore, certificate.NotAfter);
                    if (result.Failure)
                    {
                        return result;
                    }
                }
                catch(System.Security.Cryptography.CryptographicException ce)
                {
                    return Result.Fail(ce.Message);
                }

            }

            if (CheckInvalidCNpart(certificate.Subject))
            {
                //ako imamo invalid cn part idemo dalje
                return Result.Ok();
            }

            return CheckCombined(certificate.Subject, certificate.Thumbprint);
        }



        /// <summary>
        /// Takes the parameters of a remote certificate validation callback. When the platform
        /// reports no errors, the result is success and the configured lists are never consulted,
        /// so they only matter once the platform has rejected something.
        /// </summary>
        public Result IsValid(X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return Result.Ok();
            }
            return CheckCertChain(certificate, chain);
        }


        /// <summary>
        /// The CN rule is tried first and the thumbprint only when it fails. For example, a subject
        /// with CN "svc.example.org" passes on suffix "example.org" even if its thumbprint is
        /// unknown. A failure from this method carries only the thumbprint message.
        /// </summary>
        private Result CheckCombined(string subject, string thumbprint)
        {
            //kombinirana provjera
            Result first = CheckCNSuffix(subject);
            if (first.Success)
            {
                return first;
            }
            //ako greška onda pokušavamo sa certifikatom
            return CheckThumbprint(thumbprint);
        }

        private Result CheckThumbprint(string thumbprint)
        {
            // A null or blank thumbprint fails with its own message and is never looked up in the
            // list.
            if (!String.IsNullOrWhiteSpace(thumbprint))
            {
                if (!this.ValidThumbprints.Exists(t => string.Equals(t, thumbprint, StringComparison.OrdinalIgnoreCase)))
                {
                    return Result.Fail("cert thumbprint not valid");
                }
            }
            else
            {
                return Result.Fail("cert thumbprint nije definiran");
            }
            return Result.Ok();
        }
        private Result CheckCNSuffix(string commonName)
        {
            if(String.IsNullOrWhiteSpace(commonName))
            {
                return Result.Fail("cert Common Name nije definiran");
            }
            // The CN value is matched, not the whole subject, so other attributes such as O=
            // cannot satisfy a suffix.
            string cn = ExtractCN(commonName);
            foreach(string suffix in ValidCNSuffixes)
            {
                string bareSuffix = suffix.TrimStart('.');
                // The dot in EndsWith makes matching label-based. With suffix ".example.org", both
                // "example.org" and "a.example.org" pass, but "badexample.org" does not.
                if (cn.Equals(bareSuffix, StringComparison.InvariantCultureIgnoreCase)
                    || cn.EndsWith("." + bareSuffix, StringComparison.InvariantCultureIgnoreCase))
                {
                    return Result.Ok();
                }
            }
            return Result.Fail("cert Common Name not valid");

        }

        /// <summary>
        /// Splits the subject on commas and returns the first value after "CN=". For example,
        /// "CN=a.example.org, O=Org" gives "a.example.org". Without any CN= part, the whole subject
        /// string is returned and matched as is.
        /// </summary>
        private static string ExtractCN(string subject)
        {
            foreach (string part in subject.Split(','))
            {
                string p = part.Trim();
                if (p.StartsWith("CN=", StringComparison.OrdinalIgnoreCase))
                {
                    return p.Substring(3).Trim();
                }
            }
            return subject;
        }

        private bool CheckInvalidCNpart(string commonName)
        {
            if (string.IsNullOrWhiteSpace(commonName))
            {
                return false;// error ali to je već handlean u drugim checks
            }
            foreach(string cn in this.InvalidCertsCNpart)
            {
                if (commonName.Contains(cn))
                {
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// The optional now lets a caller fix the reference time; when it is null, DateTime.UtcNow
        /// is used. Both bounds are inclusive, so a certificate whose NotAfter equals the reference
        /// time still passes.
        /// </summary>
        private static Result HaveValidTimes(DateTime notBefore, DateTime notAfter, DateTime? now = null)
        {
            DateTime currentTs = now == null ? DateTime.UtcNow : now.Value;
            if (notBefore > currentTs)
            {
                return Result.Fail($"notBefore > currentTs ({notBefore} > {currentTs}");
            }
            if (notAfter < currentTs)
            {
                return Result.Fail($"notAfter < currentTs ({notAfter} < {currentTs}");
            }
            return Result.Ok();
        }

        private Result CheckCertChain(X509Certificate certificate, X509Chain chain)
        {
            //https://stackoverflow.com/questions/4532891/how-to-retrieve-all-the-information-of-an-x509serviceendpoint
            if (certificate == null)
            {
                return Result.Fail("certificate je null");
            }
            if (chain == null)
            {
                return Result.Fail("chain je null");
            }

            // Same bypass as in the other overload, applied before any chain building.
            if (CheckInvalidCNpart(certificate.Subject))
            {
                //ako imamo invalid cn part idemo dalje
                return Result.Ok();
            }
            try
            {
                // NoFlag means the policy ignores no verification errors. With revocation checking
                // off, the chain status never reports revocation problems.
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                // Build needs an X509Certificate2, so the callback's certificate is wrapped; the
                // wrapper is disposed after the status loop.
                using (X509Certificate2 certificate2 = new X509Certificate2(certificate))
                {
                    chain.Build(certificate2);
                    foreach (X509ChainStatus chainStatus in chain.ChainStatus)
                    {
                        // Only UntrustedRoot is tolerated, so chains ending in a self-signed or
                        // private root get through here and must then meet the CN or thumbprint
                        // rule. Any other status, such as an expired certificate, fails with the
                        // status name. A status value that combines UntrustedRoot with another
                        // flag equals neither value and also fails.
                        if (chainStatus.Status != X509ChainStatusFlags.NoError && chainStatus.Status != X509ChainStatusFlags.UntrustedRoot)
                        {
                            var status = chainStatus.Status;
                            return Result.Fail(status.ToString());
                        }
                    }
                }

                // The last chain element is the topmost certificate reached. Its thumbprint, not
                // the server certificate's, is matched here, while the CN still comes from the
                // server certificate, so on this path the allow list must hold root thumbprints.
                X509Certificate2 rootCert = chain.ChainElements[chain.ChainElements.Count - 1].Certificate;
                //kombinirana provjera
                return CheckCombined(certificate.Subject, rootCert.Thumbprint);
            }
            catch (ArgumentException ae)
            {
                // Exceptions from wrapping or building the chain become failure results instead of
                // escaping the callback.
                return Result.Fail(ae.Message);
            }
            catch (System.Security.Cryptography.CryptographicException ce)
            {
                return Result.Fail(ce.Message);
            }
        }
    }
}
