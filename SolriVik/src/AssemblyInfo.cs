using System;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;

[assembly: AssemblyTitle(SolriVik.Properties.ThisProgram.Title)]
[assembly: AssemblyDescription("")]
[assembly: AssemblyCompany("Example Software")]
[assembly: AssemblyProduct(SolriVik.Properties.ThisProgram.Title)]
[assembly: AssemblyCopyright("Copyright (c) Example Software 1997-2025")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: NeutralResourcesLanguage("en")]
#if DEBUG
[assembly: AssemblyConfiguration("Debug")]
#else
[assembly: AssemblyConfiguration("Release")]
#endif
[assembly: ComVisible(false)]
[assembly: CLSCompliant(false)]
[assembly: Guid(SolriVik.Properties.ThisProgram.Guid)]
[assembly: AssemblyVersion(SolriVik.Properties.ThisProgram.Version)]
[assembly: AssemblyInformationalVersion(SolriVik.Properties.ThisProgram.InformationalVersion)]
[assembly: AssemblyMetadata("Semver", SolriVik.Properties.ThisProgram.Semver)]
