/*
 * Defines the managed card-access contract shared by the wrappers: Init returns a non-null string,
 * a context is acquired through AcquireContext or AcquireDisconnectedContext, and HasContext and
 * HasDisconnectedContext report which kind is held. Each data getter returns a non-null
 * CezihCardSimpleResult, VerifyPIN takes the PIN as text and returns an int, and EnumerateCards
 * takes a flag for starting a new enumeration. The interface extends IDisposable, so callers are
 * expected to dispose of it.
 */
using JetBrains.Annotations;
using System;


namespace Pelneto.CezihSupport
{
    [PublicAPI]
    public interface ICezihCardNativeWrapper : IDisposable
    {
        [NotNull]
        string Init();

        bool HasContext { get; }

        int MaxBufferLength { get; }

        int AcquireContext();

        [NotNull]
        CezihCardSimpleResult GetCardId();

        [NotNull]
        CezihCardSimpleResult GetCardExpirationDate();

        [NotNull]
        CezihCardSimpleResult GetUserName();

        [NotNull]
        CezihCardSimpleResult GetUserSurname();

        [NotNull]
        CezihCardSimpleResult GetUserGender();

        [NotNull]
        CezihCardSimpleResult GetUserBirthCountry();

        [NotNull]
        CezihCardSimpleResult GetUserBirthDate();

        [NotNull]
        CezihCardSimpleResult GetUserBirthPlace();

        [NotNull]
        CezihCardSimpleResult GetUserJMBG();

        [NotNull]
        CezihCardSimpleResult GetUserId();

        [NotNull]
        CezihCardSimpleResult GetCardletVersion();

        [NotNull]
        CezihCardSimpleResult GetTerminalVersion();

        [NotNull]
        CezihCardSimpleResult GetTerminalVersionDescription();

        [NotNull]
        CezihCardSimpleResult GetReaderId();

        [NotNull]
        CezihCardSimpleResult GetUserKeyCertificate();

        int VerifyPIN([NotNull] string pin);

        bool HasDisconnectedContext { get; }

        int AcquireDisconnectedContext();

        CezihCardEnumerateResult EnumerateCards(bool startNewEnumeration);
    }
}
