/*
 * Compile-time constants for response waits, sender retries and post-exception sleeps, shared
 * across the Jaldeno client code.
 */
namespace Pelneto.JaldenoClient
{
    public static class TelriViaConventions
    {
        public const int WaitBetweenResponseCheckInMs = 5000;

        public const int MaxWaitForJaldenoResponseNotSpecified = -1;

        public const int DefaultWaitForJaldenoResponse = 500;

        public const int JaldenoSenderMessageRetries = 3;

        public const int JaldenoSenderSleepAfterExceptionMs = 2000;
    }
}
