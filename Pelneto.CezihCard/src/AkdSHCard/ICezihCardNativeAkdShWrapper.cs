/*
 * Extends the common card wrapper with SignHash, which takes the hash as a non-null string plus a
 * hash type and returns an int.
 */
using Pelneto.CezihSupport;
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public interface ICezihCardNativeAkdShWrapper : ICezihCardNativeWrapper
    {
        [UsedImplicitly]
        int SignHash([NotNull] string hash, CezihCardDataAccessLevel hashType);
    }
}
