/*
 * Checks the add-in end to end through its tool window and editor menu, against a local service
 * started for each test. xUnit creates a new instance for every test, so each one gets its own
 * service, its own temporary copy of the VSSample files and its own host loaded with the add-in
 * and the copied Sample.csproj. Dispose tears all of that down again. The helpers find the
 * window's non-public controls by name through WindowTests.F, click them and call
 * WindowTests.Pump. Codes that a test searches for are put into the service directly with Seed,
 * skipping the UI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevEnv;
using PELNEVAN.CS.UI;
using PELNEVAN.CS.UI.BL;
using PELNEVAN.CS.UI.CodeSearchWS;
using PELNEVAN.Infra.Controls;
using PELNEVAN.Infra.VS.AddinUtils;
using Xunit;
using ListControl = PELNEVAN.Infra.Controls.ListControl;

namespace PELNEVAN.Tests
{
    /// <summary>
    /// Loading, Find, Add and Share from the start: PELNEVAN.AddIn loaded by the Visual Studio stand-in as start.sh does,
    /// against the SeldeRelWS replacement.
    /// </summary>
    public class ConnectTests : IDisposable
    {
        /// <summary>
        /// These are the same credentials that Login types in and Seed passes to CreateSession.
        /// Being a field initializer, this runs once for each test instance.
        /// </summary>
        readonly SeldeRelWS.Service ws = WSServer.Start("ann:pw");
        /// <summary>
        /// A new Guid in "N" format gives the folder a unique name, so a folder left behind by an
        /// earlier run never collides with this one.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "connect_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The add-in file is expected in the same folder as the assembly that holds Connect.
        /// </summary>
        readonly string addIn = Path.Combine(Path.GetDirectoryName(typeof(Connect).Assembly.Location), "PELNEVAN.AddIn");
        /// <summary>
        /// This field is not readonly because tests dispose the host and load a new one, and
        /// Dispose must then release whichever host is current.
        /// </summary>
        Host h;

        public ConnectTests()
        {
            Directory.CreateDirectory(dir);
            // Each sample file carries an extra ".txt" in its name, which is removed when copied
            // (for example "Sample.csproj.txt" becomes "Sample.csproj"). Replace removes every
            // ".txt" in the name, not only a trailing one.
            foreach (string f in Directory.GetFiles(Path.Combine(VSAddinTests.SourceDir(), "VSSample")))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f).Replace(".txt", "")));
            h = Host.Load(addIn, Path.Combine(dir, "Sample.csproj"));
            h.Window.Show();
        }

        public void Dispose()
        {
            // The host is disposed before the folder is deleted, because it was loaded with the
            // project inside that folder.
            h.Dispose();
            Directory.Delete(dir, true);
        }

        #region helpers
        /// <summary>
        /// The cast and the indexes assume the control is the first control on the first tool
        /// window tab; any other layout throws here.
        /// </summary>
        SeldeRelCtrl Win { get { return (SeldeRelCtrl)h.Window.ToolWindows.TabPages[0].Controls[0]; } }

        T W<T>(string name) { return WindowTests.F<T>(Win, name); }

        void Login()
        {
            LogonCtrl l = W<LogonCtrl>("logonCtrl1");
            WindowTests.F<TextBox>(l, "txtUser").Text = "ann";
            WindowTests.F<TextBox>(l, "txtPassword").Text = "pw";
            // Clicking Login goes through the logon control's own button, and Pump follows so its
            // effects are in place before the test asserts.
            WindowTests.F<Button>(l, "btnLogin").PerformClick();
            WindowTests.Pump();
        }

        /// <summary>Clicks Find or Share in the editor's CodeSearch menu, as a user does.</summary>
        void Menu(int index)
        {
            ((ToolStripMenuItem)h.ContextMenu.Items[0]).DropDownItems[index].PerformClick();
            WindowTests.Pump();
        }

        string[] Found()
        {
            // The result texts are returned in list order, so tests can compare them to an exact
            // array.
            return WindowTests.F<ListControl>(W<SearchControl>("searchControl1"), "lstResults").Items.Select(i => i.Text).ToArray();
        }

        void Add()
        {
            SearchControl sc = W<SearchControl>("searchControl1");
            ListControl list = WindowTests.F<ListControl>(sc, "lstResults");
            // The first result is selected before the handler runs.
            list.Items[0].Selected = true;
            // Calls the non-public handler directly, as a click on the option whose Tag is "Add"
            // would. Writing "Add".Equals(i.Tag) also copes with options that have a null Tag, and
            // First throws if there is no such option.
            typeof(SearchControl).GetMethod("lstResults_OptionBoxItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(sc, new object[] { list, list.OptionBox.Items.First(i => "Add".Equals(i.Tag)) });
        }

        void Seed(string name, string code, params CodeReference[] refs)
        {
            // Opens a session straight on the service, separate from the UI login, so the code
            // exists before the test searches for it.
            string sid = ws.CreateSession("ann", "pw", null).Data.SessionId;
            ws.UploadCode(sid, name, code, "", new[] { 101 }, refs);
        }
        #endregion

        [Fact]
        public void AddInLoads_MenusInstalled_ToolWindowShowsLogin_CloseRemovesMenu()
        {
            // Exactly one popup must be installed on the "Code Window" bar. Its items must be Find
            // then Share, the indexes that Menu(0) and Menu(1) rely on.
            ControlList bar = ((CommandBarModel)h.App.CommandBars.Item("Code Window")).Controls;
            PopupModel popup = (PopupModel)Assert.Single(bar.List);
            Assert.Equal("CodeSearch", popup.Caption);
            Assert.Equal(new[] { "Find", "Share" }, popup.Controls.List.Cast<ControlModel>().Select(c => c.Caption));
            Assert.True(W<Panel>("pnlLogin").Visible);
            // In WinForms, child index 0 is the front of the z-order, so the login panel lies on
            // top of the other pages.
            Assert.Equal(0, Win.Controls.GetChildIndex(W<Panel>("pnlLogin")));
            Assert.Equal(typeof(Connect).Assembly.Location, Common.Inst.AddinPath);
            Assert.Equal("1.0.0.0", Common.Inst.EnvironmentInfo.AddInVersion);
            Assert.Equal(h.App.Version, Common.Inst.EnvironmentInfo.HostVersion);

            // The selected text is quoted into the caption of the Find item.
            h.Select("Twice(Twice(x))");
            Assert.Equal("Find \"Twice(Twice(x))\" with CodeSearch", ((ToolStripMenuItem)h.ContextMenu.Items[0]).DropDownItems[0].Text);
            // The bar object still held in bar is checked after disposal, which shows the popup
            // was removed from it.
            h.Dispose();
            Assert.Empty(bar.List);
            // Loading the add-in again gives exactly one popup, not two, so closing left nothing
            // behind.
            h = Host.Load(addIn, Path.Combine(dir, "Sample.csproj"));
            Assert.Single(((CommandBarModel)h.App.CommandBars.Item("Code Window")).Controls.List);
        }

        [Fact]
        public void FindSearchesTheSelectedText()
        {
            // Two codes are seeded so the search has to exclude "Half" and return only "Twice".
            Seed("Twice", "int Twice(int x) { return 2 * x; }");
            Seed("Half", "int Half(int x) { return x / 2; }");
            Login();
            h.Select("Twice");
            Menu(0);
            Assert.Same(W<RibbonTabItem>("tpSearch"), W<RibbonTabControl>("ribbonTabControl1").SelectedTab);
            Assert.Equal(new[] { "Twice" }, Found());
        }

        [Fact]
        public void AddInsertsAtCaretWithMissingReferences_WithoutDocumentOffersClipboard()
        {
            // The two references are what the project gains when Add inserts this code.
            Seed("Thrice", "int Thrice(int x) { return 3 * x; }", new CodeReference { Name = "System.Xml", Version = "System.Xml" },
                new CodeReference { Name = "System.Drawing", Version = "System.Drawing" });
            Login();
            Win.ShowTab(SeldeRelTabs.Search, "Thrice");
            // The caret is placed at the start of the text "public int Four", which is where the
            // code gets inserted.
            h.Caret("public int Four");
            Add();
            // The code is inserted right before the caret text, with no separator between them.
            Assert.Contains("int Thrice(int x) { return 3 * x; }public int Four", h.App.ActiveDocument.Text);
            // The expected list is System followed by the two seeded references, in the order they
            // were seeded.
            Assert.Equal(new[] { "System", "System.Xml", "System.Drawing" },
                VStudioHelpers.GetReferences(VStudioHelpers.GetActiveProject(h.Dte)).Select(r => r.Key));

            h.Dispose();
            // The new host is loaded without a project, so there is no document to insert into.
            h = Host.Load(addIn, null);
            h.Window.Show();
            Win.ShowTab(SeldeRelTabs.Search, "Thrice");
            // WindowTests.Box runs Add, answers with Yes, and its result must equal the dialog's
            // message.
            Assert.Equal("No Code designer selected. Do you want to copy code to clipboard?", WindowTests.Box(DialogResult.Yes, Add));
            // Answering Yes puts just the code text on the clipboard.
            Assert.Equal("int Thrice(int x) { return 3 * x; }", Clipboard.GetText());
        }

        [Fact]
        public void ShareSendsSelectionWithProjectReferences_ThenFindFindsIt()
        {
            Login();
            h.Select("return x * 2;");
            Menu(1);
            Assert.Same(W<RibbonTabItem>("tpShare"), W<RibbonTabControl>("ribbonTabControl1").SelectedTab);
            ShareControl sh = W<ShareControl>("shareControl1");
            // Share fills the code box with the editor's selection.
            Assert.Equal("return x * 2;", WindowTests.F<TextBox>(sh, "txtCode").Text);
            // The two entries in the reference list come from the sample project.
            Assert.Equal(2, WindowTests.F<ListBox>(sh, "lstReferences").Items.Count);
            WindowTests.F<TextBox>(sh, "txtName").Text = "Doubling";
            // Sharing is confirmed by a message box, which is answered with OK.
            Assert.Equal("Thank you for sharing your code.", WindowTests.Box(DialogResult.OK, WindowTests.F<Button>(sh, "btnShare").PerformClick));

            // Only part of the shared text is selected, and Find still returns the newly shared
            // code.
            h.Select("x * 2");
            Menu(0);
            Assert.Equal(new[] { "Doubling" }, Found());
        }
    }
}
