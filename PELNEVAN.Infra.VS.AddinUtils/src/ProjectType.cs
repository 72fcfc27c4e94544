/*
 * Groups four settable properties describing a project type, with no validation applied.
 */
namespace PELNEVAN.Infra.VS.AddinUtils
{
    public class ProjectType
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public VStudioCSharpProjectType VSType { get; set; }
        public string ResourceFolder { get; set; }
    }
}
