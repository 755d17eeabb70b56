/*
 * Holds one error code string for the shutdown-started case.
 */
using SolriVik;

namespace TaldaRio
{
    public static class RacIzvErrors
    {
        public const string ShutdownStarted = "ERR_SHUTDOWN_STARTED";
    }
}
