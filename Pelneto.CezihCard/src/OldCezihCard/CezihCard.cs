/*
 * Exposes one smart card through ISmartCard by driving a native wrapper, with every card operation
 * wrapped in a loop of at most MaxRetries attempts. On each attempt the code checks the
 * cancellation token, calls the wrapper, casts the returned integer to a result enum and then
 * picks one of four outcomes: return the value, sleep WaitOnCard milliseconds and try again,
 * replace the wrapper with a fresh one and try again, or throw SmartCardException. Connected calls
 * create their context lazily through EstablishContext, while card enumeration uses a separate
 * disconnected context. The only mutable state is the wrapper field, which GetInfo,
 * GetCertificate, VerifyPin and SignHash may swap out.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using Pelneto.CezihSupport;
using Pelneto.Exceptions;
using Pelneto.Extensions;
using Pelneto.Log;
using Pelneto.Util;
using SimpleResult = Pelneto.CezihSupport.CezihCardSimpleResult;



// ReSharper disable once CheckNamespace
namespace Pelneto.OldCezihCard
{
    /// <summary>
    /// Each public property and getter talks to the card on every access, so nothing read from the
    /// card is cached between calls.
    /// </summary>
    public class CezihCard : ISmartCard
    {
        private bool _disposed;
        private readonly ILogger _logger;
        private readonly string _connectToReader;
        private readonly string _connectToCardId;
        private readonly CancellationToken _ct;
        /// <summary>
        /// Not readonly because the retry loops dispose this wrapper and assign a new one after
        /// context-level failures; everything that reads it, including HasContext, sees the
        /// replacement.
        /// </summary>
        private ICezihCardNativeOldWrapper _cezihCardNative;

        public SmartCardType SmartCardType => SmartCardType.OldCezihCard;

        /// <summary>
        /// An injected wrapper is used only until the first context-level failure. After that every
        /// replacement is a CezihCardNativeWrapper built from the reader id, card id and
        /// MaxBufferLength given here, with Regular access.
        /// </summary>
        public CezihCard(ILogger logger, CancellationToken ct,
            string connectToReader = null, string connectToCardId = null, int maxRetries = 20, int waitOnCard = 50, int maxBufferLength = 3000,
            ICezihCardNativeOldWrapper cezihCardNativeWrapper = null)
        {
            _logger = logger;
            _ct = ct;
            _connectToReader = connectToReader;
            _connectToCardId = connectToCardId;
            MaxRetries = maxRetries;
            WaitOnCard = waitOnCard;
            MaxBufferLength = maxBufferLength;
            _cezihCardNative = cezihCardNativeWrapper;

            if (cezihCardNativeWrapper == null)
            {
                _cezihCardNative = new CezihCardNativeWrapper(_connectToReader, _connectToCardId, MaxBufferLength, CezihCardDataAccessLevel.Regular);
            }
        }

        /// <summary>
        /// Returns true or throws and never returns false, so callers ignore the result. Init is
        /// called once before the loop, and HasContext is checked at the start of every pass, so a
        /// context that already exists ends the call without any AcquireContext.
        /// </summary>
        private bool EstablishContext(string parentOp)
        {

            _cezihCardNative.Init();

            var msg = "EstablishContext " + parentOp;
            // Keep trying until success or max retries
            for (var retries = MaxRetries; retries > 0; --retries)
            {
                if (HasContext)
                    return true;

                _ct.ThrowIfCancellationRequested();

                // The native integer is cast to the enum without a range check, so any value that
                // is not one of the listed members falls through to the default branch and throws.
                AcquireContextResult result;
                try
                {
                    // Acquire context
                    int ret = _cezihCardNative.AcquireContext();
                    result = (AcquireContextResult) ret;
                }
                catch (Exception e)
                {
                    // Exceptions thrown inside the wrapper are not retried. They are wrapped
                    // together with the operation name.
                    throw new SmartCardException(msg, e);
                }

                switch (result)
                {
                    case AcquireContextResult.Success:
                        _logger.LogDebug3($"{msg} result: {result}");
                        return true;

                    case AcquireContextResult.MutexFailure:
                    case AcquireContextResult.MutexTimeout:
                    case AcquireContextResult.CommunicationFailure:
                        _logger.LogDebug3($"{msg} result: {result}");
                        Thread.Sleep(WaitOnCard);
                        break;

                    // This group is handled exactly like the mutex and communication group above:
                    // log, sleep and retry. The difference between them is only in naming.
                    case AcquireContextResult.WindowsApiFailure:
                    case AcquireContextResult.CryptoFailure:
                    case AcquireContextResult.InvalidContext:
                        _logger.LogDebug3($"{msg} result: {result}");
                        Thread.Sleep(WaitOnCard);
                        break;

                    default:
                        throw new SmartCardException($"{msg} error result: {result}");
                }
            }

            throw new SmartCardException($"{msg} max retries {MaxRetries}");
        }

        ///<summary>
        /// <code>info.getCardletVersion()</code>
        /// </summary>
        private string GetCardletVersion()
        {
            return GetInfo(_cezihCardNative.GetCardletVersion, "OldCezihCard.GetCardletVersion()");
        }

        /// <summary>
        /// <code>info.getTerminalVersion()</code>
        /// </summary>
        private string GetTerminalVersion()
        {
            return GetInfo(_cezihCardNative.GetTerminalVersion, "OldCezihCard.GetTerminalVersion()");
        }

        private string GetTerminalVersionDescription()
        {
            return GetInfo(_cezihCardNative.GetTerminalVersionDescription, "OldCezihCard.GetTerminalVersionDescription()");
        }

        private string GetReaderId()
        {
            return GetInfo(_cezihCardNative.GetReaderId, "OldCezihCard.GetReaderId()");
        }
        private string GetCardId()
        {
            return GetInfo(_cezihCardNative.GetCardId, "OldCezihCard.GetCardId()");
        }

        private string GetUserName()
        {
            return GetInfo(_cezihCardNative.GetUserName, "OldCezihCard.GetUserName()");
        }

        private string GetUserSurName()
        {
            return GetInfo(_cezihCardNative.GetUserSurname, "OldCezihCard.GetUserSurName()");
        }

        private string GetCardExpirationDate()
        {
            return GetInfo(_cezihCardNative.GetCardExpirationDate, "OldCezihCard.GetCardExpirationDate()");
        }

        private string GetUserId()
        {
            return GetInfo(_cezihCardNative.GetUserId, "OldCezihCard.GetUserId()");
        }

        public string GetUserBirthCountry()
        {
            return GetInfo(_cezihCardNative.GetUserBirthCountry, "OldCezihCard.GetUserBirthCountry()");
        }
        public string GetUserBirthDate()
        {
            return GetInfo(_cezihCardNative.GetUserBirthDate, "OldCezihCard.GetUserBirthDate()");
        }
        public string GetUserBirthPlace()
        {
            return GetInfo(_cezihCardNative.GetUserBirthPlace, "OldCezihCard.GetUserBirthPlace()");
        }
        public string GetUserGender()
        {
            return GetInfo(_cezihCardNative.GetUserGender, "OldCezihCard.GetUserGender()");
        }
        public string GetUserJMBG()
        {
            return GetInfo(_cezihCardNative.GetUserJMBG, "OldCezihCard.GetUserJMBG()");
        }

        private X509Certificate GetUserKeyCertificate()
        {
            return GetCertificate(_cezihCardNative.GetUserKeyCertificate, "OldCezihCard.GetUserKeyCertificate()");
        }

        /// <summary>
        /// Has the same shape as the wrapper's parameterless getters, which lets GetInfo and
        /// GetCertificate share a single retry loop across all card fields.
        /// </summary>
        private delegate SimpleResult GetInfoDelegate();

        /// <summary>
        /// Shared retry loop for every string field on the card. On success it takes the first
        /// result.Length bytes of the buffer, turns them into a string with Encoding.Default,
        /// removes trailing NULs and passes the string through DecodeIso_8859_2. For example, bytes
        /// "AB\0\0" with Length 4 give "AB\0\0", which becomes "AB" after trimming.
        /// </summary>
        private string GetInfo(GetInfoDelegate f, string op)
        {
            // Keep trying until success or max retries
            for (var retries = MaxRetries; retries > 0; --retries)
            {
                // EstablishContext either succeeds or throws, so the native getter only runs once
                // a context exists. Each of those establish calls has its own MaxRetries budget.
                if (!HasContext)
                    EstablishContext(op);

                _ct.ThrowIfCancellationRequested();

                SimpleResult result;
                GetDataResult ret;
                try
                {
                    result = f.Invoke();
                    ret = (GetDataResult)result.Result;
                }
                catch (Exception e)
                {
                    throw new SmartCardException(op, e);
                }

                // The status is logged before the switch, so transient codes are logged on each
                // retry, not only the final one.
                _logger.LogDebug3($"{op} result: {ret}");
                switch (ret)
                {
                    case GetDataResult.mutexFailure:
                    case GetDataResult.mutexTimeout:
                    case GetDataResult.cardletAPIFailure:
                    case GetDataResult.cardCommunicationFailure:
                        Thread.Sleep(WaitOnCard);
                        break;

                    case GetDataResult.success:
                        // Length limits how much of the buffer is decoded, because the buffer can
                        // be larger than the returned data.
                        return StringHelper.DecodeIso_8859_2(Encoding.Default.GetString(result.Data(), 0, result.Length).TrimEnd('\0'));

                    // These codes dispose the current wrapper and create a new one, which costs
                    // one retry. On the next pass HasContext is read from the new wrapper and a
                    // context is established if needed.
                    case GetDataResult.dataBufferNotBigEnough:
                    case GetDataResult.contextNotConnectable:    // probably dead handler, needs closing
                    case GetDataResult.invalidCardContext:

                        _cezihCardNative.GuardedDispose();
                        _cezihCardNative = new CezihCardNativeWrapper(_connectToReader, _connectToCardId, MaxBufferLength, CezihCardDataAccessLevel.Regular);
                        break;

                    // Any other status ends the loop with an error and is not retried.
                    default:
                        throw new SmartCardException($"!!! {op} error result: {ret}");
                }
            }

            throw new SmartCardException($"{op} max retries {MaxRetries}");
        }

        /// <summary>
        /// Uses the same retry and recovery rules as GetInfo, but logs at the Debug2 level. On
        /// success it builds the certificate from the full array returned by Data(), not from a
        /// slice bounded by Length.
        /// </summary>
        private X509Certificate GetCertificate(GetInfoDelegate f, string op)
        {
            // Keep trying until success or max retries
            for (var retries = MaxRetries; retries > 0; --retries)
            {
                if (!HasContext)
                    EstablishContext(op);

                _ct.ThrowIfCancellationRequested();

                SimpleResult result;
                GetDataResult ret;
                try
                {
                    result = f.Invoke();
                    ret = (GetDataResult)result.Result;
                }
                catch (Exception e)
                {
                    throw new SmartCardException(op, e);
                }

                _logger.LogDebug2($"{op} result: {ret}");
                switch (ret)
                {
                    case GetDataResult.mutexFailure:
                    case GetDataResult.mutexTimeout:
                    case GetDataResult.cardletAPIFailure:
                    case GetDataResult.cardCommunicationFailure:
                        Thread.Sleep(WaitOnCard);
                        break;

                    case GetDataResult.success:
                        return new X509Certificate(result.Data());
                    
                    case GetDataResult.dataBufferNotBigEnough:
                    case GetDataResult.contextNotConnectable:    // probably dead handler, needs closing
                    case GetDataResult.invalidCardContext:

                        _cezihCardNative.GuardedDispose();
                        _cezihCardNative = new CezihCardNativeWrapper(_connectToReader, _connectToCardId, MaxBufferLength, CezihCardDataAccessLevel.Regular);
                        break;

                    default:
                        throw new SmartCardException($"!!! {op} error result: {ret}");
                }
            }

            throw new SmartCardException($"{op} max retries {MaxRetries}");
        }

        /// <summary>
        /// Both properties read the current wrapper each time they are evaluated, so after a
        /// replacement they report on the new one.
        /// </summary>
        private bool HasContext => _cezihCardNative.HasContext;
        private bool HasDisconnectedContext => _cezihCardNative.HasDisconnectedContext;

        /// <summary>
        /// Differs from EstablishContext in three ways. It checks for an existing disconnected
        /// context only once, before Init, and not on every pass. It retries only the two mutex
        /// codes. Every code other than Success throws straight away.
        /// </summary>
        private bool EstablishDisconnectedContext(string parentOp)
        {
            if (HasDisconnectedContext)
                return true;

            _cezihCardNative.Init();

            var msg = $"EstablishDisconnectedContext " + parentOp;
            // Keep trying until success or max retries
            for (var retries = MaxRetries; retries > 0; --retries)
            {
                _ct.ThrowIfCancellationRequested();

                AcquireDisconnectedContextResult result;
                try
                {
                    Int32 ret = _cezihCardNative.AcquireDisconnectedContext();
                    result = (AcquireDisconnectedContextResult) ret;
                }
                catch (Exception e)
                {
                    throw new SmartCardException(msg + " CezihCardNativeMethods.cezihCard_acquireDisconnectedContext", e);
                }

                switch (result)
                {
                    case AcquireDisconnectedContextResult.MutexFailure:
                    case AcquireDisconnectedContextResult.MutexTimeout:
                        _logger.LogDebug2($"{msg} result: {result}");
                        Thread.Sleep(WaitOnCard);
                        break;

                    case AcquireDisconnectedContextResult.Success:
                        _logger.LogDebug2($"{msg} result: {result}");
                        return true;

                    default:
                        throw new SmartCardException($"{msg} error result: {result}");
                }
            }

            throw new SmartCardException($"{msg} max retries {MaxRetries}");
        }


        /// <summary>
        /// Builds a map from reader id to card id by calling the native enumerator once per card.
        /// The first call passes resetForRead true and all later calls pass false, which moves the
        /// enumeration forward. The loop stops on NoMoreCezihCards or on an empty reader id. For
        /// example, with two readers the calls return Success(R1,C1), then Success(R2,C2), then
        /// NoMore, and the result is {R1:C1, R2:C2}. A reader id that appears twice overwrites its
        /// earlier card id.
        /// </summary>
        public Dictionary<string, string> EnumerateCards()
        {
            var msg = "CezihCard.EnumerateCards";
            if (!HasDisconnectedContext)
                EstablishDisconnectedContext(msg);


            var rv = new Dictionary<string, string>();
            var resetForRead = true;
            for (var retries = MaxRetries; retries > 0; --retries)
            {
                _ct.ThrowIfCancellationRequested();

                CezihCardEnumerateResult result;
                EnumerateCardsResults eresult;
                try
                {
                    result = _cezihCardNative.EnumerateCards(resetForRead);
                    eresult = (EnumerateCardsResults) result.Result;
                }
                catch (Exception e)
                {
                    throw new SmartCardException(msg, e);
                }

                _logger.LogDebug2($"{msg} result: {eresult}");
                switch (eresult)
                {
                    // A buffer that is too small is retried without any change, the same way as a
                    // communication failure.
                    case EnumerateCardsResults.CommunicationFailure:
                    case EnumerateCardsResults.BufferNotBigEnough:
                        Thread.Sleep(WaitOnCard);
                        break;

                    case EnumerateCardsResults.NoMoreCezihCards:
                        return rv;

                    case EnumerateCardsResults.Success:
                        var readerId = StringHelper.DecodeIso_8859_2(Encoding.Default.GetString(result.ReaderIdData(), 0, result.ReaderIdLength).TrimEnd('\0'));
                        // A reader id that is empty or only whitespace is treated as the end of
                        // the list, even though the status was Success.
                        if (String.IsNullOrWhiteSpace(readerId))
                            return rv;

                        var cardId = StringHelper.DecodeIso_8859_2(Encoding.Default.GetString(result.CardIdData(), 0, result.CardIdLength).TrimEnd('\0'));

                        rv[readerId] = cardId;
                        resetForRead = false;
                        // Resets the budget after each card found, so only consecutive failures
                        // count against MaxRetries. Because the loop's --retries runs next,
                        // MaxRetries 20 allows up to 19 more attempts before the next card.
                        retries = MaxRetries;
                        break;

                    default:
                        throw new SmartCardException($"!!! {msg} error result: {eresult}");
                }
            }

            throw new SmartCardException($"{msg} max retries {MaxRetries}");
        }

        /// <summary>
        /// Reads the certificate with its own retries before opening the key, so a read failure
        /// throws before the PIN is used. The certificate returned is the one read from the card.
        /// Building the provider only decides whether the call throws.
        /// </summary>
        public X509Certificate GetX509Certificate(SecureString spin)
        {
            var msg = "CezihCard.GetX509Certificate";


            var cert = GetUserKeyCertificate();

            // Exceptions from the certificate read happen outside the try below and reach the
            // caller unwrapped.
            _ct.ThrowIfCancellationRequested();

            try
            {
                // Provider type 1 and the named CSP are chosen with the signature key. The PIN is
                // supplied as KeyPassword. The container name comes from CardId, which is one more
                // card read with its own retry loop.
                var cspParameters = new CspParameters(1, "CezihCard CSP")
                {
                    KeyPassword = spin,
                    KeyNumber = (int)KeyNumber.Signature,
                    KeyContainerName = CardId
                };

                var rsaCryptoServiceProvider = new RSACryptoServiceProvider(cspParameters);

                KeyInfo keyInfo = new KeyInfo();
                keyInfo.AddClause(new RSAKeyValue(rsaCryptoServiceProvider));
                return cert;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new SmartCardException(String.Format("{0}", msg), e);
            }
        }


        /// <summary>
        /// None of these values is stored. Reading ReaderId twice performs two full native reads,
        /// each with its own retries.
        /// </summary>
        public string ReaderId => GetReaderId();
        public string CardId => GetCardId();
        public string UserName => GetUserName();
        public string UserSurName => GetUserSurName();
        public string CardExpirationDate => GetCardExpirationDate();
        public string UserId => GetUserId();

        /// <summary>
        /// Returns true only when the PIN is verified. Aborts, disallowed UI or private access,
        /// failed attempts and a locked card throw. Any code that is not listed logs an error and
        /// returns false without a retry.
        /// </summary>
        public bool VerifyPin(string pin)
        {
            var msg = "CezihCard.VerifyPin";

            // Keep trying until success or max retries
            for (var retries = MaxRetries; retries > 0; --retries)
            {
                if (!HasContext)
                    EstablishContext(msg);

                _ct.ThrowIfCancellationRequested();

                Int32 ret;
                VerifyPinResult result;
                try
                {
                    // Verify Pin
                    ret = _cezihCardNative.VerifyPIN(pin);
                    result = (VerifyPinResult)ret;
                }
                catch (Exception e)
                {
                    throw new SmartCardException(String.Format("{0}", msg), e);
                }

                switch (result)
                {
                    case VerifyPinResult.SuccessPinVerified:
                        return true;

                    // Recovers by disposing and recreating the wrapper, waiting, then initializing
                    // and establishing a new context before trying again. This uses one retry.
                    // Because the context already exists, the next pass's HasContext check skips
                    // EstablishContext.
                    case VerifyPinResult.InvalidContextParameter:
                        _logger.LogError(String.Format("!!! {0} error result: {1}", msg, result));
                        _cezihCardNative.GuardedDispose();
                        _cezihCardNative = new CezihCardNativeWrapper(_connectToReader, _connectToCardId, MaxBufferLength, CezihCardDataAccessLevel.Regular);
                        Thread.Sleep(WaitOnCard);

                        _ct.ThrowIfCancellationRequested();

                        _cezihCardNative.Init();
                        EstablishContext(msg);
                        break;

                    case VerifyPinResult.UserAuthenticationAborted:
                    case VerifyPinResult.UiNotAllowed:
                    case VerifyPinResult.PrivateAccessNotAllowed:
                        throw new SmartCardException(String.Format("!!! {0} error result: {1}", msg, result));

                    case VerifyPinResult.UserAuthenticationFailure_1AttemptLeft:
                    case VerifyPinResult.UserAuthenticationFailure_2AttemptsLeft:
                    case VerifyPinResult.UserAuthenticationFailed:
                        throw new SmartCardException(String.Format("!!! {0} error result: {1}", msg, result));

                    case VerifyPinResult.CardLocked:
                        throw new SmartCardException(String.Format("!!! {0} error result: {1}", msg, result));

                    default:
                        _logger.LogError(String.Format("!!! {0} error result: {1}", msg, result));
                        return false;
                }
            }

            throw new SmartCardException($"{msg} max retries {MaxRetries}");
        }

        /// <summary>
        /// Returns true only on Success and never returns false. Authentication, abort and lock
        /// codes throw. Context codes recreate the wrapper the same way VerifyPin does. Every other
        /// code, including codes not listed, is logged and retried after a sleep until MaxRetries
        /// runs out.
        /// </summary>
        public bool SignHash(string hash, CezihCardHashType hashType)
        {
            var msg = "CezihCard.SignHash";

            // Keep trying until success or max retries
            for (var retries = MaxRetries; retries > 0; --retries)
            {
                if (!HasContext)
                    EstablishContext(msg);

                _ct.ThrowIfCancellationRequested();

                Int32 ret;
                NativeMethodResultsSignHash result;
                try
                {
                    ret = _cezihCardNative.SignHash(hash, hashType);
                    result = (NativeMethodResultsSignHash)ret;
                }
                catch (Exception e)
                {
                    throw new SmartCardException(String.Format("{0}", msg), e);
                }

                switch (result)
                {
                    case NativeMethodResultsSignHash.Success:
                        return true;

                    case NativeMethodResultsSignHash.ContextNotConnectable:
                    case NativeMethodResultsSignHash.InvalidContextParameter:
                        _logger.LogError(String.Format("!!! {0} error result: {1}", msg, result));
                        _cezihCardNative.GuardedDispose();
                        _cezihCardNative = new CezihCardNativeWrapper(_connectToReader, _connectToCardId, MaxBufferLength, CezihCardDataAccessLevel.Regular);

                        Thread.Sleep(WaitOnCard);

                        _ct.ThrowIfCancellationRequested();

                        _cezihCardNative.Init();
                        EstablishContext(msg);
                        break;

                    case NativeMethodResultsSignHash.UiNotAllowed:
                    case NativeMethodResultsSignHash.UserAborted:
                        throw new SmartCardException(String.Format("!!! {0} error result: {1}", msg, result));

                    case NativeMethodResultsSignHash.UserAuthenticationFailure_1AttemptLeft:
                    case NativeMethodResultsSignHash.UserAuthenticationFailure_2AttemptsLeft:
                    case NativeMethodResultsSignHash.UserAuthenticationFailed:
                        throw new SmartCardException(String.Format("!!! {0} error result: {1}", msg, result));

                    case NativeMethodResultsSignHash.CardLocked:
                        throw new SmartCardException(String.Format("!!! {0} error result: {1}", msg, result));

                    // Unlike VerifyPin, an unknown or cryptographic failure here is retried and
                    // does not return false.
                    case NativeMethodResultsSignHash.CardCommunicationFailure:
                    case NativeMethodResultsSignHash.PrivateAccessNotAllowed:
                    case NativeMethodResultsSignHash.HashCalculationFailure:
                    case NativeMethodResultsSignHash.CryptographyFailure:
                    default:
                        _logger.LogError(String.Format("!!! {0} error result: {1}", msg, result));
                        Thread.Sleep(WaitOnCard);
                        break;
                }
            }

            throw new SmartCardException($"{msg} max retries {MaxRetries}");

        }

        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Calling this more than once is harmless because of _disposed. It disposes whichever
        /// wrapper is current, which may be a replacement created by a retry loop. The disposing
        /// flag is not checked.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            _cezihCardNative.GuardedDispose();
            _logger.LogDebug3("OldCezihCard disposed");
            _disposed = true;
        }

        public bool IsDisposed => _disposed;
        /// <summary>
        /// Each read performs a full certificate fetch with retries, like the string properties.
        /// </summary>
        public X509Certificate UserKeyCertificate => GetUserKeyCertificate();
        /// <summary>
        /// This value and the two below are set only in the constructor. Changes have no effect on
        /// a wrapper that already exists, but the next replacement picks up the current
        /// MaxBufferLength.
        /// </summary>
        public Int32 MaxBufferLength { get; private set; }
        public Int32 WaitOnCard { get; private set; }
        public Int32 MaxRetries { get; private set; }
        public string CardletVersion => GetCardletVersion();
        public string TerminalVersion => GetTerminalVersion();
        public string TerminalVersionDescription => GetTerminalVersionDescription();
    }
}
