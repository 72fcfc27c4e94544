// Stands in for Visual Studio (devenv.exe): "DevEnv.exe <file.AddIn> <project.csproj>" opens the project, loads the
// add-in named by the .AddIn file and connects it; closing the window disconnects it. Tests use the same class in-process.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using EnvDTE80;
using Extensibility;

namespace DevEnv
{
    public class Host : IDisposable
    {
        private IDTExtensibility2 addIn;

        /// <summary>The IDE with one solution holding the project (none when null), its first file open, the window created but not shown.</summary>
        public Host(string projectFile, string version = "9.0")
        {
            App = new DteModel(version);
            Dte = (DTE2)ComProxy.Wrap(App);
            Window = new MainForm(App);
            if (projectFile == null) return;
            ProjectModel p = new ProjectModel(App, projectFile);
            App.Solution.Projects.List.Add(p);
            if (p.ProjectItems.Files.Any()) Open(p.ProjectItems.Files.First().FileNames(0));
        }

        /// <summary>The DTE2 the add-in gets (a proxy of App).</summary>
        public DTE2 Dte { get; private set; }
        /// <summary>The plain object behind Dte.</summary>
        public DteModel App { get; private set; }
        public MainForm Window { get; private set; }
        /// <summary>The connected add-in object.</summary>
        public object AddIn { get { return addIn; } }

        /// <summary>Opens the project (or null) and connects the add-in of the .AddIn file.</summary>
        public static Host Load(string addInFile, string projectFile)
        {
            XDocument x = XDocument.Load(addInFile);
            Func<string, string> value = n => x.Descendants().Where(e => e.Name.LocalName == n).Select(e => e.Value.Trim()).FirstOrDefault();
            Host h = new Host(projectFile, value("Version") ?? "9.0");
            string assembly = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(addInFile)), value("Assembly"));
            string cls = value("FullClassName");
            // Like Visual Studio, the add-in's own folder is probed for the assemblies it needs.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string f = Path.Combine(Path.GetDirectoryName(assembly), new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(f) ? Assembly.LoadFrom(f) : null;
            };
            h.Connect((IDTExtensibility2)Assembly.LoadFrom(assembly).CreateInstance(cls), cls, value("FriendlyName"));
            return h;
        }

        /// <summary>Connects an add-in object as Visual Studio does after startup: OnConnection(ext_cm_AfterStartup), OnStartupComplete.</summary>
        public void Connect(IDTExtensibility2 addInObject, string progId, string name = null)
        {
            addIn = addInObject;
            object instance = ComProxy.Wrap(new AddInModel { ProgID = progId, Name = name ?? progId, Object = addInObject });
            Array custom = new object[0];
            addIn.OnConnection(Dte, ext_ConnectMode.ext_cm_AfterStartup, instance, ref custom);
            addIn.OnStartupComplete(ref custom);
        }

        /// <summary>Opens a file (full or relative to the project's folder) and makes it the active document.</summary>
        public DocumentModel Open(string file)
        {
            if (App.Solution.Count > 0) file = Path.Combine(Path.GetDirectoryName(((ProjectModel)App.Solution.Projects.List[0]).FullName), file);
            App.ExecuteCommand("File.OpenFile", file);
            return App.ActiveDocument;
        }

        /// <summary>Selects the first occurrence of text in the active document.</summary>
        public void Select(string text)
        {
            int i = App.ActiveDocument.Text.IndexOf(text);
            App.ActiveDocument.Select(i, i + text.Length);
        }

        /// <summary>Puts the caret (empty selection) at the start of the first occurrence of text in the active document.</summary>
        public void Caret(string text)
        {
            int i = App.ActiveDocument.Text.IndexOf(text);
            App.ActiveDocument.Select(i, i);
        }

        /// <summary>The editor's right-click menu as it would open now.</summary>
        public ContextMenuStrip ContextMenu { get { return Window.BuildMenu(); } }

        /// <summary>Disconnects the add-in (OnBeginShutdown, OnDisconnection) and closes the window.</summary>
        public void Dispose()
        {
            if (addIn != null)
            {
                Array custom = new object[0];
                addIn.OnBeginShutdown(ref custom);
                addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
                addIn = null;
            }
            Window.Dispose();
        }

        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: DevEnv.exe <file.AddIn> [<project.csproj>]");
                return;
            }
            Application.EnableVisualStyles();
            using (Host h = Load(args[0], args.Length > 1 ? args[1] : null))
                Application.Run(h.Window);
        }
    }
}
