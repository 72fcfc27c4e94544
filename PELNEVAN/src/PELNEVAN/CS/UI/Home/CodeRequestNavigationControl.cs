using System;
using PELNEVAN.CS.UI.CodeSearchWS;
using PELNEVAN.Infra.Controls;
using SeldeRel.ChatClient;
using SeldeRel.WSMethods;

namespace PELNEVAN.CS.UI.Home
{
    /// <summary>
    /// The user's code requests, one page at a time. Each request offers Chat and Help.
    /// </summary>
    public class CodeRequestNavigationControl : NavigationControl
    {
        #region Events
        /// <summary>
        /// Occurs when the Chat option of a request is clicked
        /// </summary>
        public event ChatRequestEventHandler ChatRequest;
        /// <summary>
        /// Occurs when the Help option of a request is clicked
        /// </summary>
        public event ChatRequestEventHandler JobRequest;
        #endregion

        #region Constructor
        public CodeRequestNavigationControl()
        {
            this.list.NoItemsText = "No code requests";
            this.list.OptionBox.Items.Add(new OptionBoxItem("Chat", "Chat"));
            this.list.OptionBox.Items.Add(new OptionBoxItem("Help", "Help"));
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Shows the request as the server returned it, in place of the one with its id
        /// </summary>
        internal void UpdateRequest(CodeRequest cr)
        {
            foreach (ListItemControl item in this.list.Items)
            {
                CodeRequest old = item.Tag as CodeRequest;
                if (old != null && old.Id == cr.Id)
                {
                    this.UpdateListItem(cr, item);
                    this.list.Invalidate();
                }
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Forward pages after the last request held, backward before the first one shown.
        /// A failed call leaves the navigation data as it was.
        /// </summary>
        protected override void LoadItems(bool clear)
        {
            WSResultOfCodeRequestPagingData result = WSUtils.Inst.GetCodeRequest(this.navigationData.NumItems,
                this.navigationData.From, this.navigationData.Forward, null);
            if (result != null && result.ErrorCode == 0 && result.Data != null)
            {
                this.navigationData.Loaded(result.Data.Items, cr => cr.Id, result.Data.HasMore, result.Data.HasLess);
                this.LoadItems(result.Data.Items);
                this.list.Invalidate();
            }
        }

        protected override void UpdateListItem(object o, ListItemControl item)
        {
            base.UpdateListItem(o, item);
            if (o is CodeRequest && item != null)
            {
                item.Text = ((CodeRequest)o).Title;
            }
        }

        protected override void OnOptionBoxItemClicked(PELNEVAN.Infra.Controls.ListControl list, OptionBoxItem item)
        {
            CodeRequest cr = list.SelectedItem != null ? list.SelectedItem.Tag as CodeRequest : null;
            if (cr != null && item != null)
            {
                if ("Chat".Equals(item.Tag) && this.ChatRequest != null)
                {
                    this.ChatRequest(cr);
                }
                else if ("Help".Equals(item.Tag) && this.JobRequest != null)
                {
                    this.JobRequest(cr);
                }
            }
        }
        #endregion
    }
}
