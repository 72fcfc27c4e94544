/*
 * Hosts the SeldeRelCtrl tool window in a visible Form and drives it the way a user would, through
 * reflection on its private fields and handlers. Each test gets a new class instance, so each one
 * starts a fresh service with only ann:pw registered and no login. Pump runs the message loop so
 * clicks, tab changes and service calls take effect before the asserts. Box answers modal message
 * boxes from a timer while the action blocks. Dispose detaches the window from the WSUtils
 * singleton so no later test reaches a disposed window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PELNEVAN.CS.UI;
using PELNEVAN.CS.UI.BL;
using PELNEVAN.CS.UI.CodeSearchWS;
using PELNEVAN.Infra.Controls;
using SeldeRel.WSMethods;
using Xunit;
using Timer = System.Windows.Forms.Timer;
using ListControl = PELNEVAN.Infra.Controls.ListControl;

namespace PELNEVAN.Tests
{
    /// <summary>
    /// The tool window (SeldeRelCtrl) in a Form under Xvfb, against the SeldeRelWS replacement.
    /// </summary>
    public class WindowTests : IDisposable
    {
        /// <summary>
        /// Instance members of any visibility; GetField with these flags does not return private
        /// fields declared in a base class, which is why F walks up BaseType.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        const string EnterBoth = "Please enter your user name and password.";
        /// <summary>
        /// Field initializers run before the constructor body, so the service is up and
        /// SettingsHelper.WSUrl points at it before the window is created.
        /// </summary>
        readonly SeldeRelWS.Service ws = WSServer.Start("ann:pw");
        readonly Form form = new Form { ClientSize = new Size(321, 823) };
        readonly SeldeRelCtrl win;

        public WindowTests()
        {
            Common.Inst.EnvironmentInfo = new EnvironmentInfo { AddInVersion = "1.0.0.0" };
            win = new SeldeRelCtrl { Dock = DockStyle.Fill };
            form.Controls.Add(win);
            form.Show();
            Pump();
        }

        /// <summary>
        /// Delegate equality compares target and method, so a delegate built fresh over the same
        /// window and handler removes the one the window subscribed.
        /// </summary>
        public void Dispose()
        {
            // The window never unsubscribes from the WSUtils singleton.
            WSUtils.Inst.SessionExpired -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), win, typeof(SeldeRelCtrl).GetMethod("Inst_SessionExpired", Any));
            form.Dispose();
        }

        #region helpers
        /// <summary>
        /// Climbs from the runtime type to the first base class that declares the field; a name
        /// declared nowhere leaves t null and throws.
        /// </summary>
        internal static T F<T>(object o, string name)
        {
            Type t = o.GetType();
            while (t.GetField(name, Any) == null) t = t.BaseType;
            return (T)t.GetField(name, Any).GetValue(o);
        }

        T W<T>(string name) { return F<T>(win, name); }

        /// <summary>
        /// The do-while runs at least one pass even for ms 0, with 5 ms sleeps between DoEvents
        /// calls until the deadline passes.
        /// </summary>
        internal static void Pump(int ms = 150)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            do { Application.DoEvents(); Thread.Sleep(5); } while (DateTime.Now < end);
        }

        /// <summary>
        /// Runs act, answering the first message box it shows; returns that box's text.
        /// </summary>
        internal static string Box(DialogResult answer, Action act)
        {
            // Stays null when act shows no message box, which lets a caller assert that none
            // appeared.
            string text = null;
            Timer t = new Timer { Interval = 50 };
            // The Forms timer ticks on the UI thread inside the modal box's message loop. Setting
            // DialogResult closes the box, and stopping the timer first means only the first box
            // is answered.
            t.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm");
                if (f != null) { t.Stop(); text = F<string>(f, "msgbox_text"); f.DialogResult = answer; }
            };
            t.Start();
            act();
            t.Dispose();
            return text;
        }

        /// <summary>
        /// Returns the logon control's message label after the click has been pumped; an empty
        /// string means the login went through.
        /// </summary>
        string Login(string user, string pwd)
        {
            LogonCtrl l = W<LogonCtrl>("logonCtrl1");
            F<TextBox>(l, "txtUser").Text = user;
            F<TextBox>(l, "txtPassword").Text = pwd;
            F<Button>(l, "btnLogin").PerformClick();
            Pump();
            return F<Label>(l, "lblMessage").Text;
        }

        string Seed(string name, string code, int category)
        {
            // Opens a separate session directly on the service, so seeding needs no login in the
            // window.
            string sid = ws.CreateSession("ann", "pw", null).Data.SessionId;
            // Data is the new code's id, which the favorite test compares with
            // UserFavorite.CodeId.
            return ws.UploadCode(sid, name, code, "", new[] { category }, new[] { new CodeReference { Name = "System.Xml", Version = "4.0.0.0" } }).Data;
        }

        SearchControl Search(string text)
        {
            win.ShowTab(SeldeRelTabs.Search, text);
            Pump();
            return W<SearchControl>("searchControl1");
        }

        string[] Found()
        {
            return F<ListControl>(W<SearchControl>("searchControl1"), "lstResults").Items.Select(i => i.Text).ToArray();
        }

        /// <summary>
        /// Chooses an option of the first result's option box.
        /// </summary>
        void Option(string tag)
        {
            SearchControl sc = W<SearchControl>("searchControl1");
            ListControl list = F<ListControl>(sc, "lstResults");
            list.Items[0].Selected = true;
            // The handler is private, so it is invoked directly with the option item whose Tag
            // equals tag; calling Equals on tag tolerates items with a null Tag.
            typeof(SearchControl).GetMethod("lstResults_OptionBoxItemClicked", Any).Invoke(sc, new object[] { list, list.OptionBox.Items.First(i => tag.Equals(i.Tag)) });
        }
        #endregion

        [Fact]
        public void LoginFirst_EmptyTold_WrongRefused_GoodShowsTabs_ExpiredBackToLogin()
        {
            Panel pnl = W<Panel>("pnlLogin");
            RibbonTabControl tabs = W<RibbonTabControl>("ribbonTabControl1");
            string newer = null;
            W<LogonCtrl>("logonCtrl1").NewProductVersion += v => newer = v;
            // Index 0 puts the login panel at the top of the z-order, covering the tabs.
            Assert.True(pnl.Visible);
            Assert.Equal(0, win.Controls.GetChildIndex(pnl));

            // A call would answer with the server's refusal instead.
            Assert.Equal(EnterBoth, Login("ann", ""));
            // A blank user name counts as empty, just like the empty password above.
            Assert.Equal(EnterBoth, Login(" ", "pw"));
            Assert.Equal("Wrong user name or password", Login("ann", "bad"));
            // A refused login stores nothing, so Common.Inst.LoginInfo stays null.
            Assert.Null(Common.Inst.LoginInfo);
            Assert.True(pnl.Visible);

            Assert.Equal("", Login("ann", "pw"));
            Assert.False(pnl.Visible);
            Assert.True(tabs.Visible);
            Assert.Equal(new[] { "Home", "Search", "Share", "Request" }, Enumerable.Range(0, tabs.Items.Count).Select(i => tabs.Items[i].Text));
            Assert.Null(newer);

            // The session ends and the server no longer takes the stored password.
            ws.ExpireSession(Common.Inst.SessionId);
            Common.Inst.LoginInfo.Pwd = "changed";
            // Any service call now finds the session gone and the re-login refused, so the window
            // falls back to the login panel.
            Search("x");
            Assert.True(pnl.Visible);
            Assert.False(tabs.Visible);
        }

        [Fact]
        public void CategoriesFromServiceAsGroups_SearchListsMatchingCode_FindSearchesText()
        {
            Seed("Sort a list", "list.Sort();", 101);
            Seed("Sort sockets", "sockets.Sort();", 202);
            Seed("Read a file", "File.ReadAllText(p);", 201);
            Login("ann", "pw");

            SearchControl sc = Search("sort");
            Assert.Equal("sort", F<TextBox>(sc, "txtSearch").Text);
            CategoriesCheckBoxList cats = F<CategoriesCheckBoxList>(sc, "lstCategories");
            Dictionary<CheckBoxItem, List<CheckBoxItem>> groups = F<Dictionary<CheckBoxItem, List<CheckBoxItem>>>(cats, "items");
            // Only the groups and categories the service sends appear here.
            Assert.Equal(new[] { "Languages", "Topics" }, groups.Keys.Select(k => k.Text));
            Assert.Equal(new[] { "C#", "VB.NET", "SQL" }, groups.Values.First().Select(c => c.Text));
            // Both groups start ticked, so both sort snippets match, one in category 101 and one
            // in 202, while the file snippet does not match the text.
            Assert.Equal(new[] { "Sort a list", "Sort sockets" }, Found());

            // With Topics unticked, only group 1 is searched, so the snippet in category 202 drops
            // out.
            groups.Keys.Last().Checked = false;
            F<Button>(sc, "btnSearch").PerformClick();
            Assert.Equal(new[] { "Sort a list" }, Found());
        }

        [Fact]
        public void Add_WithEditorInsertsWithReferences()
        {
            Seed("Sort a list", "list.Sort();", 101);
            Login("ann", "pw");
            Search("sort");

            string code = null;
            List<KeyValuePair<string, string>> refs = null;
            // Setting TextSelected answers the window's query before it hands over the code.
            win.AddingCodeRequest += (s, e) => e.TextSelected = true;
            win.AddCodeRequest += (c, r) => { code = c; refs = r; };
            // The null result shows that no message box appeared; Yes is only there to close one
            // if it did.
            Assert.Null(Box(DialogResult.Yes, () => Option("Add")));
            Assert.Equal("list.Sort();", code);
            Assert.Equal(new KeyValuePair<string, string>("System.Xml", "4.0.0.0"), refs.Single());
        }

        [Fact]
        public void FavoriteAddsThroughServiceAndHandsToHome_ListedOnce()
        {
            string id = Seed("Sort a list", "list.Sort();", 101);
            Login("ann", "pw");
            SearchControl sc = Search("sort");
            List<UserFavorite> handed = new List<UserFavorite>();
            sc.NewFavoriteItem += (s, f) => handed.Add(f);

            Option("Favorite");
            // The extra pump lets the favorite reach the home control's list before it is
            // inspected.
            Pump();
            UserFavorite fav = Assert.Single(handed);
            Assert.Equal(id, fav.CodeId);
            Assert.Equal(fav.Id, ws.GetFavorites(Common.Inst.SessionId, 0, 0, true, null).Data.Items.Single().Id);
            // The outer control holds a nested field of the same name; that inner object owns the
            // favorites control.
            object home = F<object>(W<object>("homeControl1"), "homeControl1");
            ListControl favorites = F<ListControl>(F<object>(home, "favoritesControl"), "list");
            Assert.Contains(favorites.Items, i => ((UserFavorite)i.Tag).Id == fav.Id);

            // Favoriting the same code again hands over the same favorite id, and the home list
            // still shows it only once.
            Option("Favorite");
            Assert.Equal(fav.Id, handed[1].Id);
            Assert.Single(favorites.Items, i => ((UserFavorite)i.Tag).Id == fav.Id);
        }

        [Fact]
        public void UploadCodeOpensShare_ShareUploads_SaysWhenAlreadyShared()
        {
            Login("ann", "pw");
            win.UploadCode("int Twice(int x) { return 2 * x; }", new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("System.Xml", "4.0.0.0") });
            Pump();
            // UploadCode switches the ribbon to the Share tab and fills in the author from the
            // login and the references as "name version".
            Assert.Same(W<RibbonTabItem>("tpShare"), W<RibbonTabControl>("ribbonTabControl1").SelectedTab);
            ShareControl sh = W<ShareControl>("shareControl1");
            Assert.Equal("ann", F<TextBox>(sh, "txtAuthor").Text);
            Assert.Equal("System.Xml 4.0.0.0", F<ListBox>(sh, "lstReferences").Items[0]);
            F<TextBox>(sh, "txtName").Text = "Twice";
            Button share = F<Button>(sh, "btnShare");

            Assert.Equal("Thank you for sharing your code.", Box(DialogResult.OK, share.PerformClick));
            string sid = Common.Inst.SessionId;
            CodeItemHeader h = ws.SeldeRel(sid, "twice", null).Data.Single();
            // No category was chosen, so the upload carries both group ids; these are the same
            // defaults SelectedItems gives in the categories test.
            Assert.Equal(new[] { 1, 2 }, h.Categories);
            Assert.Equal("System.Xml", ws.GetCode(sid, h.Id).Data.References.Single().Name);
            // A second click on Share with the same code is refused with a message instead of a
            // second upload.
            Assert.Equal("This code has already been shared.", Box(DialogResult.OK, share.PerformClick));
        }

        [Fact]
        public void RequestCreatesCodeRequest()
        {
            Login("ann", "pw");
            W<RibbonTabControl>("ribbonTabControl1").SelectedTab = W<RibbonTabItem>("tpPost");
            Pump();
            CodeRequestControl crc = W<CodeRequestControl>("codeRequestControl1");
            Button request = F<Button>(crc, "btnRequest");
            // The empty title is caught before any request is sent.
            Assert.Equal("A title is required", Box(DialogResult.OK, request.PerformClick));
            F<TextBox>(crc, "txtTitle").Text = "Zip a folder";
            F<TextBox>(crc, "txtDescription").Text = "With subfolders";

            Assert.Equal("Your code request has been sent.", Box(DialogResult.OK, request.PerformClick));
            CodeRequest cr = ws.GetCodeRequest(Common.Inst.SessionId, 0, 0, true, null).Data.Items.Single();
            Assert.Equal("With subfolders", cr.Description);
            // The request carries the default group selection, and the title box is cleared once
            // it has been sent.
            Assert.Equal(new[] { 1, 2 }, cr.Categories);
            Assert.Equal("", F<TextBox>(crc, "txtTitle").Text);
        }

        [Fact]
        public void NewerServerVersion_UpdatesChangedFilesBesideTheAddin()
        {
            string root = Path.Combine(Path.GetTempPath(), "update_" + Guid.NewGuid().ToString("N"));
            string addin = Path.Combine(root, "addin"), upd = Path.Combine(root, "upd");
            Directory.CreateDirectory(addin);
            Directory.CreateDirectory(upd);
            File.WriteAllText(Path.Combine(addin, "a.txt"), "old");
            File.WriteAllText(Path.Combine(upd, "a.txt"), "new");
            File.WriteAllText(Path.Combine(addin, "b.txt"), "same");
            File.WriteAllText(Path.Combine(upd, "b.txt"), "same");
            File.WriteAllText(Path.Combine(upd, "c.txt"), "added");
            ws.Version = "1.2.0.0";
            ws.UpdateDir = upd;
            // The update writes into the folder of AddinPath, which is why the files are expected
            // in addin.
            Common.Inst.AddinPath = Path.Combine(addin, "PELNEVAN.dll");
            string newer = null;
            W<LogonCtrl>("logonCtrl1").NewProductVersion += v => newer = v;

            Login("ann", "pw");
            Assert.Equal("1.2.0.0", newer);
            // The update runs on a pool thread, until it clears gettingVersion.
            for (int i = 0; i < 200 && (File.ReadAllText(Path.Combine(addin, "a.txt")) != "new" || W<int>("gettingVersion") != 0); i++)
                Pump(25);
            Assert.Equal("new", File.ReadAllText(Path.Combine(addin, "a.txt")));
            Assert.Equal("same", File.ReadAllText(Path.Combine(addin, "b.txt")));
            // A file that exists only on the server is added to the addin folder.
            Assert.Equal("added", File.ReadAllText(Path.Combine(addin, "c.txt")));
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Exposes a click at a given rectangle by raising the protected mouse-up 2 px inside its
        /// top-left corner; new hides the inherited Click event name.
        /// </summary>
        class Cats : CategoriesCheckBoxList
        {
            public new void Click(RectangleF r) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, (int)r.X + 2, (int)r.Y + 2, 0)); }
        }

        [Fact]
        public void Categories_TickedGroupGivesItsId_ElseItsTickedChildren_ChildrenOfTickedGroupIgnoreClicks()
        {
            Cats list = new Cats { Dock = DockStyle.Fill };
            form.Controls.Add(list);
            list.BringToFront();
            list.SetItems(new CodeCategories
            {
                CategoryGroups = new[] { new CodeCategoryGroup { Id = 1, Name = "Languages" }, new CodeCategoryGroup { Id = 2, Name = "Topics" }, new CodeCategoryGroup { Id = 3, Name = "Empty" } },
                Categories = new[] { new CodeCategory { Id = 101, GroupId = 1, Name = "C#" }, new CodeCategory { Id = 201, GroupId = 2, Name = "Files" }, new CodeCategory { Id = 202, GroupId = 2, Name = "Network" } }
            });
            Dictionary<CheckBoxItem, List<CheckBoxItem>> items = F<Dictionary<CheckBoxItem, List<CheckBoxItem>>>(list, "items");
            // The Empty group has no categories and is left out.
            Assert.Equal(new[] { "Languages", "Topics" }, items.Keys.Select(k => k.Text));
            // Every group starts ticked, and a ticked group reports its own id in place of its
            // children.
            Assert.Equal(new[] { 1, 2 }, list.SelectedItems);

            CheckBoxItem topics = items.Keys.Last(), network = items[topics][1];
            // imgRect is the open/close glyph, so this click opens the group rather than ticking
            // it.
            list.Click(topics.imgRect);
            Assert.True(topics.IsOpen);
            // The repaint follows the change in open state, before a child's rect is used.
            list.Refresh();
            list.Click(network.rect);
            // While Topics is ticked, its children ignore clicks.
            Assert.False(network.Checked);

            // Clicking the group's own rect unticks it, so group 2 drops out of the selection.
            list.Click(topics.rect);
            Assert.Equal(new[] { 1 }, list.SelectedItems);
            list.Refresh();
            list.Click(network.rect);
            // The unticked group now reports its ticked child 202 after the ticked group 1.
            Assert.Equal(new[] { 1, 202 }, list.SelectedItems);
            // Closed, the group's children are hidden: a click where one was changes nothing.
            list.Click(topics.imgRect);
            list.Click(network.rect);
            Assert.Equal(new[] { 1, 202 }, list.SelectedItems);
        }
    }
}
