/*
 * Lays out the code-request list above the favourites list in a split view and passes their events
 * outward unchanged. Each time the WSUtils singleton reports a new session, both lists reload from
 * their first page. That reload is posted to the UI thread, so it runs after the code that created
 * the session returns. Favourites added elsewhere and accepted bids reach the matching child list
 * through the public methods. Dispose drops the session subscription.
 */
using System;
using System.Windows.Forms;
using PELNEVAN.CS.UI.CodeSearchWS;
using SeldeRel.ChatClient;
using SeldeRel.WSMethods;

namespace PELNEVAN.CS.UI.Home
{
    /// <summary>
    /// The home view: the user's code requests (Chat, Help) above the user's favourites (Remove).
    /// Both lists load from their first page whenever a session is created.
    /// </summary>
    public class HomeControl : System.Windows.Forms.UserControl
    {
        #region Events
        /// <summary>
        /// Occurs when the chat of a code request is asked for
        /// </summary>
        public event ChatRequestEventHandler ChatRequest;
        /// <summary>
        /// Occurs when the user wants to help with a code request
        /// </summary>
        public event ChatRequestEventHandler JobRequest;
        /// <summary>
        /// Occurs when a favourite has been removed
        /// </summary>
        public event FavoriteEventhandler FavoriteRemoved;
        #endregion

        #region Constructor
        public HomeControl()
        {
            InitializeComponent();
            // The subscription is made at construction, yet a session created before the control's
            // handle exists is skipped (see Inst_SessionCreated).
            WSUtils.Inst.SessionCreated += new EventHandler(this.Inst_SessionCreated);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Lists a favourite added elsewhere (e.g. from the search results)
        /// </summary>
        public void AddFavoriteItem(UserFavorite favorite)
        {
            // A favourite whose Id is already listed is not added again.
            this.favoritesControl.AddFavorite(favorite);
        }

        /// <summary>
        /// Shows the request as it is after the user's help was accepted
        /// </summary>
        public void CodeRequestAccepted(JobAcceptedEventArgs e)
        {
            // Nothing changes when the handler left Result null.
            if (e != null && e.Result != null)
            {
                this.requestsControl.UpdateRequest(e.Result);
            }
        }

        /// <summary>
        /// Loads both lists from their first page
        /// </summary>
        internal void LoadLists()
        {
            // A fresh NavigationData means a page size of 10, paging forward and LastItem 0. From
            // is then 0, so the load starts at the beginning and not where the previous session
            // stopped.
            this.requestsControl.NavigationData = new NavigationData();
            this.requestsControl.GetItems(true);
            this.favoritesControl.NavigationData = new NavigationData();
            this.favoritesControl.GetItems(true);
        }
        #endregion

        #region Events
        /// <summary>
        /// May be raised on any thread, and inside a call; the lists load afterwards on the UI thread.
        /// </summary>
        private void Inst_SessionCreated(object sender, EventArgs e)
        {
            // Without a handle BeginInvoke cannot post, so the reload is skipped. Using
            // BeginInvoke rather than Invoke keeps the caller from waiting on the UI thread.
            if (this.IsHandleCreated && !this.IsDisposed)
            {
                this.BeginInvoke(new MethodInvoker(this.LoadLists));
            }
        }

        private void requestsControl_ChatRequest(CodeRequest cr)
        {
            // This and the other two forwarders raise nothing when no one subscribes to this
            // control.
            if (this.ChatRequest != null)
            {
                this.ChatRequest(cr);
            }
        }

        private void requestsControl_JobRequest(CodeRequest cr)
        {
            if (this.JobRequest != null)
            {
                this.JobRequest(cr);
            }
        }

        private void favoritesControl_FavoriteRemoved(UserFavorite favorite)
        {
            if (this.FavoriteRemoved != null)
            {
                this.FavoriteRemoved(favorite);
            }
        }
        #endregion

        #region Designer Code
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label lblRequests;
        private System.Windows.Forms.Label lblFavorites;
        private CodeRequestNavigationControl requestsControl;
        private FavoriteNavigationControl favoritesControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing stops the singleton from holding this control and calling
                // LoadLists on it.
                WSUtils.Inst.SessionCreated -= new EventHandler(this.Inst_SessionCreated);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// In Panel1, requestsControl is added before its label. The label is docked Top and the
        /// list Fill, and the later-added label is docked first, so it takes its strip and the list
        /// fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.lblRequests = new System.Windows.Forms.Label();
            this.requestsControl = new CodeRequestNavigationControl();
            this.lblFavorites = new System.Windows.Forms.Label();
            this.favoritesControl = new FavoriteNavigationControl();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.requestsControl);
            this.splitContainer1.Panel1.Controls.Add(this.lblRequests);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.favoritesControl);
            this.splitContainer1.Panel2.Controls.Add(this.lblFavorites);
            this.splitContainer1.Size = new System.Drawing.Size(287, 436);
            this.splitContainer1.SplitterDistance = 240;
            this.splitContainer1.TabIndex = 0;
            // 
            // lblRequests
            // 
            this.lblRequests.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblRequests.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRequests.Location = new System.Drawing.Point(0, 0);
            this.lblRequests.Name = "lblRequests";
            this.lblRequests.Size = new System.Drawing.Size(287, 18);
            this.lblRequests.TabIndex = 0;
            this.lblRequests.Text = "Code requests";
            // 
            // requestsControl
            // 
            this.requestsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.requestsControl.Location = new System.Drawing.Point(0, 18);
            this.requestsControl.Name = "requestsControl";
            this.requestsControl.Size = new System.Drawing.Size(287, 222);
            this.requestsControl.TabIndex = 1;
            this.requestsControl.ChatRequest += new SeldeRel.ChatClient.ChatRequestEventHandler(this.requestsControl_ChatRequest);
            this.requestsControl.JobRequest += new SeldeRel.ChatClient.ChatRequestEventHandler(this.requestsControl_JobRequest);
            // 
            // lblFavorites
            // 
            this.lblFavorites.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblFavorites.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFavorites.Location = new System.Drawing.Point(0, 0);
            this.lblFavorites.Name = "lblFavorites";
            this.lblFavorites.Size = new System.Drawing.Size(287, 18);
            this.lblFavorites.TabIndex = 0;
            this.lblFavorites.Text = "My favorites";
            // 
            // favoritesControl
            // 
            this.favoritesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.favoritesControl.Location = new System.Drawing.Point(0, 18);
            this.favoritesControl.Name = "favoritesControl";
            this.favoritesControl.Size = new System.Drawing.Size(287, 174);
            this.favoritesControl.TabIndex = 1;
            this.favoritesControl.FavoriteRemoved += new PELNEVAN.CS.UI.FavoriteEventhandler(this.favoritesControl_FavoriteRemoved);
            // 
            // HomeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "HomeControl";
            this.Size = new System.Drawing.Size(287, 436);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
