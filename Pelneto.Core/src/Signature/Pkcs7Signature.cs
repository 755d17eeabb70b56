/*
 * Creates and checks PKCS#7/CMS signatures. One Prepare overload must be called first to choose
 * the signer: either a security provider, which then does all signing itself, or a certificate
 * with a private key used through SignedCms. SignFile reads a whole file, signs it with the
 * content embedded, and writes the result to disk. SignMessage and VerifyMessage work on byte
 * arrays, and VerifyFile checks a signed file. The cancellation token is checked between steps, so
 * a cancelled signing throws OperationCanceledException before anything is written.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using System;
using System.IO;
using System.Linq;
using System.Threading;

using Pelneto.Log;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.CezihSupport;

namespace Pelneto.Signature
{
    public class Pkcs7Signature : IDigitalSignature
    {
        private X509Certificate2 _cert;

        private readonly ILogger _logger;

        /// <summary>
        /// When set, SignMessage always delegates to the provider, so _cert is not used for
        /// signing.
        /// </summary>
        private IAdvancedSecurityProvider _card = null;

        /// <summary>
        /// Set once in the constructor; every signing call of this instance checks this same token.
        /// </summary>
        private readonly CancellationToken _ct;

        public Pkcs7Signature(ILogger logger, CancellationToken ctsToken)
        {
            _logger = logger;
            _ct = ctsToken;
        }

        public bool Prepare(IAdvancedSecurityProvider card)
        {
            card.CheckNotNull(nameof(card));
            _card = card;
            // Prepare reports success only when the provider hands back a certificate.
            _cert = card.GetX509Certificate2(false);
            return _cert != null;
        }

        public bool Prepare(X509Certificate2 cert)
        {
            _cert = cert;
            return _cert != null;
        }

        public void SignFile(string filename, string resultFileName = "")
        {
            string M = "Pkcs7Signature.SignFile('" + filename + "')";
            _logger.LogDebug(M + " start" + " (" + resultFileName + ")");

            // The whole file is held in memory and embedded in the signed output.
            byte[] fileBytes = FileEx.ReadAllBytes(filename);
            byte[] encodedSignedCms;

            if (_card != null)
            {
                encodedSignedCms = _card.SignMessage(fileBytes);
            }
            else
            {
                encodedSignedCms = SignMessage(fileBytes);
            }
            // Checked after signing and before writing, so a cancelled run leaves no result file.
            _ct.ThrowIfCancellationRequested();

            // An empty or whitespace name means filename plus .p7m; for example, report.xml
            // becomes report.xml.p7m.
            if (string.IsNullOrWhiteSpace(resultFileName))
            {
                resultFileName = filename + ".p7m";
            }

            // Any existing file with that name is overwritten.
            FileEx.WriteAllBytes(resultFileName, encodedSignedCms);

            _logger.LogInfo("Potpisana datoteka: "+resultFileName);
        }

        /// <summary>
        /// SignMessage()
        /// </summary>
        /// <remarks>
        /// https://stackoverflow.com/a/16896847 - signing &amp; verifying
        /// </remarks>
        /// <param name="message"></param>
        /// <returns></returns>
        public byte[] SignMessage(byte[] message)
        {
            _ct.ThrowIfCancellationRequested();

            if (_card != null)
            {
                return _card.SignMessage(message);
            }

            // Reached when neither Prepare overload supplied a certificate, so signing cannot
            // proceed.
            if (_cert == null) throw new Exception("Ne mogu pristupiti certifikatu !");

            // The certificate must carry a private key for ComputeSignature to succeed.
            CmsSigner cmsSigner = new CmsSigner(_cert);

            // sa signingTime
            cmsSigner.SignedAttributes.Add(new Pkcs9SigningTime());

            // detached false embeds message in the encoding, so the output alone carries both the
            // content and its signature.
            SignedCms s = new SignedCms(new ContentInfo(message), detached: false);
            _ct.ThrowIfCancellationRequested();
            s.ComputeSignature(cmsSigner);

            _ct.ThrowIfCancellationRequested();

            return s.Encode();
        }

        /// <summary>
        /// VerifyMessage()
        /// </summary>
        /// <remarks>
        /// https://stackoverflow.com/a/16896847
        /// za detached= true, SignedCms prima - new SignedCms(new ContentInfo(msgBytes), true);
        /// </remarks>
        public bool VerifyMessage(byte[] msgBytes, byte[] encodedSignedCms, bool detached = false)
        {
            // For a detached signature, msgBytes supplies the signed content. For an attached one,
            // the content comes from the encoding and is compared with msgBytes afterwards.
            SignedCms signedCms = new SignedCms(new ContentInfo(msgBytes), detached);

            try
            {
                // Verify signature
                signedCms.Decode(encodedSignedCms);
                // verifySignatureOnly true checks the signature value against the signer's
                // certificate but does not validate the certificate chain or its validity period.
                signedCms.CheckSignature(verifySignatureOnly: true);
                // An attached signature that verifies but wraps different content than msgBytes
                // still yields false.
                if (!detached && !signedCms.ContentInfo.Content.SequenceEqual(msgBytes))
                {
                    return false;
                }

                for (int i = 0; i < signedCms.SignerInfos[0].SignedAttributes.Count; i++)
                {
                    _ = signedCms.SignerInfos[0].SignedAttributes[i].Values[0] as Pkcs9SigningTime;
                }
            }
            catch (CryptographicException)
            {
                // Only CryptographicException becomes false; any other exception propagates to the
                // caller.
                return false;
            }

            return true;
        }

        /// <summary>
        /// VerifyFile()
        /// </summary>
        public bool VerifyFile(string filename)
        {
            string M = "Pkcs7Signature.VerifyFile filename=" + filename;

            // Errors reading the file are not caught here and propagate to the caller.
            byte[] inFileBytes = File.ReadAllBytes(filename);
            // No content is supplied, so the file must hold an attached signature, and its
            // embedded content is not compared with anything.
            SignedCms p7m = new SignedCms();

            try
            {
                p7m.Decode(inFileBytes);
                p7m.CheckSignature(verifySignatureOnly: true);

                for (int i = 0; i < p7m.SignerInfos[0].SignedAttributes.Count; i++)
                {
                    _ = p7m.SignerInfos[0].SignedAttributes[i].Values[0] as Pkcs9SigningTime;
                }

                _logger.LogInfo(M + " verificirana datoteka OK");
            }
            catch (CryptographicException ce)
            {
                // The failure is logged with the exception before false is returned.
                _logger.LogException(M + ": ne prolazi verifikaciju!", ce);

                return false;
            }

            return true;
        }
    }
}
