// Part of the Visual Studio stand-in: EnvDTE.ProjectItems of a project (one flat list of its files).
using System.IO;
using EnvDTE;

namespace DevEnv
{
    [StandsFor(typeof(ProjectItems))]
    public class ProjectItemList : ItemList
    {
        private readonly ProjectModel project;
        private readonly string folder;

        internal ProjectItemList(ProjectModel project, string folder)
        {
            this.project = project;
            this.folder = folder;
        }

        /// <summary>Adds the file where it is.</summary>
        public ProjectItemModel AddFromFile(string file)
        {
            ProjectItemModel item = new ProjectItemModel(project, Path.GetFullPath(file));
            List.Add(item);
            return item;
        }

        /// <summary>Copies the file into the project folder (unless it is there) and adds the copy.</summary>
        public ProjectItemModel AddFromFileCopy(string file)
        {
            string target = Path.Combine(folder, Path.GetFileName(file));
            if (Path.GetFullPath(file) != target)
                File.Copy(file, target);
            return AddFromFile(target);
        }
    }
}
