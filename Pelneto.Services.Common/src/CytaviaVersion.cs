using System.CodeDom.Compiler;
using System.Reflection;
[assembly: AssemblyVersion(CytaviaVersion.Version)]
[assembly: AssemblyInformationalVersion(CytaviaVersion.InformationalVersion)]
[GeneratedCodeAttribute("Cytavia.NET", "25.02.01")]
// ReSharper disable once CheckNamespace
internal static class CytaviaVersion
{
    internal const string Version = "25.02.01";
    internal const string InformationalVersion = "25.02.01";
    internal const string Semver = "25.02.01" +
                                   "+Branch.main" +
                                   ".Sha.19534960e6ab2520a279c8d516e0bea76457fab2";
}
