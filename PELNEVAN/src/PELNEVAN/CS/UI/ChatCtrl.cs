namespace PELNEVAN.CS.UI
{
    /// <summary>
    /// Chat tab content. SeldeRelCtrl creates it only when showChat is true, which it never is,
    /// so it only keeps the settings it is given.
    /// </summary>
    public class ChatCtrl : System.Windows.Forms.UserControl
    {
        #region MyVariables
        private string chatServer;
        private int chatServerPort;
        private bool enableUserPassChange;
        private string user;
        private string pwd;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region ShowProperties
        /// <summary>
        /// Gets or sets the chat server name
        /// </summary>
        public string ChatServer
        {
            get { return this.chatServer; }
            set { this.chatServer = value; }
        }

        /// <summary>
        /// Gets or sets the chat server port
        /// </summary>
        public int ChatServerPort
        {
            get { return this.chatServerPort; }
            set { this.chatServerPort = value; }
        }

        /// <summary>
        /// Gets or sets whether the user may change user name and password
        /// </summary>
        public bool EnableUserPassChange
        {
            get { return this.enableUserPassChange; }
            set { this.enableUserPassChange = value; }
        }
        #endregion

        #region Constructor
        public ChatCtrl()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Keeps the user name and password of the logged-in user
        /// </summary>
        public void SetUserAndPass(string user, string pwd)
        {
            this.user = user;
            this.pwd = pwd;
        }
        #endregion

        #region Designer Code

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
            this.SuspendLayout();
            // 
            // ChatCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ChatCtrl";
            this.Size = new System.Drawing.Size(388, 706);
            this.ResumeLayout(false);
        }

        #endregion

        #endregion
    }
}
