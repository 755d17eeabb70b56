/*
 * Codes for releasing a context: 0 for success, otherwise context or mutex failures.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum ReleaseContextResult
    {
        success = 0,
	    invalidAKDSHCardContext = -2,
	    mutexTimeout = -3,
	    mutexFailure = -4
    }
}
