// Part of the Visual Studio stand-in: EnvDTE.Project, a C# (or VB) project read from its project file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EnvDTE;

namespace DevEnv
{
    /// <summary>
    /// Reads the project file's XML once, in the constructor: Compile items become nested folder
    /// and file items, and References become reference models. The code model is rebuilt from those
    /// files on each read.
    /// </summary>
    [StandsFor(typeof(Project))]
    public class ProjectModel
    {
        internal const string CSharpKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
        internal const string VBKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
        private readonly bool vb;

        /// <summary>Reads RootNamespace, the Compile items (all code files below the folder when none) under their folders and the References.</summary>
        internal ProjectModel(DteModel app, string path)
        {
            DTE = app;
            FullName = System.IO.Path.GetFullPath(path);
            vb = path.EndsWith(".vbproj");
            string dir = System.IO.Path.GetDirectoryName(FullName);
            XDocument x = XDocument.Load(FullName);
            Func<string, IEnumerable<XElement>> all = n => x.Descendants().Where(e => e.Name.LocalName == n);
            Func<string, string> full = p => System.IO.Path.Combine(dir, p.Replace('\\', '/'));
            ProjectItems = new ProjectItemList(this, dir);
            IEnumerable<string> files = all("Compile").Select(e => full(e.Attribute("Include").Value)).ToList();
            if (!files.Any())
                files = Directory.GetFiles(dir, vb ? "*.vb" : "*.cs", SearchOption.AllDirectories).Where(f => !f.Contains("/obj/") && !f.Contains("/bin/"));
            foreach (string f in files)
            {
                // Folder\File.cs is listed under the folder's item.
                ProjectItemList items = ProjectItems;
                foreach (string d in Path.GetDirectoryName(f).Substring(dir.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                    items = ((ProjectItemModel)items.List.Find(i => ((ProjectItemModel)i).Name == d) ?? items.AddFolder(d, null)).ProjectItems;
                items.AddFromFile(f);
            }
            Object = new VSProjectModel();
            foreach (XElement r in all("Reference"))
            {
                XElement hint = r.Elements().FirstOrDefault(e => e.Name.LocalName == "HintPath");
                Object.References.List.Add(ReferenceModel.Resolve(r.Attribute("Include").Value, hint == null ? null : full(hint.Value), false));
            }
            // Only FullPath and RootNamespace are set, unlike Visual Studio, whose
            // Project.Properties holds many more.
            Properties = new ItemList();
            Properties.List.Add(new PropertyModel("FullPath", dir + System.IO.Path.DirectorySeparatorChar));
            Properties.List.Add(new PropertyModel("RootNamespace", all("RootNamespace").Select(e => e.Value).FirstOrDefault() ?? Name));
        }

        internal DteModel DTE { get; private set; }
        public string Name { get { return System.IO.Path.GetFileNameWithoutExtension(FullName); } }
        public string FullName { get; private set; }
        public string Kind { get { return vb ? VBKind : CSharpKind; } }
        public ProjectItemList ProjectItems { get; private set; }
        public ItemList Properties { get; private set; }
        /// <summary>The VSLangProj.VSProject of the project.</summary>
        public VSProjectModel Object { get; private set; }

        public CodeModelInfo CodeModel
        {
            get { return new CodeModelInfo(vb ? CodeModelInfo.VB : CodeModelInfo.CSharp, ProjectItems.Files.Select(i => i.Doc).ToArray()); }
        }
    }
}
