using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using assemblyVersionBase = Pelneto.CezihIk.Properties.CezihIkDll;
using fileVersionBase = Pelneto.CezihIk.Properties.CezihIkDll;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("Pelneto.CezihIk.x86.net48")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("renmevia")]
[assembly: AssemblyProduct("Pelneto.CezihIk.x86.net48")]
[assembly: AssemblyCopyright("Copyright renmevia 2021")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("e809fdff-d641-4d0e-84e0-cf2a717da9f3")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyVersion(assemblyVersionBase.Version)]
[assembly: AssemblyFileVersion(fileVersionBase.Version)]
