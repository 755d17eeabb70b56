/*
 * Holds a send retry count of 3 and a 2000 ms pause after exceptions.
 */
namespace Pelneto.CovidImporter
{
    public static class CovidImporterClientConventions
    {
        public const int SendMessageRetries = 3;
        public const int SleepAfterExceptionMs = 2000;
    }
}
