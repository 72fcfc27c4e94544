// Stands in for VsWebSite.AssemblyReferences of VsWebSite.Interop.dll (not on NuGet): only the members the add-in utilities call.
using System.Collections;

namespace VsWebSite
{
    /// <summary>The references of a web site; enumerates AssemblyReference.</summary>
    public interface AssemblyReferences : IEnumerable
    {
        AssemblyReference AddFromGAC(string assemblyName);
        AssemblyReference AddFromFile(string path);
    }
}
