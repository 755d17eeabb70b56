/*
 * Holds one constant repository key name, RunCount.
 */
namespace SyreLia.Configuration
{
    public static class SettingsRepositoryConfig
    {
        public const string RunCountKeyName = "RunCount";
    }
}
