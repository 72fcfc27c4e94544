/*
 * Lets the user search shared code and act on the hits. Search sends the trimmed box text and the
 * selected categories to the service, rebuilds the result list from the returned headers and keeps
 * each header in its item's Tag. The option box handler reads that header back, then either raises
 * Add with its id or asks the service for a new favourite and raises NewFavoriteItem with the
 * answer.
 */
using System;
using System.Windows.Forms;
using PELNEVAN.CS.UI.CodeSearchWS;
using PELNEVAN.Infra.Controls;
using SeldeRel.WSMethods;

namespace PELNEVAN.CS.UI
{
    /// <summary>
    /// Search box, categories and the found code. Each result's option box offers Add and
    /// Favorite.
    /// </summary>
    public class SearchControl : BaseUserControl
    {
        /// <summary>
        /// These are the tags of the two option box items: they are set in InitializeComponent and
        /// compared in lstResults_OptionBoxItemClicked, while the captions shown to the user are
        /// separate literals.
        /// </summary>
        private const string ADD = "Add";
        private const string FAVORITE = "Favorite";

        #region Events

        /// <summary>
        /// Raised with the code id when Add is chosen on a result.
        /// </summary>
        public event AddCodehEventHandler Add;

        /// <summary>
        /// Raised with the new favourite after Favorite is chosen on a result.
        /// </summary>
        public event NewFavoriteItemEventHandler NewFavoriteItem;

        #endregion

        #region Constructor

        public SearchControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Puts text in the search box and searches.
        /// </summary>
        public void DoSearch(string text)
        {
            // The text is set first because Search reads txtSearch.Text, so DoSearch(" foo ")
            // queries "foo" after trimming.
            txtSearch.Text = text;
            Search();
        }

        /// <summary>
        /// Called when a favourite was removed on Home. The results keep no favourite state (the
        /// service answers a repeated Favorite with the same favourite and Home lists it once), so
        /// nothing here changes.
        /// </summary>
        public void RemoveFavorite(UserFavorite favorite)
        {
        }

        #endregion

        #region Private Functions

        private void Search()
        {
            // FillCategories runs before SelectedItems is read, so the query uses the category
            // selection as it stands after that call.
            FillCategories(lstCategories);
            WSResultOfArrayOfCodeItemHeader res = WSUtils.Inst.SeldeRel(txtSearch.Text.Trim(), lstCategories.SelectedItems);
            // The list is cleared even when the call fails or returns an error code, so a failed
            // search shows an empty list rather than the previous hits.
            lstResults.Items.Clear();
            if (res != null && res.ErrorCode == 0 && res.Data != null)
            {
                foreach (CodeItemHeader header in res.Data)
                {
                    ListItemControl item = new ListItemControl(lstResults);
                    item.Text = header.Name;
                    // The header is kept in Tag so the option box handler can get the Id of the
                    // chosen result.
                    item.Tag = header;
                    lstResults.Items.Add(item);
                }
            }
            // NoItemsText starts empty in the designer, so the empty-list message appears only
            // once a search has run.
            lstResults.NoItemsText = "No code found.";
            lstResults.Invalidate();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            Search();
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                Search();
            }
        }

        private void lstResults_OptionBoxItemClicked(PELNEVAN.Infra.Controls.ListControl list, OptionBoxItem item)
        {
            // With no selection, or with a Tag that is not a header, header is null and the click
            // does nothing.
            CodeItemHeader header = (list.SelectedItem != null) ? list.SelectedItem.Tag as CodeItemHeader : null;
            if (header == null)
            {
                return;
            }
            if (ADD.Equals(item.Tag))
            {
                if (Add != null)
                {
                    Add(header.Id);
                }
            }
            else if (FAVORITE.Equals(item.Tag))
            {
                // A null result, a non-zero ErrorCode or null Data raises nothing and shows no
                // message.
                WSResultOfUserFavorite res = WSUtils.Inst.AddToFavorites(header.Id);
                if (res != null && res.ErrorCode == 0 && res.Data != null)
                {
                    if (NewFavoriteItem != null)
                    {
                        NewFavoriteItem(this, res.Data);
                    }
                }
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
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.lstCategories = new PELNEVAN.CS.UI.CategoriesCheckBoxList();
            this.lstResults = new PELNEVAN.Infra.Controls.ListControl();
            this.pnlSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlSearch
            // 
            this.pnlSearch.Controls.Add(this.txtSearch);
            this.pnlSearch.Controls.Add(this.btnSearch);
            this.pnlSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSearch.Location = new System.Drawing.Point(0, 0);
            this.pnlSearch.Name = "pnlSearch";
            this.pnlSearch.Size = new System.Drawing.Size(299, 34);
            this.pnlSearch.TabIndex = 0;
            // 
            // txtSearch
            // 
            this.txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearch.Location = new System.Drawing.Point(3, 7);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(212, 20);
            this.txtSearch.TabIndex = 0;
            this.txtSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearch_KeyDown);
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearch.Location = new System.Drawing.Point(221, 5);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 1;
            this.btnSearch.Text = "Search";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // lstCategories
            // 
            this.lstCategories.Dock = System.Windows.Forms.DockStyle.Top;
            this.lstCategories.Location = new System.Drawing.Point(0, 34);
            this.lstCategories.Name = "lstCategories";
            this.lstCategories.Size = new System.Drawing.Size(299, 0);
            this.lstCategories.TabIndex = 1;
            // 
            // lstResults
            // 
            this.lstResults.BorderWidth = 0;
            this.lstResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstResults.DrawSeperator = true;
            this.lstResults.EnableTextEditor = false;
            this.lstResults.ItemType = PELNEVAN.Infra.Controls.ItemTypes.Simple;
            this.lstResults.Location = new System.Drawing.Point(0, 34);
            this.lstResults.Name = "lstResults";
            this.lstResults.NoItemsText = "";
            this.lstResults.OptionBox.Items.Add(new PELNEVAN.Infra.Controls.OptionBoxItem("Add", ADD));
            this.lstResults.OptionBox.Items.Add(new PELNEVAN.Infra.Controls.OptionBoxItem("Favorite", FAVORITE));
            this.lstResults.SelectedAutoHeight = true;
            this.lstResults.Size = new System.Drawing.Size(299, 670);
            this.lstResults.SortType = PELNEVAN.Infra.Controls.ListControl.SortBy.None;
            this.lstResults.TabIndex = 2;
            this.lstResults.ToggleSelected = true;
            this.lstResults.OptionBoxItemClicked += new PELNEVAN.Infra.Controls.OptionBoxItemClickedEventHandler(this.lstResults_OptionBoxItemClicked);
            // 
            // SearchControl
            // 
            this.Controls.Add(this.lstResults);
            this.Controls.Add(this.lstCategories);
            this.Controls.Add(this.pnlSearch);
            this.Name = "SearchControl";
            this.Size = new System.Drawing.Size(299, 704);
            this.pnlSearch.ResumeLayout(false);
            this.pnlSearch.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.Button btnSearch;
        private PELNEVAN.CS.UI.CategoriesCheckBoxList lstCategories;
        private PELNEVAN.Infra.Controls.ListControl lstResults;

        #endregion
    }
}
