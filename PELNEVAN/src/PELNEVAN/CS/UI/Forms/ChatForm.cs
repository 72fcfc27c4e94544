/*
 * Collects a subject and message text and hands them to SendMessage subscribers in a
 * ConversationMessageEventArgs. It closes only when a subscriber reports that the message reached
 * the server. The opener sets RequestId and Session for the handler to read, and the form itself
 * never reads them.
 */
using System;
using System.Windows.Forms;
using PELNEVAN.CS.UI.CodeSearchWS;
using SeldeRel.ChatClient;

namespace PELNEVAN.CS.UI.Forms
{
    /// <summary>
    /// A chat window for one code request, opened by the chat view's Write button. It holds what a
    /// send-message handler reads from it (Tag = the code request).
    /// </summary>
    public class ChatForm : System.Windows.Forms.Form
    {
        #region Events
        /// <summary>
        /// Occurs when the user sends the message; the form closes once the handler sets SentToServer
        /// </summary>
        public event EventHandler<ConversationMessageEventArgs> SendMessage;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the id of the code request the chat is about
        /// </summary>
        public long RequestId { get; set; }

        /// <summary>
        /// Gets or sets the conversation shown, null for a new one
        /// </summary>
        public MessageSession Session { get; set; }
        #endregion

        #region Constructor
        public ChatForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Events
        private void btnSend_Click(object sender, EventArgs e)
        {
            ConversationMessageEventArgs args = new ConversationMessageEventArgs();
            args.Subject = this.txtSubject.Text;
            args.Message = this.txtMessage.Text;
            // Handlers run synchronously, so SentToServer is final by the check below. With no
            // subscriber it stays false and the form stays open.
            if (this.SendMessage != null)
            {
                this.SendMessage(this, args);
            }
            // When the send fails, the form stays open with its text intact, so the user can press
            // Send again.
            if (args.SentToServer)
            {
                this.Close();
            }
        }
        #endregion

        #region Designer Code
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txtSubject;
        private System.Windows.Forms.TextBox txtMessage;
        private System.Windows.Forms.Button btnSend;

        protected override void Dispose(bool disposing)
        {
            // components stays null unless designer components were added, so usually only the
            // base dispose runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txtSubject = new System.Windows.Forms.TextBox();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtSubject
            // 
            this.txtSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSubject.Location = new System.Drawing.Point(12, 12);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Size = new System.Drawing.Size(276, 20);
            this.txtSubject.TabIndex = 0;
            // 
            // txtMessage
            // 
            this.txtMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMessage.Location = new System.Drawing.Point(12, 38);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMessage.Size = new System.Drawing.Size(276, 321);
            this.txtMessage.TabIndex = 1;
            // 
            // btnSend
            // 
            this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSend.Location = new System.Drawing.Point(213, 365);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(75, 23);
            this.btnSend.TabIndex = 2;
            this.btnSend.Text = "Send";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // ChatForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 400);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.txtSubject);
            this.Name = "ChatForm";
            this.Text = "PELNEVAN - Code Search";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
