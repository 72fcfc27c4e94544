using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("PELNEVAN Code Search")]
[assembly: ComVisible(false)]
// The add-in version sent to the service at login (EnvironmentInfo.AddInVersion).
[assembly: AssemblyVersion("1.0.0.0")]
