using System;
using System.Windows.Forms;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace PELNEVAN.CS.UI.Forms
{
    /// <summary>
    /// A chat window for one code request. Nothing opens it; it holds what a send-message handler
    /// reads from it (Tag = the code request).
    /// </summary>
    public class ChatForm : System.Windows.Forms.Form
    {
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

        #region Designer Code
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ChatForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 400);
            this.Name = "ChatForm";
            this.Text = "PELNEVAN - Code Search";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
