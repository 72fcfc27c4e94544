/*
 * Hosts three stacked child views (home list, chat, job response), and ShowView makes exactly one
 * of them visible at a time. The home view's ChatRequest and JobRequest events switch to the chat
 * or job view, and each close request switches back to home. A chat request stores the request and
 * loads its first conversation into the chat control. A write request opens a ChatForm:
 * frm_SendMessage posts the message through WSUtils.Inst.AddMessage and writes the returned ids
 * into the shared event args, then frm_MessageSent uses them to attach a session and pull new
 * messages. Job acceptance submits a bid and, on success, updates the home view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SeldeRel.ChatClient;
using PELNEVAN.CS.UI.CodeSearchWS;
using SeldeRel.WSMethods;
using System.Drawing;
using PELNEVAN.CS.UI.BL;

namespace PELNEVAN.CS.UI.Home
{
    /// <summary>
    /// This control represents the homepage for a user.
    /// It switches between the home view, the chat view and the job response view.
    /// </summary>
    public class HomeControlBase : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Each value matches one child control; ShowView compares against it to set Visible on all
        /// three.
        /// </summary>
        enum View { Chat, Job, Home };
        /// <summary>
        /// Backing delegate for FavoriteRemoved; the designer code hooks
        /// homeControl1.FavoriteRemoved to OnFavoriteRemoved, so a removal in the home view is
        /// re-raised to this control's subscribers.
        /// </summary>
        private event FavoriteEventhandler favoriteRemovedHandler;
        /// <summary>
        /// Occurs when a favorite is removed
        /// </summary>
        public event FavoriteEventhandler FavoriteRemoved
        {
            add { favoriteRemovedHandler = (FavoriteEventhandler)System.Delegate.Combine(favoriteRemovedHandler, value); }
            remove { favoriteRemovedHandler = (FavoriteEventhandler)System.Delegate.Remove(favoriteRemovedHandler, value); }
        }
        #region Myvariables

        private HomeControl homeControl1;
        private SeldeRel.ChatClient.ChatControl chatControl1;
        private object refreshLock = new object();
        /// <summary>
        /// The code request the chat view shows
        /// </summary>
        private CodeRequest chatRequest;
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region Constructor
        public HomeControlBase()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected virtual void OnFavoriteRemoved(UserFavorite uf)
        {
            if (favoriteRemovedHandler != null)
            {
                favoriteRemovedHandler(uf);
            }
        }
        private void chatControl1_CloseRequest(object sender, EventArgs e)
        {
            ShowView(View.Home);
        }

        private void homeControl1_ChatRequest(CodeRequest cr)
        {
            this.OnChatRequest(cr);
        }

        /// <summary>
        /// A null request is ignored and the current view stays. Only the first conversation is
        /// shown, so a request with three conversations loads Conversations[0], and one with none
        /// gives the chat a null session.
        /// </summary>
        private void OnChatRequest(CodeRequest cr)
        {
            /// Show the chat control only if code request/platform connection
            if (cr != null)
            {
                MessageSession session = null;
                if (cr.Conversations != null && cr.Conversations.Length > 0)
                {
                    session = cr.Conversations[0];
                }
                // Must be stored before the chat can be written to, because
                // chatControl1_WriteRequest reads it for the form's Tag and RequestId.
                chatRequest = cr;
                chatControl1.Title = cr.DisplayName;
                chatControl1.Session = session;
                ShowView(View.Chat);
            }
        }

        /// <summary>
        /// Opens the chat form on the request shown and on the chat's conversation (null when there
        /// is none yet).
        /// </summary>
        private void chatControl1_WriteRequest(object sender, EventArgs e)
        {
            PELNEVAN.CS.UI.Forms.ChatForm frm = new PELNEVAN.CS.UI.Forms.ChatForm();
            frm.Tag = chatRequest;
            frm.RequestId = chatRequest.Id;
            frm.Session = chatControl1.Session;
            // Delegates run in subscription order, so frm_SendMessage sets SentToServer and
            // ConversationId on the shared args before frm_MessageSent reads them.
            frm.SendMessage += frm_SendMessage;
            frm.SendMessage += frm_MessageSent;
            frm.Show();
        }

        /// <summary>
        /// After a send, a first message's conversation becomes the chat's session; Refresh then
        /// brings the message in.
        /// </summary>
        private void frm_MessageSent(object sender, ConversationMessageEventArgs e)
        {
            // When the send failed, the session and list are left unchanged.
            if (e.SentToServer)
            {
                if (chatControl1.Session == null)
                {
                    // The session takes its id from the server's reply, and Items starts as an
                    // empty array because the refresh and append code read Items.Length.
                    MessageSession session = new MessageSession();
                    session.SessionId = e.ConversationId;
                    session.Items = new TGMessage[0];
                    chatControl1.Session = session;
                }
                // With an empty Items array the refresh asks for messages after id 0.
                this.chatControl1_RefreshRequest(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds the message from the form's text and request id and sends it; a sender that is
        /// not a ChatForm is ignored.
        /// </summary>
        private void frm_SendMessage(object sender, ConversationMessageEventArgs e)
        {
            if (sender is PELNEVAN.CS.UI.Forms.ChatForm)
            {
                PELNEVAN.CS.UI.Forms.ChatForm frm = sender as PELNEVAN.CS.UI.Forms.ChatForm;
                /// Get the code request object from the form tag
                CodeRequest cr = null;
                if (frm.Tag is CodeRequest)
                {
                    cr = frm.Tag as CodeRequest;
                }

                /// Create a new message and assign fields from textbox
                TGMessage msg = new TGMessage();
                msg.Body = e.Message;
                msg.RequestId = frm.RequestId;
                msg.Subject = e.Subject;
                // Without a session the message goes without a SessionId, and the server's
                // ConversationId is taken back below.
                if (frm.Session != null)
                {
                    msg.SessionId = frm.Session.SessionId;
                }
                /// Send the message to the server
                WSResultOfAddMessageResponse result = WSUtils.Inst.AddMessage(msg);
                // Success needs a non-null result, ErrorCode 0 and Data; otherwise SentToServer is
                // not set here, and frm_MessageSent does nothing.
                if (result != null && result.ErrorCode == 0 && result.Data != null)
                {
                    msg.Id = result.Data.MessageId;
                    msg.SessionId = result.Data.ConversationId;
                    e.SentToServer = true;
                    e.MessageId = msg.Id;
                    e.ConversationId = msg.SessionId;

                }
            }
        }
        /// <summary>
        /// Forwards to the home view's list.
        /// </summary>
        internal void AddFavoriteItem(UserFavorite favorite)
        {
            this.homeControl1.AddFavoriteItem(favorite);
        }

        private void HomeControlBase_Load(object sender, EventArgs e)
        {
            // The designer docks the children to Top; switching them to Fill on load lets
            // whichever one is visible fill the control.
            this.homeControl1.Dock = DockStyle.Fill;
            this.chatControl1.Dock = DockStyle.Fill;
            this.codeRequestResponseControl1.Dock = DockStyle.Fill;
            this.ShowView(View.Home);
        }

        private void ShowView(View view)
        {
            this.homeControl1.Visible = view == View.Home;
            this.chatControl1.Visible = view == View.Chat;
            this.codeRequestResponseControl1.Visible = view == View.Job;
        }

        /// <summary>
        /// Appends by building a new array: with 4 held and 2 fetched, newItems has 6 slots, the
        /// fetched ones go to 4 and 5, and the chat control then reloads from its last index. A
        /// null session, null or empty items changes nothing and skips the reload.
        /// </summary>
        private void AddItemsToSession(MessageSession session, TGMessage[] items)
        {
            if (session != null && items != null && items.Length > 0)
            {
                TGMessage[] newItems = new TGMessage[session.Items.Length + items.Length];
                session.Items.CopyTo(newItems, 0);
                int index = session.Items.Length;
                foreach (TGMessage item in items)
                {
                    newItems[index++] = item;
                }
                session.Items = newItems;
                this.chatControl1.LoadFromLastIndex();
            }
        }

        /// <summary>
        /// Fetches the session's messages newer than the last one held and adds them.
        /// </summary>
        private void chatControl1_RefreshRequest(object sender, EventArgs e)
        {
            MessageSession session = this.chatControl1.Session;
            if (session != null)
            {
                NavigationInfo navInfo = new NavigationInfo();
                navInfo.Forward = true;
                // Takes the Id of the newest held message, or 0 when none is held, and asks
                // forward from it so that only later messages return.
                navInfo.LastItem = session.Items.Length > 0 ? session.Items[session.Items.Length - 1].Id : 0;
                WSResultOfMessagePagingData result = WSUtils.Inst.GetMessages(navInfo, session.SessionId, MessageFilterFlags.None, MessageSourceFlags.All);
                if (result != null && result.ErrorCode == 0 && result.Data != null)
                {
                    this.AddItemsToSession(session, result.Data.Items);
                }
            }
        }

        private void codeRequestResponseControl1_JobAccepted(object sender, JobAcceptedEventArgs e)
        {
            this.OnBidJob(e);
        }

        /// <summary>
        /// Requests with RequestId 0 or below are ignored, and a null result shows no message at
        /// all.
        /// </summary>
        private void OnBidJob(JobAcceptedEventArgs e)
        {
            if (e != null && e.RequestId > 0)
            {
                BidJobData jobData = new BidJobData();
                jobData.Comment = e.Comment;
                jobData.DueDate = e.DueDate;
                jobData.DueDateType = e.DueDateType;
                jobData.RequestId = e.RequestId;
                WSResultOfCodeRequest result = WSUtils.Inst.BidJob(jobData);
                if (result != null)
                {
                    // Either error code 0 or 10, with data present, counts as accepted.
                    if ((result.ErrorCode == 0 || result.ErrorCode == 10)  && result.Data != null)
                    {
                        // The server's request object is handed back through the event args before
                        // the home view is updated and shown.
                        e.Result = result.Data;
                        e.Aceepted = true;
                        this.homeControl1.CodeRequestAccepted(e);
                        this.ShowView(View.Home);
                        Common.ShowMessage("Thanks for your help.");
                    }
                    else
                    {
                        MessageBox.Show("Sorry. Error accepting your help.", "PELNEVAN - Code Search", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void codeRequestResponseControl1_CloseRequest(object sender, EventArgs e)
        {
            this.ShowView(View.Home);
        }

        /// <summary>
        /// RequestId is set before the job view is shown, and a null request leaves the view as it
        /// is.
        /// </summary>
        private void homeControl1_JobRequest(CodeRequest cr)
        {
            if (cr != null)
            {
                this.codeRequestResponseControl1.RequestId = cr.Id;
                this.ShowView(View.Job);
            }
        }

        #region Designer Code

        private CodeRequestResponseControl codeRequestResponseControl1;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            this.homeControl1 = new HomeControl();
            this.chatControl1 = new SeldeRel.ChatClient.ChatControl();
            this.codeRequestResponseControl1 = new CodeRequestResponseControl();
            this.SuspendLayout();
            // 
            // homeControl1
            // 
            this.homeControl1.BackColor = System.Drawing.Color.Transparent;
            this.homeControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.homeControl1.Location = new System.Drawing.Point(0, 0);
            this.homeControl1.Margin = new System.Windows.Forms.Padding(0);
            this.homeControl1.MinimumSize = new System.Drawing.Size(200, 0);
            this.homeControl1.Name = "homeControl1";
            this.homeControl1.Size = new System.Drawing.Size(287, 92);
            this.homeControl1.TabIndex = 0;
            this.homeControl1.ChatRequest += new SeldeRel.ChatClient.ChatRequestEventHandler(this.homeControl1_ChatRequest);
            this.homeControl1.JobRequest += new SeldeRel.ChatClient.ChatRequestEventHandler(this.homeControl1_JobRequest);
            this.homeControl1.FavoriteRemoved += new PELNEVAN.CS.UI.FavoriteEventhandler(this.OnFavoriteRemoved);
            // 
            // chatControl1
            // 
            this.chatControl1.BackColor = System.Drawing.Color.Transparent;
            this.chatControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.chatControl1.Location = new System.Drawing.Point(0, 92);
            this.chatControl1.Name = "chatControl1";
            this.chatControl1.Session = null;
            this.chatControl1.Size = new System.Drawing.Size(287, 90);
            this.chatControl1.TabIndex = 1;
            this.chatControl1.Title = "";
            this.chatControl1.Visible = false;
            this.chatControl1.RefreshRequest += new System.EventHandler(this.chatControl1_RefreshRequest);
            this.chatControl1.CloseRequest += new System.EventHandler(this.chatControl1_CloseRequest);
            this.chatControl1.WriteRequest += new System.EventHandler(this.chatControl1_WriteRequest);
            // 
            // codeRequestResponseControl1
            // 
            this.codeRequestResponseControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.codeRequestResponseControl1.Location = new System.Drawing.Point(0, 182);
            this.codeRequestResponseControl1.Name = "codeRequestResponseControl1";
            this.codeRequestResponseControl1.RequestId = ((long)(0));
            this.codeRequestResponseControl1.Size = new System.Drawing.Size(287, 160);
            this.codeRequestResponseControl1.TabIndex = 2;
            this.codeRequestResponseControl1.CloseRequest += new System.EventHandler(this.codeRequestResponseControl1_CloseRequest);
            this.codeRequestResponseControl1.JobAccepted += new System.EventHandler<JobAcceptedEventArgs>(this.codeRequestResponseControl1_JobAccepted);
            // 
            // HomeControlBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.codeRequestResponseControl1);
            this.Controls.Add(this.chatControl1);
            this.Controls.Add(this.homeControl1);
            this.Name = "HomeControlBase";
            this.Size = new System.Drawing.Size(287, 436);
            this.Load += new System.EventHandler(this.HomeControlBase_Load);
            this.ResumeLayout(false);

        }



        #endregion

        #endregion
    }
}
