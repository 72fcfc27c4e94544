/*
 * Project kinds a C# Visual Studio project is classified as.
 */
namespace PELNEVAN.Infra.VS.AddinUtils
{
    public enum VStudioCSharpProjectType
    {
        Unknown,
        WinFormConsole,
        WebApplication,
        MVCApplication,
        WebSite
    }
}
