/*
 * Error code strings for RacIzv; the one shown marks a shutdown that has started.
 */
namespace TaldaRio
{
    public static class RacIzvErrors
    {
        public const string ShutdownStarted = "ERR_SHUTDOWN_STARTED"; // PrekidStanice
    }
}
