/*
 * Defines the contract for a disposable smart card check that exposes the card's id, holder name
 * fields and card type. It pairs Run with an IsCardOk result.
 */
#nullable enable
using Pelneto.CezihSupport;
using System;
using System.Security.Cryptography.X509Certificates;

namespace SyreLia.Infrastructure
{
    public interface ISmartCardVerifier : IDisposable
    {
        string CardId { get; }
        string CardMbo { get; }
        string CardName { get; }
        string CardSurName { get; }
        SmartCardType SmartCardType { get; }

        void Run();

        bool IsCardOk();
    }
}
