/*
 * Base list control with a paging footer of "Get Less" and "Get More" links. GetItems disables the
 * footer, optionally clears the list, calls the virtual LoadItems(bool) hook (empty here), then
 * re-enables the footer and raises DataLoaded. OnDataLoaded enables each link from the HasMore and
 * HasLess flags of navigationData. A link click stores the direction and reloads with a clear.
 * LoadItems(object[]) adds fetched objects through AddListItem and UpdateListItem, moving onto the
 * list's UI thread when needed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELNEVAN.Infra.Controls;
using TELSALIA.Infra.Controls.Utils;

namespace PELNEVAN.CS.UI.Home
{
    /// <summary>
    /// This base control contains the common options for navigation control.
    /// This control should be inhertied by other controls which can manage the 
    /// navigation such as Request lists, users lists, etc
    /// </summary>
    public class NavigationControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Backing delegate for DataLoaded, invoked from OnDataLoaded after the links are updated.
        /// </summary>
        private event EventHandler dataLoadedHandler;

        #region ShowProperties
        /// <summary>
        /// Occurs when the data has been loaded
        /// </summary>
        public event EventHandler DataLoaded
        {
            add { dataLoadedHandler = (EventHandler)System.Delegate.Combine(dataLoadedHandler, value); }
            remove { dataLoadedHandler = (EventHandler)System.Delegate.Remove(dataLoadedHandler, value); }
        }
        /// <summary>
        /// Gets the number of items loaded
        /// </summary>
        internal int ItemsCount
        { get {return this.list.Items.Count;} }

        /// <summary>
        /// Gets or sets the navigation data object
        /// </summary>
        internal NavigationData NavigationData
        {
            get { return this.navigationData; }
            set { this.navigationData = value; }
        }
        #endregion

        #region MyVariables
        /// <summary>
        /// Holds the navigation data object where access to the last index item, counts and direction
        /// </summary>
        protected NavigationData navigationData;
        /// <summary>
        /// Holds both paging links, so disabling it during a load blocks paging clicks.
        /// </summary>
        private System.Windows.Forms.PanelDoubleBuffer pnlFooter;
        protected System.Windows.Forms.LinkLabel lnkBackward;
        protected System.Windows.Forms.LinkLabel lnkForward;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlBaseList;
        protected PELNEVAN.Infra.Controls.ListControl list;
        protected System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Panel2, which holds panel2, is collapsed at run time in NavigationControl_Load.
        /// </summary>
        protected System.Windows.Forms.SplitContainer splitContainer1;
        #endregion

        #region Constructor
        public NavigationControl()
        {
            this.InitializeComponent();
            // Created after InitializeComponent; the NavigationData property can replace it, and
            // the link states are read from whichever object is current.
            this.navigationData = new NavigationData();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Loads only when a clear is asked for or the list is empty, so GetItems(false) on a
        /// filled list does nothing and raises no DataLoaded. The finally block restores the footer
        /// and cursor even if LoadItems throws; the exception then propagates and DataLoaded is
        /// skipped.
        /// </summary>
        internal void GetItems(bool clear)
        {
            if (clear || this.ItemsCount == 0)
            {
                try 
                {
                    this.SetGettingData(true);
                    // Clearing happens before LoadItems, so the new page replaces the old one
                    // instead of being appended.
                    if (clear) { this.ClearItems();}
                    this.LoadItems(clear);
                }
                finally 
                {
                    this.SetGettingData(false);
                }
                // Raised once the footer is enabled again: while it is disabled the links read as
                // disabled, so CrossThreadHelper.SetControlEnabled would skip turning them off.
                this.OnDataLoaded();
            }
        }

        internal void ClearItems()
        {
            this.list.Items.Clear();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Fires an event and performs additional operations after the data has been loaded
        /// </summary>
        protected virtual void OnDataLoaded()
        {
            // HasMore drives the forward link and HasLess the backward one.
            CrossThreadHelper.SetControlEnabled(this.lnkForward, this.navigationData.HasMore);
            CrossThreadHelper.SetControlEnabled(this.lnkBackward, this.navigationData.HasLess);

            if (this.dataLoadedHandler != null)
            {
                this.dataLoadedHandler(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Events
        private void list_SelectedItemsChanged(object sender, EventArgs e)
        {
            this.OnSelectedItemChanged();
        }

        private void list_OptionBoxItemClicked(PELNEVAN.Infra.Controls.ListControl list, OptionBoxItem item)
        {
            this.OnOptionBoxItemClicked(list, item);
        }

        private void lnkBackward_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.OnNavigate(false);
        }

        private void lnkForward_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.OnNavigate(true);
        }

        /// <summary>
        /// Keeps the list 5 pixels shorter than its panel and as wide as it, clamped at 0: a
        /// 223-pixel panel gives a 218-pixel list, and a 3-pixel panel gives 0.
        /// </summary>
        private void pnlBaseList_SizeChanged(object sender, EventArgs e)
        {
            /// Make sure it is always adjusted
            if (this.pnlBaseList.Height > 5)
            {
                this.list.Height = this.pnlBaseList.Height - 5;
            }
            else
            {
                this.list.Height = 0;
            }
            if (this.pnlBaseList.Width > 0)
            {
                this.list.Width = this.pnlBaseList.Width;
            }
            else
            {
                this.list.Width = 0;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Fires the navigation event. Changes the index according to direction , and gets back more items
        /// </summary>
        /// <param name="forward"></param>
        private void OnNavigate(bool forward)
        {
            // The direction is stored on navigationData before the reload, and the reload always
            // clears, so each click shows a fresh page.
            this.navigationData.Forward = forward;
            this.GetItems(true);
        }



        /// <summary>
        /// Establishes the method of displaying the getting data changes and handling the change of state methods
        /// </summary>
        /// <param name="getting"></param>
        protected virtual void SetGettingData(bool getting)
        {
            // True disables the footer and shows the wait cursor; false restores both.
            if (getting)
            {
                CrossThreadHelper.SetControlEnabled(this.pnlFooter, false);
                CrossThreadHelper.SetWaitCursor(this);
            }
            else
            {
                CrossThreadHelper.SetControlEnabled(this.pnlFooter, true);
                CrossThreadHelper.SetDefaultCursor(this);
            }
        }

        /// <summary>
        /// Loads the normal data items
        /// </summary>
        protected virtual void LoadItems(bool clear)
        {
        }

        /// <summary>
        /// Null or empty input adds nothing. Off the list's thread, the same call is posted with
        /// BeginInvoke, which returns at once, so the items may arrive after GetItems has already
        /// raised DataLoaded.
        /// </summary>
        protected virtual void LoadItems(object[] items)
        {
            /// General loading method when receiving an array of items
            /// fetched fro method.
            if (items != null && items.Length > 0)
            {
                if (this.list.InvokeRequired)
                {
                    this.list.BeginInvoke(new EventHandler(delegate { this.LoadItems(items); }));
                }
                else
                {
                    /// Be careful with this cycle since the control can change inside
                    foreach (object obj in items)
                    {
                        this.AddListItem(obj);
                    }
                }
            }

        }

        /// <summary>
        /// Adds an individual item into the list
        /// </summary>
        /// <param name="o"></param>
        internal virtual void AddListItem(Object o)
        {
            // Null objects are skipped; each item is tied to this list and filled by
            // UpdateListItem before being added.
            if (o != null)
            {
                /// Initialize a general control
                ListItemControl item = new ListItemControl(this.list);
                this.UpdateListItem(o, item);
                this.list.Items.Add(item);
            }
        }

        /// <summary>
        /// The text comes from ToString, or is empty for null, and Tag keeps the source object so
        /// that selection handlers can get it back from the item.
        /// </summary>
        protected virtual void UpdateListItem(Object o, ListItemControl item)
        {
            if (item != null)
            {
                item.Text = o != null ? o.ToString() : "";
                item.Tag = o;
            }
        }


        /// <summary>
        /// Empty hook, called whenever the list's selection changes.
        /// </summary>
        protected virtual void OnSelectedItemChanged()
        {
        }

        /// <summary>
        /// Empty hook, called with the list and the option box item that was clicked.
        /// </summary>
        protected virtual void OnOptionBoxItemClicked(PELNEVAN.Infra.Controls.ListControl list, OptionBoxItem item)
        {
        }
        #endregion
        private void NavigationControl_Load(object sender, EventArgs e)
        {
            // Panel2 stays open in the designer and is collapsed only at run time.
            if (!this.DesignMode)
            {
                this.splitContainer1.Panel2Collapsed = true;
            }
        }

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
            this.list = new PELNEVAN.Infra.Controls.ListControl();
            this.pnlFooter = new System.Windows.Forms.PanelDoubleBuffer();
            this.lnkBackward = new System.Windows.Forms.LinkLabel();
            this.lnkForward = new System.Windows.Forms.LinkLabel();
            this.pnlBaseList = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pnlFooter.SuspendLayout();
            this.pnlBaseList.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // list
            // 
            this.list.Anchor = ((System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            |System.Windows.Forms.AnchorStyles.Left) 
            |System.Windows.Forms.AnchorStyles.Right))));
            this.list.BorderWidth = 0;
            this.list.DefaultHoverItemStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(242)))), ((int)(((byte)(250)))));
            this.list.DefaultHoverItemStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(242)))), ((int)(((byte)(250)))));
            this.list.DefaultHoverItemStyle.BorderWidth = 0;
            this.list.DefaultHoverItemStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.list.DefaultItemSelectedStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(230)))), ((int)(((byte)(247)))));
            this.list.DefaultItemSelectedStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(230)))), ((int)(((byte)(247)))));
            this.list.DefaultItemSelectedStyle.BorderWidth = 0;
            this.list.DefaultItemSelectedStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.list.DefaultItemStyle.BackColor = System.Drawing.Color.Transparent;
            this.list.DefaultItemStyle.BackColor2 = System.Drawing.Color.Transparent;
            this.list.DefaultItemStyle.BorderWidth = 0;
            this.list.DefaultItemStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.list.DefaultItemStyle.ForeColor = System.Drawing.Color.Black;
            this.list.DrawSeperator = false;
            this.list.EnableTextEditor = false;
            this.list.GripWidth = 7;
            this.list.ItemType = PELNEVAN.Infra.Controls.ItemTypes.Simple;
            this.list.Location = new System.Drawing.Point(0, 0);
            this.list.Margin = new System.Windows.Forms.Padding(0);
            this.list.MinimumSize = new System.Drawing.Size(100, 0);
            this.list.Name = "list";
            this.list.NoItemsText = "Sample Item";
            this.list.OptionBox.Height = 105;
            this.list.OptionBox.Size = new System.Drawing.Size(0, 105);
            this.list.OptionBox.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(255)))), ((int)(((byte)(220)))), ((int)(((byte)(201)))));
            this.list.OptionBox.Width = 0;
            this.list.SelectedAutoHeight = true;
            this.list.Size = new System.Drawing.Size(257, 214);
            this.list.SortType = PELNEVAN.Infra.Controls.ListControl.SortBy.None;
            this.list.TabIndex = 21;
            this.list.Text = "listControl1";
            this.list.ToggleSelected = true;
            this.list.SelectedItemsChanged += new System.EventHandler(this.list_SelectedItemsChanged);
            this.list.OptionBoxItemClicked += new PELNEVAN.Infra.Controls.OptionBoxItemClickedEventHandler(this.list_OptionBoxItemClicked);
            // 
            // pnlFooter
            // 
            this.pnlFooter.Controls.Add(this.lnkBackward);
            this.pnlFooter.Controls.Add(this.lnkForward);
            this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooter.Location = new System.Drawing.Point(0, 425);
            this.pnlFooter.Margin = new System.Windows.Forms.Padding(0);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new System.Drawing.Size(260, 20);
            this.pnlFooter.TabIndex = 22;
            // 
            // lnkBackward
            // 
            this.lnkBackward.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkBackward.AutoSize = true;
            this.lnkBackward.Enabled = false;
            this.lnkBackward.Location = new System.Drawing.Point(149, 3);
            this.lnkBackward.Name = "lnkBackward";
            this.lnkBackward.Size = new System.Drawing.Size(49, 13);
            this.lnkBackward.TabIndex = 1;
            this.lnkBackward.TabStop = true;
            this.lnkBackward.Text = "Get Less";
            this.lnkBackward.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkBackward_LinkClicked);
            // 
            // lnkForward
            // 
            this.lnkForward.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkForward.AutoSize = true;
            this.lnkForward.Enabled = false;
            this.lnkForward.Location = new System.Drawing.Point(206, 3);
            this.lnkForward.Name = "lnkForward";
            this.lnkForward.Size = new System.Drawing.Size(51, 13);
            this.lnkForward.TabIndex = 0;
            this.lnkForward.TabStop = true;
            this.lnkForward.Text = "Get More";
            this.lnkForward.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkForward_LinkClicked);
            // 
            // pnlBaseList
            // 
            this.pnlBaseList.Controls.Add(this.list);
            this.pnlBaseList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBaseList.Location = new System.Drawing.Point(0, 0);
            this.pnlBaseList.Margin = new System.Windows.Forms.Padding(0);
            this.pnlBaseList.Name = "pnlBaseList";
            this.pnlBaseList.Size = new System.Drawing.Size(260, 223);
            this.pnlBaseList.TabIndex = 23;
            this.pnlBaseList.SizeChanged += new System.EventHandler(this.pnlBaseList_SizeChanged);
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
            this.splitContainer1.Panel1.Controls.Add(this.pnlBaseList);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Size = new System.Drawing.Size(260, 425);
            this.splitContainer1.SplitterDistance = 223;
            this.splitContainer1.TabIndex = 24;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(260, 198);
            this.panel2.TabIndex = 0;
            // 
            // NavigationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.pnlFooter);
            this.Name = "NavigationControl";
            this.Size = new System.Drawing.Size(260, 445);
            this.Load += new System.EventHandler(this.NavigationControl_Load);
            this.pnlFooter.ResumeLayout(false);
            this.pnlFooter.PerformLayout();
            this.pnlBaseList.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }



        #endregion

        #endregion
    }
}
