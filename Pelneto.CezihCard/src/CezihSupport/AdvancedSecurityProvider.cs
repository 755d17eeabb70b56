/*
 * Wraps an A-KD or CEZIH smart card, selected by SmartCardType, to read card and user data, fetch
 * the card's X.509 certificate, and create XML-DSig and CMS signatures with the card key. One card
 * object is cached in _cachedSmartCard and reused. Once a PIN and CardId are known, each newly
 * created card must report the same CardId and accept the PIN before it is cached. Certificate
 * data (MyX509Certificate, CertSerialNo, IssuerSerialDecimal, MyX509Certificate2) is loaded lazily
 * and shared by the signing methods, and DisposeCardAndCerts clears all of it so the next call
 * reads the card again. Signing needs CardId (set by probing, ReadCard or Initialize) and the PIN,
 * which only Initialize sets. Both signing paths retry after CryptographicException or
 * SmartCardException, running a certificate registry fix before the second attempt.
 */
using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Threading;
using System.Xml;
using Pelneto.AkdSHCard;
using Pelneto.Core.X509;
using Pelneto.CezihCard;
using Pelneto.Extensions;
using Pelneto.Log;
using Pelneto.OldCezihCard;
using Pelneto.Util;

namespace Pelneto.CezihSupport
{
    public class AdvancedSecurityProvider : IAdvancedSecurityProvider
    {
        /// <summary>
        /// The one card object handed out by GetCezihCard. It is replaced when it has been disposed
        /// or when a new one is requested, and DisposeCardAndCerts clears it.
        /// </summary>
        private ISmartCard _cachedSmartCard;
        /// <summary>
        /// Set by the first Dispose(bool) call, so any later call does nothing.
        /// </summary>
        private bool _disposed;

        public SmartCardType SmartCardType { get; protected set; }
        public string DigestAlgorithm { get; protected set; }
        public string CardId { get; protected set; }
        public string UserMbo { get; protected set; }
        public string UserName { get; protected set; }
        public string UserSurname { get; protected set; }
        /// <summary>
        /// Secure copy of the PIN, passed to the card when reading the certificate and used as the
        /// CSP key password in SignXml; only Initialize sets it.
        /// </summary>
        public SecureString Pin { get; protected set; }
        protected X509Certificate MyX509Certificate { get; set; }
        protected X509Certificate2 MyX509Certificate2 { get; set; }
        public string CertSubject { get; protected set; }
        public string CertSerialNo { get; protected set; }
        /// <summary>
        /// Stays empty until GetX509Certificate has read the certificate from the card, so an empty
        /// value also signals that the certificate must still be loaded; DisposeCardAndCerts
        /// empties it again.
        /// </summary>
        public string IssuerSerialDecimal { get; protected set; }
        protected ILogger Logger { get; }
        protected CancellationToken CtsToken { get; }
        /// <summary>
        /// The Asked* values come from the constructor and reach card constructors only in
        /// GetCezihCard; the probing methods build cards with just the logger and token.
        /// </summary>
        protected string AskedReaderId { get; }
        protected string AskedCardId { get; }
        protected int AskedMaxRetries { get; }
        protected int AskedWaitOnCard { get; }
        protected int AskedMaxBufferLength { get; }
        /// <summary>
        /// Plain-text PIN kept because ISmartCard.VerifyPin takes a string; GetCezihCard,
        /// TryCertificateFix and SignThisMessage use it to re-verify the PIN on the card.
        /// </summary>
        protected string UnsecurePin { get; set; }

        /// <summary>
        /// Only stores settings and opens no card. DigestAlgorithm defaults to SHA1 and is later
        /// passed to the Oid constructor for CMS signing, so it must be a name or OID value that
        /// Oid accepts.
        /// </summary>
        public AdvancedSecurityProvider(SmartCardType smartCardType, ILogger logger, CancellationToken ct,
            string readerId = null, string cardId = null, int maxRetries = 20, int waitOnCard = 50, int maxBufferLength = 3000,
            string digestAlgorithm = "SHA1")
        {
            SmartCardType = smartCardType;
            Logger = logger;
            CtsToken = ct;
            AskedReaderId = readerId;
            AskedCardId = cardId;
            AskedMaxRetries = maxRetries;
            AskedWaitOnCard = waitOnCard;
            AskedMaxBufferLength = maxBufferLength;
            IssuerSerialDecimal = string.Empty;
            
            DigestAlgorithm = digestAlgorithm;
        }

        /// <summary>
        /// Stores the PIN and, when a card id is known from the argument or an earlier probe or
        /// read, checks that the inserted card has that id and accepts the PIN. Without a known
        /// CardId the card is not touched, so a wrong PIN shows up only at the first card
        /// operation. A blank cardId argument keeps the current CardId.
        /// </summary>
        public void Initialize(string pin, string cardId = null)
        {
            if (string.IsNullOrWhiteSpace(pin))
            {
                throw new ArgumentException($"AdvancedSecurityProvider.Initialize pin nije naveden.");
            }

            UnsecurePin = pin;
            Pin = pin.MakeSecureString();

            if (!string.IsNullOrWhiteSpace(cardId))
            {
                CardId = cardId;
            }

            if (!string.IsNullOrWhiteSpace(CardId))
            {
                // provjeri odgovara li poznati CardId ubačenoj kartici
                ISmartCard c = GetCezihCard();
                // GetCezihCard already runs these checks when it has to create a card, but it
                // returns a live cached card as is, so the checks are repeated here on whatever
                // card it returned.
                string newCardId = c.CardId;
                if (newCardId != CardId)
                {
                    throw new Exceptions.SmartCardChangedException(
                        $"AdvancedSecurityProvider.Initialize promijenjena Cezih kartica. Original cardID={CardId}, trenutni cardId={newCardId} !");
                }

                // provjeri je li pin ispravan
                if (!c.VerifyPin(pin))
                {
                    throw new Exceptions.SmartCardException($"AdvancedSecurityProvider.Initialize verifikacija pina za cardId={CardId} ne prolazi.");
                }
            }
        }

        /// <summary>
        /// Returns an open card of whichever type can report its CardId, or null when neither can,
        /// and sets CardId from the successful read. SmartCardType is not changed and the returned
        /// card is not cached, so the caller must dispose it.
        /// </summary>
        public ISmartCard ProbeInsertedCard()
        {
            // With no configured type the A-KD card is tried first; otherwise the configured type
            // goes first, for example Cezih and then Akd.
            SmartCardType tempSmartCardType = (SmartCardType == SmartCardType.None) ? SmartCardType.Akd : SmartCardType;

            var probedCard = TryReadCardId(tempSmartCardType);
            if (probedCard != null)
                return probedCard;

            // The second attempt uses the other card type.
            tempSmartCardType = (tempSmartCardType == SmartCardType.Akd) ? SmartCardType.Cezih : SmartCardType.Akd;
            return TryReadCardId(tempSmartCardType);
        }

        /// <summary>
        /// probaj otvoriti karticu/čitač A-KD ili CEZIH osobne kartice;
        /// ako bilo koji korak pukne, vrati null (a ne exception) - to znači da za traženi Cezih tip kartica nije pronađena ili je neispravna
        /// </summary>
        /// <param name="smartCardType"></param>
        /// <returns></returns>
        private ISmartCard TryReadCardId(SmartCardType smartCardType)
        {
            ISmartCard c = (smartCardType == SmartCardType.Akd)
                ? new AkdSHCard.CezihCard(Logger, CtsToken)
                : (ISmartCard)new OldCezihCard.CezihCard(Logger, CtsToken);

            try
            {
                // If the read throws, this assignment never completes and CardId keeps its
                // previous value.
                CardId = c.CardId;
            }
            // ne dižemo exceptione jer je moguć slučaj da korisnik zna tip kartice, samo umetne pogrešnu karticu pa pokušavamo utvrditi koja je umetnuta
            catch (Exceptions.SmartCardException ex)
            {
                Logger.LogException($"{nameof(TryReadCardId)} {c.SmartCardType}", ex);
                c.GuardedDispose();
                c = null; // neuspjelo čitanje (low-level pucanje SmartCard API-ja)
            }
            
            return c;
        }

        /// <summary>
        /// Detects the inserted card type by reading card and user data. It tries the configured
        /// type first (Cezih when none is set) and then the other type. On success it fills CardId,
        /// UserName, UserSurname, UserMbo and SmartCardType from the card and returns the type. If
        /// both reads throw SmartCardException it returns None. The cards it opens are disposed,
        /// and the cache is not touched.
        /// </summary>
        public SmartCardType ProbeSmartCardType()
        {
            SmartCardType tempSmartCardType = (SmartCardType == SmartCardType.None) ? SmartCardType.Cezih : SmartCardType;
            // Reset first so that only a successful read sets SmartCardType again; a failed probe
            // leaves it None.
            SmartCardType = SmartCardType.None;
            
            ISmartCard c = (tempSmartCardType == SmartCardType.Akd)
                ? new AkdSHCard.CezihCard(Logger, CtsToken)
                : (ISmartCard)new OldCezihCard.CezihCard(Logger, CtsToken);

            using (c)
            {
                try
                {
                    CardId = c.CardId;
                    UserName = c.UserName;
                    UserSurname = c.UserSurName;
                    UserMbo = c.UserId;
                    SmartCardType = c.SmartCardType;
                    return c.SmartCardType;
                }
                catch (Exceptions.SmartCardException ex)
                {
                    Logger.LogException($"{nameof(AdvancedSecurityProvider)}.{nameof(ProbeSmartCardType)} {c.SmartCardType}", ex);
                    c.GuardedDispose();
                    // ne dižemo exceptione jer je moguć slučaj da korisnik zna tip kartice, samo umetne pogrešnu karticu pa pokušavamo utvrditi koja je umetnuta
                }
            }

            // For example, if the first try used Cezih, this one uses Akd.
            tempSmartCardType = (tempSmartCardType == SmartCardType.Akd) ? SmartCardType.Cezih : SmartCardType.Akd;
            
            c = (tempSmartCardType == SmartCardType.Akd)
                ? new AkdSHCard.CezihCard(Logger, CtsToken)
                : (ISmartCard)new OldCezihCard.CezihCard(Logger, CtsToken);

            using (c)
            {
                try
                {
                    CardId = c.CardId;
                    UserName = c.UserName;
                    UserSurname = c.UserSurName;
                    UserMbo = c.UserId;
                    SmartCardType = c.SmartCardType;
                    return c.SmartCardType;
                }
                catch (Exceptions.SmartCardException ex)
                {
                    Logger.LogException($"{nameof(AdvancedSecurityProvider)}.{nameof(ProbeSmartCardType)} {c.SmartCardType}", ex);
                    c.GuardedDispose();
                    // ne dižemo exceptione jer je moguć slučaj da korisnik zna tip kartice, samo umetne pogrešnu karticu pa pokušavamo utvrditi koja je umetnuta
                }
            }

            // Both reads failed; CardId and the user fields keep whatever values they held before.
            return SmartCardType.None;
        }

        /// <summary>
        /// Reads card and user data with a temporary card of the given type, which the finally
        /// block disposes either way. On SmartCardException it logs the error, sets SmartCardType
        /// to None and returns an empty string instead of throwing.
        /// </summary>
        private string ReadDataFromCard(SmartCardType smartCardType)
        {
            ISmartCard c = (smartCardType == SmartCardType.Akd)
                ? new AkdSHCard.CezihCard(Logger, CtsToken)
                : (ISmartCard)new OldCezihCard.CezihCard(Logger, CtsToken);

            try
            {
                CardId = c.CardId;
                UserName = c.UserName;
                UserSurname = c.UserSurName;
                UserMbo = c.UserId;
                SmartCardType = c.SmartCardType;

                return CardId;
            }
            // ne dižemo exceptione jer je moguć slučaj da korisnik zna tip kartice, samo umetne pogrešnu karticu pa pokušavamo utvrditi koja je umetnuta
            catch (Exceptions.SmartCardException ex)
            {
                Logger.LogException($"{nameof(ReadDataFromCard)} {c.SmartCardType}", ex);
                SmartCardType = SmartCardType.None; // neuspjelo čitanje (low-level pucanje SmartCard API-ja)
                return string.Empty;
            }
            finally
            {
                c?.Dispose();
            }
        }

        /// <summary>
        /// Supplies card objects to the other methods. createNonCached returns a fresh card built
        /// with the Asked* settings that is not stored, so the caller owns it. createNew drops the
        /// cached card first, and otherwise a live cached card is reused. Only SmartCardType Akd
        /// selects the A-KD card class; Cezih and None both use the old CEZIH class.
        /// </summary>
        protected ISmartCard GetCezihCard(bool createNew = false, bool createNonCached = false)
        {
            if (createNonCached)
            {
                return (SmartCardType.Akd == SmartCardType)
                    ? new AkdSHCard.CezihCard(Logger, CtsToken, AskedReaderId, AskedCardId, AskedMaxRetries, AskedWaitOnCard, AskedMaxBufferLength)
                    : (ISmartCard)new OldCezihCard.CezihCard(Logger, CtsToken, AskedReaderId, AskedCardId, AskedMaxRetries, AskedWaitOnCard, AskedMaxBufferLength);
            }

            if (createNew)
            {
                _cachedSmartCard?.GuardedDispose();
                _cachedSmartCard = null;
            }
            else if (_cachedSmartCard != null && !_cachedSmartCard.IsDisposed)
            {
                return _cachedSmartCard;
            }

            ISmartCard newSmartCard = (SmartCardType.Akd == SmartCardType)
                ? new AkdSHCard.CezihCard(Logger, CtsToken, AskedReaderId, AskedCardId, AskedMaxRetries, AskedWaitOnCard, AskedMaxBufferLength)
                : (ISmartCard)new OldCezihCard.CezihCard(Logger, CtsToken, AskedReaderId, AskedCardId, AskedMaxRetries, AskedWaitOnCard, AskedMaxBufferLength);

            // Once PIN and CardId are both known, a new card is cached only if it has the same
            // CardId and accepts the PIN. A different card throws SmartCardChangedException, a
            // rejected PIN throws SmartCardException, and in both cases nothing new is cached.
            if (!string.IsNullOrWhiteSpace(UnsecurePin) && !string.IsNullOrWhiteSpace(CardId))
            {
                // provjeri odgovara li poznati CardId ubačenoj kartici
                string newCardId = newSmartCard.CardId;
                if (newCardId != CardId)
                {
                    throw new Exceptions.SmartCardChangedException(
                        $"AdvancedSecurityProvider.Initialize promijenjena Cezih kartica. Original cardID={CardId}, trenutni cardId={newCardId} !");
                }

                // provjeri je li pin ispravan
                if (!newSmartCard.VerifyPin(UnsecurePin))
                {
                    throw new Exceptions.SmartCardException($"AdvancedSecurityProvider.Initialize verifikacija pina za cardId={CardId} ne prolazi.");
                }
            }

            _cachedSmartCard = newSmartCard;
            return _cachedSmartCard;
        }

        /// <summary>
        /// Refreshes CardId and the user fields from the cached card, creating it if needed, and
        /// returns CardId. Unlike the probing methods it leaves SmartCardType unchanged and lets
        /// card errors propagate.
        /// </summary>
        public string ReadCard()
        {
            ISmartCard c = GetCezihCard();

            CardId = c.CardId;
            UserName = c.UserName;
            UserSurname = c.UserSurName;
            UserMbo = c.UserId;

            return CardId;
        }

        /// <summary>
        /// Returns the card certificate and reads it from the card only while IssuerSerialDecimal
        /// is empty. With skipVerification false it needs a known CardId and checks that the cached
        /// card still has it. With skipVerification true and a certificate already loaded, it
        /// returns MyX509Certificate without touching the card.
        /// </summary>
        public X509Certificate GetX509Certificate(bool skipVerification = false)
        {
            CtsToken.ThrowIfCancellationRequested();
            // Example: skipVerification true with IssuerSerialDecimal set skips this block
            // entirely; skipVerification true with nothing loaded still enters it to read the
            // certificate, but skips the card id comparison.
            if (!skipVerification || string.IsNullOrWhiteSpace(IssuerSerialDecimal))
            {
                const string op = nameof(AdvancedSecurityProvider) + "." + nameof(GetX509Certificate);
                if (string.IsNullOrWhiteSpace(CardId))
                {
                    throw new Exceptions.SmartCardException(
                        $"{op} radim s Cezih karticom. CardId mora biti poznat !"
                    );
                }

                ISmartCard c = GetCezihCard();
                if (!skipVerification)
                {
                    string newCardId = c.CardId;
                    if (newCardId != CardId)
                    {
                        throw new Exceptions.SmartCardChangedException(
                            $"{op} promijenjena Cezih kartica. Original cardID={CardId}, trenutni cardId={newCardId} !"
                        );
                    }
                }

                if (string.IsNullOrWhiteSpace(IssuerSerialDecimal))
                {
                    // The certificate read uses the secure PIN that Initialize set.
                    MyX509Certificate = c.GetX509Certificate(Pin);
                    CtsToken.ThrowIfCancellationRequested();

                    CertSubject = MyX509Certificate.Subject;
                    CertSerialNo = MyX509Certificate.GetSerialNumberString();
                    // CertSerialNo is the hex serial string from GetSerialNumberString; the
                    // converted IssuerSerialDecimal goes into the issuer-serial element in SignXml
                    // and also marks the certificate as loaded.
                    IssuerSerialDecimal = StringHelper.HexToDecimal(CertSerialNo);

                    Logger.LogDebug($"{op} Certifikat Subject={CertSubject} SerialNo={CertSerialNo} hex={IssuerSerialDecimal}");
                }
            }

            return MyX509Certificate;
        }

        /// <summary>
        /// Compares the cached card's id with CardId. If no card is cached and a PIN and CardId are
        /// known, GetCezihCard throws SmartCardChangedException for a different card, so this
        /// method does not return false in that case.
        /// </summary>
        public bool CheckCardId()
        {
            CtsToken.ThrowIfCancellationRequested();
            ISmartCard c = GetCezihCard();
            return c.CardId == CardId;
        }

        /// <summary>
        /// Checks that the cached card still has CardId, then asks it to verify the given PIN. A
        /// blank PIN throws SmartCardException before the card is touched, and the PIN passed here
        /// is not stored.
        /// </summary>
        public bool VerifyPin(string pin)
        {
            CtsToken.ThrowIfCancellationRequested();

            const string op = nameof(AdvancedSecurityProvider) + "." + nameof(VerifyPin);
            if (string.IsNullOrWhiteSpace(pin))
            {
                throw new Exceptions.SmartCardException(
                    $"{op} nepoznat Pin za Cezih karticu cardID=" + CardId
                );
            }

            ISmartCard c = GetCezihCard();
            string newCardId = c.CardId;
            if (newCardId != CardId)
            {
                throw new Exceptions.SmartCardChangedException(
                    $"{op} promijenjena Cezih kartica. Original cardID={CardId}, trenutni cardId={newCardId} !"
                );
            }

            return c.VerifyPin(pin);
        }

        /// <summary>
        /// Same flow as GetX509Certificate2, but the lookup goes only through
        /// CezihCertificate.GetX509Certificate2FromStore, and its result is cached and returned
        /// without a failure check in this method.
        /// </summary>
        public X509Certificate2 GetX509Certificate2Obsolete(bool checkCardChanged = false)
        {
            CtsToken.ThrowIfCancellationRequested();
            const string op = nameof(AdvancedSecurityProvider) + "." + nameof(GetX509Certificate2Obsolete);

            if (checkCardChanged)
            {
                ISmartCard c = GetCezihCard();
                string newCardId = c.CardId;
                if (newCardId != CardId)
                {
                    throw new Exceptions.SmartCardChangedException(
                        $"{op} promijenjena Cezih kartica. Original cardID={CardId}, trenutni cardId={newCardId} !"
                    );
                }
            }

            // Once cached, the certificate is reused; checkCardChanged compares only card ids and
            // does not reload it.
            if (MyX509Certificate2 == null)
            {
                CtsToken.ThrowIfCancellationRequested();
                GetX509Certificate(skipVerification: true);

                var cezihCert = new CezihCertificate(Logger);
                MyX509Certificate2 = cezihCert.GetX509Certificate2FromStore(CertSubject, CertSerialNo);
            }

            return MyX509Certificate2;
        }

        /// <summary>
        /// Returns the store certificate that matches the card certificate and caches it in
        /// MyX509Certificate2 after the first lookup. checkCardChanged only compares card ids and
        /// does not drop an already cached certificate.
        /// </summary>
        public X509Certificate2 GetX509Certificate2(bool checkCardChanged = false)
        {
            CtsToken.ThrowIfCancellationRequested();

            const string op = nameof(AdvancedSecurityProvider) + "." + nameof(GetX509Certificate2);

            if (checkCardChanged)
            {
                ISmartCard c = GetCezihCard();
                string newCardId = c.CardId;
                if (newCardId != CardId)
                {
                    throw new Exceptions.SmartCardChangedException(
                        $"{op} promijenjena Cezih kartica. Original cardID={CardId}, trenutni cardId={newCardId} !"
                    );
                }
            }

            if (MyX509Certificate2 == null)
            {
                CtsToken.ThrowIfCancellationRequested();
                // Loads the card certificate without the card id check, so CertSubject and
                // CertSerialNo are set for the store lookups below.
                GetX509Certificate(skipVerification: true);

                var cert = new Pelneto.Core.X509.Certificate();

                // search 'My' store first
                var findResult = cert.GetCertFromMyStore(CertSubject, CertSerialNo);
                if (findResult.Failure)
                {
                    // then try the CEZIH store
                    findResult = cert.GetX509Certificate2FromStore(CertSubject, CertSerialNo);
                    if (findResult.Failure)
                    {
                        throw new Exceptions.SmartCardException(
                            $"{op} nije dostupan certifikat Cezih kartice cardID={CardId} !"
                        );
                    }
                }
                // Holds the value of whichever lookup succeeded; if both failed, the exception
                // above was thrown and nothing was cached.
                MyX509Certificate2 = findResult.Value;
            }

            return MyX509Certificate2;
        }

        /// <summary>
        /// Signs doc with the card key through the CSP and returns the resulting Signature element
        /// as a new XmlDocument. It needs CardId, which names the key container, and the PIN set by
        /// Initialize. A blank part signs the whole document; otherwise it signs the element with
        /// that id.
        /// </summary>
        public XmlDocument SignXml(XmlDocument doc, string part)
        {
            doc.CheckNotNull(nameof(doc));
            part.CheckNotNull(nameof(part));

            const string op = nameof(AdvancedSecurityProvider) + "." + nameof(SignXml);

            // for SignedXml
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Xml.UseInsecureHashAlgorithms", true);
            // for X509 cert Chain build / verify
            AppContext.SetSwitch("Switch.System.Security.Cryptography.Pkcs.UseInsecureHashAlgorithms", true);
            
            // The provider name follows SmartCardType, and any type other than Akd selects the
            // CEZIH provider.
            string provName = (SmartCardType == SmartCardType.Akd)
                ? "AKDSHCard CSP"
                : "CezihCard CSP";

            // Retry counter, traced. The first failure drops it to 1, and the second attempt runs
            // TryCertificateFix. The second failure drops it to 0, and a third attempt runs
            // without the fix. A third failure is rethrown.
            int maxOuterRetriesAllowed = 2;
            while (true)
            {
                CtsToken.ThrowIfCancellationRequested();
                try
                {
                    var cp = new CspParameters(1, provName)
                    {
                        KeyPassword = Pin,
                        KeyNumber = 2,
                        KeyContainerName = CardId
                    };

                    CtsToken.ThrowIfCancellationRequested();
                    
                    // The key is reached only through the CSP container, and the using block
                    // disposes the key object after every attempt, including failed ones.
                    using (var key = new RSACryptoServiceProvider(cp))
                    {
                        KeyInfo keyInfo = new KeyInfo();
                        keyInfo.AddClause(new RSAKeyValue(key));

                        CtsToken.ThrowIfCancellationRequested();
                        
                        // Runs with verification, so it throws when CardId is unknown or the
                        // cached card has another id; on a retry it reloads the certificate that
                        // DisposeCardAndCerts cleared.
                        X509Certificate cert = GetX509Certificate();

                        // The fix runs after the certificate is loaded because it needs
                        // CertSerialNo, which DisposeCardAndCerts emptied before this retry.
                        if (maxOuterRetriesAllowed == 1)
                        {
                            TryCertificateFix(op);
                        }

                        KeyInfoX509Data keyData = new KeyInfoX509Data();
                        
                        keyData.AddCertificate(cert);
                        // IssuerSerialDecimal was filled by the GetX509Certificate call above.
                        keyData.AddIssuerSerial(cert.Issuer, IssuerSerialDecimal);
                        keyData.AddSubjectName(cert.Subject);

                        keyInfo.AddClause(keyData);

                        CtsToken.ThrowIfCancellationRequested();

                        var signedXml = new SignedXml(doc)
                        {
                            SigningKey = key,
                            KeyInfo = keyInfo
                        };

                        signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigCanonicalizationUrl;

                        Reference reference = new Reference();
                        // Example: part "body" gives the reference "#body", which points at the
                        // element with that id; an empty or whitespace part gives an empty URI,
                        // meaning the whole document.
                        if (string.IsNullOrWhiteSpace(part))
                        {
                            reference.Uri = string.Empty;
                        }
                        else
                        {
                            reference.Uri = "#" + part;
                        }

                        CtsToken.ThrowIfCancellationRequested();
                        // The enveloped transform leaves the Signature element itself out of the
                        // digest, so the signature can sit inside the signed document.
                        XmlDsigEnvelopedSignatureTransform envelope = new XmlDsigEnvelopedSignatureTransform();
                        reference.AddTransform(envelope);

                        signedXml.AddReference(reference);
                        signedXml.ComputeSignature();

                        if (signedXml == null)
                        {
                            throw new Exceptions.SmartCardException(
                                $"{op} nije uspio signedXml.ComputeSignature CertSerialNo=" + CertSerialNo + " CardID=" + CardId
                                );
                        }

                        CtsToken.ThrowIfCancellationRequested();

                        // GetXml returns only the Signature element, which is reparsed as a
                        // standalone document through the LoadXml extension.
                        return signedXml.GetXml().OuterXml.LoadXml();
                    }
                }
                catch (CryptographicException)
                {
                    // Post-decrement compares the old value, so this rethrows only when the
                    // counter is already 0, which happens on the third failure.
                    if (maxOuterRetriesAllowed-- < 1)
                    {
                        throw;
                    }

                    // A retry needs CardId, both for the key container name and for the registry
                    // fix, so without it the error is passed on.
                    if (string.IsNullOrWhiteSpace(CardId))
                    {
                        throw;
                    }

                    // Clears the cached card and certificate data, so the next attempt opens a new
                    // card, re-checks its id and PIN, and reloads the certificate.
                    DisposeCardAndCerts();
                }
                catch (Exceptions.SmartCardException)
                {
                    if (maxOuterRetriesAllowed-- < 1)
                    {
                        throw;
                    }

                    if (string.IsNullOrWhiteSpace(CardId))
                    {
                        throw;
                    }

                    DisposeCardAndCerts();
                }
            }
        }

        /// <summary>
        /// vrati: CMS potpisan s CezihCard-om.
        /// digestAlgo = DigestAlgorithm, signTime se uvijek se stavlja u poruku
        /// </summary>
        public byte[] SignMessage(byte[] message)
        {
            const string op = nameof(AdvancedSecurityProvider) + "." + nameof(SignMessage);
            // Not detached, so the encoded result contains the message content together with the
            // signature.
            return SignThisMessage(message, op, false);
        }

        /// <param name="encodedMessage">Iznimno važno: encodedMessage je rezultat prvog SignMessage</param>
        public bool VerifyMessage(byte[] encodedMessage)
        {
            const string op = nameof(AdvancedSecurityProvider) + "." + nameof(VerifyMessage);
            // A SignedCms without content; Decode takes the content from the encoded message
            // itself.
            var signedCms = new SignedCms();
            return VerifyThisMessage(signedCms, encodedMessage, op);
        }

        /// <summary>
        /// Exports the store certificate as PFX protected by password (empty by default) and writes
        /// it to fileName. Any exception, whether from the card, the store or the file system, is
        /// logged and turned into false.
        /// </summary>
        public bool SaveToFile(string fileName, string password = "")
        {
            CtsToken.ThrowIfCancellationRequested();
            string op = nameof(AdvancedSecurityProvider) + "." + nameof(SaveToFile) + " fileName='" + fileName + "'";
            try
            {
                X509Certificate2 cert = GetX509Certificate2(checkCardChanged: false);
                byte[] certData = cert.Export(X509ContentType.Pfx, password);
                Pelneto.FileSystem.FileEx.WriteAllBytes(fileName, certData);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(op, ex);
            }
            return false;
        }

        /// <summary>
        /// Cleans up the card and certificates once; the disposing flag is not consulted, so the
        /// same cleanup runs either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                DisposeCardAndCerts();
                _disposed = true;
            }
        }

        /// <summary>
        /// Resets all lazily loaded state. An empty IssuerSerialDecimal makes the next
        /// GetX509Certificate read the card again, and a null cache makes the next GetCezihCard
        /// create a card and re-check its id and PIN. Dispose, the signing retries and
        /// DisposeInternalCache all use it.
        /// </summary>
        private void DisposeCardAndCerts()
        {
            IssuerSerialDecimal = CertSerialNo = string.Empty;
            MyX509Certificate?.GuardedDispose();
            MyX509Certificate = null;
            MyX509Certificate2?.GuardedDispose();
            MyX509Certificate2 = null;
            _cachedSmartCard?.GuardedDispose();
            _cachedSmartCard = null;
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Builds a CMS SignedCms over message, signed with MyX509Certificate2 using
        /// DigestAlgorithm, with a signing-time attribute. Setting detached to true leaves the
        /// content out of the encoded result. Retries follow the same counting as in SignXml: up to
        /// three attempts, with TryCertificateFix before the second, and a 2-second pause after
        /// each failure.
        /// </summary>
        private byte[] SignThisMessage(byte[] message, string op, bool detached)
        {
            byte[] encodedMessage;

            // moguća stanja:
            // prvi put se certifikat vadi s kartice i želi se potpisati ...
            // drugi put se pokušava ponovo potpisati s istom karticom/certifikatom ...
            //      ovdje CryptographicException "Class not registered" ili SmartCardException "SCardConnect failed with 0x80100069"
            //      javljaju se iz nepoznatog interop razloga koji se rješava ponovnim registriranjem certifikata (u Windows Registry)

            int maxRetriesAllowed = 2;
            var sw = new Stopwatch();
            while (true)
            {
                CtsToken.ThrowIfCancellationRequested();
                try
                {
                    // Loads the certificate, and with it CertSerialNo, before TryCertificateFix,
                    // which needs the serial after DisposeCardAndCerts cleared it.
                    GetX509Certificate2(checkCardChanged: false);
                    if (maxRetriesAllowed == 1)
                    {
                        TryCertificateFix(op);
                    }

                    var cmsSigner = new CmsSigner(MyX509Certificate2);
                    cmsSigner.SignedAttributes.Add(new Pkcs9SigningTime()); // signTimeOn 
                    // DigestAlgorithm is passed to Oid as given, for example the default "SHA1".
                    cmsSigner.DigestAlgorithm = new Oid(DigestAlgorithm);

                    var signedCms = new SignedCms(new ContentInfo(message), detached);
                    CtsToken.ThrowIfCancellationRequested();

                    sw.Restart();
                    // Verifies the stored PIN on the cached card just before ComputeSignature and
                    // logs how long that took.
                    ISmartCard c = GetCezihCard();
                    c.VerifyPin(UnsecurePin);
                    sw.Stop();
                    Logger.LogDebug2($"{op} Verifikacija pina traje {sw.ElapsedMilliseconds} ms");

                    signedCms.ComputeSignature(cmsSigner);
                    CtsToken.ThrowIfCancellationRequested();

                    encodedMessage = signedCms.Encode();

                    break;
                }
                catch (CryptographicException) // Class not registered
                {
                    Logger.LogDebug2($"{op} {nameof(CryptographicException)} {maxRetriesAllowed}");
                    // Post-decrement as in SignXml, so this rethrows only when the counter was
                    // already 0.
                    if (maxRetriesAllowed-- < 1)
                    {
                        throw;
                    }

                    if (string.IsNullOrWhiteSpace(CardId))
                    {
                        throw;
                    }

                    DisposeCardAndCerts();
                    // Waits before the next attempt, which starts with a fresh card object.
                    Thread.Sleep(2000);
                    continue;
                }
                catch (Exceptions.SmartCardException) // SCardConnect failed 0x80100069
                {
                    Logger.LogDebug2($"{op} {nameof(Exceptions.SmartCardException)} {maxRetriesAllowed}");
                    if (maxRetriesAllowed-- < 1)
                    {
                        throw;
                    }

                    if (string.IsNullOrWhiteSpace(CardId))
                    {
                        throw;
                    }

                    DisposeCardAndCerts();
                    Thread.Sleep(2000);
                    continue;
                }
            }

            return encodedMessage;
        }

        /// <summary>
        /// Decodes encodedMessage into signedCms and checks only the signature, not the signer
        /// certificate chain. Only a CryptographicException turns into false; other exceptions
        /// reach the caller. For detached messages, signedCms must already hold the original
        /// content.
        /// </summary>
        private bool VerifyThisMessage(SignedCms signedCms, byte[] encodedMessage, string op)
        {
            try
            {
                signedCms.Decode(encodedMessage);
                signedCms.CheckSignature(verifySignatureOnly: true); // ovdje stalno pukne s Cryptographic exceptionom ako je verifySignatureOnly==false
                
                // parentNode.SignedAttributes[0].Values[0] sadrzi signTime
                for (int i = 0; i < signedCms.SignerInfos[0].SignedAttributes.Count; i++)
	            {
                    object signingTime = signedCms.SignerInfos[0].SignedAttributes[i].Values[0] as Pkcs9SigningTime;
                }

                Logger.LogDebug($"{op} OK");
            }
            catch (CryptographicException ex)
            {
                Logger.LogException($"{op}: ne prolazi verifikaciju!", ex);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Detached CMS: the encoded result carries the signature without the message, so
        /// verification needs the original bytes.
        /// </summary>
        public byte[] DetachedSignMessage(byte[] message)
        {
            const string op = nameof(AdvancedSecurityProvider) + "." + nameof(DetachedSignMessage);
            return SignThisMessage(message, op, true);
        }

        public bool VerifyDetachedMessage(byte[] originalContent, byte[] encodedMessage)
        {
            const string op = nameof(AdvancedSecurityProvider) + "." + nameof(VerifyDetachedMessage);
            // The original content is supplied here because the detached encoding does not contain
            // it.
            var signedCms = new SignedCms(new ContentInfo(originalContent), detached: true);
            return VerifyThisMessage(signedCms, encodedMessage, op);
        }

        /// <summary>
        /// Repairs the certificate registration through CezihCardFix, using CertSerialNo and
        /// CardId, and throws SmartCardException when the repair reports failure. It then verifies
        /// the stored PIN on the cached card. The signing methods call it on their second attempt,
        /// after reloading the certificate.
        /// </summary>
        public void TryCertificateFix(string op = "")
        {
            Logger.LogDebug($"{op} prije FixCertificateRegistry CardId=" + CardId);
            if (!new CezihCardFix(Logger, CertSerialNo, SmartCardType.Cezih).FixCertificateRegistry(CardId))
            {
                throw new Exceptions.SmartCardException(
                    $"{op} nije uspio FixCertificateRegistry CertSerialNo=" + CertSerialNo + " CardID=" + CardId
                    );
            }
            GetCezihCard().VerifyPin(UnsecurePin); // mora verificirati pin poslije slucaja 'Operation did not complete successfully because the file contains a virus or potentially unwanted software. (Exception from HRESULT: 0x800704C7)'
        }

        /// <summary>
        /// Public entry to DisposeCardAndCerts: drops the cached card and certificate data without
        /// disposing the provider, so later calls read the card again.
        /// </summary>
        public void DisposeInternalCache()
        {
            DisposeCardAndCerts();
        }
    }
}
