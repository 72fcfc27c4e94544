/*
 * Switches between a login panel and a ribbon of tabs. At load the login panel is brought to the
 * front. When LogonCtrl reports success, OnLogin starts a background read of
 * Common.Inst.Categories, passes the credentials to the chat control if there is one, sets the
 * share author and shows the tabs. A session expiry from WSUtils.Inst flips the view back to the
 * login panel. When a search result is picked, searchControl1_Add asks AddingCodeRequest
 * subscribers whether an editor can take code, then fetches the code through WSUtils.Inst and
 * hands it to AddCodeRequest subscribers or to the clipboard. Version notices from the logon
 * control start an update on a pool thread, guarded by gettingVersion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using PELNEVAN.CS.UI.BL;
using PELNEVAN.CS.UI.CodeSearchWS;
using PELNEVAN.CS.UI.Home;
using PELNEVAN.CS.UI.Settings;
using PELNEVAN.Infra.AutoUpdate;
using PELNEVAN.Infra.Controls;
using TELSALIA.Infra.Controls.Utils;
using SeldeRel.WSMethods;
using SeldeRel.ChatClient;

namespace PELNEVAN.CS.UI
{
    /// <summary>
    /// Hosts the login panel and the ribbon tabs (Home, Search, Share, Request, Chat). Both occupy
    /// the same bounds, and only one is visible at a time.
    /// </summary>
    public class SeldeRelCtrl : BaseUserControl
    {
        /// <summary>
        /// Stays null unless showChat is true, so every use checks for null first.
        /// </summary>
        private ChatCtrl chatCtrl = null;

        #region Private Fields

        /// <summary>
        /// With this false, the constructor removes the Chat tab and no ChatCtrl is created.
        /// </summary>
        private bool showChat = false;
        /// <summary>
        /// 0 while no update check runs and 1 while GetNewVersionInfo holds it. It is an int so
        /// that Interlocked.Exchange can test and set it in one step.
        /// </summary>
        private int gettingVersion = 0;

        /// <summary>
        /// Backing delegate for AddCodeRequest, written only through its lock-free accessors.
        /// searchControl1_Add invokes it with the fetched code text and its references.
        /// </summary>
        private OnCodeSelectedEventHandler codeSelectedRequest;
        
        /// <summary>
        /// Backing delegate for AddingCodeRequest. searchControl1_Add invokes it before fetching
        /// code, so subscribers can fill in AddCodeEventArgs.TextSelected.
        /// </summary>
        private AddingCodeEventHandler addingCodeRequest;
        
        /// <summary>
        /// Created in InitializeComponent as the owner of imageList1, and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        public SeldeRelCtrl()
        {
            // Creates every child control and tab used by the rest of the constructor, so it must
            // run first.
            InitializeComponent();
            // Subscribes to the shared WSUtils.Inst object. Dispose removes the handler again,
            // otherwise that object would keep this control reachable after it is closed.
            WSUtils.Inst.SessionExpired += new EventHandler(Inst_SessionExpired);
            // Must follow InitializeComponent, because it uses tpChat and ribbonTabControl1, which
            // that method creates.
            AddChatControl();
            
            // Replaces the designer text "label1" and leaves the label empty when no environment
            // info is available.
            lblVersion.Text = (Common.Inst.EnvironmentInfo != null)?Common.Inst.EnvironmentInfo.AddInVersion : "";
            // These two handlers are wired here rather than in InitializeComponent, so they are in
            // place once the constructor returns.
            logonCtrl1.NewProductVersion += new NewProductVersionEventHandler(logonCtrl1_NewProductVersion);
            searchControl1.NewFavoriteItem += new NewFavoriteItemEventHandler(searchControl1_NewFavoriteItem);
        }

        /// <summary>
        /// Undoes the last two steps of OnLogin, so the login panel shows again and the tabs are
        /// hidden.
        /// </summary>
        private void Inst_SessionExpired(object sender, EventArgs e)
        {
            // Goes back to the login view through CrossThreadHelper, so this can be called from a
            // thread other than the UI thread.
            CrossThreadHelper.SetControlVisible(pnlLogin, true);
            CrossThreadHelper.SetControlVisible(ribbonTabControl1, false);
        }

        void searchControl1_NewFavoriteItem(object sender, UserFavorite favorite)
        {
            // Together with homeControl1_FavoriteRemoved, this keeps the favourites on the Home
            // and Search tabs in step.
            this.homeControl1.AddFavoriteItem(favorite);
        }

        /// <summary>
        /// The Location and Size set below are overridden by Dock Fill once the tab lays out.
        /// ChatServer null and port 0 are set again in SeldeRelCtrl_Load from SettingsHelper, where
        /// the port is replaced only when the setting is non-zero.
        /// </summary>
        private void AddChatControl()
        {
            if (showChat)
            {
                chatCtrl = new ChatCtrl();
                this.tpChat.Controls.Add(chatCtrl);

                this.chatCtrl.BackColor = System.Drawing.SystemColors.Window;
                this.chatCtrl.ChatServer = null;
                this.chatCtrl.ChatServerPort = 0;
                this.chatCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
                this.chatCtrl.EnableUserPassChange = false;
                this.chatCtrl.Location = new System.Drawing.Point(0, 0);
                this.chatCtrl.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
                this.chatCtrl.Name = "chatCtrl";
                this.chatCtrl.Size = new System.Drawing.Size(388, 706);
                this.chatCtrl.TabIndex = 2;
            }
            else
            {
                // Only the ribbon item list loses tpChat. InitializeComponent also added it to
                // ribbonTabControl1.Controls, and that entry remains.
                this.ribbonTabControl1.Items.Remove(this.tpChat);
            }
        }

        /// <summary>
        /// The version string travels as the WaitCallback state object, and GetNewVersionInfo casts
        /// it back with "as string".
        /// </summary>
        private void logonCtrl1_NewProductVersion(string version)
        {
            // Runs the version check and update on a pool thread, off the UI thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetNewVersionInfo), version);
        }

        #endregion

        #region Event

        /// <summary>
        /// Carries the code text and a list of name/version reference pairs when a fetched code
        /// should go into an editor. Subscribers are stored through the Interlocked retry loops
        /// below.
        /// </summary>
        [Description("CodeSelected event is raised when user select some code to search.")]
        [Category("Action")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public event OnCodeSelectedEventHandler AddCodeRequest
        {
            add
            {
                OnCodeSelectedEventHandler handler = codeSelectedRequest;
                OnCodeSelectedEventHandler comparand;
                do
                {
                    comparand = handler;
                    // Lock-free subscribe. If another thread replaced the field between the read
                    // and the exchange, CompareExchange returns the newer delegate and the loop
                    // retries with it, so no subscriber is lost.
                    handler = Interlocked.CompareExchange<OnCodeSelectedEventHandler>(ref codeSelectedRequest, (OnCodeSelectedEventHandler)Delegate.Combine(comparand, value), comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                OnCodeSelectedEventHandler handler = codeSelectedRequest;
                OnCodeSelectedEventHandler comparand;
                do
                {
                    comparand = handler;
                    // Same retry loop for unsubscribe, so a concurrent add or remove is never
                    // overwritten.
                    handler = Interlocked.CompareExchange<OnCodeSelectedEventHandler>(ref codeSelectedRequest, (OnCodeSelectedEventHandler)Delegate.Remove(comparand, value), comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Raised before any code is fetched. Handlers set TextSelected on the passed
        /// AddCodeEventArgs to say whether an editor can receive the code.
        /// </summary>
        [Description("OnAddingCode event is raised when user click add command")]
        [Category("Action")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public event AddingCodeEventHandler AddingCodeRequest
        {
            add
            {
                AddingCodeEventHandler handler = addingCodeRequest;
                AddingCodeEventHandler comparand;
                do
                {
                    comparand = handler;
                    // The same compare-and-swap retry loop as AddCodeRequest, applied to
                    // addingCodeRequest.
                    handler = Interlocked.CompareExchange<AddingCodeEventHandler>(ref addingCodeRequest, (AddingCodeEventHandler)Delegate.Combine(comparand, value), comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                AddingCodeEventHandler handler = addingCodeRequest;
                AddingCodeEventHandler comparand;
                do
                {
                    comparand = handler;
                    handler = Interlocked.CompareExchange<AddingCodeEventHandler>(ref addingCodeRequest, (AddingCodeEventHandler)Delegate.Remove(comparand, value), comparand);
                }
                while (handler != comparand);
            }
        }


        /// <summary>
        /// Raise on Control UserControl UserLoaded
        /// </summary>
        private void SeldeRelCtrl_Load(object sender, EventArgs e)
        {
            // Any exception is swallowed, which also skips the later steps. For example, if
            // reading SettingsHelper.ChatServer throws, the tpMy selection below never runs and
            // the designer's tpSearch.Selected stays in effect.
            try
            {
                // pnlLogin and ribbonTabControl1 share location and size (10,77, 301x736), so this
                // hides the tabs until login succeeds.
                pnlLogin.BringToFront();
                if (showChat && chatCtrl != null)
                {
                    chatCtrl.ChatServer = SettingsHelper.ChatServer;
                    
                    uint chatPort = SettingsHelper.ChatServerPort;
                    // A port of 0 keeps the value set in AddChatControl.
                    if (chatPort != 0)
                    {
                        // An unchecked cast, so a setting above int.MaxValue becomes negative.
                        chatCtrl.ChatServerPort = (int)chatPort;
                    }
                    chatCtrl.EnableUserPassChange = false; 
                }
                // Starts on the Home tab, overriding the Selected = true that InitializeComponent
                // puts on tpSearch.
                this.ribbonTabControl1.SelectedTab = this.tpMy;
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Upload code
        /// </summary>
        /// <param name="text">Code Text</param>
        /// <param name="refs"></param>
        public void UploadCode(string text, List<KeyValuePair<string, string>> refs)
        {

            // The text and references go in first, then the Share tab is selected. refs uses the
            // same name/version pairs that searchControl1_Add builds from CodeReference items.
            this.shareControl1.SetCode(text);
            this.shareControl1.SetReferences(refs);
            this.ribbonTabControl1.SelectedTab = this.tpShare;
        }

        private void SetSearchControlText(string text)
        {
            // Searches only when the Search tab holds exactly one control and it is a
            // SearchControl. Otherwise the text is ignored.
            if (this.tpSearch != null && 
                this.tpSearch.Controls.Count == 1 && 
                (this.tpSearch.Controls[0] is SearchControl))
            {
                ((SearchControl)this.tpSearch.Controls[0]).DoSearch(text);
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Show Tab
        /// </summary>
        /// <param name="tab">Tab</param>
        public void ShowTab(SeldeRelTabs tab, params object[] args)
        {
            // Any tab value without a case here leaves the selection unchanged.
            switch (tab)
            {
                case SeldeRelTabs.Search:
                    this.ribbonTabControl1.SelectedTab = this.tpSearch;
                    // Lets the tab switch finish before the search runs.
                    Application.DoEvents();
                    // With no arguments, or a null first one, this only switches tabs.
                    if (args != null && args.Length > 0 )
                    {
                        if (args[0] != null)
                        {
                            // A non-string argument is searched by its ToString text. For example,
                            // ShowTab(SeldeRelTabs.Search, "sort") selects tpSearch and then calls
                            // DoSearch("sort").
                            this.SetSearchControlText(args[0].ToString());
                        }
                    }
                    break;

                case SeldeRelTabs.Upload:
                    this.ribbonTabControl1.SelectedTab = this.tpShare;
                    break;
                // Selecting the Chat tab does nothing.
                case SeldeRelTabs.Chat:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// There are two paths. First, a subscriber sets TextSelected true, GetCode succeeds and
        /// AddCodeRequest has subscribers, so the text and references are raised through it.
        /// Second, TextSelected stays false and the user answers Yes, so copyToClip is set and the
        /// text goes to the clipboard. The web-service call runs on the thread that raised Add.
        /// </summary>
        private void searchControl1_Add(string codeGuid)
        {
            AddCodeEventArgs evArgs = new AddCodeEventArgs();
            // Subscribers report through evArgs whether an editor can take the code. With no
            // subscriber, TextSelected keeps the value AddCodeEventArgs starts with.
            if (this.addingCodeRequest != null)
            {
                addingCodeRequest(this, evArgs);
            }

            bool textSelected = evArgs.TextSelected;

            bool copyToClip = false;
            if (!textSelected)
            {
                if (DialogResult.Yes != MessageBox.Show("No Code designer selected. Do you want to copy code to clipboard?",
                    "PELNEVAN - Code Search",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question))
                {
                    // Declining fetches nothing.
                    return;
                }
                copyToClip = true;
            }
            

            if (copyToClip || textSelected)
            {
                // The id from the search control is passed unchanged. A null result and a non-zero
                // ErrorCode are treated the same way.
                WSResultOfCodeData resCode = WSUtils.Inst.GetCode(codeGuid);

                // A non-zero ErrorCode or a null Data is ignored without any message.
                if (resCode != null && resCode.ErrorCode == 0) 
                {
                    if (resCode.Data != null)
                    {
                        // If text is selected but nothing subscribes to AddCodeRequest, copyToClip
                        // is false, so the code goes neither to the editor nor to the clipboard.
                        if (textSelected && this.codeSelectedRequest != null) 
                        {
                            List<KeyValuePair<string, string>> refs = new List<KeyValuePair<string, string>>();
                            // A null or empty References array gives an empty list rather than
                            // null, so subscribers always receive a list.
                            if (resCode.Data.References != null && resCode.Data.References.Length > 0)
                            {
                                foreach (CodeReference item in resCode.Data.References)
                                {
                                    // References are passed as name/version pairs, the same shape
                                    // UploadCode takes.
                                    refs.Add(new KeyValuePair<string, string>(item.Name, item.Version));
                                }
                            }
                            this.codeSelectedRequest(resCode.Data.Text, refs);

                        }
                        else if (copyToClip)
                        {
                            // Reached only when the user agreed in the dialog above and no editor
                            // was reported.
                            Clipboard.SetText(resCode.Data.Text);
                        }
                    }
                }
            }
        }

        private void logonCtrl1_LoginSuccessfully(object sender, EventArgs e)
        {
            OnLogin();
        }

        /// <summary>
        /// The data load is started before the UI changes, so it overlaps them. The credentials and
        /// author both come from Common.Inst.LoginInfo.
        /// </summary>
        private void OnLogin()
        {
            // Runs InitData on its own thread while the rest of the login setup continues here.
            Thread thread = new Thread(InitData);
            // A Thread created this way is a foreground thread, so it can keep the process alive
            // until the Categories getter returns.
            thread.Start();

            if (chatCtrl != null)
            {
                chatCtrl.SetUserAndPass(Common.Inst.LoginInfo.UserName,
                    Common.Inst.LoginInfo.Pwd);
            }
            // Shared code is attributed to the logged-in user name.
            this.shareControl1.SetAuthor(Common.Inst.LoginInfo.UserName);

            // Shows the tabs before hiding the login panel. This uses the same helper as
            // Inst_SessionExpired, which may run off the UI thread.
            CrossThreadHelper.SetControlVisible(this.ribbonTabControl1, true);
            CrossThreadHelper.SetControlVisible(this.pnlLogin, false);
        }

        /// <summary>
        /// Runs on the thread started in OnLogin, so whatever the Categories getter does happens
        /// away from the UI thread.
        /// </summary>
        private void InitData()
        {
            // The value is discarded; only the property access matters.
            object tmp = Common.Inst.Categories;
        }

       
        
        private void GetNewVersionInfo(object state)
        {
            // While one update check runs, further version notifications return at once; the flag
            // is tested and set in one step. The finally block clears the flag, so a failed check
            // does not block later ones.
            if (Interlocked.Exchange(ref gettingVersion, 1) == 1)
            {
                return;
            }
            try
            {
                // A null or non-string state does nothing, and the finally block still clears the
                // flag.
                string version = state as string;
                if (version != null)
                {
                    // The incoming version string is only checked for null. The update itself is
                    // driven entirely by res.Data from the service.
                    WSResultOfVersionInfo res = WSUtils.Inst.GetVersionInfo();
                    if (res != null && res.ErrorCode == 0)
                    {
                        if (res.Data != null)
                        {
                            // The updater gets the folder of the add-in file and the file's full
                            // path.
                            FileInfo fileInfo = new FileInfo(Common.Inst.AddinPath);
                            // For an AddinPath that names a file inside some folder, the first
                            // argument is that folder's full path and the second is the file's
                            // full path.
                            Updater updater = new Updater(fileInfo.Directory.FullName, fileInfo.FullName);
                            updater.DoUpdate(res.Data);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                gettingVersion = 0;
            }
        }

        /// <summary>
        /// Wired in InitializeComponent. It mirrors searchControl1_NewFavoriteItem in the other
        /// direction, so a favourite removed on Home is also removed from Search.
        /// </summary>
        private void homeControl1_FavoriteRemoved(UserFavorite favorite)
        {
            this.searchControl1.RemoveFavorite(favorite);
        }

        #region Dispose and Initialize

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new EventHandler for the same target and method compares equal to the one
                // added in the constructor, so this removes that subscription.
                WSUtils.Inst.SessionExpired -= new EventHandler(Inst_SessionExpired);
            }
            // components holds imageList1, so disposing it also releases the image list.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SeldeRelCtrl));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.pnlLogin = new System.Windows.Forms.Panel();
            this.logonCtrl1 = new PELNEVAN.CS.UI.LogonCtrl();
            this.lblVersion = new System.Windows.Forms.Label();
            this.ribbonTabControl1 = new PELNEVAN.Infra.Controls.RibbonTabControl();
            this.tpMy = new PELNEVAN.Infra.Controls.RibbonTabItem();
            this.homeControl1 = new PELNEVAN.CS.UI.Home.HomeControlBase();
            this.tpSearch = new PELNEVAN.Infra.Controls.RibbonTabItem();
            this.searchControl1 = new PELNEVAN.CS.UI.SearchControl();
            this.tpShare = new PELNEVAN.Infra.Controls.RibbonTabItem();
            this.shareControl1 = new PELNEVAN.CS.UI.ShareControl();
            this.tpPost = new PELNEVAN.Infra.Controls.RibbonTabItem();
            this.codeRequestControl1 = new PELNEVAN.CS.UI.CodeRequestControl();
            this.tpChat = new PELNEVAN.Infra.Controls.RibbonTabItem();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlLogin.SuspendLayout();
            this.ribbonTabControl1.SuspendLayout();
            this.tpMy.SuspendLayout();
            this.tpSearch.SuspendLayout();
            this.tpShare.SuspendLayout();
            this.tpPost.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(10, 11);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(145, 47);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "SEARCH");
            this.imageList1.Images.SetKeyName(1, "PUBLISH1");
            this.imageList1.Images.SetKeyName(2, "CHAT");
            this.imageList1.Images.SetKeyName(3, "CHAT1");
            this.imageList1.Images.SetKeyName(4, "POST2");
            this.imageList1.Images.SetKeyName(5, "POST");
            this.imageList1.Images.SetKeyName(6, "POST1");
            this.imageList1.Images.SetKeyName(7, "PUBLISH1");
            this.imageList1.Images.SetKeyName(8, "PUBLISH2");
            this.imageList1.Images.SetKeyName(9, "PUBLISH");
            this.imageList1.Images.SetKeyName(10, "ME");
            // 
            // pnlLogin
            // 
            this.pnlLogin.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlLogin.Controls.Add(this.logonCtrl1);
            this.pnlLogin.Location = new System.Drawing.Point(10, 77);
            this.pnlLogin.Name = "pnlLogin";
            this.pnlLogin.Size = new System.Drawing.Size(301, 736);
            this.pnlLogin.TabIndex = 12;
            // 
            // logonCtrl1
            // 
            this.logonCtrl1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.logonCtrl1.BackColor = System.Drawing.Color.Transparent;
            this.logonCtrl1.Location = new System.Drawing.Point(15, 248);
            this.logonCtrl1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.logonCtrl1.MinimumSize = new System.Drawing.Size(240, 277);
            this.logonCtrl1.Name = "logonCtrl1";
            this.logonCtrl1.Size = new System.Drawing.Size(277, 277);
            this.logonCtrl1.TabIndex = 0;
            this.logonCtrl1.LoginSuccessfully += new System.EventHandler(this.logonCtrl1_LoginSuccessfully);
            // 
            // lblVersion
            // 
            this.lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVersion.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.lblVersion.Location = new System.Drawing.Point(163, 4);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(138, 13);
            this.lblVersion.TabIndex = 13;
            this.lblVersion.Text = "label1";
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ribbonTabControl1
            // 
            this.ribbonTabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ribbonTabControl1.Controls.Add(this.tpMy);
            this.ribbonTabControl1.Controls.Add(this.tpSearch);
            this.ribbonTabControl1.Controls.Add(this.tpShare);
            this.ribbonTabControl1.Controls.Add(this.tpPost);
            this.ribbonTabControl1.Controls.Add(this.tpChat);
            this.ribbonTabControl1.Items.AddRange(new PELNEVAN.Infra.Controls.RibbonTabItem[] {
            this.tpMy,
            this.tpSearch,
            this.tpShare,
            this.tpPost,
            this.tpChat});
            this.ribbonTabControl1.Location = new System.Drawing.Point(10, 77);
            this.ribbonTabControl1.Name = "ribbonTabControl1";
            this.ribbonTabControl1.Size = new System.Drawing.Size(301, 736);
            this.ribbonTabControl1.TabIndex = 14;
            this.ribbonTabControl1.Text = "ribbonTabControl1";
            this.ribbonTabControl1.TopMargin = 5;
            // 
            // tpMy
            // 
            this.tpMy.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tpMy.Controls.Add(this.homeControl1);
            this.tpMy.Image = null;
            this.tpMy.Location = new System.Drawing.Point(0, 36);
            this.tpMy.Name = "tpMy";
            this.tpMy.Size = new System.Drawing.Size(200, 64);
            this.tpMy.TabIndex = 0;
            this.tpMy.Text = "Home";
            // 
            // homeControl1
            // 
            this.homeControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.homeControl1.Location = new System.Drawing.Point(3, 3);
            this.homeControl1.MinimumSize = new System.Drawing.Size(200, 0);
            this.homeControl1.Name = "homeControl1";
            this.homeControl1.Size = new System.Drawing.Size(200, 58);
            this.homeControl1.TabIndex = 0;
            this.homeControl1.FavoriteRemoved += new PELNEVAN.CS.UI.FavoriteEventhandler(this.homeControl1_FavoriteRemoved);
            // 
            // tpSearch
            // 
            this.tpSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tpSearch.Controls.Add(this.searchControl1);
            this.tpSearch.Image = null;
            this.tpSearch.Location = new System.Drawing.Point(1, 31);
            this.tpSearch.Name = "tpSearch";
            this.tpSearch.Selected = true;
            this.tpSearch.Size = new System.Drawing.Size(299, 704);
            this.tpSearch.TabIndex = 1;
            this.tpSearch.Text = "Search";
            // 
            // searchControl1
            // 
            this.searchControl1.BackColor = System.Drawing.Color.Transparent;
            this.searchControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchControl1.Location = new System.Drawing.Point(0, 0);
            this.searchControl1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.searchControl1.MinimumSize = new System.Drawing.Size(238, 0);
            this.searchControl1.Name = "searchControl1";
            this.searchControl1.Size = new System.Drawing.Size(299, 704);
            this.searchControl1.TabIndex = 0;
            this.searchControl1.Add += new PELNEVAN.CS.UI.AddCodehEventHandler(this.searchControl1_Add);
            // 
            // tpShare
            // 
            this.tpShare.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tpShare.Controls.Add(this.shareControl1);
            this.tpShare.Image = null;
            this.tpShare.Location = new System.Drawing.Point(0, 36);
            this.tpShare.Name = "tpShare";
            this.tpShare.Size = new System.Drawing.Size(200, 64);
            this.tpShare.TabIndex = 2;
            this.tpShare.Text = "Share";
            // 
            // shareControl1
            // 
            this.shareControl1.BackColor = System.Drawing.Color.Transparent;
            this.shareControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.shareControl1.Location = new System.Drawing.Point(0, 0);
            this.shareControl1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.shareControl1.MinimumSize = new System.Drawing.Size(198, 0);
            this.shareControl1.Name = "shareControl1";
            this.shareControl1.Size = new System.Drawing.Size(200, 64);
            this.shareControl1.TabIndex = 0;
            // 
            // tpPost
            // 
            this.tpPost.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tpPost.Controls.Add(this.codeRequestControl1);
            this.tpPost.Image = null;
            this.tpPost.Location = new System.Drawing.Point(1, 31);
            this.tpPost.Name = "tpPost";
            this.tpPost.Size = new System.Drawing.Size(299, 704);
            this.tpPost.TabIndex = 3;
            this.tpPost.Text = "Request";
            // 
            // codeRequestControl1
            // 
            this.codeRequestControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.codeRequestControl1.Location = new System.Drawing.Point(0, 0);
            this.codeRequestControl1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.codeRequestControl1.MinimumSize = new System.Drawing.Size(166, 0);
            this.codeRequestControl1.Name = "codeRequestControl1";
            this.codeRequestControl1.Size = new System.Drawing.Size(299, 704);
            this.codeRequestControl1.TabIndex = 0;
            // 
            // tpChat
            // 
            this.tpChat.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tpChat.Image = null;
            this.tpChat.Location = new System.Drawing.Point(0, 36);
            this.tpChat.Name = "tpChat";
            this.tpChat.Size = new System.Drawing.Size(200, 64);
            this.tpChat.TabIndex = 4;
            this.tpChat.Text = "Chat";
            // 
            // SeldeRelCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.ribbonTabControl1);
            this.Controls.Add(this.pnlLogin);
            this.Name = "SeldeRelCtrl";
            this.Size = new System.Drawing.Size(311, 813);
            this.Load += new System.EventHandler(this.SeldeRelCtrl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlLogin.ResumeLayout(false);
            this.ribbonTabControl1.ResumeLayout(false);
            this.tpMy.ResumeLayout(false);
            this.tpSearch.ResumeLayout(false);
            this.tpShare.ResumeLayout(false);
            this.tpPost.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Fields for the designer-created children. All are assigned in InitializeComponent, which
        /// the constructor calls before any other member touches them.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox1;
        private SearchControl searchControl1;
        private ShareControl shareControl1;
        private System.Windows.Forms.Panel pnlLogin;
        private LogonCtrl logonCtrl1;
        private CodeRequestControl codeRequestControl1;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.ImageList imageList1;
        private PELNEVAN.CS.UI.Home.HomeControlBase homeControl1;
        private PELNEVAN.Infra.Controls.RibbonTabControl ribbonTabControl1;
        private PELNEVAN.Infra.Controls.RibbonTabItem tpMy;
        private PELNEVAN.Infra.Controls.RibbonTabItem tpSearch;
        private PELNEVAN.Infra.Controls.RibbonTabItem tpShare;
        private PELNEVAN.Infra.Controls.RibbonTabItem tpPost;
        /// <summary>
        /// Always created and added to the ribbon's Controls. It gets a ChatCtrl only when showChat
        /// is true, and otherwise it is dropped from the ribbon items by AddChatControl.
        /// </summary>
        private PELNEVAN.Infra.Controls.RibbonTabItem tpChat;
       
        #endregion

        #endregion
    }
}
