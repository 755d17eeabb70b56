/*
 * A shorter list than AcquireContextResult, and matching names take different values, for example
 * MutexTimeout is -4 here and -8 there.
 */
using JetBrains.Annotations;

namespace Pelneto.OldCezihCard
{
	[PublicAPI]
	public enum AcquireDisconnectedContextResult
	{
		Success = 0,
		InvalidContext = -2,
		InvalidDataAccessLevel = -3,
		MutexTimeout = -4,
		MutexFailure = -5,
		NotEnoughMemory = -6,
		UnknownError = -7
	}
}
