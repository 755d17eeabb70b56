/*
 * Adapts the older card's native functions to ICezihCardNativeOldWrapper. It holds a connected
 * context handle and a lazily created disconnected handle, and passes its data-access flags and
 * target reader/card to each acquire call. Each data getter allocates a MaxBufferLength byte
 * buffer and passes its size by ref for the native function to update. It returns the code, buffer
 * and updated length together. Every native-calling method first throws ObjectDisposedException
 * after Dispose, and Init must have set the DLL search folder before the first native call.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Text;
using Pelneto.CezihSupport;
using Pelneto.Exceptions;
using Pelneto.Extensions;
using TorneVan;
using JetBrains.Annotations;

namespace Pelneto.OldCezihCard
{
    public class CezihCardNativeWrapper : ICezihCardNativeOldWrapper
    {
	    /// <summary>
	    /// Created in the constructor, so it is never null; it is passed by ref to acquire calls,
	    /// so the field may point to a different handle object afterwards.
	    /// </summary>
	    private CezihCardContextSafeHandle _myContextHandle;
	    /// <summary>
	    /// Stays null until AcquireDisconnectedContext first runs; HasDisconnectedContext and
	    /// EnumerateCards check for that.
	    /// </summary>
	    private CezihCardContextSafeHandle _myDisconnectedContextHandle;
	    private bool _standardDllSearchFolderSet;
	    private bool _disposed;
	    private readonly object _myInitLockObject;
	    private readonly CezihCardDataAccessLevel _dataAccessLevelTag;
	    private readonly bool _isCachedDataUsageAllowed;
	    private readonly bool _isUserInteractionAllowed;
	    private readonly string _connectToReader;
	    private readonly string _connectToCardId;

	    public CezihCardNativeWrapper([CanBeNull] string connectToReader = null, [CanBeNull] string connectToCardId = null, int maxBufferLength = 3000, CezihCardDataAccessLevel dataAccessLevelTag = CezihCardDataAccessLevel.Regular, bool isCachedDataUsageAllowed = false, bool isUserInteractionAllowed = false)
	    {
		    _dataAccessLevelTag = dataAccessLevelTag;
		    _isCachedDataUsageAllowed = isCachedDataUsageAllowed;
		    _isUserInteractionAllowed = isUserInteractionAllowed;
		    _connectToReader = connectToReader;
		    _connectToCardId = connectToCardId;
		    MaxBufferLength = maxBufferLength;
		    _myInitLockObject = new object();
		    _myContextHandle = new CezihCardContextSafeHandle();
	    }

	    /// <summary>
	    /// Sets the standard DLL search folder once per instance under a lock, so parallel Init
	    /// calls do it only once. It returns the current search folder on every call and throws
	    /// SmartCardException if setting the folder fails.
	    /// </summary>
	    public string Init()
	    {
		    if (_disposed)
		    {
			    throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
		    }
		    lock (_myInitLockObject)
		    {
			    if (!_standardDllSearchFolderSet)
			    {
				    if (!DllFolderManager.SetStandardDllSearchFolder())
				    {
					    throw new SmartCardException("Cannot set StandardDllSearchFolder");
				    }
				    _standardDllSearchFolderSet = true;
			    }

			    return DllFolderManager.GetDllSearchFolder();
		    }
	    }

	    public int MaxBufferLength { get; private set; }
	    /// <summary>
	    /// False after Dispose or while the handle is still IntPtr.Zero, meaning no acquire has
	    /// succeeded.
	    /// </summary>
	    public bool HasContext => (!_disposed && !_myContextHandle.IsInvalid);
	    public bool HasDisconnectedContext => (!_disposed && _myDisconnectedContextHandle != null && !_myDisconnectedContextHandle.IsInvalid);

	    public int AcquireContext()
	    {
		    if (_disposed)
		    {
			    throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
		    }
		    return CezihCardNativeMethods.cezihCard_acquireContext(ref _myContextHandle, _dataAccessLevelTag, _isCachedDataUsageAllowed, _isUserInteractionAllowed, _connectToReader, _connectToCardId);
	    }

	    public CezihCardSimpleResult GetCardId()
	    {
		    if (_disposed)
		    {
			    throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
		    }
		    var data = new byte[MaxBufferLength];
		    var length = (uint)data.Length;
		    // Same steps as GetInfo, written out directly.
		    return new CezihCardSimpleResult(CezihCardNativeMethods.cezihCard_getCardId(_myContextHandle, data, ref length), data, (int)length);
	    }

	    public CezihCardSimpleResult GetUserName()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getUserName);
	    }

	    public CezihCardSimpleResult GetUserSurname()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getUserSurname);
	    }

	    public CezihCardSimpleResult GetUserGender()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getUserGender);
	    }

	    public CezihCardSimpleResult GetUserBirthCountry()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getUserBirthCountry);
	    }

	    public CezihCardSimpleResult GetUserBirthDate()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getUserBirthDate);
	    }

	    public CezihCardSimpleResult GetUserBirthPlace()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getUserBirthPlace);
	    }

	    public CezihCardSimpleResult GetUserJMBG()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getUserJMBG);
	    }

	    public CezihCardSimpleResult GetUserId()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getUserId);
	    }

	    public CezihCardSimpleResult GetCardExpirationDate()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getCardExpirationDate);
	    }

	    public CezihCardSimpleResult GetCardletVersion()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getAppletVersion);
	    }

	    public CezihCardSimpleResult GetTerminalVersion()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getTerminalVersion);
	    }

	    public CezihCardSimpleResult GetTerminalVersionDescription()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getTerminalVersionDescription);
	    }

	    public CezihCardSimpleResult GetReaderId()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getReaderId);
	    }

	    public CezihCardSimpleResult GetUserKeyCertificate()
	    {
		    return GetInfo(CezihCardNativeMethods.cezihCard_getUserKeyCertificate);
	    }

	    /// <summary>
	    /// Matches the native getters: they fill data and overwrite length with the byte count
	    /// written.
	    /// </summary>
	    private delegate int GetInfoDelegate(CezihCardContextSafeHandle context, byte[] data, ref uint length);
	    /// <summary>
	    /// Example: with the default 3000, a 3000-byte buffer is offered, and if the card writes 12
	    /// bytes the result carries length 12 next to the whole buffer.
	    /// </summary>
	    private CezihCardSimpleResult GetInfo(GetInfoDelegate f)
	    {
		    if (_disposed)
		    {
			    throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
		    }
		    var data = new byte[MaxBufferLength];
		    var length = (uint)data.Length;
		    return new CezihCardSimpleResult(f(_myContextHandle, data, ref length), data, (int)length);
	    }

	    public int VerifyPIN(string pin)
	    {
		    if (_disposed)
		    {
			    throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
		    }
		    // The PIN is encoded with Encoding.Default. The (byte) cast keeps only the low 8 bits
		    // of the length, so an encoding of 256 bytes would be passed as length 0.
		    var pinBytes = Encoding.Default.GetBytes(pin);
		    var pinLength = (byte)pinBytes.Length;
		    return CezihCardNativeMethods.cezihCard_verifyPIN(_myContextHandle, pinBytes, pinLength);
	    }

	    public int SignHash(string hash, CezihCardHashType hashType)
	    {
		    if (_disposed)
		    {
			    throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
		    }
		    // The hash text is encoded and length-cast the same way as the PIN. The signature
		    // buffer is filled by the native call, but only the result code is returned.
		    var hashBytes = Encoding.Default.GetBytes(hash);
		    var hashLength = (byte)hashBytes.Length;
		    var signData = new byte[MaxBufferLength];
		    var signLength = (uint)signData.Length;
		    return CezihCardNativeMethods.cezihCard_signHash(_myContextHandle, hashType, hashBytes, hashLength, signData, ref signLength);
	    }

	    public int AcquireDisconnectedContext()
	    {
		    if (_disposed)
		    {
			    throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
		    }
		    // The handle object is created on first use and reused by later calls.
		    if (_myDisconnectedContextHandle == null)
		    {
			    _myDisconnectedContextHandle = new CezihCardContextSafeHandle();
		    }
		    return CezihCardNativeMethods.cezihCard_acquireDisconnectedContext(ref _myDisconnectedContextHandle, _dataAccessLevelTag, _isCachedDataUsageAllowed, _isUserInteractionAllowed);
	    }

	    public CezihCardEnumerateResult EnumerateCards(bool startNewEnumeration)
	    {
		    if (_disposed)
		    {
			    throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
		    }
		    if (_myDisconnectedContextHandle == null)
		    {
			    // Enumeration needs the disconnected handle, so AcquireDisconnectedContext must
			    // have been called first.
			    throw new SmartCardException("Nije pozvan AcquireDisconnectedContext");
		    }
		    var readerId = new byte[MaxBufferLength];
		    var readerIdLength = (uint)readerId.Length;
		    var cardId = new byte[MaxBufferLength];
		    var cardIdLength = (uint)readerId.Length;
		    return new CezihCardEnumerateResult(CezihCardNativeMethods.cezihCard_enumerateCards(_myDisconnectedContextHandle, startNewEnumeration, readerId, ref readerIdLength, cardId, ref cardIdLength), readerId, (int)readerIdLength, cardId, (int)cardIdLength);
	    }

	    public void Dispose()
	    {
		    Dispose(true);
		    GC.SuppressFinalize(this);
	    }

	    /// <summary>
	    /// Marks the wrapper disposed after releasing both handles through GuardedDispose; later
	    /// calls to the guarded members throw ObjectDisposedException.
	    /// </summary>
	    protected virtual void Dispose(bool disposing)
	    {
		    if (_disposed)
		    {
			    return;
		    }
		    _myContextHandle.GuardedDispose();
		    _myDisconnectedContextHandle.GuardedDispose();
		    _disposed = true;
	    }
    }
}
