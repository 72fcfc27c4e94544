/*
 * Collects a user's offer of help for one code request and hands it to whoever listens, without
 * calling the server itself. The host sets RequestId, which also retitles the view. Accept packs
 * the id, comment, due date and its kind into a JobAcceptedEventArgs and raises JobAccepted. Close
 * raises CloseRequest. Result on those arguments stays unset here, for the handler to fill.
 */
using System;
using System.Windows.Forms;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace PELNEVAN.CS.UI.Home
{
    /// <summary>
    /// The job view: the user offers help for a code request with a comment and a due date
    /// (fixed or estimated). Accept raises JobAccepted, Close raises CloseRequest.
    /// </summary>
    public class CodeRequestResponseControl : System.Windows.Forms.UserControl
    {
        #region Events
        /// <summary>
        /// Occurs when the user closes the view
        /// </summary>
        public event EventHandler CloseRequest;
        /// <summary>
        /// Occurs when the user accepts the job (sends the bid)
        /// </summary>
        public event EventHandler<JobAcceptedEventArgs> JobAccepted;
        #endregion

        #region MyVariables
        /// <summary>
        /// Held apart from the title text so the bid carries the number and not the label's
        /// wording.
        /// </summary>
        private long requestId;
        #endregion

        #region Constructor
        public CodeRequestResponseControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the id of the code request the help is offered for
        /// </summary>
        public long RequestId
        {
            get { return this.requestId; }
            set
            {
                // The field and the title change together: setting 42 gives the title "Offer your
                // help for request 42".
                this.requestId = value;
                this.lblTitle.Text = "Offer your help for request " + value;
            }
        }
        #endregion

        #region Events
        private void btnAccept_Click(object sender, EventArgs e)
        {
            // With no subscriber, no arguments are built and the click does nothing.
            if (this.JobAccepted != null)
            {
                JobAcceptedEventArgs args = new JobAcceptedEventArgs();
                args.RequestId = this.requestId;
                args.Comment = this.txtComment.Text;
                // The picker only shows a short date, but Value is a full DateTime that can still
                // carry a time of day.
                args.DueDate = this.dtpDueDate.Value;
                // The items are in the order of the enum: Fixed, Estimated.
                args.DueDateType = (DueDateType)this.cmbDueDateType.SelectedIndex;
                this.JobAccepted(this, args);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Without a subscriber Close does nothing, because the control never hides or removes
            // itself.
            if (this.CloseRequest != null)
            {
                this.CloseRequest(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Designer Code
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.TextBox txtComment;
        private System.Windows.Forms.Label lblDueDate;
        private System.Windows.Forms.DateTimePicker dtpDueDate;
        private System.Windows.Forms.ComboBox cmbDueDateType;
        private System.Windows.Forms.Button btnAccept;
        private System.Windows.Forms.Button btnClose;

        /// <summary>
        /// InitializeComponent never creates components, so it stays null and only the base
        /// disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// cmbDueDateType is a DropDownList that starts at index 0, so the user can only pick one
        /// of the two listed items and the cast in btnAccept_Click begins at Fixed.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblComment = new System.Windows.Forms.Label();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.lblDueDate = new System.Windows.Forms.Label();
            this.dtpDueDate = new System.Windows.Forms.DateTimePicker();
            this.cmbDueDateType = new System.Windows.Forms.ComboBox();
            this.btnAccept = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(3, 3);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(254, 18);
            this.lblTitle.TabIndex = 0;
            // 
            // lblComment
            // 
            this.lblComment.AutoSize = true;
            this.lblComment.Location = new System.Drawing.Point(3, 26);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(54, 13);
            this.lblComment.TabIndex = 1;
            this.lblComment.Text = "Comment:";
            // 
            // txtComment
            // 
            this.txtComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtComment.Location = new System.Drawing.Point(6, 42);
            this.txtComment.Multiline = true;
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new System.Drawing.Size(251, 60);
            this.txtComment.TabIndex = 2;
            // 
            // lblDueDate
            // 
            this.lblDueDate.AutoSize = true;
            this.lblDueDate.Location = new System.Drawing.Point(3, 108);
            this.lblDueDate.Name = "lblDueDate";
            this.lblDueDate.Size = new System.Drawing.Size(54, 13);
            this.lblDueDate.TabIndex = 3;
            this.lblDueDate.Text = "Due date:";
            // 
            // dtpDueDate
            // 
            this.dtpDueDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpDueDate.Location = new System.Drawing.Point(6, 124);
            this.dtpDueDate.Name = "dtpDueDate";
            this.dtpDueDate.Size = new System.Drawing.Size(120, 20);
            this.dtpDueDate.TabIndex = 4;
            // 
            // cmbDueDateType
            // 
            this.cmbDueDateType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDueDateType.Items.AddRange(new object[] {
            "Fixed",
            "Estimated"});
            this.cmbDueDateType.Location = new System.Drawing.Point(132, 124);
            this.cmbDueDateType.Name = "cmbDueDateType";
            this.cmbDueDateType.Size = new System.Drawing.Size(90, 21);
            this.cmbDueDateType.TabIndex = 5;
            this.cmbDueDateType.SelectedIndex = 0;
            // 
            // btnAccept
            // 
            this.btnAccept.Location = new System.Drawing.Point(101, 154);
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.Size = new System.Drawing.Size(75, 23);
            this.btnAccept.TabIndex = 6;
            this.btnAccept.Text = "Accept";
            this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(182, 154);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 7;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // CodeRequestResponseControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblComment);
            this.Controls.Add(this.txtComment);
            this.Controls.Add(this.lblDueDate);
            this.Controls.Add(this.dtpDueDate);
            this.Controls.Add(this.cmbDueDateType);
            this.Controls.Add(this.btnAccept);
            this.Controls.Add(this.btnClose);
            this.Name = "CodeRequestResponseControl";
            this.Size = new System.Drawing.Size(260, 185);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
