/*
 * Sends a code request built from the title, description and ticked categories through
 * WSUtils.Inst and reports the outcome in a message box. On success the two text boxes are cleared
 * but the ticked categories stay; the categories list is filled by BaseUserControl when the
 * control is shown.
 */
using System;
using System.Windows.Forms;
using PELNEVAN.CS.UI.BL;
using PELNEVAN.CS.UI.CodeSearchWS;
using SeldeRel.WSMethods;

namespace PELNEVAN.CS.UI
{
    /// <summary>
    /// Requests code: title, description and categories; Request sends it to the server.
    /// </summary>
    public class CodeRequestControl : BaseUserControl
    {
        #region Constructor

        public CodeRequestControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Functions

        private void btnRequest_Click(object sender, EventArgs e)
        {
            CodeRequest cr = new CodeRequest();
            cr.Title = txtTitle.Text.Trim();
            cr.Description = txtDescription.Text.Trim();
            cr.Categories = lstCategories.SelectedItems;
            // cr is passed by ref, so the call may replace it; it is not read afterwards.
            WSResultOfString res = WSUtils.Inst.CreateCodeRequest(ref cr);
            // A null result or any non-zero ErrorCode counts as failure.
            if (res != null && res.ErrorCode == 0)
            {
                txtTitle.Text = "";
                txtDescription.Text = "";
                Common.ShowMessage("Your code request has been sent.");
            }
            else
            {
                // The server's message is shown when it has one.
                Common.ShowMessage((res != null && !string.IsNullOrEmpty(res.Message)) ? res.Message : "The code request could not be sent.");
            }
        }

        #endregion

        #region Dispose and Initialize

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
        /// lstCategories is added to Controls before both panels, so it is docked last and fills
        /// the space between pnlFields and pnlButtons.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlFields = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.lblCategories = new System.Windows.Forms.Label();
            this.lstCategories = new PELNEVAN.CS.UI.CategoriesCheckBoxList();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnRequest = new System.Windows.Forms.Button();
            this.pnlFields.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlFields
            // 
            this.pnlFields.Controls.Add(this.lblTitle);
            this.pnlFields.Controls.Add(this.txtTitle);
            this.pnlFields.Controls.Add(this.lblDescription);
            this.pnlFields.Controls.Add(this.txtDescription);
            this.pnlFields.Controls.Add(this.lblCategories);
            this.pnlFields.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFields.Location = new System.Drawing.Point(0, 0);
            this.pnlFields.Name = "pnlFields";
            this.pnlFields.Size = new System.Drawing.Size(299, 250);
            this.pnlFields.TabIndex = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(3, 6);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "Title:";
            // 
            // txtTitle
            // 
            this.txtTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTitle.Location = new System.Drawing.Point(6, 22);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(287, 20);
            this.txtTitle.TabIndex = 0;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(3, 48);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Text = "Description:";
            // 
            // txtDescription
            // 
            this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDescription.Location = new System.Drawing.Point(6, 64);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDescription.Size = new System.Drawing.Size(287, 160);
            this.txtDescription.TabIndex = 1;
            // 
            // lblCategories
            // 
            this.lblCategories.AutoSize = true;
            this.lblCategories.Location = new System.Drawing.Point(3, 232);
            this.lblCategories.Name = "lblCategories";
            this.lblCategories.Text = "Categories:";
            // 
            // lstCategories
            // 
            this.lstCategories.AutoSize = false;
            this.lstCategories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstCategories.Location = new System.Drawing.Point(0, 250);
            this.lstCategories.Name = "lstCategories";
            this.lstCategories.Size = new System.Drawing.Size(299, 418);
            this.lstCategories.TabIndex = 1;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnRequest);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 668);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(299, 36);
            this.pnlButtons.TabIndex = 2;
            // 
            // btnRequest
            // 
            this.btnRequest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRequest.Location = new System.Drawing.Point(218, 6);
            this.btnRequest.Name = "btnRequest";
            this.btnRequest.Size = new System.Drawing.Size(75, 23);
            this.btnRequest.TabIndex = 0;
            this.btnRequest.Text = "Request";
            this.btnRequest.Click += new System.EventHandler(this.btnRequest_Click);
            // 
            // CodeRequestControl
            // 
            this.Controls.Add(this.lstCategories);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pnlFields);
            this.Name = "CodeRequestControl";
            this.Size = new System.Drawing.Size(299, 704);
            this.pnlFields.ResumeLayout(false);
            this.pnlFields.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlFields;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Label lblCategories;
        private PELNEVAN.CS.UI.CategoriesCheckBoxList lstCategories;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnRequest;

        #endregion
    }
}
