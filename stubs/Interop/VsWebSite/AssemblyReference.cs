// Stands in for VsWebSite.AssemblyReference of VsWebSite.Interop.dll (not on NuGet): only the members the add-in utilities call.
namespace VsWebSite
{
    /// <summary>One reference of a web site.</summary>
    public interface AssemblyReference
    {
        string FullPath { get; }
        string Name { get; }
        string StrongName { get; }
    }
}
