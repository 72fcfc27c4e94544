/*
 * Displays one conversation as plain text and turns its three buttons into WriteRequest,
 * RefreshRequest and CloseRequest events, doing no server work itself. Setting Session clears the
 * box and shows every message. Later calls to LoadFromLastIndex append only the items past
 * lastIndex, so an owner that refreshes Items can show new messages without redrawing the old
 * ones.
 */
using System;
using System.Windows.Forms;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.ChatClient
{
    /// <summary>
    /// Shows one conversation of a code request: its title, its messages, and Write, Refresh and
    /// Close buttons that ask the owner to write a message, to fetch newer messages or to close the view.
    /// </summary>
    public class ChatControl : System.Windows.Forms.UserControl
    {
        #region Events
        /// <summary>
        /// Occurs when the user asks for newer messages
        /// </summary>
        public event EventHandler RefreshRequest;
        /// <summary>
        /// Occurs when the user closes the chat
        /// </summary>
        public event EventHandler CloseRequest;
        /// <summary>
        /// Occurs when the user asks to write a message
        /// </summary>
        public event EventHandler WriteRequest;
        #endregion

        #region MyVariables
        private MessageSession session;
        /// <summary>
        /// Number of the session's messages already shown
        /// </summary>
        private int lastIndex = 0;
        #endregion

        #region Constructor
        public ChatControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the title shown above the messages
        /// </summary>
        public string Title
        {
            get { return this.lblTitle.Text; }
            set { this.lblTitle.Text = value; }
        }

        /// <summary>
        /// Gets or sets the conversation; setting it shows its messages from the first one
        /// </summary>
        public MessageSession Session
        {
            get { return this.session; }
            set
            {
                this.session = value;
                // Resetting the count before loading makes a new session show from its first item;
                // without it, the new session's first lastIndex messages would be skipped.
                this.lastIndex = 0;
                this.txtMessages.Clear();
                this.LoadFromLastIndex();
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Appends the session's messages that are not shown yet
        /// </summary>
        public void LoadFromLastIndex()
        {
            if (this.session != null && this.session.Items != null)
            {
                // lastIndex advances in the field itself, so it ends equal to Items.Length.
                // Example: 3 items shown leaves lastIndex at 3; after Items grows to 5, the next
                // call appends items 3 and 4. If Items shrinks, nothing is appended.
                for (; this.lastIndex < this.session.Items.Length; this.lastIndex++)
                {
                    TGMessage msg = this.session.Items[this.lastIndex];
                    // A null entry is skipped but still counted, so later calls do not look at it
                    // again.
                    if (msg != null)
                    {
                        this.txtMessages.AppendText(string.Format("{0} ({1:g}): {2}\r\n{3}\r\n\r\n", msg.From, msg.Date, msg.Subject, msg.Body));
                    }
                }
            }
        }
        #endregion

        #region Events
        private void btnWrite_Click(object sender, EventArgs e)
        {
            // Each button raises its event only when it has a subscriber; otherwise the click does
            // nothing.
            if (this.WriteRequest != null)
            {
                this.WriteRequest(this, EventArgs.Empty);
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (this.RefreshRequest != null)
            {
                this.RefreshRequest(this, EventArgs.Empty);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (this.CloseRequest != null)
            {
                this.CloseRequest(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Designer Code
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TextBox txtMessages;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnWrite;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// txtMessages is added first, so the Top and Bottom docked controls take their edges and
        /// the Fill box gets the space between them.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtMessages = new System.Windows.Forms.TextBox();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnWrite = new System.Windows.Forms.Button();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(260, 20);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtMessages
            // 
            this.txtMessages.BackColor = System.Drawing.SystemColors.Window;
            this.txtMessages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtMessages.Location = new System.Drawing.Point(0, 20);
            this.txtMessages.Multiline = true;
            this.txtMessages.Name = "txtMessages";
            this.txtMessages.ReadOnly = true;
            this.txtMessages.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMessages.Size = new System.Drawing.Size(260, 250);
            this.txtMessages.TabIndex = 1;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnRefresh);
            this.pnlButtons.Controls.Add(this.btnClose);
            this.pnlButtons.Controls.Add(this.btnWrite);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 270);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(260, 30);
            this.pnlButtons.TabIndex = 2;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.Location = new System.Drawing.Point(101, 4);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnRefresh.TabIndex = 0;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(182, 4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnWrite
            // 
            this.btnWrite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnWrite.Location = new System.Drawing.Point(20, 4);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(75, 23);
            this.btnWrite.TabIndex = 2;
            this.btnWrite.Text = "Write";
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // ChatControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtMessages);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.lblTitle);
            this.Name = "ChatControl";
            this.Size = new System.Drawing.Size(260, 300);
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
