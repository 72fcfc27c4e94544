// Part of the Visual Studio stand-in: EnvDTE.ProjectItems of a project or of one of its folders.
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        /// <summary>The files of this list and of its folders, folders left out.</summary>
        internal IEnumerable<ProjectItemModel> Files
        {
            get { return List.Cast<ProjectItemModel>().SelectMany(i => i.ProjectItems == null ? new[] { i } : i.ProjectItems.Files); }
        }

        /// <summary>Adds the file where it is.</summary>
        public ProjectItemModel AddFromFile(string file)
        {
            ProjectItemModel item = new ProjectItemModel(project, this, Path.GetFullPath(file));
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

        /// <summary>Creates the folder on disk (kind aside) and adds it with its own items.</summary>
        public ProjectItemModel AddFolder(string name, string kind)
        {
            ProjectItemModel item = AddFromFile(Directory.CreateDirectory(Path.Combine(folder, name)).FullName);
            item.ProjectItems = new ProjectItemList(project, item.FileNames(0));
            return item;
        }
    }
}
