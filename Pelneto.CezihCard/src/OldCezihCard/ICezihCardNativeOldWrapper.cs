/*
 * Adds disposal and signing of a string hash with a chosen hash type to the shared card wrapper
 * contract.
 */
using Pelneto.CezihSupport;
using System;

namespace Pelneto.OldCezihCard
{
    public interface ICezihCardNativeOldWrapper : ICezihCardNativeWrapper, IDisposable
    {
        int SignHash(string hash, CezihCardHashType hashType);
    }
}
