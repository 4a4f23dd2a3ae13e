using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

// Informationen zur Assembly
[assembly: AssemblyTitle("FenvoTo")]
[assembly: AssemblyDescription("Smartphone tools")]
[assembly: AssemblyCulture("")]

[assembly: AssemblyVersion("5.1.*")]
