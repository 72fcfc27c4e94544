/*
 * Collects a code snippet with its name, labels, categories and references and uploads it to the
 * service. Callers fill the author, code and references through the Set methods, and the user
 * supplies the name, labels and categories. On Share the code text is hashed with MD5, and the
 * upload is skipped when the service reports that hash as existing. Otherwise the references
 * become CodeReference objects, and the result code picks the message shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELNEVAN.CS.UI.BL;
using PELNEVAN.CS.UI.CodeSearchWS;
using SeldeRel.WSMethods;

namespace PELNEVAN.CS.UI
{
    /// <summary>
    /// Shares code: name, labels, author, code, references and categories; Share uploads it
    /// unless the server already has the same code.
    /// </summary>
    public class ShareControl : BaseUserControl
    {
        /// <summary>
        /// Holds the reference pairs as (name, version), because lstReferences holds only display
        /// strings; btnShare_Click builds the upload from this list.
        /// </summary>
        private List<KeyValuePair<string, string>> references = new List<KeyValuePair<string, string>>();

        #region Constructor

        public ShareControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Functions

        public void SetAuthor(string author)
        {
            txtAuthor.Text = author;
        }

        public void SetCode(string code)
        {
            txtCode.Text = code;
        }

        /// <summary>
        /// References (name, version) uploaded with the code.
        /// </summary>
        public void SetReferences(List<KeyValuePair<string, string>> refs)
        {
            // A null argument becomes an empty list, so the loop in btnShare_Click never sees
            // null.
            references = refs ?? new List<KeyValuePair<string, string>>();
            lstReferences.Items.Clear();
            foreach (KeyValuePair<string, string> item in references)
            {
                lstReferences.Items.Add(item.Key + " " + item.Value);
            }
        }

        #endregion

        #region Private Functions

        private void btnShare_Click(object sender, EventArgs e)
        {
            string code = txtCode.Text;
            // The hash is taken over the same untrimmed text that is uploaded below, so any change
            // in whitespace gives a different hash.
            if (WSUtils.Inst.CodeExists(PELNEVAN.Infra.IO.File.GetMD5HashOfText(code)))
            {
                Common.ShowMessage("This code has already been shared.");
                return;
            }
            List<CodeReference> refs = new List<CodeReference>();
            foreach (KeyValuePair<string, string> item in references)
            {
                CodeReference cr = new CodeReference();
                cr.Name = item.Key;
                cr.Version = item.Value;
                refs.Add(cr);
            }
            // The name and labels are trimmed but the code is not, and the author box is not
            // passed to the upload.
            UploadCodeResult res = WSUtils.Inst.UploadCode(txtName.Text.Trim(), code, txtLabels.Text.Trim(), lstCategories.SelectedItems, refs.ToArray());
            if (res != null && res.ErrorCode == 0)
            {
                Common.ShowMessage("Thank you for sharing your code.");
            }
            else
            {
                // A null result or any non-zero ErrorCode counts as failure; the server's message
                // is shown, and the fixed text is used when that message is null or empty.
                Common.ShowMessage((res != null && !string.IsNullOrEmpty(res.Message)) ? res.Message : "The code could not be shared.");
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

        private void InitializeComponent()
        {
            this.pnlFields = new System.Windows.Forms.Panel();
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblLabels = new System.Windows.Forms.Label();
            this.txtLabels = new System.Windows.Forms.TextBox();
            this.lblAuthor = new System.Windows.Forms.Label();
            this.txtAuthor = new System.Windows.Forms.TextBox();
            this.lblCode = new System.Windows.Forms.Label();
            this.txtCode = new System.Windows.Forms.TextBox();
            this.lblReferences = new System.Windows.Forms.Label();
            this.lstReferences = new System.Windows.Forms.ListBox();
            this.lblCategories = new System.Windows.Forms.Label();
            this.lstCategories = new PELNEVAN.CS.UI.CategoriesCheckBoxList();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnShare = new System.Windows.Forms.Button();
            this.pnlFields.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlFields
            // 
            this.pnlFields.Controls.Add(this.lblName);
            this.pnlFields.Controls.Add(this.txtName);
            this.pnlFields.Controls.Add(this.lblLabels);
            this.pnlFields.Controls.Add(this.txtLabels);
            this.pnlFields.Controls.Add(this.lblAuthor);
            this.pnlFields.Controls.Add(this.txtAuthor);
            this.pnlFields.Controls.Add(this.lblCode);
            this.pnlFields.Controls.Add(this.txtCode);
            this.pnlFields.Controls.Add(this.lblReferences);
            this.pnlFields.Controls.Add(this.lstReferences);
            this.pnlFields.Controls.Add(this.lblCategories);
            this.pnlFields.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFields.Location = new System.Drawing.Point(0, 0);
            this.pnlFields.Name = "pnlFields";
            this.pnlFields.Size = new System.Drawing.Size(299, 410);
            this.pnlFields.TabIndex = 0;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(3, 6);
            this.lblName.Name = "lblName";
            this.lblName.Text = "Name:";
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(6, 22);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(287, 20);
            this.txtName.TabIndex = 0;
            // 
            // lblLabels
            // 
            this.lblLabels.AutoSize = true;
            this.lblLabels.Location = new System.Drawing.Point(3, 48);
            this.lblLabels.Name = "lblLabels";
            this.lblLabels.Text = "Labels (separated by spaces):";
            // 
            // txtLabels
            // 
            this.txtLabels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLabels.Location = new System.Drawing.Point(6, 64);
            this.txtLabels.Name = "txtLabels";
            this.txtLabels.Size = new System.Drawing.Size(287, 20);
            this.txtLabels.TabIndex = 1;
            // 
            // lblAuthor
            // 
            this.lblAuthor.AutoSize = true;
            this.lblAuthor.Location = new System.Drawing.Point(3, 90);
            this.lblAuthor.Name = "lblAuthor";
            this.lblAuthor.Text = "Author:";
            // 
            // txtAuthor
            // 
            this.txtAuthor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAuthor.Location = new System.Drawing.Point(6, 106);
            this.txtAuthor.Name = "txtAuthor";
            this.txtAuthor.ReadOnly = true;
            this.txtAuthor.Size = new System.Drawing.Size(287, 20);
            this.txtAuthor.TabIndex = 2;
            // 
            // lblCode
            // 
            this.lblCode.AutoSize = true;
            this.lblCode.Location = new System.Drawing.Point(3, 132);
            this.lblCode.Name = "lblCode";
            this.lblCode.Text = "Code:";
            // 
            // txtCode
            // 
            this.txtCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCode.Font = new System.Drawing.Font("Courier New", 8.25F);
            this.txtCode.Location = new System.Drawing.Point(6, 148);
            this.txtCode.Multiline = true;
            this.txtCode.Name = "txtCode";
            this.txtCode.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtCode.Size = new System.Drawing.Size(287, 160);
            this.txtCode.TabIndex = 3;
            this.txtCode.WordWrap = false;
            // 
            // lblReferences
            // 
            this.lblReferences.AutoSize = true;
            this.lblReferences.Location = new System.Drawing.Point(3, 314);
            this.lblReferences.Name = "lblReferences";
            this.lblReferences.Text = "References:";
            // 
            // lstReferences
            // 
            this.lstReferences.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstReferences.Location = new System.Drawing.Point(6, 330);
            this.lstReferences.Name = "lstReferences";
            this.lstReferences.Size = new System.Drawing.Size(287, 56);
            this.lstReferences.TabIndex = 4;
            // 
            // lblCategories
            // 
            this.lblCategories.AutoSize = true;
            this.lblCategories.Location = new System.Drawing.Point(3, 392);
            this.lblCategories.Name = "lblCategories";
            this.lblCategories.Text = "Categories:";
            // 
            // lstCategories
            // 
            this.lstCategories.AutoSize = false;
            this.lstCategories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstCategories.Location = new System.Drawing.Point(0, 410);
            this.lstCategories.Name = "lstCategories";
            this.lstCategories.Size = new System.Drawing.Size(299, 258);
            this.lstCategories.TabIndex = 1;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnShare);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 668);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(299, 36);
            this.pnlButtons.TabIndex = 2;
            // 
            // btnShare
            // 
            this.btnShare.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnShare.Location = new System.Drawing.Point(218, 6);
            this.btnShare.Name = "btnShare";
            this.btnShare.Size = new System.Drawing.Size(75, 23);
            this.btnShare.TabIndex = 0;
            this.btnShare.Text = "Share";
            this.btnShare.Click += new System.EventHandler(this.btnShare_Click);
            // 
            // ShareControl
            // 
            this.Controls.Add(this.lstCategories);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pnlFields);
            this.Name = "ShareControl";
            this.Size = new System.Drawing.Size(299, 704);
            this.pnlFields.ResumeLayout(false);
            this.pnlFields.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlFields;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblLabels;
        private System.Windows.Forms.TextBox txtLabels;
        private System.Windows.Forms.Label lblAuthor;
        private System.Windows.Forms.TextBox txtAuthor;
        private System.Windows.Forms.Label lblCode;
        private System.Windows.Forms.TextBox txtCode;
        private System.Windows.Forms.Label lblReferences;
        private System.Windows.Forms.ListBox lstReferences;
        private System.Windows.Forms.Label lblCategories;
        private PELNEVAN.CS.UI.CategoriesCheckBoxList lstCategories;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnShare;

        #endregion
    }
}
