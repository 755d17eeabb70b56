using Pelneto.HzzoWs.Properties;
using System.Reflection;

[assembly: AssemblyTitle(CytaviaHzzoWsDll.Title)]
[assembly: AssemblyVersion(CytaviaHzzoWsDll.Version)]
[assembly: AssemblyFileVersion(CytaviaHzzoWsDll.Version)]
[assembly: AssemblyInformationalVersion(CytaviaHzzoWsDll.InformationalVersion)]
