/*
 * Declares the native entry points of akdSHCardDLL.dll that the card wrappers call through
 * platform invoke. A context handle filled in by akdSHCard_acquireContext or
 * akdSHCard_acquireDisconnectedContext is passed to the other calls and finally handed to
 * akdSHCard_releaseContext, so acquisition must come first. Most reads share one pattern: the
 * caller supplies a byte buffer plus a size passed by reference, and the native side fills the
 * buffer and can write a size back. Each function returns an int status code, and SetLastError
 * lets callers read the Win32 error afterwards through Marshal.GetLastWin32Error.
 */
using Pelneto.CezihSupport;
using System;
using System.Runtime.InteropServices;

namespace Pelneto.AkdSHCard
{
    /// <summary>
    /// Internal, so only this assembly reaches the raw exports; every declaration uses cdecl and
    /// ANSI strings, and each must match the DLL's exported name and signature exactly, otherwise
    /// the call throws EntryPointNotFoundException or misreads its arguments.
    /// </summary>
    internal static class CezihCardNativeMethods
    {
        /// <summary>
        /// Fills contextHandle through the ref parameter. readerId and cardId are converted to
        /// ANSI; with BestFitMapping off and ThrowOnUnmappableChar on, a character outside the ANSI
        /// code page raises an exception instead of being silently swapped for a similar-looking
        /// one. Both bool flags are marshalled as 4-byte Win32 BOOL values.
        /// </summary>
        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_acquireContext", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl, ThrowOnUnmappableChar = true, BestFitMapping = false)]
        internal static extern int akdSHCard_acquireContext(ref CezihCardContextSafeHandle contextHandle,
            CezihCardDataAccessLevel dataAccessLevelTag, [MarshalAs(UnmanagedType.Bool)] bool isCachedDataUsageAllowed,
            [MarshalAs(UnmanagedType.Bool)] bool isUserInteractionAllowed, string readerId, string cardId);


        /// <summary>
        /// Takes a raw IntPtr instead of CezihCardContextSafeHandle, which every other call after
        /// acquisition takes, so the caller passes the underlying handle value itself.
        /// </summary>
        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_releaseContext", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_releaseContext(IntPtr contextHandle);

        /// <summary>
        /// Works on a context that has already been acquired; it takes the handle by value, so the
        /// handle itself is not replaced.
        /// </summary>
        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_resetConnection", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_resetConnection(CezihCardContextSafeHandle contextHandle);

        /// <summary>
        /// The buffer is a byte array, so it must be allocated before the call; pDataSize travels
        /// by reference, letting the native side read the length the caller puts in and write a
        /// length back, which the caller should use instead of the array length.
        /// </summary>
        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getCardletVersion", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getCardletVersion(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        /// <summary>
        /// Same buffer-and-size pattern as the cardlet version getter; the reader, card and user
        /// getters below follow it too.
        /// </summary>
        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getTerminalVersion", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getTerminalVersion(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getTerminalVersionDescription", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getTerminalVersionDescription(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer,
            ref uint pDataSize);

        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getReaderId", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getReaderId(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getCardId", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getCardId(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        /// <summary>
        /// Even text fields such as the user name come back as bytes, so the caller chooses how to
        /// decode them into a string.
        /// </summary>
        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getUserName", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getUserName(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getUserSurname", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getUserSurname(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getCardExpirationDate", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getCardExpirationDate(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getUserId", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getUserId(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getUserBirthCountry", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getUserBirthCountry(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getUserBirthDate", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getUserBirthDate(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getUserBirthPlace", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getUserBirthPlace(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getUserGender", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getUserGender(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getUserJMBG", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getUserJMBG(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        /// <summary>
        /// The certificate arrives as raw bytes in the caller's buffer, with no string conversion,
        /// since the parameter is byte[].
        /// </summary>
        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getUserKeyCertificate", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getUserKeyCertificate(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        /// <summary>
        /// The key modulus and the public exponent are read by separate calls, each into its own
        /// buffer.
        /// </summary>
        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getUserKeyModulus", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getUserKeyModulus(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer, ref uint pDataSize);

        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_getUserKeyPublicExponent", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_getUserKeyPublicExponent(CezihCardContextSafeHandle contextHandle, byte[] pDataBuffer,
            ref uint pDataSize);

        /// <summary>
        /// Sends hashSize bytes from pHash; the signature is written into pSignatureBuffer, whose
        /// size travels by reference in pSignatureSize just like the data getters. hashType_
        /// crosses as the int value of the enum passed in.
        /// </summary>
        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_signHash", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_signHash(CezihCardContextSafeHandle contextHandle, CezihCardDataAccessLevel hashType_, byte[] pHash,
            uint hashSize, byte[] pSignatureBuffer, ref uint pSignatureSize);

        /// <summary>
        /// pinSize is a byte, so at most 255 PIN bytes can be described; the PIN crosses as raw
        /// bytes, so its text encoding is chosen by the caller.
        /// </summary>
        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_verifyPIN", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_verifyPIN(CezihCardContextSafeHandle contextHandle, byte[] pPIN, byte pinSize);

        /// <summary>
        /// Same as akdSHCard_acquireContext but without the reader and card id strings, so no
        /// string conversion takes place.
        /// </summary>
        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_acquireDisconnectedContext", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_acquireDisconnectedContext(ref CezihCardContextSafeHandle contextHandle,
            CezihCardDataAccessLevel dataAccessLevelTag, [MarshalAs(UnmanagedType.Bool)] bool isCachedDataUsageAllowed,
            [MarshalAs(UnmanagedType.Bool)] bool isUserInteractionAllowed);

        /// <summary>
        /// Uses an existing context and writes a reader id and a card id into two separate buffers,
        /// each with its own by-reference size; startNewEnumeration is marshalled as a Win32 BOOL.
        /// </summary>
        [DllImport("akdSHCardDLL.dll", EntryPoint = "akdSHCard_enumerateCards", SetLastError = true, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        internal static extern int akdSHCard_enumerateCards(CezihCardContextSafeHandle contextHandle,
            [MarshalAs(UnmanagedType.Bool)] bool startNewEnumeration, byte[] pReaderIdBuffer, ref uint pReaderIdSize, byte[] pCardIdBuffer,
            ref uint pCardIdSize);
    }
}
