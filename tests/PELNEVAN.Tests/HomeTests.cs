/*
 * Drives the Home tab inside a shown form against a locally started web service that has two
 * accounts. Setup creates requests, messages and favorites straight through the service with
 * session ids. The UI then logs in through WSUtils, and the test pumps the message loop until
 * lists fill. Protected and private handlers are run by reflection through Call, so clicks and
 * option choices take the same paths as real input. xUnit builds a new instance per test, so each
 * test gets its own service, form and sessions, torn down in Dispose.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PELNEVAN.CS.UI.CodeSearchWS;
using PELNEVAN.CS.UI.Forms;
using PELNEVAN.CS.UI.Home;
using PELNEVAN.Infra.Controls;
using ListControl = PELNEVAN.Infra.Controls.ListControl;
using SeldeRel.ChatClient;
using SeldeRel.WSMethods;
using Xunit;
using static PELNEVAN.Tests.WindowTests;

namespace PELNEVAN.Tests
{
    /// <summary>
    /// The Home tab (HomeControlBase) in a shown Form against the replacement service: ann owns
    /// the requests, bob (logged in) helps.
    /// </summary>
    public class HomeTests : IDisposable
    {
        /// <summary>
        /// Instance members of any visibility, so Call can reach protected and private handlers
        /// declared anywhere in the hierarchy.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// Accounts are given as user:password pairs, matching the CreateSession calls below.
        /// </summary>
        readonly SeldeRelWS.Service svc = WSServer.Start("ann:pw", "bob:pw");
        readonly Form form = new Form { Width = 320, Height = 640 };
        readonly HomeControlBase home = new HomeControlBase { Dock = DockStyle.Fill };
        readonly string ann, bob;

        public HomeTests()
        {
            // These raw session ids are only for setup calls to the service; the UI's own login
            // happens later in Login.
            ann = svc.CreateSession("ann", "pw", null).Data.SessionId;
            bob = svc.CreateSession("bob", "pw", null).Data.SessionId;
            form.Controls.Add(home);
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            svc.Stop();
        }

        /// <summary>
        /// Looks up a method whose parameters accept the runtime types of the arguments, walking up
        /// BaseType until some class declares it. Arguments must be non-null, since each one's
        /// GetType is read. Exceptions thrown by the target come back wrapped in
        /// TargetInvocationException.
        /// </summary>
        static object Call(object o, string name, params object[] a)
        {
            Type t = o.GetType();
            MethodInfo m;
            while ((m = t.GetMethod(name, Any, null, a.Select(x => x.GetType()).ToArray(), null)) == null) t = t.BaseType;
            return m.Invoke(o, a);
        }

        /// <summary>
        /// Processes window messages every 5 ms until the condition holds or 5 seconds pass. It
        /// always runs at least one round and never fails on timeout, so the caller's following
        /// asserts report a failed wait.
        /// </summary>
        static void Pump(Func<bool> done)
        {
            Stopwatch sw = Stopwatch.StartNew();
            do { Application.DoEvents(); Thread.Sleep(5); } while (!done() && sw.ElapsedMilliseconds < 5000);
        }

        HomeControl Home { get { return F<HomeControl>(home, "homeControl1"); } }
        /// <summary>
        /// The list sits inside the requests NavigationControl, two levels below the Home tab, and
        /// is looked up again on each access.
        /// </summary>
        ListControl Requests { get { return F<ListControl>(F<NavigationControl>(Home, "requestsControl"), "list"); } }
        ListControl Favorites { get { return F<ListControl>(F<NavigationControl>(Home, "favoritesControl"), "list"); } }
        LinkLabel Link(string name) { return F<LinkLabel>(F<NavigationControl>(Home, "requestsControl"), name); }
        string[] Texts(ListControl l) { return l.Items.Select(i => i.Text).ToArray(); }

        /// <summary>
        /// The service fills the request through the ref parameter; the returned object's Id is
        /// what the help test compares with job.RequestId.
        /// </summary>
        CodeRequest Request(string sid, string title)
        {
            CodeRequest cr = new CodeRequest { Title = title };
            svc.CreateCodeRequest(sid, ref cr);
            return cr;
        }

        /// <summary>
        /// Logs in through the shared WSUtils instance as the UI would, then waits for the requests
        /// list to show at least one item.
        /// </summary>
        void Login(string user)
        {
            WSUtils.Inst.CreateSession(user, "pw");
            Pump(() => Requests.Items.Count > 0);
        }

        /// <summary>Selects the item by a click and clicks the option with that text.</summary>
        static void Option(ListControl list, string title, string option)
        {
            ListItemControl item = list.Items.First(i => i.Text == title);
            // Offset 20,5 from the item's top-left corner so the press lands inside its rectangle
            // and selects it.
            Call(list, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, item.Rectangle.X + 20, item.Rectangle.Y + 5, 0));
            Assert.Same(item, list.SelectedItem);
            Call(list, "OnOptionBoxItemClicked", list.OptionBox.Items.First(o => o.Text == option));
        }

        [Fact]
        public void RequestsPage_GetMoreAndGetLessOnlyWhenThatPageExists()
        {
            // Twelve requests give two pages, R1 to R10 and then R11 and R12, so a page holds ten.
            for (int i = 1; i <= 12; i++) Request(ann, "R" + i);
            Login("bob");
            Assert.Equal(Enumerable.Range(1, 10).Select(i => "R" + i), Texts(Requests));
            Assert.True(Link("lnkForward").Enabled);
            Assert.False(Link("lnkBackward").Enabled);

            // The click is raised through the protected OnLinkClicked handler, using the label's
            // first link as the argument.
            Call(Link("lnkForward"), "OnLinkClicked", new LinkLabelLinkClickedEventArgs(Link("lnkForward").Links[0]));
            Assert.Equal(new[] { "R11", "R12" }, Texts(Requests));
            Assert.False(Link("lnkForward").Enabled);
            Assert.True(Link("lnkBackward").Enabled);

            Call(Link("lnkBackward"), "OnLinkClicked", new LinkLabelLinkClickedEventArgs(Link("lnkBackward").Links[0]));
            Assert.Equal(Enumerable.Range(1, 10).Select(i => "R" + i), Texts(Requests));
            Assert.True(Link("lnkForward").Enabled);
            Assert.False(Link("lnkBackward").Enabled);
        }

        [Fact]
        public void Chat_ShowsFirstConversation_RefreshAddsNewerMessages_CloseReturnsHome()
        {
            CodeRequest cr = Request(ann, "Need a parser");
            // The helper's offer opens a conversation on the request before login; its
            // ConversationId is reused below to reply inside the same conversation.
            long conv = svc.AddMessage(bob, new TGMessage { RequestId = cr.Id, Subject = "Offer", Body = "I can do it" }).Data.ConversationId;
            Login("bob");

            Option(Requests, "Need a parser", "Chat");
            ChatControl chat = F<ChatControl>(home, "chatControl1");
            Assert.True(chat.Visible);
            Assert.False(Home.Visible);
            Assert.Equal("Need a parser", chat.Title);
            TextBox txt = F<TextBox>(chat, "txtMessages");
            Assert.Contains("I can do it", txt.Text);

            // The reply joins the existing conversation by passing the conversation id as
            // SessionId.
            svc.AddMessage(ann, new TGMessage { RequestId = cr.Id, SessionId = conv, Subject = "Re", Body = "Deal" });
            F<Button>(chat, "btnRefresh").PerformClick();
            Assert.Equal(2, chat.Session.Items.Length);
            // Splitting on the first body gives exactly one part after it only if the body appears
            // once, so Refresh must append newer messages without repeating older ones.
            Assert.Single(txt.Text.Split(new[] { "I can do it" }, StringSplitOptions.None).Skip(1));
            // Each message ends with a blank line, that is CRLF twice.
            Assert.EndsWith("Deal\r\n\r\n", txt.Text);

            F<Button>(chat, "btnClose").PerformClick();
            Assert.True(Home.Visible);
            Assert.False(chat.Visible);
        }

        [Fact]
        public void Chat_WriteSendsThroughChatForm_ChatShowsMessage_AuthorSeesIt()
        {
            Request(ann, "Need a parser");
            Login("bob");
            Option(Requests, "Need a parser", "Chat");
            ChatControl chat = F<ChatControl>(home, "chatControl1");
            F<Button>(chat, "btnWrite").PerformClick();
            // The form is found among the open forms; Single also requires that exactly one
            // ChatForm is open.
            ChatForm frm = Application.OpenForms.OfType<ChatForm>().Single();
            long sentId = 0;
            frm.SendMessage += (s, e) => sentId = e.MessageId;
            F<TextBox>(frm, "txtSubject").Text = "Offer";
            F<TextBox>(frm, "txtMessage").Text = "I can do it";
            F<Button>(frm, "btnSend").PerformClick();
            // Sending closes and disposes the form.
            Assert.True(frm.IsDisposed);
            Assert.EndsWith("Offer\r\nI can do it\r\n\r\n", F<TextBox>(chat, "txtMessages").Text);
            // The event carries the server's message id, not the conversation's.
            Assert.Equal(chat.Session.Items.Single().Id, sentId);

            F<Button>(chat, "btnClose").PerformClick();
            // The request's author sees the same request, and choosing Chat there must load the
            // message the helper sent.
            Login("ann");
            Option(Requests, "Need a parser", "Chat");
            Assert.Contains("I can do it", F<TextBox>(chat, "txtMessages").Text);
        }

        [Fact]
        public void Help_AcceptSendsBidAndThanks_RepeatCountsAsAccepted_RefusedBidShowsError()
        {
            CodeRequest other = Request(ann, "Sort a list");
            Request(bob, "My own");
            Login("bob");
            CodeRequestResponseControl job = F<CodeRequestResponseControl>(home, "codeRequestResponseControl1");

            Option(Requests, "Sort a list", "Help");
            Assert.True(job.Visible);
            Assert.Equal(other.Id, job.RequestId);
            F<TextBox>(job, "txtComment").Text = "Tomorrow";
            Assert.Equal("Thanks for your help.", Box(DialogResult.OK, () => F<Button>(job, "btnAccept").PerformClick()));
            Assert.True(Home.Visible);
            // The request is still selected; the server answers 10 to a repeated bid, which counts as accepted.
            Call(Requests, "OnOptionBoxItemClicked", Requests.OptionBox.Items.First(o => o.Text == "Help"));
            Assert.Equal("Thanks for your help.", Box(DialogResult.OK, () => F<Button>(job, "btnAccept").PerformClick()));
            // Checked straight against the service, outside the UI.
            Assert.Equal(10, svc.BidJob(bob, new BidJobData { RequestId = other.Id }).ErrorCode);

            // A bid on one's own request is refused; the error message appears and the response
            // panel stays open until Close is clicked.
            Option(Requests, "My own", "Help");
            Assert.Equal("Sorry. Error accepting your help.", Box(DialogResult.OK, () => F<Button>(job, "btnAccept").PerformClick()));
            Assert.True(job.Visible);
            F<Button>(job, "btnClose").PerformClick();
            Assert.True(Home.Visible);
        }

        [Fact]
        public void Favorites_ListedAddedAndRemovedThroughService()
        {
            // Data holds the new code's key, which AddToFavorites takes.
            string quick = svc.UploadCode(ann, "Quick sort", "void Q(){}", "", null, null).Data;
            string bubble = svc.UploadCode(ann, "Bubble sort", "void B(){}", "", null, null).Data;
            svc.AddToFavorites(ann, quick);
            // Login waits for the requests list, so even this favorites test needs one request to
            // load.
            Request(bob, "Any");
            Login("ann");
            // Requests being listed does not mean favorites are, so this waits again.
            Pump(() => Favorites.Items.Count > 0);
            Assert.Equal(new[] { "Quick sort" }, Texts(Favorites));

            UserFavorite fav = svc.AddToFavorites(ann, bubble).Data;
            // Adding the same favorite twice still lists it once.
            Home.AddFavoriteItem(fav);
            Home.AddFavoriteItem(fav);
            Assert.Equal(new[] { "Quick sort", "Bubble sort" }, Texts(Favorites));

            UserFavorite removed = null;
            // The event hands back the very object that was added, checked with Assert.Same.
            home.FavoriteRemoved += f => removed = f;
            Option(Favorites, "Bubble sort", "Remove");
            Assert.Same(fav, removed);
            Assert.Equal(new[] { "Quick sort" }, Texts(Favorites));
            // Removal reaches the service as well, not only the list.
            Assert.Equal(new[] { "Quick sort" }, svc.GetFavorites(ann, 0, 0, true, null).Data.Items.Select(f => f.Name));
        }

        /// <summary>
        /// NavigationControl whose loader counts its calls, can be told to throw, and supplies a
        /// null between two strings.
        /// </summary>
        class Nav : NavigationControl
        {
            public int Loads;
            public bool Fail;
            protected override void LoadItems(bool clear)
            {
                Loads++;
                if (Fail) throw new InvalidOperationException();
                // The null must not become an item: the list ends with a and b only.
                LoadItems(new object[] { "a", null, "b" });
            }
        }

        [Fact]
        public void Navigation_GetItemsClearsOnlyWhenAsked_FailedLoadReenablesFooter()
        {
            Nav nav = new Nav();
            form.Controls.Add(nav);
            // Two non-clearing GetItems calls load only once. A clearing call loads again and
            // replaces the items instead of appending, so the count stays 2.
            Call(nav, "GetItems", false);
            Call(nav, "GetItems", false);
            Assert.Equal(1, nav.Loads);
            Assert.Equal(new[] { "a", "b" }, Texts(F<ListControl>(nav, "list")));
            Call(nav, "GetItems", true);
            Assert.Equal(2, nav.Loads);
            Assert.Equal(2, F<ListControl>(nav, "list").Items.Count);

            nav.Fail = true;
            // The InvalidOperationException arrives wrapped by reflection. Even after the failed
            // load, the footer must be enabled again and the cursor back to default.
            Assert.Throws<TargetInvocationException>(() => Call(nav, "GetItems", true));
            Assert.True(F<Panel>(nav, "pnlFooter").Enabled);
            Assert.Equal(Cursors.Default, nav.Cursor);
        }
    }
}
