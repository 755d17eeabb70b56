using System;

namespace Pelneto.Core.Properties
{
    public static class PelnetoCoreDll
    {
        public const string BuildTechnologyName = "net48";
        public const string DeployTechnologyName = "net45";

        public const string Title = "Pelneto.Core.net48";
        public const string InternalName = "Pelneto.Core";
        public const string Description = "Core Library for .NET";
        public const string ProjectGuid = "5d953b33-1539-47e9-b600-c8bba506b55d";
        public const string Version = CytaviaVersion.Version;
        public const string InformationalVersion = CytaviaVersion.InformationalVersion;
        public const string Semver = CytaviaVersion.Semver;
#if DEBUG
        public const string AssemblyConfiguration = Pelneto.Core.Conventions.AssemblyConfigurationDebug;
#else
        public const string AssemblyConfiguration = Pelneto.Core.Conventions.AssemblyConfigurationRelease;
#endif
    }
}
