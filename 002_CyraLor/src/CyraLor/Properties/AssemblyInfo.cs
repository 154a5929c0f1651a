using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("CyraLor")]
[assembly: AssemblyProduct("CyraLor")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("Security.Tests")]
