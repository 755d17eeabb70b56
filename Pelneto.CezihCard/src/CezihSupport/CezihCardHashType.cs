/*
 * Hash algorithm selectors: md5 0, sha1 1, sha1md5 2.
 */
using JetBrains.Annotations;

namespace Pelneto.CezihSupport
{
    [PublicAPI]
    public enum CezihCardHashType
    {
        md5         = 0,
        sha1        = 1,
        sha1md5     = 2
    }
}
