/*
 * Holds fixed identity strings for the program. Program passes InternalName and Guid to the
 * unhandled-exception handler at startup, and InternalName also begins the final exit log line.
 */
namespace CalraVex.Properties
{
    public static class ThisProgram
    {
        internal const string Title = "CalraVex.x86.net48";
        internal const string InternalName = "CalraVex";
        internal const string Description = "GUI for Proxy beetwen OpenErp and Cezih";
        internal const string Guid = "8BE7B872-EC57-4801-8FBD-242B98D35AA1";
        internal const string Version = "25.03.01";
        internal const string InformationalVersion = "25.03.01";
        internal const string Semver = "25.03.01+Branch.main.Sha.7ed890adc1a1856d81e26313114c3448860cb79a";
    }
}
