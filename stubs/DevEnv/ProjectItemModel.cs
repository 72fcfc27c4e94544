// Part of the Visual Studio stand-in: EnvDTE.ProjectItem, one file or folder of a project.
using EnvDTE;

namespace DevEnv
{
    [StandsFor(typeof(ProjectItem))]
    public class ProjectItemModel
    {
        private readonly ProjectItemList parent;
        private readonly string path;

        internal ProjectItemModel(ProjectModel project, ProjectItemList parent, string path)
        {
            ContainingProject = project;
            this.parent = parent;
            this.path = path;
        }

        public ProjectModel ContainingProject { get; private set; }
        public string Name { get { return System.IO.Path.GetFileName(path); } }
        public string FileNames(short index) { return path; }
        /// <summary>A folder's items; null for a file.</summary>
        public ProjectItemList ProjectItems { get; internal set; }

        /// <summary>The file's buffer (read when first asked for).</summary>
        internal DocumentModel Doc { get { return ContainingProject.DTE.DocumentFor(path); } }

        /// <summary>C# and VB files have a code model, other files none.</summary>
        public CodeModelInfo FileCodeModel
        {
            get
            {
                if (path.EndsWith(".cs")) return new CodeModelInfo(CodeModelInfo.CSharp, Doc);
                if (path.EndsWith(".vb")) return new CodeModelInfo(CodeModelInfo.VB, Doc);
                return null;
            }
        }

        /// <summary>Removes the item from the project and deletes its file or folder.</summary>
        public void Delete()
        {
            parent.List.Remove(this);
            if (ProjectItems == null) System.IO.File.Delete(path);
            else System.IO.Directory.Delete(path, true);
        }
    }
}
