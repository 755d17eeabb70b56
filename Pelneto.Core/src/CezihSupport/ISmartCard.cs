/*
 * Disposable view of one smart card. It exposes the card type, cardlet and terminal versions,
 * reader and card ids, and holder data, some as properties and some as Get methods. It also holds
 * the user key certificate. VerifyPin takes a plain string PIN while GetX509Certificate takes a
 * SecureString. IsDisposed reports whether the object has been disposed, and EnumerateCards
 * returns a string-to-string map.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Pelneto.Extensions;
using Pelneto.Core;
using Pelneto.FailureHandling;
using System.Security.Cryptography.Pkcs;

namespace Pelneto.CezihSupport
{
    public interface ISmartCard : IDisposable
    {
        SmartCardType SmartCardType { get; }
        string CardletVersion { get; }
        string TerminalVersion { get; }
        string TerminalVersionDescription { get; } // opisno zvanje oznake verzije terminala
        string ReaderId { get; } // hardverski identifikator citaca kartica
        string CardId { get; }
        string UserName { get; }
        string UserSurName { get; }
        string CardExpirationDate { get; }
        string UserId { get; }
        string GetUserBirthCountry();
        string GetUserBirthDate();
        string GetUserBirthPlace();
        string GetUserGender();
        string GetUserJMBG();

        X509Certificate UserKeyCertificate { get; }

        bool VerifyPin(string pin);

        X509Certificate GetX509Certificate(SecureString spin);

        bool IsDisposed { get; }

        Dictionary<string, string> EnumerateCards();
    }
}
