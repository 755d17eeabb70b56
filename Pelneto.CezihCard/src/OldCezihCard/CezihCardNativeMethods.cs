using Pelneto.CezihSupport;
using System;
using System.Runtime.InteropServices;

namespace Pelneto.OldCezihCard
{
    /// <summary>
    /// All entry points use the Cdecl convention and ANSI strings, so each declaration must match
    /// the native export exactly or the stack and text arguments will be corrupted.
    /// </summary>
    internal static class CezihCardNativeMethods
    {
        /// <summary>
        ///     Allocate a cezihCard context based on the provided parameters. No actual connection is made. Use this method if you
        ///     don't know the
        ///     reader and cardId. cezihCard_releaseContext used to release the context.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_acquireContext", SetLastError = true, BestFitMapping = false, ThrowOnUnmappableChar = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_acquireContext(
            [In, Out] ref CezihCardContextSafeHandle contextHandle,
            CezihCardDataAccessLevel dataAccessLevelTag,
            [In][MarshalAs(UnmanagedType.Bool)] bool isCachedDataUsageAllowed,
            [In][MarshalAs(UnmanagedType.Bool)] bool isUserInteractionAllowed,
            [In] string readerId,
            [In] string cardId);

        /// <summary>
        ///     Releases the provided context that was acquired by a previous call to acquireContext" method.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_releaseContext", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_releaseContext(IntPtr contextHandle);

        /// <summary>
        ///     Gets the applet version.
        /// </summary>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getAppletVersion", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getAppletVersion(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the current card id.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getCardId", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getCardId(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the card expiration date.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getCardExpirationDate", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getCardExpirationDate(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the id of the reader used in this context.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getReaderId", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getReaderId(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);


        /// <summary>
        ///     Gets the terminal (system) version.
        /// </summary>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getTerminalVersion", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getTerminalVersion(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Gets current terminal version value given the value index. Currently three version values are provided (indexes 0 through 2).
        /// </summary>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getTerminalVersionValue", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getTerminalVersionValue(
            [In] CezihCardContextSafeHandle contextHandle,
            [In] uint valueIndex,
            [In][Out] ref uint pValue);

        /// <summary>
        ///     Gets current terminal version value description given the value index. Currently three version values are provided (indexes 0 through 2).
        /// </summary>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getTerminalVersionDescription", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getTerminalVersionDescription(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);


        /// <summary>
        ///     Provides data buffer containing the user Birth Country name.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getUserBirthCountry", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getUserBirthCountry(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the user Birth Date in XmlSchema format (yyyy-mm-dd).
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getUserBirthDate", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getUserBirthDate(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the user Birth Place name.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getUserBirthPlace", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getUserBirthPlace(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the user gender (MALE or FEMALE).
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getUserGender", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getUserGender(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the user Id.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getUserId", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getUserId(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the user JMBG.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getUserJMBG", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getUserJMBG(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the user key certificate DER encoded public key blob in BASE64 encoding.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getUserKeyCertificate", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getUserKeyCertificate(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the user key Big-Endian modulus part of the key in HEX string representation.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getUserKeyModulus", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getUserKeyModulus(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the user key Big-Endian public exponent part of the key in HEX string representation.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getUserKeyPublicExponent", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getUserKeyPublicExponent(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the user name.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getUserName", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getUserName(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the user surname.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_getUserSurname", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_getUserSurname(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][Out] byte[] pDataBuffer,
            [In][Out] ref uint pDataSize);

        /// <summary>
        ///     Provides data buffer containing the HEX string representation of hash signed with user private key.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_signHash", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_signHash(
            [In] CezihCardContextSafeHandle contextHandle,
            [In] CezihCardHashType hashType_,
            [In] byte[] pHash,
            [In] uint hashSize,
            [In, Out] byte[] pSignatureBuffer,
            [In, Out] ref uint pSignatureSize);

        /// <summary>
        ///     Verifies provided PIN code with the card. Returns number of left attempts or code representing blocked card or
        ///     verification success. "pCardAccessResult" can be retrieved before this call (using UI_NOT_ALLOWED) in order to know if
        ///     the card is in blocked state and number of attempts left. If verification succes is reported, subsequent data
        ///     accesses are immediate (no dialogs displayed).
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_verifyPIN", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_verifyPIN(
            [In] CezihCardContextSafeHandle contextHandle,
            [In] byte[] pPIN,
            [In] byte pinSize);

        /// <summary>
        ///     Acquire cezihCard context without using smart card reader connection. Needed parameters are entered by command line.
        ///     Useful for remote computer configuration.
        /// </summary>
        /// <returns> A NativeMethodResults value indicating if this method has failed or was successful. </returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_acquireDisconnectedContext", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_acquireDisconnectedContext(
            [In, Out] ref CezihCardContextSafeHandle contextHandle,
            CezihCardDataAccessLevel dataAccessLevelTag,
            [In][MarshalAs(UnmanagedType.Bool)] bool isCachedDataUsageAllowed,
            [In][MarshalAs(UnmanagedType.Bool)] bool isUserInteractionAllowed);

        /// <summary>
        ///     Starts the check for available cezihCards. First card puts cezihCard in available card enumeration mode (sets internal
        ///     global read / writer
        ///     state variables and resets enumeration ordinal value). If startNewEnumeration is passed true then available cezihCard
        ///     enumeration is reseted and new card
        ///     enumeration starts. This methods needs to be called until NO_CARD_ERROR success result is reported, with
        ///     startNewEnumeration parameter
        ///     switched to false in subsequent calls - internal enumeration ordinal value is incremented with each call. After
        ///     NO_CARD_ERROR is reported
        ///     all subsequent calls will return NO_CARD_ERROR. Starting new card enumeration can be done only after the previous one
        ///     is finished. When no available
        ///     cezihCard is found reader and cardId are set to error strings indicating error. In this mode the code supports up to
        ///     256 readers for cezihCard detection.
        /// </summary>
        /// <param name="contextHandle">Native method call context - use null when program is starting.</param>
        /// <param name="startNewEnumeration">Indicator of new enumeration. If false then we continue with enumeration.</param>
        /// <param name="pReaderIdBuffer">Reader identification - set by method called.</param>
        /// <param name="pReaderIdSize">When called contains length of pReaderIdBuffer. When returned contains lenth of provided reader id.</param>
        /// <param name="pCardIdBuffer">Card id - set by method called.</param>
        /// <param name="pCardIdSize">When called contains length of pCardIdBuffer. When returned contains lenth of provided card id.</param>
        /// <returns>Integer value representing NativeMethodResults value</returns>
        [DllImport("cezihCard.dll", EntryPoint = "cezihCard_enumerateCards", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cezihCard_enumerateCards(
            [In] CezihCardContextSafeHandle contextHandle,
            [In][MarshalAs(UnmanagedType.Bool)] bool startNewEnumeration,
            [In, Out] byte[] pReaderIdBuffer,
            ref uint pReaderIdSize,
            [In, Out] byte[] pCardIdBuffer,
            ref uint pCardIdSize);
    }
    /// <summary>
    /// Codes returned by cezihCard_enumerateCards. Zero is the only success value, and
    /// NoMoreCezihCards marks the normal end of an enumeration rather than a fault, so loops must
    /// stop on it instead of reporting an error.
    /// </summary>
    public enum EnumerateCardsResults
    {
        /// <summary>
        /// Each success yields one reader id and card id pair; call again with startNewEnumeration
        /// false to advance the ordinal to the next card.
        /// </summary>
        Success = 0,
        InvalidContext = -2,
        InvalidReaderIdSizeParam = -3,
        InvalidCardIdSizeParam = -4,
        /// <summary>
        /// Once this is returned, every further call keeps returning it until a new enumeration is
        /// started with startNewEnumeration true.
        /// </summary>
        NoMoreCezihCards = -5,
        /// <summary>
        /// Raised when the size passed in pReaderIdSize is smaller than the reader id; retry with a
        /// larger buffer and its length in the size argument.
        /// </summary>
        ReaderIdBufferToSmall = -6,
        /// <summary>
        /// Same rule as the reader buffer, applied to pCardIdBuffer and pCardIdSize.
        /// </summary>
        CardIdBufferToSmall = -7,
        MutexTimeout = -8,
        MutexFailure = -9,
        WindowsApiFailure = -10,
        NotEnoughMemory = -11,
        UnknownError = -12,
        CommunicationFailure = -13,
        BufferNotBigEnough = -14
    }

    /// <summary>
    /// Outcome codes for calls that read card or holder data. They share the negative numbering
    /// style of the other enums, but the same number means a different fault here, so a code must
    /// only be cast to the enum that belongs to the call that produced it.
    /// </summary>
    public enum GetDataResult
    {
        success = 0,
        invalidCardContext = -2,
        invalidDataSizeParameter = -3,
        contextNotConnectable = -4,
        /// <summary>
        /// Private data is not available without a verified PIN; running cezihCard_verifyPIN first
        /// is the documented way to get private access.
        /// </summary>
        privateAccessNotAllowed = -5,
        cryptographyFailure = -6,
        cardCommunicationFailure = -7,
        /// <summary>
        /// Returned when the context was acquired with isUserInteractionAllowed false and the read
        /// would have needed a PIN dialog.
        /// </summary>
        userInteractionNotAllowed = -8,
        userAuthenticationAborted = -9,
        cardLocked = -10,
        userAuthenticationFailure = -11,
        /// <summary>
        /// This value and the next one report how many PIN attempts remain before the card locks,
        /// so a caller can warn the user before the last try.
        /// </summary>
        userAuthenticationFailure_2AttemptsLeft = -12,
        userAuthenticationFailure_1AttemptLeft = -13,
        cardletAPIFailure = -14,
        /// <summary>
        /// The buffer passed in was smaller than the data; the size argument is the way the caller
        /// states and learns buffer lengths.
        /// </summary>
        dataBufferNotBigEnough = -15,
        mutexTimeout = -16,
        mutexFailure = -17,
        internalUIError = -18,
        windowsAPIFailure = -19,
        notEnoughMemory = -20,
        unknownError = -21
    }

    /// <summary>
    /// Result of acquiring a context. A nonzero value means no usable context was produced, so no
    /// data or signing call should be made with that handle.
    /// </summary>
    public enum NativeMethodResultsGetContext
    {
        Success = 0,
        InvalidContextParameter = -2,
        InvalidDataAccessLevel = -3,
        /// <summary>
        /// The logical and physical construction failures are kept apart so a caller can tell a
        /// library-side setup fault from a failure to reach the reader or card.
        /// </summary>
        LogicalCezihCardConnectionConstructionFailure = -4,
        PhysicalCezihCardConnectionConstructionFailure = -5,
        MutexTimeout = -6,
        MutexFailure = -7,
        NotEnoughMemory = -8,
        UnknownError = -9

    }

    /// <summary>
    /// Result codes for reading the reader id of a context. Here DataBufferNotBigEnough is -5,
    /// unlike -15 in GetDataResult, which is why each call family has its own enum.
    /// </summary>
    public enum NativeMethodResultsGetReaderId
    {
        Success = 0,
        InvalidContextParameter = -2,
        InvalidDataSizeParameter = -3,
        ContextNotConnectable = -4,
        DataBufferNotBigEnough = -5,
        MutexTimeout = -6,
        MutexFailure = -7,
        NotEnoughMemory = -8,
        UnknownError = -9

    }

    /// <summary>
    /// A further result family with its own numbering; -8 here is UserAuthenticationFailed, while
    /// GetDataResult uses -8 for userInteractionNotAllowed.
    /// </summary>
    public enum NativeMethodResultsType1
    {
        Success = 0,
        InvalidCezihCardContext = -2,
        /// <summary>
        /// Misspelled member name; it is kept as is because callers reference it.
        /// </summary>
        InvalidDataDize = -3,
        ContextNotConnectable = -4,
        PrivateAccessNotAllowed = -5,
        PhysicalConnectionConstructionFailure = -6,
        UserInteractionNotAllowed = -7,
        UserAuthenticationFailed = -8,
        AppletCallFailure = -9,
        DataBufferNotBigEnough = -10,
        MutexTimeout = -11,
        MutexFailure = -12,
        NotEnoughMemory = -13,
        UnknownError = -14

    }

    /// <summary>
    /// Smallest result family, covering only context, mutex, memory and unknown failures, so it
    /// suits calls that take no data buffer.
    /// </summary>
    public enum NativeMethodResultsType2
    {
        Success = 0,
        InvalidCezihCardContext = -2,
        MutexTimeout = -3,
        MutexFailure = -4,
        NotEnoughMemory = -5,
        UnknownError = -6
    }

    /// <summary>
    /// Buffer-returning result family without card or PIN outcomes; DataBufferNotBigEnough is -4
    /// here.
    /// </summary>
    public enum NativeMethodResultsType3
    {
        Success = 0,
        InvalidCezihCardContext = -2,
        InvalidDataSize = -3,
        DataBufferNotBigEnough = -4,
        NotEnoughMemory = -5,
        UnknownError = -6
    }

    /// <summary>
    /// Result codes for cezihCard_signHash. Besides bad-parameter codes, signing can prompt for a
    /// PIN, which is why the PIN and lockout outcomes also appear in this list.
    /// </summary>
    public enum NativeMethodResultsSignHash
    {
        /// <summary>
        ///     This method have finished successfully.
        /// </summary>
        Success = 0,

        /// <summary>
        ///     Context parameter is faulty.
        /// </summary>
        InvalidContextParameter = -2,

        /// <summary>
        ///     Invalid hash parameter. This can be caused by providing null pointer, providing to small (or zero) sized buffer, or
        ///     by actual providing wrong size parameter).
        /// </summary>
        InvalidHashParameter = -3,

        /// <summary>
        ///     Invalid signature size (can be zero, null pointer or to small).
        /// </summary>
        InvalidSignatureSizeParameter = -4,

        /// <summary>
        ///     Invalid hash type (can be unsupported value).
        /// </summary>
        InvalidHashTypeParameter = -5,

        /// <summary>
        ///     Invalid hash size parameter.
        /// </summary>
        InvalidHashSize = -6,

        /// <summary>
        ///     Error when calling applet.
        /// </summary>
        AppletCallFailure = -7,

        /// <summary>
        ///     Ciphered connection could not be established.
        /// </summary>
        ContextNotConnectable = -8,

        /// <summary>
        ///     Unendurable critptography failure.
        /// </summary>
        CryptographyFailure = -9,

        /// <summary>
        ///     Could not calculate hash.
        /// </summary>
        HashCalculationFailure = -10,

        /// <summary>
        ///     Function's parameter PIN adjusted validity duration to other value, than requested (private access is not allowed but
        ///     connection is still usable).
        /// </summary>
        PrivateAccessNotAllowed = -11,

        /// <summary>
        ///     Unexpected communication error.
        /// </summary>
        CardCommunicationFailure = -12,

        /// <summary>
        ///     User aborted smartcard PIN entry.
        /// </summary>
        UserAborted = -13,

        /// <summary>
        ///     Card is locked.
        /// </summary>
        CardLocked = -14,

        /// <summary>
        ///     User authentification failed.
        /// </summary>
        UserAuthenticationFailed = -15,

        /// <summary>
        ///     Card authentification failed with 2 attempts remaining before card lock out.
        /// </summary>
        UserAuthenticationFailure_2AttemptsLeft = -16,

        /// <summary>
        ///     Card authentification failed with 1 attempt remaining before card lock out.
        /// </summary>
        UserAuthenticationFailure_1AttemptLeft = -17,

        /// <summary>
        ///     User interactivness was not allowed.
        /// </summary>
        UiNotAllowed = -18,

        /// <summary>
        ///     Supplied signature buffer size is not big enough.
        /// </summary>
        SignatureBufferNotBigEnough = -19,

        /// <summary>
        ///     Cannot get needed mutex within specified time.
        /// </summary>
        MutexTimeout = -20,

        /// <summary>
        ///     Cannot get needed mutex due to internal error.
        /// </summary>
        MutexFailure = -21,

        /// <summary>
        ///     Windows related internal error.
        /// </summary>
        InternalUiError = -22,

        /// <summary>
        ///     Windows API function finished unexpectedly.
        /// </summary>
        WindowsApiFailure = -23,

        /// <summary>
        ///     Memory for the product's application could not be allocated.
        /// </summary>
        NotEnoughMemory = -24,

        /// <summary>
        ///     Unknown error.
        /// </summary>
        UnknownError = -25
    }

    /// <summary>
    /// Outcome of cezihCard_verifyPIN. Zero means private access was granted; once that is
    /// reported, later data reads go through without showing dialogs.
    /// </summary>
    public enum VerifyPinResult
    {
        /// <summary>
        ///     This method have finished successfully - private access was allowed (PIN verification OK).
        /// </summary>
        SuccessPinVerified = 0,

        /// <summary>
        ///     Context parameter is faulty.
        /// </summary>
        InvalidContextParameter = -2,

        /// <summary>
        ///     Function's parameter PIN adjusted validity duration to other value, than requested (private access is not allowed but
        ///     connection is still usable).
        /// </summary>
        PrivateAccessNotAllowed = -3,

        /// <summary>
        ///     Ciphered connection could not be established.
        /// </summary>
        ContextNotConnectable = -4,

        /// <summary>
        ///     User interactivness was not allowed.
        /// </summary>
        UiNotAllowed = -5,

        /// <summary>
        ///     Unendurable critptography failure.
        /// </summary>
        CryptographyFailure = -6,

        /// <summary>
        ///     Unexpected communication error.
        /// </summary>
        CardCommunicationFailure = -7,

        /// <summary>
        ///     User aborted smartcard PIN entry.
        /// </summary>
        UserAuthenticationAborted = -8,

        /// <summary>
        ///     Card content error or internal error in calling applet.
        /// </summary>
        CardletApiFailure = -9,

        /// <summary>
        ///     Card is locked.
        /// </summary>
        CardLocked = -10,

        /// <summary>
        ///     User authentification failed.
        /// </summary>
        UserAuthenticationFailed = -11,

        /// <summary>
        ///     Card authentification failed with 2 attempts remaining before card lock out.
        /// </summary>
        UserAuthenticationFailure_2AttemptsLeft = -12,

        /// <summary>
        ///     Card authentification failed with 1 attempt remaining before card lock out.
        /// </summary>
        UserAuthenticationFailure_1AttemptLeft = -13,

        /// <summary>
        ///     Cannot get needed mutex within specified time.
        /// </summary>
        MutexTimeout = -14,

        /// <summary>
        ///     Cannot get needed mutex due to internal error.
        /// </summary>
        MutexFailure = -15,

        /// <summary>
        ///     Windows related internal error.
        /// </summary>
        InternalUiError = -16,

        /// <summary>
        ///     Windows API function finished unexpectedly.
        /// </summary>
        WindowsApiFailure = -17,

        /// <summary>
        ///     Memory for the product's application could not be allocated.
        /// </summary>
        NotEnoughMemory = -18,

        /// <summary>
        ///     Unknown error.
        /// </summary>
        UnknownError = -19
    }
}
