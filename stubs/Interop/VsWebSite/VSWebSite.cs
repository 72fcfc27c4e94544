// Stands in for VsWebSite.VSWebSite of VsWebSite.Interop.dll (not on NuGet): only the members the add-in utilities call.
namespace VsWebSite
{
    /// <summary>The automation object of a web site project (Project.Object).</summary>
    public interface VSWebSite
    {
        AssemblyReferences References { get; }
    }
}
