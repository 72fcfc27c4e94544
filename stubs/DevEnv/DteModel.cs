// Part of the Visual Studio stand-in: EnvDTE80.DTE2, the root object an add-in gets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EnvDTE;
using EnvDTE80;

namespace DevEnv
{
    [StandsFor(typeof(DTE2), typeof(_DTE))]
    public class DteModel
    {
        /// <summary>ObjectKind of the Find Symbol Results window.</summary>
        internal const string FindSymbolResults = "{68487888-204A-11D3-87EB-00C04F7971A5}";
        private readonly Dictionary<string, DocumentModel> buffers = new Dictionary<string, DocumentModel>();
        private readonly List<KeyValuePair<DocumentModel, int>> locations = new List<KeyValuePair<DocumentModel, int>>();
        private int location = -1;
        internal MainForm Form;

        public DteModel(string version)
        {
            Version = version;
            // A fixed edition name here, not the edition of the installed Visual Studio that the
            // real DTE reports.
            Edition = "Stand-in";
            FullName = typeof(DteModel).Assembly.Location;
            Solution = new SolutionModel();
            Windows = new WindowList(this);
            Windows.List.Add(new WindowModel(this) { Caption = "Find Symbol Results", ObjectKind = FindSymbolResults, Type = vsWindowType.vsWindowTypeToolWindow });
            Commands = new CommandList();
            CommandBars = new BarList();
            CommandBarModel menuBar = new CommandBarModel("MenuBar");
            menuBar.Controls.Insert(new PopupModel { Caption = "Tools" }, 1);
            CommandBars.List.Add(menuBar);
            CommandBars.List.Add(new CommandBarModel("Code Window"));
        }

        public string Version { get; private set; }
        public string Edition { get; private set; }
        public string FullName { get; private set; }
        public SolutionModel Solution { get; private set; }
        /// <summary>The project selected in the solution: the first one.</summary>
        public object ActiveSolutionProjects { get { return Solution.Projects.List.Take(1).ToArray(); } }
        public DocumentModel ActiveDocument { get; private set; }
        public WindowModel ActiveWindow { get; internal set; }
        public WindowList Windows { get; private set; }
        public CommandList Commands { get; private set; }
        public BarList CommandBars { get; private set; }

        /// <summary>The buffer of a file, read once (the project's item when it belongs to it).</summary>
        internal DocumentModel DocumentFor(string path)
        {
            path = Path.GetFullPath(path);
            DocumentModel d;
            if (!buffers.TryGetValue(path, out d))
            {
                ProjectItemModel item = Solution.Projects.List.Cast<ProjectModel>().SelectMany(p => p.ProjectItems.Files).FirstOrDefault(i => i.FileNames(0) == path);
                buffers[path] = d = new DocumentModel(this, path, item);
            }
            return d;
        }

        /// <summary>Makes the document and its window the active ones.</summary>
        internal void Activate(DocumentModel d)
        {
            ActiveDocument = d;
            ActiveWindow = d.Window;
            d.Changed();
        }

        /// <summary>
        /// Runs File.OpenFile, Edit.FormatDocument (text left as is), Edit.RemoveAndSort (sorts the using lines),
        /// Edit.FindAllReferences (whole-word occurrences of the name at the caret in the project's files, listed in
        /// Find Symbol Results) and Edit.GoToNextLocation (caret to the next occurrence); other names throw.
        /// </summary>
        public void ExecuteCommand(string name, string args)
        {
            switch (name)
            {
                case "File.OpenFile":
                    DocumentFor(args.Trim('"')).Activate();
                    break;
                // In this stub, formatting leaves the text as is, whereas Visual Studio reformats
                // the document.
                case "Edit.FormatDocument":
                    break;
                // Only sorts each run of using lines; Visual Studio's Remove and Sort Usings also
                // removes the unused ones.
                case "Edit.RemoveAndSort":
                    SortUsings(ActiveDocument);
                    break;
                // Matches the word at the caret as plain whole-word text in the first project's
                // files, whereas Visual Studio resolves the symbol itself.
                case "Edit.FindAllReferences":
                    FindAllReferences(ActiveDocument);
                    break;
                case "Edit.GoToNextLocation":
                    if (locations.Count == 0) break;
                    location = (location + 1) % locations.Count;
                    KeyValuePair<DocumentModel, int> l = locations[location];
                    l.Key.Activate();
                    l.Key.Select(l.Value, l.Value);
                    break;
                default:
                    throw new ArgumentException("Command \"" + name + "\" is not valid.");
            }
        }

        private static void SortUsings(DocumentModel d)
        {
            string[] lines = d.Lines;
            Func<string, bool> isUsing = s => s.Trim().StartsWith("using ") && s.Trim().EndsWith(";") && !s.Contains("(");
            for (int i = 0; i < lines.Length; i++)
            {
                int n = 0;
                while (i + n < lines.Length && isUsing(lines[i + n])) n++;
                Array.Sort(lines, i, n, Comparer<string>.Create((x, y) => string.CompareOrdinal(x.Trim().TrimEnd(';'), y.Trim().TrimEnd(';'))));
                i += n;
            }
            d.Text = string.Join(d.NewLine, lines);
        }

        private void FindAllReferences(DocumentModel d)
        {
            int a = d.Selection.Active, b = a;
            while (a > 0 && IsWord(d.Text[a - 1])) a--;
            while (b < d.Text.Length && IsWord(d.Text[b])) b++;
            string word = d.Text.Substring(a, b - a);
            locations.Clear();
            location = -1;
            foreach (ProjectItemModel item in ((ProjectModel)Solution.Projects.List[0]).ProjectItems.Files)
                if (word != "")
                    foreach (Match m in Regex.Matches(item.Doc.Text, @"\b" + Regex.Escape(word) + @"\b"))
                        locations.Add(new KeyValuePair<DocumentModel, int>(item.Doc, m.Index));
            WindowModel w = (WindowModel)Windows.Item(FindSymbolResults);
            w.Caption = "Find Symbol Results - " + locations.Count + " matches";
            w.Visible = true;
        }

        private static bool IsWord(char c) { return char.IsLetterOrDigit(c) || c == '_'; }
    }
}
