/*
 * Wraps a native smart-card library in an object that owns two native context handles: a regular
 * one for card data, PIN and signing calls, and a disconnected one used only to enumerate readers
 * and cards. Init prepares the DLL search folder. AcquireContext or AcquireDisconnectedContext
 * then fills the matching handle, and later calls pass that handle to the native functions. Most
 * reads share one helper that allocates a MaxBufferLength byte buffer, lets the native call fill
 * it and set the used length, and wraps the return code, buffer and length. Each public method
 * other than Dispose throws ObjectDisposedException once the object is disposed.
 */
using System;
using System.Text;
using Pelneto.CezihSupport;
using Pelneto.Extensions;
using Pelneto.Exceptions;
using TorneVan;

namespace Pelneto.AkdSHCard {
    public class CezihCardNativeWrapper : ICezihCardNativeAkdShWrapper {
        /// <summary>
        /// Created empty in the constructor, so it is non-null before AcquireContext runs; the
        /// native acquire call fills it through a ref argument.
        /// </summary>
        private CezihCardContextSafeHandle _myContextHandle;
        /// <summary>
        /// Stays null until AcquireDisconnectedContext first runs; EnumerateCards treats null as
        /// meaning that call never happened.
        /// </summary>
        private CezihCardContextSafeHandle _myDisconnectedContextHandle;
        /// <summary>
        /// Set only after the folder was set successfully, so a failed attempt is tried again on
        /// the next Init.
        /// </summary>
        private bool _standardDllSearchFolderSet;
        private bool _disposed;

        /// <summary>
        /// Guards only Init, so concurrent Init calls set the search folder once.
        /// </summary>
        private readonly object _myInitLockObject;
        private readonly CezihCardDataAccessLevel _dataAccessLevelTag;
        private readonly bool _isCachedDataUsageAllowed;
        private readonly bool _isUserInteractionAllowed;
        private readonly string _connectToReader;
        private readonly string _connectToCardId;

        /// <param name="connectToReader">
        /// Na koju čitaču se prvo spajati ukoliko je broj čitača jednak 1.
        /// Moguće je sadržavati dio zapisa imena čitača.
        /// Kako bi se pristupilo prvom čitaču koji sadrži string "SCM", potrebno je proslijediti connectToReader = "scm".
        /// Ukoliko se provjera treba vršiti na bilo kojem dijelu zapisa imena čitača, potrebno je proslijediti connectToReader = "%".
        /// </param>
        /// <param name="connectToCardId">
        /// Ukoliko je pozivom akdSHCard_enumerateCards u response objektu vraćen popis čitača, postoji mogućnost da se šalje connect request spajanjem na jednu specifičnu karticu.
        /// Koriste se ukoliko se u sustavu nalazi više od 1 čitač i više od jedne pametne kartice.
        /// </param>
        public CezihCardNativeWrapper(
            string connectToReader = null,
            string connectToCardId = null, 
            int maxBufferLength = 3000,
            CezihCardDataAccessLevel dataAccessLevelTag = CezihCardDataAccessLevel.Regular, 
            bool isCachedDataUsageAllowed = false,
            bool isUserInteractionAllowed = false) {
            _dataAccessLevelTag = dataAccessLevelTag;
            _isCachedDataUsageAllowed = isCachedDataUsageAllowed;
            _isUserInteractionAllowed = isUserInteractionAllowed;
            _connectToReader = connectToReader;
            _connectToCardId = connectToCardId;
            // Sizes every output buffer the read methods allocate; with the default of 3000, each
            // read allocates a fresh 3000-byte array.
            MaxBufferLength = maxBufferLength;
            _myInitLockObject = new object();
            _myContextHandle = new CezihCardContextSafeHandle();
        }

        public string Init() {
            if (_disposed) {
                throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
            }
            lock (_myInitLockObject) {
                // The check runs inside the lock, so a second thread waiting on the lock sees the
                // flag already set and skips the native folder setup.
                if (!_standardDllSearchFolderSet) {
                    if (!DllFolderManager.SetStandardDllSearchFolder()) {
                        throw new SmartCardException("Cannot set StandardDllSearchFolder");
                    }
                    _standardDllSearchFolderSet = true;
                }
                // Returned on every call, not only the first, so callers can always log or inspect
                // the active folder.
                return DllFolderManager.GetDllSearchFolder();
            }
        }

        public int MaxBufferLength { get; private set; }
        
        /// <summary>
        /// False after Dispose or while the handle is still invalid, for example before a
        /// successful AcquireContext.
        /// </summary>
        public bool HasContext => !_disposed && !_myContextHandle.IsInvalid;

        /// <summary>
        /// The null check covers the case where AcquireDisconnectedContext was never called.
        /// </summary>
        public bool HasDisconnectedContext => !_disposed && _myDisconnectedContextHandle != null && !_myDisconnectedContextHandle.IsInvalid;

        public int AcquireContext() {
            if (_disposed) {
                throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
            }
            // The reader and card filters and the access flags from the constructor go to the
            // native call unchanged; the return code is handed back without interpretation.
            return CezihCardNativeMethods.akdSHCard_acquireContext(ref _myContextHandle, _dataAccessLevelTag, _isCachedDataUsageAllowed, _isUserInteractionAllowed, _connectToReader, _connectToCardId);
        }

        public CezihCardSimpleResult GetCardId() {
            if (_disposed) {
                throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
            }
            // Same buffer pattern as GetInfo, written out inline.
            var myData = new byte[MaxBufferLength];
            var myLength = (uint) myData.Length;
            return new CezihCardSimpleResult(CezihCardNativeMethods.akdSHCard_getCardId(_myContextHandle, myData, ref myLength), myData, (int) myLength);
        }

        public CezihCardSimpleResult GetUserName() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getUserName);
        }

        public CezihCardSimpleResult GetUserSurname() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getUserSurname);
        }

        public CezihCardSimpleResult GetUserGender() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getUserGender);
        }

        public CezihCardSimpleResult GetUserBirthCountry() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getUserBirthCountry);
        }

        public CezihCardSimpleResult GetUserBirthDate() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getUserBirthDate);
        }

        public CezihCardSimpleResult GetUserBirthPlace() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getUserBirthPlace);
        }

        public CezihCardSimpleResult GetUserJMBG() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getUserJMBG);
        }

        public CezihCardSimpleResult GetUserId() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getUserId);
        }

        public CezihCardSimpleResult GetCardExpirationDate() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getCardExpirationDate);
        }

        public CezihCardSimpleResult GetCardletVersion() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getCardletVersion);
        }

        public CezihCardSimpleResult GetTerminalVersion() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getTerminalVersion);
        }

        public CezihCardSimpleResult GetTerminalVersionDescription() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getTerminalVersionDescription);
        }

        public CezihCardSimpleResult GetReaderId() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getReaderId);
        }

        public CezihCardSimpleResult GetUserKeyCertificate() {
            return GetInfo(CezihCardNativeMethods.akdSHCard_getUserKeyCertificate);
        }

        /// <summary>
        /// Matches the signature of the native getters, so each public getter passes the native
        /// method group directly.
        /// </summary>
        private delegate int GetInfoDelegate(CezihCardContextSafeHandle context, byte[] data, ref uint length);
        private CezihCardSimpleResult GetInfo(GetInfoDelegate f) {
            if (_disposed) {
                throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
            }
            // A new buffer per call, so results from different getters never share storage.
            var myData = new byte[MaxBufferLength];
            // The length goes in as the buffer capacity and comes back as the byte count written:
            // with 3000 in and 12 written, the result carries the full 3000-byte array and length
            // 12.
            var myLength = (uint) myData.Length;
            return new CezihCardSimpleResult(f(_myContextHandle, myData, ref myLength), myData, (int) myLength);
        }

        public int VerifyPIN(string pin) {
            if (_disposed) {
                throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
            }
            // The bytes depend on the platform's default encoding, so non-ASCII PIN characters may
            // encode differently across runtimes.
            var myPinData = Encoding.Default.GetBytes(pin);
            // The length is passed as a single byte, so a PIN longer than 255 bytes wraps modulo
            // 256.
            var myPinLength = (byte) myPinData.Length;
            return CezihCardNativeMethods.akdSHCard_verifyPIN(_myContextHandle, myPinData, myPinLength);
        }

        /// <summary>
        /// 5.2.7 akdSHCard_signHash
        /// </summary>
        /// <param name="hash">hash vrijednost (u hex zapisu) za koju se potpisuje</param>
        /// <param name="hashType">vrsta hash-a za koji se potpisuje</param>
        /// <returns>int</returns>
        public int SignHash(string hash, CezihCardDataAccessLevel hashType) {
            if (_disposed) {
                throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
            }
            // The hex text itself is encoded as characters and is not converted to binary; a
            // 64-character hex string gives 64 bytes.
            var myHashData = Encoding.Default.GetBytes(hash);
            // As with the PIN, the byte cast wraps for hash strings longer than 255 bytes.
            var myHashLength = (byte) myHashData.Length;
            var myData = new byte[MaxBufferLength];
            var myLength = (uint) myData.Length;
            return CezihCardNativeMethods.akdSHCard_signHash(_myContextHandle, hashType, myHashData, myHashLength, myData, ref myLength);
        }

        /// <summary>
        /// 5.2.15 - Otvaranje disconnected konteksta.
        /// Potrebno je imati kreiran disconnected context za korištenje funkcije 5.2.16 akdSHCard_enumerateCards
        /// </summary>
        /// <returns>int</returns>
        public int AcquireDisconnectedContext() {
            if (_disposed) {
                throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
            }
            // Created once and reused, so repeated calls pass the same handle object back to the
            // native acquire function.
            if (_myDisconnectedContextHandle == null) {
                _myDisconnectedContextHandle = new CezihCardContextSafeHandle();
            }
            return CezihCardNativeMethods.akdSHCard_acquireDisconnectedContext(ref _myDisconnectedContextHandle, _dataAccessLevelTag, _isCachedDataUsageAllowed, _isUserInteractionAllowed);
        }
        
        /// <summary>
        /// 5.2.16 - Dohvat informacija o pristunoj pametnoj kartici sustava koristeći čitač pametnih kartica. 
        /// Prilikom prvog pozivanja funkcije, potrebno je pozvati akdSHCard_acquireDisconnectedContext prije prvog pozivanja funkcije.
        /// Samo connectToReader i connectToCardId iz ove funkcije mogu biti dostavljene nazad u akdSHCard_acquireContext funkciju, 
        /// ukoliko je connectToReader null nakon ovog poziva mozda napraviti acquire
        /// </summary>
        /// <param name="startNewEnumeration">oznaka da li se daje signal za pocetak nove enumeracije</param>
        public CezihCardEnumerateResult EnumerateCards(bool startNewEnumeration) {
            if (_disposed) {
                throw new ObjectDisposedException(nameof(CezihCardNativeWrapper));
            }
            // Only null is checked; a handle that exists but failed to acquire still reaches the
            // native enumerate call, which reports through its return code.
            if (_myDisconnectedContextHandle == null) {
                throw new SmartCardException("Nije pozvan AcquireDisconnectedContext");
            }
            // Reader name and card id get separate buffers, each MaxBufferLength bytes, so both
            // values can be returned by one call.
            var myReaderNameData = new byte[MaxBufferLength];
            var myReaderNameLength = (uint) myReaderNameData.Length;
            var myCardIdData = new byte[MaxBufferLength];
            var myCardIdLength = (uint) myReaderNameData.Length;
            // Both lengths are read after the native call, so the result holds the byte counts
            // actually written for reader name and card id.
            return new CezihCardEnumerateResult(CezihCardNativeMethods.akdSHCard_enumerateCards(_myDisconnectedContextHandle, startNewEnumeration, myReaderNameData,
                ref myReaderNameLength, myCardIdData, ref myCardIdLength), myReaderNameData, (int) myReaderNameLength, myCardIdData, (int) myCardIdLength);
        }
        
        public void Dispose() {
            // Dispose(true) releases both handles, and SuppressFinalize tells the garbage
            // collector that no finalization is needed for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            // The flag makes repeated Dispose calls do nothing; it is set only after both handles
            // have been passed to GuardedDispose.
            if (!_disposed) {
                _myContextHandle.GuardedDispose();
                _myDisconnectedContextHandle.GuardedDispose();
                _disposed = true;
            }
        }
    }
}
