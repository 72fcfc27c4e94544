/*
 * Tests the add-in helpers against a scripted IDE host. Each test copies sample project files into
 * its own temp folder and opens one in a Host, which exposes the automation object (Dte), command
 * bars and the code window's context menu. TestMenus builds a small command tree through
 * CommandManager and is connected to the host. The tests then check menu install and removal,
 * captions that follow the selection, command routing, project inspection and references, code
 * insertion and sorting, moving a class into its own file, TestMeCommand's reference search and
 * TemporaryFile cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevEnv;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using PELNEVAN.Infra.VS.AddinUtils;
using PELNEVAN.Infra.VS.AddinUtils.Menus;
using Xunit;

namespace PELNEVAN.Tests
{
    /// <summary>PELNEVAN.Infra.VS.AddinUtils with the Visual Studio stand-in (stubs/DevEnv) as host.</summary>
    public class VSAddinTests : IDisposable
    {
        /// <summary>An add-in with a "CodeSearch" popup holding Find (needs a selection), Check (needs a project) and a More popup.</summary>
        public class TestMenus : CommandManager
        {
            /// <summary>
            /// Kept in a field so tests can read the selection text that Find holds in Tag.
            /// </summary>
            public AddinMenuItem Find;
            /// <summary>
            /// Each click handler appends its name, so the string records which handlers ran and in
            /// what order.
            /// </summary>
            public string Clicked = "";

            /// <summary>
            /// Starts from an empty list so an earlier instance's menus are not reinstalled.
            /// </summary>
            public TestMenus() { cms.Clear(); }

            protected override void CreateCommands()
            {
                AddinMenuItem root = new AddinMenuItem("CodeSearch", "CodeSearch");
                // Needing a project and a selection makes the caption quote the selected text, and
                // leaves the item disabled when nothing is selected.
                Find = new AddinMenuItem("Find", "Find", "", 0, AddinMenuItem.HandlerType.RequiresProjectAndTextSelecion);
                AddinMenuItem check = new AddinMenuItem("Check", "Check");
                root.AddChild(Find);
                root.AddChild(check);
                AddinMenuItem more = new AddinMenuItem("More", "More");
                more.AddChild(new AddinMenuItem("About", "About"));
                root.AddChild(more);
                Find.Click += delegate { Clicked += "Find:" + Find.Tag; };
                check.Click += delegate { Clicked += "Check"; };
                // The whole tree is attached to the "Code Window" command bar, where the tests
                // look for it.
                cms.Add(new CommandBarContextMenu(GetType().Assembly, _applicationObject, _addInInstance, root, "Code Window"));
            }

            /// <summary>cms is static: emptied so the next add-in creates its own commands.</summary>
            public override void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
            {
                base.OnDisconnection(disconnectMode, ref custom);
                cms.Clear();
            }

            /// <summary>
            /// Runs a named command as the IDE would and returns whether the add-in claimed it.
            /// Names are the add-in name given to Connect plus the item name, for example
            /// Tests.Menus.Check; a foreign name returns false.
            /// </summary>
            public bool Run(string name)
            {
                object input = null, output = null;
                bool handled = false;
                Exec(name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref input, ref output, ref handled);
                return handled;
            }
        }

        /// <summary>
        /// A unique folder per test instance; xUnit creates a new instance for each test, so tests
        /// never share files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "vsaddin_" + Guid.NewGuid().ToString("N"));

        public VSAddinTests()
        {
            Directory.CreateDirectory(dir);
            // Copies the sample files and removes ".txt" from their names, so a file stored as
            // X.cs.txt is opened as X.cs.
            foreach (string f in Directory.GetFiles(Path.Combine(SourceDir(), "VSSample")))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f).Replace(".txt", "")));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// CallerFilePath supplies this source file's path at compile time, so the sample folder is
        /// found beside the sources, not the build output.
        /// </summary>
        internal static string SourceDir([CallerFilePath] string path = "")
        {
            return Path.GetDirectoryName(path);
        }

        private Host Open(string project)
        {
            return new Host(Path.Combine(dir, project));
        }

        private static ToolStripItemCollection CodeSearchItems(Host h)
        {
            // The CodeSearch popup is the first item of the host's context menu; its drop-down
            // holds Find, Check and More.
            return ((ToolStripMenuItem)h.ContextMenu.Items[0]).DropDownItems;
        }

        [Fact]
        public void MenusInstallOnceShowSelectionRouteClicksAndGo()
        {
            ControlList bar;
            using (Host h = Open("Sample.csproj"))
            {
                TestMenus m = new TestMenus();
                h.Connect(m, "Tests.Menus");
                bar = ((CommandBarModel)h.App.CommandBars.Item("Code Window")).Controls;
                // Connecting leaves exactly one popup on the bar.
                PopupModel popup = (PopupModel)Assert.Single(bar.List);
                Assert.Equal("CodeSearch", popup.Caption);
                // A popup goes after the items before it, and its own items into it.
                Assert.Equal(new[] { "Find", "Check", "More" }, popup.Controls.List.Cast<ControlModel>().Select(c => c.Caption));
                Assert.Equal("About", ((ControlModel)((PopupModel)popup.Controls.List[2]).Controls.List.Single()).Caption);
                // Set to the location of the connected add-in's assembly.
                Assert.Equal(typeof(TestMenus).Assembly.Location, CommandManager.AddInFullpath);

                h.Select("Twice(Twice(x))");
                ToolStripItemCollection items = CodeSearchItems(h);
                // A short selection is quoted whole into the caption and kept in Find.Tag, which
                // the click handler then records.
                Assert.Equal("Find \"Twice(Twice(x))\" with CodeSearch", items[0].Text);
                Assert.True(items[0].Enabled);
                items[0].PerformClick();
                Assert.Equal("Find:Twice(Twice(x))", m.Clicked);
                Assert.Equal("Check", items[1].Text);
                Assert.True(m.Run("Tests.Menus.Check"));
                Assert.Equal("Find:Twice(Twice(x))Check", m.Clicked);
                Assert.False(m.Run("Other.Command"));

                h.Select("public class Helper\n    {\n        public string Name() { return new StringBuilder(\"h\").ToString(); }");
                // A long selection is cut in the caption: here the first 30 characters, which are
                // two lines and the next four spaces, followed by "...". Tag still starts with the
                // selected text.
                Assert.Equal("Find \"public class Helper\n    {\n    ...\" with CodeSearch", CodeSearchItems(h)[0].Text);
                Assert.StartsWith("public class Helper", (string)m.Find.Tag);
                // With only a caret and no selection, Find shows its plain caption, is disabled
                // and has its Tag cleared.
                h.Caret("Twice");
                items = CodeSearchItems(h);
                Assert.Equal("Find", items[0].Text);
                Assert.False(items[0].Enabled);
                Assert.Null(m.Find.Tag);

                // Repeating either call changes nothing more: two uninstalls leave the bar empty,
                // and two installs leave one popup.
                m.UnInstallMenus();
                m.UnInstallMenus();
                Assert.Empty(bar.List);
                m.InstallMenus();
                m.InstallMenus();
                Assert.Single(bar.List);
            }
            // Leaving the using block empties the bar as well.
            Assert.Empty(bar.List);
        }

        [Fact]
        public void UnsupportedProjectDisablesItemsAndDropsClicks()
        {
            // A VB project is not supported. Items that need a project read "NOT SUPPORTED" and
            // are disabled; running one still counts as handled, but no click handler runs.
            using (Host h = Open("Sample.vbproj"))
            {
                TestMenus m = new TestMenus();
                h.Connect(m, "Tests.Menus");
                ToolStripItemCollection items = CodeSearchItems(h);
                Assert.Equal("Check - NOT SUPPORTED", items[1].Text);
                Assert.False(items[1].Enabled);
                Assert.Equal("Find", items[0].Text);
                Assert.True(m.Run("Tests.Menus.Check"));
                Assert.Equal("", m.Clicked);
            }
        }

        [Fact]
        public void ProjectTypeAndReferences()
        {
            using (Host h = Open("Sample.csproj"))
            {
                Project p = VStudioHelpers.GetActiveProject(h.Dte);
                ProjectType type;
                Assert.True(VStudioHelpers.IsSupportedProject(p, out type));
                Assert.Equal(VStudioCSharpProjectType.WinFormConsole, type.VSType);
                Assert.Equal("Sample", VStudioHelpers.GetRootNameSpace(p));
                // The folder comes back with a trailing forward slash.
                Assert.Equal(dir + "/", VStudioHelpers.Directory(p));

                string xml = "System.Xml, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
                // GetReferences yields pairs of reference name and full identity.
                Assert.Contains(new KeyValuePair<string, string>("System.Xml", xml), VStudioHelpers.GetReferences(p));
                VStudioHelpers.AddReference(p, "System.Data", xml.Replace("Xml", "Data"));
                Assert.Contains(new KeyValuePair<string, string>("System.Data", xml.Replace("Xml", "Data")), VStudioHelpers.GetReferences(p));
                // A second reference with an existing name is refused with a plain Exception, even
                // when the second value differs.
                Assert.Equal("Reference already exists.", Assert.Throws<Exception>(() => VStudioHelpers.AddReference(p, "System.Data", "System.Data")).Message);
                string file = typeof(TemporaryFile).Assembly.Location;
                // A file path works as the second value too and is listed back unchanged.
                VStudioHelpers.AddReference(p, "PELNEVAN.Infra.VS.AddinUtils", file);
                Assert.Contains(new KeyValuePair<string, string>("PELNEVAN.Infra.VS.AddinUtils", file), VStudioHelpers.GetReferences(p));
            }
            using (Host h = Open("Sample.vbproj"))
            {
                ProjectType type;
                Assert.False(VStudioHelpers.IsSupportedProject(VStudioHelpers.GetActiveProject(h.Dte), out type));
                // An unsupported project gives a null ProjectType, and the VB comment sign is a
                // single quote.
                Assert.Null(type);
                Assert.Equal("'", VStudioHelpers.GetRemarkSignByLanguage(h.Dte));
            }
        }

        [Fact]
        public void InsertSortAndCodeText()
        {
            using (Host h = Open("Sample.csproj"))
            {
                DocumentModel doc = h.App.ActiveDocument;
                // With only a caret, the text goes in at the caret, ahead of the line's text. With
                // a selection active, nothing is inserted anywhere.
                h.Caret("        public int Total");
                VStudioHelpers.InsertCode(h.Dte, "// added\n");
                Assert.Contains("// added\n        public int Total", doc.Text);
                h.Select("Total");
                VStudioHelpers.InsertCode(h.Dte, "zzz");
                Assert.DoesNotContain("zzz", doc.Text);

                VStudioHelpers.RemoveAndSortUsing(h.Dte);
                // After sorting, the file opens with its two using lines in order.
                Assert.StartsWith("using System;\nusing System.Text;\n", doc.Text);
                Assert.Equal("//", VStudioHelpers.GetRemarkSignByLanguage(h.Dte));

                // The first class element is Calc. Its text runs from the indentation of its
                // declaration line to its closing brace, with no trailing newline.
                CodeElement calc = VStudioHelpers.EnumClassEelemets(h.Dte.ActiveDocument.ProjectItem.FileCodeModel.CodeElements).First();
                string text = VStudioHelpers.GetCodeElementText(calc);
                Assert.StartsWith("    public class Calc\n    {\n", text);
                Assert.EndsWith("Twice(3); } }\n    }", text);
            }
        }

        [Fact]
        public void ClassFromSelectionMovesToItsOwnFile()
        {
            using (Host h = Open("Sample.csproj"))
            {
                DocumentModel calc = h.App.ActiveDocument;
                Project p = VStudioHelpers.GetActiveProject(h.Dte);
                // A selection inside a method body is not a class declaration, so nothing is
                // created and the project keeps its single item.
                h.Select("return x * 2;");
                VStudioHelpers.CreateClassFromSelection(h.Dte);
                Assert.Equal(1, p.ProjectItems.Count);

                // Selecting a class declaration moves that class into Helper.cs beside its source,
                // adds it to the project, opens it and removes it from Calc.cs. The new file
                // repeats the source's using lines and namespace, written as "namespace Sample { "
                // even though the source puts the brace on its own line.
                h.Select("public class Helper");
                VStudioHelpers.CreateClassFromSelection(h.Dte);
                string file = Path.Combine(dir, "Helper.cs");
                Assert.True(File.Exists(file));
                Assert.Equal(file, p.ProjectItems.Item("Helper.cs").get_FileNames(0));
                Assert.Equal(file, h.Dte.ActiveDocument.FullName);
                string helper = h.App.ActiveDocument.Text;
                Assert.StartsWith("using System;\nusing System.Text;\n\nnamespace Sample { \n    public class Helper\n", helper);
                Assert.Contains("public string Name()", helper);
                Assert.DoesNotContain("class Helper", calc.Text);
                Assert.Contains("class Calc", calc.Text);

                // A copy of Calc.cs (Helper still in it on disk) in a new folder: Helper moves into that folder.
                VStudioHelpers.AddFolder(p, "Models", new List<string>());
                // The copy lands under dir/Models, as the path below shows.
                VStudioHelpers.AddFromFile(p, new List<string> { "Models" }, Path.Combine(dir, "Calc.cs"), true);
                // Its namespace line ends with the opening brace: the new file still gets one.
                string copy = Path.Combine(dir, "Models", "Calc.cs");
                File.WriteAllText(copy, File.ReadAllText(copy).Replace("namespace Sample\n{", "namespace Sample {"));
                h.Open("Models/Calc.cs");
                h.Select("public class Helper");
                VStudioHelpers.CreateClassFromSelection(h.Dte);
                // The new file is written the same way, with the brace on the namespace line
                // followed by a space.
                Assert.StartsWith("using System;\nusing System.Text;\n\nnamespace Sample { \n    public class Helper\n", h.App.ActiveDocument.Text);
                ProjectItems models = p.ProjectItems.Item("Models").ProjectItems;
                file = Path.Combine(dir, "Models", "Helper.cs");
                Assert.Equal(file, models.Item("Helper.cs").get_FileNames(0));
                Assert.Equal(file, h.Dte.ActiveDocument.FullName);
                // Deleting the copy removes it from disk and from the folder's items, leaving only
                // Helper.cs.
                VStudioHelpers.DeleteFileOrFolder(p, new List<string> { "Models" }, "Calc.cs");
                Assert.False(File.Exists(Path.Combine(dir, "Models", "Calc.cs")));
                Assert.Equal(1, models.Count);
            }
        }

        [Fact]
        public void TestMeFindsReferencesOfMemberAtCaretAndPutsCaretBack()
        {
            using (Host h = Open("Sample.csproj"))
            {
                // The results window is looked up by its fixed window id.
                Window results = h.Dte.Windows.Item("{68487888-204A-11D3-87EB-00C04F7971A5}");
                h.Caret("x * 2");
                TextSelection sel = (TextSelection)h.Dte.ActiveDocument.Selection;
                int line = sel.ActivePoint.Line, column = sel.ActivePoint.LineCharOffset;
                // Searches the member around the caret. The results window stays hidden, its
                // caption carries the match count, and the caret is put back where it was.
                TestMeCommand.Perform(h.Dte);
                // Twice: its declaration, twice in Four, once in Total.
                Assert.Equal("Find Symbol Results - 4 matches", results.Caption);
                Assert.False(results.Visible);
                sel = (TextSelection)h.Dte.ActiveDocument.Selection;
                Assert.Equal(new[] { line, column }, new[] { sel.ActivePoint.Line, sel.ActivePoint.LineCharOffset });

                // Outside members but in a class: every member of Calc, the last one (Total) searched last.
                h.Caret("    {\n        public int Twice");
                TestMeCommand.Perform(h.Dte);
                // The caption shows only the last search, so 1 is Total's count, not a sum over
                // Calc's members.
                Assert.Equal("Find Symbol Results - 1 matches", results.Caption);
            }
        }

        [Fact]
        public void TemporaryFileRemovedOnDispose()
        {
            // The file exists as soon as the object is built. Dispose deletes it and clears
            // FilePath, and a second Dispose must not throw.
            TemporaryFile t = new TemporaryFile(dir);
            string path = t.FilePath;
            Assert.True(File.Exists(path));
            t.Dispose();
            Assert.False(File.Exists(path));
            Assert.Null(t.FilePath);
            t.Dispose();
        }
    }
}
