/*
 * Logs the user on through a synchronous WSUtils.CreateSession call from the Login button. A login
 * counts as successful only when the returned login data is the one Common now holds.
 * LoginSuccessfully is then raised, followed by NewProductVersion if the server reports a newer
 * version than the running add-in. Any other outcome shows the server's message, or a fixed
 * fallback, in lblMessage.
 */
using System;
using System.Windows.Forms;
using PELNEVAN.CS.UI.BL;
using PELNEVAN.CS.UI.CodeSearchWS;
using SeldeRel.WSMethods;

namespace PELNEVAN.CS.UI
{
    /// <summary>
    /// User name, password and Login. Messages (missing field, refusal) show in lblMessage.
    /// </summary>
    public class LogonCtrl : BaseUserControl
    {
        #region Events

        /// <summary>
        /// Raised after a session was created.
        /// </summary>
        public event EventHandler LoginSuccessfully;

        /// <summary>
        /// Raised after login when the server's product version is newer than the add-in's.
        /// </summary>
        public event NewProductVersionEventHandler NewProductVersion;

        #endregion

        #region Constructor

        public LogonCtrl()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Functions

        private void btnLogin_Click(object sender, EventArgs e)
        {
            string user = txtUser.Text.Trim();
            // Only the user name is trimmed: a password made of spaces passes this check and is
            // sent as typed.
            if (user.Length == 0 || txtPassword.Text.Length == 0)
            {
                lblMessage.Text = "Please enter your user name and password.";
                return;
            }
            // Cleared before the call so that an old message does not stay next to a new attempt.
            lblMessage.Text = "";
            // This call runs on the UI thread, which waits until the server answers.
            WSResultOfLoginData res = WSUtils.Inst.CreateSession(user, txtPassword.Text);
            // Success needs both a returned LoginData and Common.Inst.LoginInfo holding that same
            // value. A reply with data that did not reach Common counts as a failure.
            if (res != null && res.Data != null && Common.Inst.LoginInfo != null && Common.Inst.LoginInfo.LoginData == res.Data)
            {
                if (LoginSuccessfully != null)
                {
                    LoginSuccessfully(this, EventArgs.Empty);
                }
                // Raised only after LoginSuccessfully, so handlers of the two events run in that
                // order.
                if (IsNewer(res.Data.ProductVersion) && NewProductVersion != null)
                {
                    NewProductVersion(res.Data.ProductVersion);
                }
            }
            else
            {
                // A null reply, or one with an empty Message, shows "Login failed.".
                lblMessage.Text = (res != null && !string.IsNullOrEmpty(res.Message)) ? res.Message : "Login failed.";
            }
        }

        /// <summary>
        /// True when version is newer than the running add-in's; unknown versions are never newer.
        /// </summary>
        private bool IsNewer(string version)
        {
            Version server, current;
            EnvironmentInfo env = Common.Inst.EnvironmentInfo;
            // Both strings must parse as a Version, which needs at least major.minor. "2.1"
            // against "2.0.5" is newer. "2" or null fails to parse and gives false, and so does a
            // missing EnvironmentInfo.
            return env != null
                && Version.TryParse(version, out server)
                && Version.TryParse(env.AddInVersion, out current)
                && server > current;
        }

        #endregion

        #region Dispose and Initialize

        /// <summary>
        /// InitializeComponent never creates components, so only the base disposal runs.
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

        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblUser = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnLogin = new System.Windows.Forms.Button();
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(12, 20);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Log in to Code Search";
            // 
            // lblUser
            // 
            this.lblUser.AutoSize = true;
            this.lblUser.Location = new System.Drawing.Point(12, 60);
            this.lblUser.Name = "lblUser";
            this.lblUser.TabIndex = 1;
            this.lblUser.Text = "User name:";
            // 
            // txtUser
            // 
            this.txtUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUser.Location = new System.Drawing.Point(15, 78);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(247, 20);
            this.txtUser.TabIndex = 2;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(12, 108);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.TabIndex = 3;
            this.lblPassword.Text = "Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPassword.Location = new System.Drawing.Point(15, 126);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(247, 20);
            this.txtPassword.TabIndex = 4;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // btnLogin
            // 
            this.btnLogin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLogin.Location = new System.Drawing.Point(187, 160);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 23);
            this.btnLogin.TabIndex = 5;
            this.btnLogin.Text = "Login";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.ForeColor = System.Drawing.Color.Firebrick;
            this.lblMessage.Location = new System.Drawing.Point(12, 195);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(250, 60);
            this.lblMessage.TabIndex = 6;
            // 
            // LogonCtrl
            // 
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.lblMessage);
            this.Name = "LogonCtrl";
            this.Size = new System.Drawing.Size(277, 277);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Label lblMessage;

        #endregion
    }
}
