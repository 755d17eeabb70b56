/*
 * Puts an ISmartCard face on a native card wrapper. Each public read, PIN check and hash signing
 * runs in a retry loop. The loop makes sure the wrapper holds a context, calls it and casts the
 * integer result to an enum. It then returns, sleeps WaitOnCard milliseconds and tries again, or
 * throws SmartCardException. Card enumeration uses a separate disconnected context. All calls
 * share one wrapper, which is injected or built in the constructor and swapped for a fresh one
 * when the card reports an invalid context; Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using Pelneto.CezihSupport;
using Pelneto.Exceptions;
using Pelneto.Extensions;
using Pelneto.Log;
using Pelneto.Util;
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    public class CezihCard : ISmartCard
    {
	    /// <summary>
	    /// Set once by Dispose(bool) so a second Dispose does nothing; IsDisposed reports it.
	    /// </summary>
	    private bool _disposed;

	    private readonly ILogger _logger;
	    /// <summary>
	    /// Reader and card id are kept so that each wrapper built here, including replacements,
	    /// connects to the same target; null is passed through as is.
	    /// </summary>
	    private readonly string _connectToReader;
	    private readonly string _connectToCardId;
	    private readonly CancellationToken _ct;
	    /// <summary>
	    /// Not readonly because VerifyPin and SignHash replace the wrapper after an invalid-context
	    /// result.
	    /// </summary>
	    private ICezihCardNativeAkdShWrapper _cezihCardNative;

	    public SmartCardType SmartCardType => SmartCardType.AkdShCard;

	    /// <summary>
	    /// None of these properties caches anything: every read is a native call with retries, so
	    /// it can block and can throw SmartCardException or OperationCanceledException.
	    /// </summary>
	    public string CardletVersion => GetCardletVersion();
	    public string TerminalVersion => GetTerminalVersion();
	    public string TerminalVersionDescription => GetTerminalVersionDescription();
	    public string ReaderId => GetReaderId();
	    public string CardId => GetCardId();
	    public string UserName => GetUserName();
	    public string UserSurName => GetUserSurName();
	    public string CardExpirationDate => GetCardExpirationDate();
	    public string UserId => GetUserId();
	    public X509Certificate UserKeyCertificate => GetUserKeyCertificate();

	    /// <summary>
	    /// Used as the buffer size for every wrapper this class builds.
	    /// </summary>
	    public int MaxBufferLength { get; private set; }
	    /// <summary>
	    /// Milliseconds passed to Thread.Sleep between attempts.
	    /// </summary>
	    public int WaitOnCard { get; private set; }
	    /// <summary>
	    /// Attempts per loop. Each do-while counts down with --retries &gt; 0, so 20 gives 20
	    /// attempts, and 0 or a negative value still gives one.
	    /// </summary>
	    public int MaxRetries { get; private set; }

	    /// <summary>
	    /// The defaults are 20 attempts, 50 ms between attempts and 3000-byte buffers. A null
	    /// wrapper means one is built from the reader, card id and buffer length.
	    /// </summary>
	    public CezihCard(ILogger logger, CancellationToken ct, [CanBeNull]string connectToReader = null, [CanBeNull]string connectToCardId = null, int maxRetries = 20, int waitOnCard = 50, int maxBufferLength = 3000, ICezihCardNativeAkdShWrapper cezihCardNativeWrapper = null)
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
			    _cezihCardNative = new CezihCardNativeWrapper(_connectToReader, _connectToCardId, MaxBufferLength);
		    }
	    }

	    /// <summary>
	    /// Returns true or throws, never false. It retries while the card, cardlet or mutex is
	    /// temporarily unavailable. Example: with the defaults, 20 MutexTimeout results in a row
	    /// give 20 sleeps of 50 ms, about one second, before the max-retries exception.
	    /// </summary>
	    private bool EstablishContext(string parentOp)
	    {
		    // Init runs on every call, before any context check, so the wrapper's one-time setup
		    // is always done first.
		    _cezihCardNative.Init();
		    const string op = "EstablishContext ";
		    var op2 = op + parentOp;
		    var retries = MaxRetries;
		    do
		    {
			    // Checked on each pass, so a context that became valid between attempts ends the
			    // loop without another native call.
			    if (HasContext)
			    {
				    return true;
			    }
			    _ct.ThrowIfCancellationRequested();
			    int result;
			    try
			    {
				    result = _cezihCardNative.AcquireContext();
			    }
			    catch (Exception e)
			    {
				    // Any exception from the native call is wrapped with the operation name and
				    // ends the loop at once; it is not retried.
				    throw new SmartCardException(op2, e);
			    }

			    var resultCode = (AcquireContextResult) result;
			    switch (resultCode)
			    {
					case AcquireContextResult.Success:
					{
						_logger.LogDebug3($"{op2} result: {resultCode}");
						return true;
					}
				    case AcquireContextResult.AkdSHCardNotAvailable:
				    case AcquireContextResult.MutexFailure:
				    case AcquireContextResult.MutexTimeout:
				    {
						_logger.LogDebug3($"{op2} result: {resultCode}");
						Thread.Sleep(WaitOnCard);
						break;
					}
				    // Any code not listed above fails at once instead of using up the retries.
				    default:
				    {
						throw new SmartCardException($"{op2} error result: {resultCode}");
					}
			    }
		    } while (--retries > 0);
		    throw new SmartCardException($"{op2} max retries {MaxRetries}");
	    }

	    private string GetCardletVersion()
	    {
		    return GetInfo(_cezihCardNative.GetCardletVersion, "AkdShCard.GetCardletVersion()");
	    }

	    private string GetTerminalVersion()
	    {
		    return GetInfo(_cezihCardNative.GetTerminalVersion, "AkdShCard.GetTerminalVersion()");
	    }

	    private string GetTerminalVersionDescription()
	    {
		    return GetInfo(_cezihCardNative.GetTerminalVersionDescription, "AkdShCard.GetTerminalVersionDescription()");
	    }

	    private string GetReaderId()
	    {
		    return GetInfo(_cezihCardNative.GetReaderId, "AkdShCard.GetReaderId()");
	    }

	    private string GetCardId()
	    {
		    return GetInfo(_cezihCardNative.GetCardId, "AkdShCard.GetCardId()");
	    }

	    private string GetUserName()
	    {
		    return GetInfo(_cezihCardNative.GetUserName, "AkdShCard.GetUserName()");
	    }

	    private string GetUserSurName()
	    {
		    return GetInfo(_cezihCardNative.GetUserSurname, "AkdShCard.GetUserSurName()");
	    }

	    private string GetCardExpirationDate()
	    {
		    return GetInfo(_cezihCardNative.GetCardExpirationDate, "AkdShCard.GetCardExpirationDate()");
	    }

	    private string GetUserId()
	    {
		    return GetInfo(_cezihCardNative.GetUserId, "AkdShCard.GetUserId()");
	    }

	    /// <summary>
	    /// These extra fields are public methods rather than properties but take the same GetInfo
	    /// path.
	    /// </summary>
	    public string GetUserBirthCountry()
	    {
		    return GetInfo(_cezihCardNative.GetUserBirthCountry, "AkdShCard.GetUserBirthCountry()");
	    }

	    public string GetUserBirthDate()
	    {
		    return GetInfo(_cezihCardNative.GetUserBirthDate, "AkdShCard.GetUserBirthDate()");
	    }

	    public string GetUserBirthPlace()
	    {
		    return GetInfo(_cezihCardNative.GetUserBirthPlace, "AkdShCard.GetUserBirthPlace()");
	    }

	    public string GetUserGender()
	    {
		    return GetInfo(_cezihCardNative.GetUserGender, "AkdShCard.GetUserGender()");
	    }

	    public string GetUserJMBG()
	    {
		    return GetInfo(_cezihCardNative.GetUserJMBG, "AkdShCard.GetUserJMBG()");
	    }

	    private X509Certificate GetUserKeyCertificate()
	    {
		    return GetCertificate(_cezihCardNative.GetUserKeyCertificate, "AkdShCard.GetUserKeyCertificate()");
	    }

		/// <summary>
		/// Adapter shape shared by all wrapper getters; the result carries a code, a buffer and the
		/// length the card filled.
		/// </summary>
		private delegate CezihCardSimpleResult GetInfoDelegate();
		/// <summary>
		/// Makes sure a context exists, calls f and retries transient failures up to MaxRetries
		/// times. On success it returns the decoded text; any other code throws.
		/// </summary>
		private string GetInfo(GetInfoDelegate f, string op)
	    {
		    var retries = MaxRetries;
		    do
		    {
			    if (!HasContext)
			    {
				    // The return value is ignored because EstablishContext either succeeds or
				    // throws. It has its own MaxRetries budget nested inside this one, so the
				    // worst case is MaxRetries × MaxRetries waits.
				    EstablishContext(op);
			    }
			    _ct.ThrowIfCancellationRequested();
			    CezihCardSimpleResult result;
			    try
			    {
				    result = f();
			    }
			    catch (Exception e)
			    {
				    throw new SmartCardException(op, e);
			    }

			    var resultCode = (GetDataResult)result.Result;
				_logger.LogDebug3($"{op} result: {resultCode}");
			    switch (resultCode)
			    {
				    // invalidContext only waits here. The next pass re-checks HasContext and calls
				    // EstablishContext if the wrapper no longer holds one.
				    case GetDataResult.invalidContext:
				    case GetDataResult.cardNotAvailable:
				    case GetDataResult.cardCommunicationFailure:
				    case GetDataResult.cardletAPIFailure:
				    {
					    Thread.Sleep(WaitOnCard);
					    break;
				    }
					case GetDataResult.success:
				    {
					    // Only the first result.Length bytes are read. Trailing NUL characters are
					    // trimmed before the text goes to StringHelper.DecodeIso_8859_2.
					    return StringHelper.DecodeIso_8859_2(Encoding.Default.GetString(result.Data(), 0, result.Length).TrimEnd('\0')); 
				    }
				    default:
				    {
					    throw new SmartCardException($"!!! {op} error result: {resultCode}");
				    }
			    }
		    } while (--retries > 0);
		    throw new SmartCardException($"{op} max retries {MaxRetries}");
	    }

	    /// <summary>
	    /// Same loop as GetInfo, but a success builds an X509Certificate from the returned bytes
	    /// instead of text.
	    /// </summary>
	    private X509Certificate GetCertificate(GetInfoDelegate f, string op)
	    {
		    var retries = MaxRetries;
		    do
		    {
			    if (!HasContext)
			    {
				    EstablishContext(op);
			    }
			    _ct.ThrowIfCancellationRequested();
			    CezihCardSimpleResult result;
			    try
			    {
				    result = f();
			    }
			    catch (Exception e)
			    {
				    throw new SmartCardException(op, e);
			    }

			    var resultCode = (GetDataResult)result.Result;
				// Logged at LogDebug2 level, unlike the LogDebug3 used by GetInfo.
				_logger.LogDebug2($"{op} result: {resultCode}");
			    switch (resultCode)
			    {
				    case GetDataResult.invalidContext:
				    case GetDataResult.cardNotAvailable:
				    case GetDataResult.cardCommunicationFailure:
				    case GetDataResult.cardletAPIFailure:
				    {
					    Thread.Sleep(WaitOnCard);
					    break;
				    }
					case GetDataResult.success:
				    {
					    // The certificate is built from the byte array returned by Data().
					    return new X509Certificate(result.Data());
				    }
				    default:
				    {
					    throw new SmartCardException($"!!! {op} error result: {resultCode}");
				    }
			    }
		    } while (--retries > 0);
		    throw new SmartCardException($"{op} max retries {MaxRetries}");
	    }

	    /// <summary>
	    /// Both flags are read live from the current wrapper, so they follow a replacement made by
	    /// VerifyPin or SignHash.
	    /// </summary>
	    private bool HasContext => _cezihCardNative.HasContext;
	    private bool HasDisconnectedContext => _cezihCardNative.HasDisconnectedContext;

	    /// <summary>
	    /// Obtains the context used only by EnumerateCards. It returns at once if one is already
	    /// held, and Init runs only when a new context is acquired.
	    /// </summary>
	    private bool EstablishDisconnectedContext(string parentOp)
	    {
		    if (HasDisconnectedContext)
		    {
			    return true;
		    }
		    _cezihCardNative.Init();
		    const string op = "EstablishDisconnectedContext ";
		    var op2 = op + parentOp;
		    var retries = MaxRetries;
		    do
		    {
			    _ct.ThrowIfCancellationRequested();
			    int result;
			    try
			    {
				    result = _cezihCardNative.AcquireDisconnectedContext();
			    }
			    catch (Exception e)
			    {
				    throw new SmartCardException($"{op2} CezihCardNativeMethods.cezihCard_acquireDisconnectedContext", e);
			    }

			    var resultCode = (AcquireDisconnectedContextResult) result;
			    switch (resultCode)
			    {
				    // A missing reader or cardlet is treated as transient and waited out; other
				    // non-success codes throw at once.
				    case AcquireDisconnectedContextResult.readerNotAvailable:
				    case AcquireDisconnectedContextResult.akdShCardletNotAvailable:
				    {
						_logger.LogDebug2($"{op2} result: {resultCode}");
						Thread.Sleep(WaitOnCard);
						break;
					}					
				    case AcquireDisconnectedContextResult.success:
				    {
						_logger.LogDebug2($"{op2} result: {resultCode}");
						return true;
					}
				    default:
				    {
						throw new SmartCardException($"{op2} error result: {resultCode}");
					}
				    }
		    } while (--retries > 0);
		    throw new SmartCardException($"{op2} max retries {MaxRetries}");
	    }

	    /// <summary>
	    /// Builds a map from reader id to card id. The first native call passes startNewEnumeration
	    /// true and later calls pass false, so each success moves to the next card. Example:
	    /// success, success, NoMoreAKDSHCards yields two entries.
	    /// </summary>
	    public Dictionary<string, string> EnumerateCards()
	    {
		    const string op = "CezihCard.EnumerateCards";
		    if (!HasDisconnectedContext)
		    {
			    EstablishDisconnectedContext(op);
		    }
		    var result = new Dictionary<string, string>();
		    var retries = MaxRetries;
		    // Stays false after the first card, so a transient failure mid-way resumes the same
		    // enumeration rather than restarting it.
		    var startNewEnumeration = true;
		    do
		    {
			    _ct.ThrowIfCancellationRequested();
			    CezihCardEnumerateResult enumerateResult;
			    try
			    {
				    enumerateResult = _cezihCardNative.EnumerateCards(startNewEnumeration);
			    }
			    catch (Exception e)
			    {
				    throw new SmartCardException("CezihCard.EnumerateCards", e);
			    }

			    var resultCode = (EnumerateCardsResult) enumerateResult.Result;
			    _logger.LogDebug2($"{op} result: {resultCode}");
			    switch (resultCode)
			    {
				    case EnumerateCardsResult.dataAccessFailure:
				    case EnumerateCardsResult.smartCardServiceNotRunning:
				    {
						Thread.Sleep(WaitOnCard);
						break;
				    }
				    // The normal end of the list; the map may be empty if no card was found.
				    case EnumerateCardsResult.NoMoreAKDSHCards:
				    {
						return result;
					}
				    case EnumerateCardsResult.success:
				    {
						var readerId = StringHelper.DecodeIso_8859_2(Encoding.Default.GetString(enumerateResult.ReaderIdData(), 0, enumerateResult.ReaderIdLength).TrimEnd('\0')); 
						// A blank reader id also ends the enumeration and returns what has been
						// gathered.
						if (string.IsNullOrWhiteSpace(readerId))
						{
							return result;
						}
						var cardId = StringHelper.DecodeIso_8859_2(Encoding.Default.GetString(enumerateResult.CardIdData(), 0, enumerateResult.CardIdLength).TrimEnd('\0'));
						// The indexer overwrites, so if a reader id repeats, the last card id
						// reported for it wins.
						result[readerId] = cardId;
						startNewEnumeration = false;
						// Each card found resets the budget, so MaxRetries limits consecutive
						// transient failures rather than the total.
						retries = MaxRetries;
						break;
				    }
					default:
				    {
					    throw new SmartCardException($"!!! {op} error result: {resultCode}");
				    }
			    }
		    } while (--retries > 0);
		    throw new SmartCardException($"{op} max retries {MaxRetries}");
	    }

	    /// <summary>
	    /// Reads the user certificate first, then opens the card's key container through the CSP
	    /// with the given PIN. The certificate is returned only if opening the key does not throw.
	    /// </summary>
	    public X509Certificate GetX509Certificate(SecureString spin)
	    {
		    const string op = "CezihCard.GetX509Certificate";
		    var userKeyCertificate = GetUserKeyCertificate();
		    _ct.ThrowIfCancellationRequested();
		    try
		    {
			    // The key container is named by CardId, a property read that makes its own native
			    // call with retries.
			    var cp = new CspParameters(1, "AKDSHCard CSP")
			    {
				    KeyPassword = spin,
				    KeyNumber = 2,
				    KeyContainerName = CardId,
			    };
			    // Constructing RSACryptoServiceProvider opens the container; a wrong PIN or
			    // missing container surfaces here and is wrapped below.
			    var rsa = new RSACryptoServiceProvider(cp);
			    var keyInfo = new KeyInfo();
			    keyInfo.AddClause(new RSAKeyValue(rsa));
			    return userKeyCertificate;
			}
		    catch (OperationCanceledException)
		    {
			    // Rethrown unwrapped so callers can still tell cancellation from card errors.
			    throw;
			}
		    catch (Exception e)
		    {
			    throw new SmartCardException(op, e);
			}
	    }

	    /// <summary>
	    /// Returns true on success. It loops only after an invalid-context result, which rebuilds
	    /// the wrapper and tries again. Cancellation, authentication failure, a locked card or an
	    /// unavailable card throw, and any other code returns false.
	    /// </summary>
	    public bool VerifyPin(string pin)
	    {
		    const string op = "CezihCard.VerifyPin";
		    var retries = MaxRetries;
		    do
		    {
			    if (!HasContext)
			    {
				    EstablishContext(op);
			    }
			    _ct.ThrowIfCancellationRequested();
			    int result;
			    try
			    {
				    result = _cezihCardNative.VerifyPIN(pin);
			    }
			    catch (Exception e)
			    {
				    throw new SmartCardException(op, e);
			    }

			    var resultCode = (VerifyPinResult) result;
			    switch (resultCode)
			    {
				    case VerifyPinResult.success:
				    {
					    return true;
				    }
				    // The wrapper is replaced by a new one for the same reader and card id; an
				    // injected wrapper is replaced as well.
				    case VerifyPinResult.invalidAKDSHCardContext:
				    {
					    _logger.LogError($"!!! {op} error result: {resultCode}");
					    _cezihCardNative.GuardedDispose();
					    _cezihCardNative = new CezihCardNativeWrapper(_connectToReader, _connectToCardId, MaxBufferLength);
					    Thread.Sleep(WaitOnCard);
					    _ct.ThrowIfCancellationRequested();
					    _cezihCardNative.Init();
					    EstablishContext(op);
					    break;
				    }
				    // These outcomes need the user or the card, so they throw at once instead of
				    // retrying.
				    case VerifyPinResult.userAborted:
				    case VerifyPinResult.userInteractionNotAllowed:
				    case VerifyPinResult.cardNotAvailable:
				    {
						throw new SmartCardException($"!!! {op} error result: {resultCode}");
				    }
				    case VerifyPinResult.userAuthenticationFailure_1AttemptLeft:
				    case VerifyPinResult.userAuthenticationFailure_2AttemptsLeft:
				    case VerifyPinResult.userAuthenticationFailure:
				    {
						throw new SmartCardException($"!!! {op} error result: {resultCode}");
				    }
			        case VerifyPinResult.cardLocked:
			        {
			            throw new SmartCardException($"!!! {op} error result: {resultCode}");
			        }
                    // Codes not listed are logged and reported as false; this is the only failure
                    // this method does not throw for.
                    default:
				    {
					    _logger.LogError($"!!! {op} error result: {resultCode}");
					    return false;
				    }
				}
		    } while (--retries > 0);
		    throw new SmartCardException($"{op} max retries {MaxRetries}");
	    }

	    /// <summary>
	    /// Signs through the card and reports only whether the result code was success. Hardware
	    /// and crypto failures, and any unlisted code, are retried with a wait. An invalid context
	    /// rebuilds the wrapper. User cancellation, authentication failure or a locked card throws.
	    /// </summary>
	    public bool SignHash(string hash, CezihCardDataAccessLevel hashType)
	    {
		    const string op = "CezihCard.SignHash";
		    var retries = MaxRetries;
		    do
		    {
			    if (!HasContext)
			    {
				    EstablishContext(op);
			    }
			    _ct.ThrowIfCancellationRequested();
			    int result;
			    try
			    {
				    result = _cezihCardNative.SignHash(hash, hashType);
			    }
			    catch (Exception e)
			    {
				    throw new SmartCardException(op, e);
			    }

			    var resultCode = (SignHashResult) result;
			    switch (resultCode)
			    {
				    case SignHashResult.cardNotInitialized:
				    case SignHashResult.cardCommunicationFailure:
				    case SignHashResult.hashCalculationFailure:
				    case SignHashResult.cryptographyFailure:
				    {
						_logger.LogError($"!!! {op} error result: {resultCode}");
						Thread.Sleep(WaitOnCard);
						break;
				    }
				    // Retried like the failures above but without the WaitOnCard sleep, so these
				    // attempts follow each other directly.
				    case SignHashResult.cardNotAvailable:
				    {
						_logger.LogError($"!!! {op} error result: {resultCode}");
						break;
				    }
				    // Recovers the same way as the matching case in VerifyPin: dispose, rebuild,
				    // wait, Init and re-establish before the next attempt.
				    case SignHashResult.invalidAKDSHCardContext:
				    {
					    _logger.LogError($"!!! {op} error result: {resultCode}");
					    _cezihCardNative.GuardedDispose();
					    _cezihCardNative = new CezihCardNativeWrapper(_connectToReader, _connectToCardId, MaxBufferLength);
					    Thread.Sleep(WaitOnCard);
					    _ct.ThrowIfCancellationRequested();
					    _cezihCardNative.Init();
					    EstablishContext(op);
					    break;
				    }
				    case SignHashResult.userInteractionNotAllowed:
				    case SignHashResult.userAborted:
				    {
					    throw new SmartCardException($"!!! {op} error result: {resultCode}");
					}
				    case SignHashResult.userAuthenticationFailure_1AttemptLeft:
				    case SignHashResult.userAuthenticationFailure_2AttemptsLeft:
				    case SignHashResult.userAuthenticationFailure:
				    {
					    throw new SmartCardException($"!!! {op} error result: {resultCode}");
				    }
			        case SignHashResult.cardLocked:
			        {
			            throw new SmartCardException($"!!! {op} error result: {resultCode}");
			        }
			        case SignHashResult.success:
				    {
						return true;
					}
				    // Unlike VerifyPin, unknown codes here are retried rather than returned as
				    // false.
				    default:
				    {
						_logger.LogError($"!!! {op} error result: {resultCode}");
						Thread.Sleep(WaitOnCard);
						break;
					}
			    }
		    } while (--retries > 0);
		    throw new SmartCardException($"{op} max retries {MaxRetries}");
	    }

		#region IDisposable impl
		/// <summary>
		/// GC.SuppressFinalize follows the standard dispose pattern after releasing the wrapper.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="CezihCard"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}
			// The wrapper is released whatever the value of disposing, including an injected one,
			// so this class owns whichever wrapper it holds.
			_cezihCardNative.GuardedDispose();
			_logger.LogDebug3("AkdSHCard disposed");
			_disposed = true;
		}

		/// <summary>
		/// Lets callers check state, since the other members do not test _disposed themselves.
		/// </summary>
		public bool IsDisposed => _disposed;

		#endregion
	}
}
