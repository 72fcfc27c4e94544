/*
 * Wraps the Visual Studio automation model (EnvDTE, VSLangProj, VsWebSite) in static helpers that
 * an add-in calls to inspect the loaded solution, change a project's items and references, and act
 * on the active editor. A project counts as supported when its code-model language is in a GUID
 * list and one of its Kind GUIDs is in a project-type table; the solution-level and active-project
 * checks both go through that single test. The item helpers walk a list of folder names from the
 * project root down to the target collection before they add or delete. The editor helpers read
 * the active document's selection through GetTextSelection, and CreateClassFromSelection chains
 * them: it finds the class under the selection, writes it to a new file, adds that file to the
 * project, opens, formats and sorts it, and then deletes the original text. Many helpers swallow
 * exceptions, so failures show up only as false, null or an empty string.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;
using System.Windows.Forms;
using VSLangProj;
using System.IO;
using VsWebSite;
using System.Collections;

namespace PELNEVAN.Infra.VS.AddinUtils
{
    /// <summary>
    /// Has no fields and every member is static, so callers pass the DTE2 or Project into each call
    /// and no state carries over between calls.
    /// </summary>
    public static class VStudioHelpers
    {

        /// <summary>
        /// Return all project type supported by the addin
        /// </summary>
        public static List<ProjectType> GetSupportedProjectTypes() {
            // A new list is built on each call, so a ProjectType handed out by IsSupportedProject
            // is its own instance; its ResourceFolder is empty for the Web Site entry. Ids are
            // matched case-insensitively, which matters because the MVC entry is written in lower
            // case.
            return new List<ProjectType>() { 
                new ProjectType() { VSType = VStudioCSharpProjectType.WinFormConsole, Name = "C# Winform / Console " , Id = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", ResourceFolder = "Properties"},
                new ProjectType() { VSType = VStudioCSharpProjectType.WebApplication, Name = "C# Web Application Project Templates" , Id = "{349C5853-65DF-11DA-9384-00065B846F21}", ResourceFolder ="App_GlobalResources"},
                new ProjectType() { VSType = VStudioCSharpProjectType.MVCApplication, Name = "C# Web MVC Project Templates" , Id = "{603c0e0c-db56-11dc-be95-000d561079b0}", ResourceFolder ="App_GlobalResources"},
                new ProjectType() { VSType = VStudioCSharpProjectType.WebSite, Name = "Web Site" , Id = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}", ResourceFolder =""},
            };
        }

        /// <summary>
        /// Return all file types supported by the addin
        /// </summary>
        public static List<string> GetSupportedCodeModels() {
            // These are the two language GUIDs that GuessCodeLanguage labels C# and Visual Basic
            // .NET. IsSupportedProject uses this list as a first filter before it looks at the
            // project's Kind at all.
            return new List<string>() { "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}", "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}", };
        }

        // Determine whether the selected project type is supported
        public static bool IsSupportedProject(Project p, out ProjectType ProjectTypeFound) {
            // The result stays false and the out value stays null unless a Kind GUID matches. So a
            // null project, a missing code model or an unlisted language all give (false, null).
            bool match = false;
            ProjectTypeFound = null;
            if (p == null) return match;
            List<string> supportedCodeModels = GetSupportedCodeModels();
            // CodeModel and Language are both null-checked before IndexOf, so projects that expose
            // no code model are rejected here instead of throwing.
            if (p.CodeModel != null && p.CodeModel.Language != null && supportedCodeModels.IndexOf(p.CodeModel.Language) >= 0) {    //only on Visual Studio code model, ie not WSP.
                string projectKind = p.Kind; // Properties: GUID
                if (!String.IsNullOrEmpty(projectKind) ) {
                    // Kind can hold several GUIDs joined by ';'. For example "A;B" becomes
                    // ["A","B"], and each one is tried against the table in that order.
                    string[] types = projectKind.Split(';'); // Kind contains ';' if more than one type.
                    if (types.Length == 0) types = new string[] { projectKind }; // set in a single item in the array
                    //check if the list of available project types.
                    List<ProjectType> availableTypes = GetSupportedProjectTypes();
                    ProjectType theType;
                    for (int i = 0; i < types.Length; i++) {   // each projecttype exists in the Project Kind property
                        // The ignore-case flag lets a Kind written in upper case still match the
                        // lower-case MVC id.
                        theType = availableTypes.Find(delegate(ProjectType inP) { return 0 == String.Compare(inP.Id, types[i], true); });
                        if (theType != null) {
                            ProjectTypeFound = theType;
                            match = true; // match found!
                            // The first GUID in Kind that matches wins, and the GUIDs after it are
                            // not examined.
                            break;
                        }
                    }
                }
            }
            return match;
        }

        /// <summary>
        /// Only checks that the DTE object and its Solution property are non-null; it does not look
        /// at how many projects the solution holds.
        /// </summary>
        public static bool isSolutionLoaded(DTE2 _applicationObject) {
            bool match = false;
            if (_applicationObject != null && _applicationObject.Solution != null) {
                match = true;
            }
            return match;
        }

        /// <summary>
        /// Returns true at the first project that passes IsSupportedProject; the matched
        /// ProjectType is thrown away.
        /// </summary>
        public static bool SolutionHasSupportedProjects(DTE2 _applicationObject) {
            bool found = false;
            if (isSolutionLoaded(_applicationObject)) {
                Projects projects = _applicationObject.Solution.Projects;
                if(projects!=null){
                    foreach (Project p in projects) {
                        ProjectType pts;
                        if (IsSupportedProject(p, out pts)) {
                            found = true;
                            break;

                        }
                    }

                }

            }
            return found;

        }

        /// <summary>
        /// ActiveSolutionProjects is treated as an array, and its first element is taken as the
        /// active project. An empty array, a failed cast or an exception from the property all give
        /// null.
        /// </summary>
        public static Project GetActiveProject(DTE2 _applicationObject) {
            Project proj = null;
            if (isSolutionLoaded(_applicationObject)) {
                Array array = null;
                try {
                    array = (Array)_applicationObject.ActiveSolutionProjects;
                    if (array != null && array.Length > 0)
                        proj = (Project)array.GetValue(0);
                }
                catch { }
            }
            return proj;
        }

        /// <summary>
        /// Returns false when there is no active project; the matched type is not passed back to
        /// the caller.
        /// </summary>
        public static bool IsActiveProjectSupported(DTE2 _applicationObject) {
            bool match = false;
            ProjectType pts = null;
            Project proj = GetActiveProject(_applicationObject);
            if (proj != null)
                match = IsSupportedProject(proj, out pts);

            return match;
        }

        /// <summary>
        /// Returns the folder part of the project's FullName. It gives an empty string for a null
        /// project, or when GetDirectoryName throws on an empty or invalid path.
        /// </summary>
        public static String GetProjectPath(Project p) {
            String projPath = String.Empty;
            if (p == null) return projPath;
            // Converts from FileName to a local path.
            try {
                projPath = Path.GetDirectoryName(p.FullName);
            }
            catch { }
            return projPath;
        }

        private static void IterateProjects(DTE2 _applicationObject) {
            Projects projects = _applicationObject.Solution.Projects;

            if (projects.Count > 0) {
                List<Project> loadedProjects = new List<Project>(projects.Count);

                foreach (Project p in projects) {
                    if (HasProperty(p.Properties, "FullPath")) // This indicates a loaded project.
                        loadedProjects.Add(p);
                }
            }
        }

        /// <summary>
        /// A linear scan with an exact, case-sensitive name match. Null Properties and null entries
        /// give false.
        /// </summary>
        private static bool HasProperty(Properties properties, string propertyName) {
            if (properties != null) {
                foreach (Property property in properties) {
                    if (property != null && property.Name == propertyName)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes the first project of the solution, since automation collections start at index 1,
        /// and adds an item named MyNewClass built from a template.
        /// </summary>
        private static void createProjectItem(DTE2 dte) {
            Solution2 soln = (Solution2)dte.Solution;
            // get a refrence to a project that you wish to add a new project item to.
            Project prj = soln.Projects.Item(1);
            // Get the directory of a Project item template.
            // Here are a few examples:

            // Class.zip   CSharp
            // Class.zip   VisualBasic
            // Interface.zip   CSharp
            // Interface.zip   VisualBasic

            ProjectItem newItem;

            // Solution2 turns the template name and language key into a template path, and
            // AddFromTemplate consumes that path.
            String sItemTemplate = soln.GetProjectItemTemplate("Class.zip", "vbproj");
            newItem = prj.ProjectItems.AddFromTemplate(sItemTemplate, "MyNewClass");
        }

        // http://msdn2.microsoft.com/en-us/library/ms228740(VS.80).aspx
        public static void AddFromFile(Project project, List<string> path, string file, bool copy) {
            // path lists folder names from the project root downward, and each step looks up the
            // next level by name. For example {"Installer","Wix"} ends in Installer\Wix, while an
            // empty list stays at the project root.
            ProjectItems curProjectItems = project.ProjectItems;
            for (int i = 0; i < path.Count; i++) {
                curProjectItems = curProjectItems.Item(path[i]).ProjectItems;
            }
            // With copy set, AddFromFileCopy copies the file into the folder's directory;
            // otherwise AddFromFile adds the file from where it already is.
            if (copy) {
                curProjectItems.AddFromFileCopy(file);
            }
            else {
                curProjectItems.AddFromFile(file);
            }
        }

        /// <summary>
        /// Walks the same folder chain as AddFromFile, then creates NewFolder as a physical folder
        /// inside the last collection reached.
        /// </summary>
        public static void AddFolder(Project project, String NewFolder, List<string> path) {
            ProjectItems curProjectItems = project.ProjectItems;
            for (int i = 0; i < path.Count; i++) {
                curProjectItems = curProjectItems.Item(path[i]).ProjectItems;
            }
            curProjectItems.AddFolder(NewFolder, EnvDTE.Constants.vsProjectItemKindPhysicalFolder);
        }

        /// <summary>
        /// Walks the same folder chain, then calls Delete on the item with the given name in the
        /// final collection.
        /// </summary>
        public static void DeleteFileOrFolder(Project project, List<string> path, string item) {
            ProjectItems curProjectItems = project.ProjectItems;
            for (int i = 0; i < path.Count; i++) {
                curProjectItems = curProjectItems.Item(path[i]).ProjectItems;
            }
            curProjectItems.Item(item).Delete();
        }

        /// <summary>
        /// Both this method and Directory look up one project property by name and return its value
        /// as text, with no fallback value.
        /// </summary>
        public static string GetRootNameSpace(Project project) {
            return project.Properties.Item("RootNamespace").Value.ToString();
        }

        /// <summary>
        /// FullPath is also the property that HasProperty treats as the sign of a loaded project.
        /// </summary>
        public static string Directory(Project project) {
            return project.Properties.Item("FullPath").Value.ToString();
        }

        /// <summary>
        /// Returns (name, locator) pairs for the two project object models it knows: VSProject for
        /// regular projects and VSWebSite for web sites. Any other model throws.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetReferences(Project project) {
            if (project.Object is VSProject) {
                VSProject vsProject = (VSProject)project.Object;
                List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();                
                foreach (Reference reference in vsProject.References) {
                    if (reference.StrongName)
                        list.Add(new KeyValuePair<string, string>(reference.Identity, reference.Identity + ", Version=" + reference.Version + ", Culture=" + (String.IsNullOrEmpty(reference.Culture) ? "neutral" : reference.Culture) + ", PublicKeyToken=" + reference.PublicKeyToken));
                    else
                        list.Add(new KeyValuePair<string, string>(reference.Identity, reference.Path));
                }
                return list;
            }
            else if (project.Object is VsWebSite.VSWebSite) {
                VsWebSite.VSWebSite vsProject = (VsWebSite.VSWebSite)project.Object;
                List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
                // For web sites, a ".refresh" file next to the referenced assembly is read whole
                // and trimmed, and its text becomes the value of the pair.
                foreach (AssemblyReference reference in vsProject.References) {
                    string refStr = "";
                    //my attempt to get the strongName of a file
                    if (reference.FullPath != "") {
                        FileInfo file = new FileInfo(reference.FullPath + ".refresh");
                        if (file.Exists) {
                            using (FileStream stream = file.OpenRead()) {
                                using (StreamReader sr = new StreamReader(stream)) {
                                    refStr = sr.ReadToEnd().Trim();
                                }
                            }

                        }
                    }
                    // When there is no .refresh file or its text is empty, the reference's
                    // StrongName property is used as the value.
                    if (refStr == "") {


                        list.Add( new KeyValuePair<string,string>(reference.Name, reference.StrongName)); // may not a strong name actually atm.
                    }
                    else {
                        list.Add(new KeyValuePair<string, string>(reference.Name, refStr));
                    }
                }
                return list;
            }
            else {
                throw new Exception("Currently, system is only set up to do references for normal projects.");
            }
        }

        /// <summary>
        /// A browseUrl that starts with the identity is treated as an identity string and leaves
        /// strName empty. For example identity "System.Web" with "System.Web, Version=..." stays an
        /// identity, while "C:\lib\X.dll" sets strName to that path.
        /// </summary>
        public static void AddReference(Project project, string referenceStrIdentity, string browseUrl) {
//            http://www.asp.net/forums/showpost.aspx?tabindex=1&postid=1098105
            string strName = "";
            if (!browseUrl.StartsWith(referenceStrIdentity)) {
                strName = browseUrl;                
            }
            if (project.Object is VSProject) {
                VSProject vsProject = (VSProject)project.Object;  
                Reference refer = null;
                try {
                    // An exception from Find is treated the same as "not found", so the add still
                    // goes ahead.
                    refer = vsProject.References.Find(referenceStrIdentity);
                }
                catch (Exception ex)  {
                }
                if (refer == null) {

                    // The string added is browseUrl in both branches, because strName is either
                    // empty or equal to browseUrl.
                    if (strName == "")
                        vsProject.References.Add(browseUrl);
                    else
                        vsProject.References.Add(strName);
                }
                else {
                    // A reference that already exists raises an exception instead of being skipped
                    // quietly.
                    throw new Exception("Reference already exists.");
                    
                }
            }
            else if (project.Object is VsWebSite.VSWebSite) {
                VsWebSite.VSWebSite vsProject = (VsWebSite.VSWebSite)project.Object;
                VsWebSite.AssemblyReference refer = null;  
                
                try {
                    // Web site references are matched by an exact, case-sensitive Name while
                    // enumerating, and any exception during the enumeration is swallowed.
                    foreach (VsWebSite.AssemblyReference reRef in vsProject.References) {
                        if (reRef.Name == referenceStrIdentity) {
                            refer = reRef;
                            break;
                        }
                    }
                }
                catch (Exception ex)  {
                }
                if (refer == null) {
                    // The identity form is resolved with AddFromGAC, and the path form is added
                    // with AddFromFile.
                    if (strName == "")
                        vsProject.References.AddFromGAC(browseUrl);
                    else
                        vsProject.References.AddFromFile(strName);
                }
                else {
                    throw new Exception("Reference already exists.");
                    
                }
            }
            else {
                throw new Exception("Currently, system is only set up to do references for normal projects.");
            }
        }


        /// <summary>
        /// Inserts only when a selection exists and is empty, meaning just a caret; with text
        /// selected nothing happens. After inserting, it formats the whole active document, and any
        /// error is swallowed.
        /// </summary>
        public static void InsertCode(DTE2 dte, string code) {
            try {
                TextSelection ts = VStudioHelpers.GetTextSelection(dte);
                if (ts != null && ts.IsEmpty) {
                    // The enum flag is converted because Insert takes its options as an int.
                    ts.Insert(code, Convert.ToInt32(vsInsertFlags.vsInsertFlagsInsertAtEnd));
                    FormatActiveDocumet(dte);
                }
            }
            catch (Exception ex) {
            }
        }


        /// <summary>
        /// True means the File.OpenFile command ran without throwing. A null or empty path gives
        /// false without running any command.
        /// </summary>
        public static bool OpenDocument(DTE2 dte, String filePath) {
            try {
                if (!String.IsNullOrEmpty(filePath)) {
                    dte.ExecuteCommand("File.OpenFile", filePath);
                    return true;
                }
            }
            catch (Exception ex) {
            }
            return false;
        }
        /// <summary>
        /// Activating the document first makes Edit.FormatDocument apply to it. With no active
        /// document the exception is swallowed.
        /// </summary>
        public static void FormatActiveDocumet(DTE2 dte) {
            try {
                dte.ActiveDocument.Activate();
                dte.ExecuteCommand("Edit.FormatDocument", "");
            }
            catch (Exception ex) {
            }
        }
        /// <summary>
        /// Runs Edit.RemoveAndSort on whatever document is active at that moment.
        /// </summary>
        public static void RemoveAndSort(DTE2 dte) {
            try {
                dte.ExecuteCommand("Edit.RemoveAndSort", "");
            }
            catch (Exception ex) {
            }
        }

        public static void RemoveAndSortUsing(DTE2 dte) {
            RemoveAndSortUsing(dte, null);
        }

        /// <summary>
        /// With a path, the file is opened first so that it becomes the active target of the sort.
        /// If opening fails, the method returns so that some other document is not sorted by
        /// mistake. A null path sorts the current document.
        /// </summary>
        public static void RemoveAndSortUsing(DTE2 dte, String filePath) {
            try {
                if (filePath != null) {
                    if (!VStudioHelpers.OpenDocument(dte, filePath)) {
                        return;
                    }
                }
                RemoveAndSort(dte);
            }
            catch (Exception ex) {
            }
        }

        /// <summary>
        /// Works only on the active project when it is a regular VSProject. It gathers code items
        /// recursively through GetFiles, then opens each one's first file and sorts its usings in
        /// turn.
        /// </summary>
        public static void RemoveAndSortUsingForAll(DTE2 dte) {
            try {
                foreach (Object selectedItem in dte.SelectedItems) {
                }

                Project project = GetActiveProject(dte);
                if (project != null && project.Object is VSProject) {
                    VSProject proj = (VSProject)project.Object;
                    if (proj != null && proj.Project != null && proj.Project.CodeModel != null && proj.Project.CodeModel.CodeElements != null) {
                    }

                    List<ProjectItem> projectItems = new List<ProjectItem>();
                    foreach (Object item in proj.Project.ProjectItems) {
                        if (item is ProjectItem) {
                            ProjectItem item2 = (ProjectItem)item;
                            GetFiles(projectItems, (ProjectItem)item);
                        }
                    }
                    if (projectItems.Count > 0) {
                        foreach (ProjectItem item in projectItems) {
                            // Items that report no files are skipped, and only the first file name
                            // of each item is passed on.
                            if (item.FileCount > 0) {
                                VStudioHelpers.RemoveAndSortUsing(dte, item.get_FileNames(0));
                            }
                        }
                    }
                }

            }
            catch (Exception ex) {
            }
        }

        /// <summary>
        /// The decision rests on FileCodeModel.Language. By the mapping in GuessCodeLanguage, C#,
        /// Visual Basic .NET, Visual C++ and Managed C++ return true. J# shows a message box and
        /// returns false, and any other value returns false.
        /// </summary>
        private static bool IsCodeFile(ProjectItem currentItem) {
            if (currentItem != null && currentItem.FileCodeModel != null && currentItem.FileCodeModel.Language != null) {
                string language = currentItem.FileCodeModel.Language;
                switch (language) {
                    case "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}":
                        return true;
                    case "{E6FDF8BF-F3D1-11D4-8576-0002A516ECE8}":
                        MessageBox.Show("Visual J#");
                        break;
                    case "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}":
                        return true;
                    case "{B5E9BD32-6D3E-4B5D-925E-8A43B79820B4}":
                    case "{B5E9BD36-6D3E-4B5D-925E-8A43B79820B4}":
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Depth-first, with a parent added before its children. Items that are not code files,
        /// such as folders, are still searched, so nested code files are found.
        /// </summary>
        private static void GetFiles(List<ProjectItem> projectItems, ProjectItem item) {
            if (item == null) return;
            if (IsCodeFile(item)) {
                projectItems.Add(item);
            }
            if (item.ProjectItems == null) return;
            foreach (ProjectItem item2 in item.ProjectItems) {
                GetFiles(projectItems, item2);
            }
        }




        /// <summary>
        /// These two methods recurse through a code model: namespaces and types into their members,
        /// functions into their parameters. Other element kinds end the recursion, and nothing is
        /// produced from the elements visited.
        /// </summary>
        private static void ShowCodeElements(CodeElements colCodeElements) {
            if (colCodeElements != null) {
                foreach (CodeElement objCodeElement in colCodeElements) {
                    ShowCodeElement(objCodeElement);
                }
            }
        }


        private static void ShowCodeElement(CodeElement objCodeElement) {
            if (objCodeElement is CodeNamespace) {
                CodeNamespace objCodeNamespace = (CodeNamespace)objCodeElement;
                ShowCodeElements(objCodeNamespace.Members);
            }
            else if (objCodeElement is CodeType) {
                CodeType objCodeType = (CodeType)objCodeElement;
                ShowCodeElements(objCodeType.Members);
            }
            else if (objCodeElement is CodeFunction) {
                CodeFunction objCodeFunction = (CodeFunction)objCodeElement;
                ShowCodeElements(objCodeFunction.Parameters);
            }
        }



        /// <summary>
        /// First looks for an already open document with the same path and at least one window, and
        /// activates it. Otherwise it opens the file from disk in the Text view. It returns false
        /// when the file is missing or the open throws.
        /// </summary>
        public static bool TryOpenDocument(DTE2 application, String path) {
            // try to find it.
            foreach (Document doc in application.Documents) {
                // String.Compare here is case-sensitive, so the same path in different casing is
                // not matched and is opened again from disk.
                if (String.Compare(doc.FullName, path) == 0) {
                    if (doc.Windows.Count > 0) {
                        doc.Activate();
                        return true;
                    }
                }
            }
            if (System.IO.File.Exists(path)) {
                try {
                    application.Documents.Open(path, "Text", false);
                    return true;
                }
                catch {
                }
            }
            return false;
        }



        /// <summary>
        /// Needs an active project, an active document and a non-empty selection whose top line is
        /// a class's start line. All errors are swallowed, and the original text is deleted only
        /// after every step before it has succeeded.
        /// </summary>
        public static void CreateClassFromSelection(DTE2 dte) {
            try {

                Project project = GetActiveProject(dte);

                if (project != null && dte.ActiveDocument!=null) {
                    TextSelection sel = VStudioHelpers.GetTextSelection(dte);
                    if (sel != null && !sel.IsEmpty) {
                        if (dte.ActiveDocument.ProjectItem != null && dte.ActiveDocument.ProjectItem.FileCodeModel != null && dte.ActiveDocument.ProjectItem.FileCodeModel.CodeElements != null) {
                            CodeElement vsClass = VStudioHelpers.GetTextSelectionClass(dte);
                            String namespaceLine = ""; // saving namespace
                            String usingLines = ""; // saving other using statement
                            if (vsClass != null) {
                                sel.MoveToPoint(vsClass.StartPoint, false);
                                sel.StartOfLine(vsStartOfLineOptions.vsStartOfLineOptionsFirstColumn, false);
                                sel.LineDown(true, vsClass.EndPoint.Line - vsClass.StartPoint.Line+1);


                            // Only top-level elements are scanned. The last namespace found
                            // supplies namespaceLine, and each using or import statement is added
                            // on its own line.
                            foreach (CodeElement ce in dte.ActiveDocument.ProjectItem.FileCodeModel.CodeElements) {
                                if (ce.Kind == vsCMElement.vsCMElementNamespace) {
                                    namespaceLine = VStudioHelpers.GetCodeElementFirstLineText(ce);
                                }
                                else if (ce.Kind == vsCMElement.vsCMElementUsingStmt || ce.Kind== vsCMElement.vsCMElementImportStmt) {
                                    usingLines += GetCodeElementText(ce) + System.Environment.NewLine;

                                }
                            }
                            // The new file text is laid out in order: the using lines, a blank
                            // line, the first line of the namespace with an opening brace, the
                            // class text, and then a closing brace. The braces are added only when
                            // a namespace line was found; a brace that ends that line already is
                            // trimmed off first, so only one opening brace is written.
                            String classFileText = usingLines + System.Environment.NewLine + 
                                (!String.IsNullOrEmpty(namespaceLine) ? namespaceLine.TrimEnd(' ', '\t', '\r', '\n', '{') +" { " : "")+ System.Environment.NewLine + 
                                
                                GetCodeElementText(vsClass) + System.Environment.NewLine + (!String.IsNullOrEmpty(namespaceLine) ? " } " : "")+ System.Environment.NewLine;

                            // The new file reuses the current file's extension, so a class Foo
                            // taken from a .cs file becomes Foo.cs.
                            FileInfo currFile = new  FileInfo(dte.ActiveDocument.FullName);

                            String bestExtension = currFile == null ? "" : currFile.Extension;
                            FileInfo projectfile = new FileInfo( project.FullName );
                            // Folder names from the project directory down to the current file's
                            // directory; AddFromFile later uses them to place the new file in the
                            // same project folder.
                            string[] path = GetDeltaPath(projectfile.Directory.FullName, currFile.Directory.FullName);

                            FileInfo curSelectedFile = new FileInfo( vsClass.ProjectItem.get_FileNames(0) );
                            String classFilepath = Path.Combine(dte.ActiveDocument.Path, vsClass.Name + bestExtension);
                            int i = 1;
                            while (classFilepath != "" && System.IO.File.Exists(classFilepath)) {

                                classFilepath = Path.Combine(dte.ActiveDocument.Path, vsClass.Name + (i++) + bestExtension);
                            }

                            // Missing directories are created first. FileMode.Create then writes a
                            // new file, since the loop above picked a name that does not exist.
                            VStudioHelpers.EnsurePathExist(new System.IO.FileInfo( classFilepath));
                            FileStream fs = new FileStream(classFilepath, FileMode.Create);
                            StreamWriter writer = new StreamWriter(fs);
                            writer.WriteLine(classFileText);
                            writer.Flush();
                            fs.Close();

                            
                            List<string> foldernames = new List<string>();
                            if (path.Length > 0) {
                                foldernames.AddRange(path); // {installer, wix, code} all folder that are required
                            }

                            // copy is true, so the file goes through AddFromFileCopy into the
                            // folder reached through foldernames. The new file is then opened,
                            // formatted and has its usings sorted.
                            AddFromFile(project, foldernames, classFilepath, true);
                            OpenDocument(dte, classFilepath);
                            FormatActiveDocumet(dte);
                            RemoveAndSortUsing(dte, classFilepath);
                                // sel still belongs to the original document, so this removes the
                                // class lines there once the new file is in the project.
                                sel.Delete();
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
            }
        }

        private static string[] GetDeltaPath(string source, string dest) {
            // Both paths are lower-cased, and the project directory is removed from the file's
            // directory. For example "C:\Proj" and "C:\Proj\Installer\Wix" leave "\installer\wix",
            // which gives {"installer","wix"}.
            string part = dest.ToLower().Replace(source.ToLower(), "");
            // Empty entries are removed, so the leading separator and a dest equal to source
            // produce no folder names. An empty array means the project root. Mono's paths
            // use "/", so that separator splits too.
            return part.Split(new string[] { "\\", "/" }, StringSplitOptions.RemoveEmptyEntries);
        }


        /// <summary>
        /// Collects the chain from the file's folder up to the root, then creates the missing ones
        /// from the root down so that each parent exists before its child. For C:\a\b\c.cs the list
        /// is [C:\a\b, C:\a, C:\] and it is handled in reverse.
        /// </summary>
        private static void EnsurePathExist(FileInfo filePath) {
            if (filePath != null) {
                List<DirectoryInfo> directories = new List<DirectoryInfo>();
                for (DirectoryInfo curDir = filePath.Directory; curDir != null; curDir = curDir.Parent) {
                    directories.Add(curDir);
                }
                int i;
                for (i = directories.Count - 1; i >= 0; i--) {
                    if (!directories[i].Exists) {
                        directories[i].Create();
                    }
                }
            }
        }



        /// <summary>
        /// Returns the first class, nested classes included and in EnumClassEelemets order, whose
        /// start line equals the selection's top line. It returns null when no document is active,
        /// the selection is empty, or no class starts on that line.
        /// </summary>
        public static CodeElement GetTextSelectionClass(DTE2 dte) {
            if (dte.ActiveDocument != null) {
                TextSelection selTxt = VStudioHelpers.GetTextSelection(dte);
                if (selTxt != null && !selTxt.IsEmpty) {
                    if (dte.ActiveDocument.ProjectItem != null && dte.ActiveDocument.ProjectItem.FileCodeModel != null && dte.ActiveDocument.ProjectItem.FileCodeModel.CodeElements != null) {
                        foreach (CodeElement ce in EnumClassEelemets(dte.ActiveDocument.ProjectItem.FileCodeModel.CodeElements)) {
                            if (ce.Kind == vsCMElement.vsCMElementClass) {
                                // test CSharp selection...
                                if (selTxt.TopPoint.Line == ce.StartPoint.Line) {
                                    return ce;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Applies the same line test as GetTextSelectionClass but returns only whether a class
        /// matched.
        /// </summary>
        public static bool IsTextSelectionIsClass(DTE2 dte) {
            if (dte.ActiveDocument != null) {
                TextSelection selTxt = VStudioHelpers.GetTextSelection(dte);
                if (selTxt != null && !selTxt.IsEmpty) {
                    if (dte.ActiveDocument.ProjectItem != null && dte.ActiveDocument.ProjectItem.FileCodeModel != null && dte.ActiveDocument.ProjectItem.FileCodeModel.CodeElements != null) {
                        foreach (CodeElement ce in EnumClassEelemets(dte.ActiveDocument.ProjectItem.FileCodeModel.CodeElements)) {
                            if (ce.Kind == vsCMElement.vsCMElementClass) {
                                if (selTxt.TopPoint.Line == ce.StartPoint.Line) {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// A lazy depth-first walk that yields a class before its nested classes. It descends into
        /// every element's children, so classes inside namespaces are also found. Each new
        /// enumeration walks the code model again.
        /// </summary>
        public static IEnumerable<CodeElement> EnumClassEelemets(CodeElements ces) {
            if (ces != null) {
                foreach (CodeElement ce in ces) {
                    if (ce.Kind == vsCMElement.vsCMElementClass) {
                        yield return ce;
                    }
                    if (ce.Children.Count > 0) {
                        foreach (CodeElement nestedClass in EnumClassEelemets(ce.Children)) {
                            yield return nestedClass;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// GetLines treats its end line as exclusive, so the range start to start+1 returns only
        /// the element's first line. Any error gives an empty string.
        /// </summary>
        public static string GetCodeElementFirstLineText(CodeElement ce) {
            if (ce != null) {
                try {
                    string result = "";
                    EditPoint ep = ce.StartPoint.CreateEditPoint();
                    if (ep != null) {
                        result = ep.GetLines(ce.StartPoint.Line, ce.StartPoint.Line + 1);
                    }
                    return result;
                }
                catch (Exception ex) {
                    return "";
                }
            }
            return "";
        }


        /// <summary>
        /// Returns whole lines from the start line through the end line. Text that comes before the
        /// element's start column on its first line is therefore included.
        /// </summary>
        public static string GetCodeElementText(CodeElement ce) {
            if (ce != null) {
                try {
                    string result = "";
                    EditPoint ep = ce.StartPoint.CreateEditPoint();
                    if (ep != null) {
                        result = ep.GetLines(ce.StartPoint.Line, ce.EndPoint.Line + 1);
                    }
                    return result;
                }
                catch (Exception ex) {
                    return "";
                }
            }
            return "";
        }


        /// <summary>
        /// When there is no active document, or its Selection is not a TextSelection, the method
        /// returns null; a failed cast is swallowed.
        /// </summary>
        public static TextSelection GetTextSelection(DTE2 dte) {
            try {
                if (dte != null && dte.ActiveDocument != null) {
                    return (TextSelection)dte.ActiveDocument.Selection;
                }
            }
            catch (Exception ex) {
            }
            return null;
        }

      

        /// <summary>
        /// Shows a message box naming the active file's language. An unknown GUID shows nothing,
        /// and any exception, such as having no active document, is shown as text.
        /// </summary>
        public static void GuessCodeLanguage(DTE2 dte) {
            string language = "";
            try {
                language = dte.ActiveDocument.ProjectItem.FileCodeModel.Language;
                switch (language) {
                    case "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}":
                        System.Windows.Forms.MessageBox.Show("Visual Basic .NET");
                        break;
                    case "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}":
                        System.Windows.Forms.MessageBox.Show("C#");
                        break;
                    case "{B5E9BD32-6D3E-4B5D-925E-8A43B79820B4}":
                        System.Windows.Forms.MessageBox.Show("Visual C++");
                        break;
                    case "{B5E9BD36-6D3E-4B5D-925E-8A43B79820B4}":
                        System.Windows.Forms.MessageBox.Show("Managed C++");
                        break;
                    case "{E6FDF8BF-F3D1-11D4-8576-0002A516ECE8}":
                        System.Windows.Forms.MessageBox.Show("Visual J#");
                        break;
                }
            }
            catch (Exception ex) {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Returns "'" for Visual Basic .NET and "//" for every other case, including unknown
        /// languages and errors.
        /// </summary>
        public static string GetRemarkSignByLanguage(DTE2 dte) {
            string language = "";
            try {
                language = dte.ActiveDocument.ProjectItem.FileCodeModel.Language;
                switch (language) {
                    case "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}":
                        return "'";
                    case "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}":
                    case "{B5E9BD32-6D3E-4B5D-925E-8A43B79820B4}":
                    case "{B5E9BD36-6D3E-4B5D-925E-8A43B79820B4}":
                        return "//";
                    case "{E6FDF8BF-F3D1-11D4-8576-0002A516ECE8}":
                        return "//";
                }
            }
            catch (Exception ex) {
            }
            return "//";
        }
    }
}
