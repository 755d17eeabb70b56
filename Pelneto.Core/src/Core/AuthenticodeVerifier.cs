/*
 * Decides whether the Authenticode signer of a file is accepted. GetCert takes the signer
 * certificate out of the signed file. AuthenticodeOk first compares that certificate's lowercased
 * serial with the Cytavia serial list and, if none matches, falls back to looking for a known
 * signer fragment in the subject. Every failure, including a file that is unsigned or unreadable,
 * comes back as a failed Result rather than an exception.
 */
namespace Pelneto.Core
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography.X509Certificates;

    using Pelneto.FailureHandling;

    public sealed class AuthenticodeVerifier
    {
        /// <summary>
        /// Serials are compared with exact string equality, so callers lowercase the certificate
        /// serial before comparing it with these lowercase constants.
        /// </summary>
        private static readonly List<string> s_cytaviaSerialKeys = new()
        {
            WellKnownCytaviaCerts.CytaviaKey2020SerialNumber,
            WellKnownCytaviaCerts.CytaviaKey2024SerialNumber,
        };

        /// <summary>
        /// Each entry must occur verbatim, by case-sensitive ordinal match, as part of the
        /// certificate's Subject string.
        /// </summary>
        private static readonly List<string> s_knownSignerSubjects = new()
        {
            "CN = Microsoft Corporation",       // digitalno potpisani nameti sistemski exe (signtool-om)
            "CN = .NET",                        // azure cl exe (signed with authenticode Windows 10 SDK tool, tipa signtool)
        };

        /// <summary>
        /// Cytavia potpis ili neki od "known signers" (Microsoft)
        /// </summary>
        public static Result AuthenticodeOk(string fullpath)
        {
            // When the certificate cannot be read, the failure is passed on as is, and neither
            // check runs.
            Result<X509Certificate2> certRes = GetCert(fullpath);
            if (certRes.Failure)
            {
                return Result.Fail(certRes.Error!);
            }

            var cert = certRes.Value;

            // GetSerialNumberString gives hex digits; lowercasing makes them comparable with the
            // stored serials.
            string certSerialNumber = cert.GetSerialNumberString().ToLowerInvariant();

            var verRes = CheckCytaviaSign(fullpath, certSerialNumber);
            if (verRes.Success)
            {
                return Result.Ok();
            }
            else
            {
                // da ne bude miješanja Cytavia potpisa i svakojakih drugih gdje onda ovo padne:
                // tamanilo.exe je prvi put (13.3.2023.) potpisan Cytavia certom i ovo je palo, pa kraš
                string certSubject = cert.Subject;

                // The fallback result is returned as is, so a file that fails both checks reports
                // only the subject failure.
                return IsKnownSigner(fullpath, certSubject);
            }
        }

        public static Result IsKnownSigner(string fullpath)
        {
            Result<X509Certificate2> certRes = GetCert(fullpath);
            if (certRes.Failure)
            {
                return Result.Fail(certRes.Error!);
            }

            var cert = certRes.Value;
            // da ne bude miješanja Cytavia potpisa i svakojakih drugih gdje onda ovo padne:
            // tamanilo.exe je prvi put (13.3.2023.) potpisan Cytavia certom i ovo je palo, pa kraš
            string certSubject = cert.Subject;

            return IsKnownSigner(fullpath, certSubject);
        }

        /// <summary>
        /// The path is used only in the failure message.
        /// </summary>
        private static Result IsKnownSigner(string fullpath, string certSubject)
        {
            foreach (var ss in s_knownSignerSubjects)
            {
                if (certSubject.Contains(ss))
                {
                    return Result.Ok();
                }
            }

            return Result.Fail("IsKnownSigner " + fullpath + " sign unknown subject=" + certSubject);
        }

        public static Result CheckCytaviaSign(string fullpath)
        {
            Result<X509Certificate2> certRes = GetCert(fullpath);
            if (certRes.Failure)
            {
                return Result.Fail(certRes.Error!);
            }

            string certSerialNumber = certRes.Value.GetSerialNumberString().ToLowerInvariant();

            return CheckCytaviaSign(fullpath, certSerialNumber);
        }

        /// <summary>
        /// A linear scan with exact equality; an empty or uppercase serial never matches.
        /// </summary>
        private static Result CheckCytaviaSign(string fullpath, string certSerialNumber)
        {
            foreach (var s in s_cytaviaSerialKeys)
            {
                if (s == certSerialNumber)
                {
                    return Result.Ok();
                }
            }

            // da ne bude miješanja Cytavia potpisa i svakojakih drugih gdje onda ovo padne:
            // tamanilo.exe je prvi put (13.3.2023.) potpisan Cytavia certom i ovo je palo, pa kraš
            return Result.Fail("CheckCytaviaSign " + fullpath + " sign unknown certSerialNumber=" + certSerialNumber);
        }

        public static Result<X509Certificate2> GetCert(string fullpath)
        {
            try
            {
                // CreateFromSignedFile throws for an unsigned or unreadable file; the catch turns
                // this into a failed Result that carries only the exception message.
                return Result.Ok(new X509Certificate2(X509Certificate.CreateFromSignedFile(fullpath)));
            }
            catch (System.Exception ex)
            {
                return Result.Fail<X509Certificate2>("GetCert " + ex.Message);
            }
        }
    }
}
