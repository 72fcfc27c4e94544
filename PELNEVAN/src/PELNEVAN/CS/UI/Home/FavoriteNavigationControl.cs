/*
 * Shows the signed-in user's favourites page by page and lets the user remove one. LoadItems
 * starts a page load with an asynchronous web-service call. Its completion event is shared through
 * the WSUtils singleton. It is marshalled to the UI thread, recorded in the inherited
 * navigationData and then turned into list rows. Removal calls the server synchronously and drops
 * the row only once the server confirms. The constructor subscribes to the singleton and Dispose
 * unsubscribes, so the singleton does not keep calling a disposed control.
 */
using PELNEVAN.CS.UI.CodeSearchWS;
using PELNEVAN.Infra.Controls;
using SeldeRel.WSMethods;

namespace PELNEVAN.CS.UI.Home
{
    /// <summary>
    /// The user's favourites, one page at a time, fetched asynchronously. Each offers Remove.
    /// </summary>
    public class FavoriteNavigationControl : NavigationControl
    {
        #region Events
        /// <summary>
        /// Occurs when a favourite has been removed on the server
        /// </summary>
        public event FavoriteEventhandler FavoriteRemoved;
        #endregion

        #region Constructor
        public FavoriteNavigationControl()
        {
            this.list.NoItemsText = "No favorites";
            // OnOptionBoxItemClicked matches on the tag "Remove", so the display text may change
            // but the tag must stay as it is.
            this.list.OptionBox.Items.Add(new OptionBoxItem("Remove", "Remove"));
            // The handler is on the shared singleton, so every instance hears every GetFavorites
            // completion, including loads started by another instance.
            WSUtils.Inst.GetFavoritesCompleted += new GetFavoritesCompletedEventHandler(this.Inst_GetFavoritesCompleted);
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Adds the favourite unless one with its id is listed already
        /// </summary>
        internal void AddFavorite(UserFavorite favorite)
        {
            if (favorite != null)
            {
                // A linear scan over the row tags: a favourite whose Id is already shown is
                // ignored, so adding the same one twice leaves a single row.
                foreach (ListItemControl item in this.list.Items)
                {
                    UserFavorite uf = item.Tag as UserFavorite;
                    if (uf != null && uf.Id == favorite.Id)
                    {
                        return;
                    }
                }
                this.AddListItem(favorite);
                this.list.Invalidate();
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Starts the load; the page arrives through WSUtils.GetFavoritesCompleted
        /// </summary>
        protected override void LoadItems(bool clear)
        {
            // The paging arguments come from navigationData: the page size, From (the last id held
            // when paging forward, otherwise the first id shown) and the direction. The last
            // argument, null, is the user state.
            WSUtils.Inst.GetFavoritesAsync(this.navigationData.NumItems,
                this.navigationData.From, this.navigationData.Forward, null);
        }

        protected override void UpdateListItem(object o, ListItemControl item)
        {
            base.UpdateListItem(o, item);
            if (o is UserFavorite && item != null)
            {
                item.Text = ((UserFavorite)o).Name;
            }
        }

        protected override void OnOptionBoxItemClicked(PELNEVAN.Infra.Controls.ListControl list, OptionBoxItem item)
        {
            ListItemControl selected = list.SelectedItem;
            // Nothing happens when no row is selected or the selected row's tag is not a
            // UserFavorite.
            UserFavorite uf = selected != null ? selected.Tag as UserFavorite : null;
            if (uf != null && item != null && "Remove".Equals(item.Tag))
            {
                WSResultOfBoolean result = WSUtils.Inst.RemoveFavorites(new long[] { uf.Id });
                // A missing result, a non-zero ErrorCode or a false Data leaves the row in place
                // and raises nothing.
                if (result != null && result.ErrorCode == 0 && result.Data)
                {
                    list.Items.Remove(selected);
                    list.Invalidate();
                    if (this.FavoriteRemoved != null)
                    {
                        this.FavoriteRemoved(uf);
                    }
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised on a worker thread: the page is shown on the control's thread
        /// </summary>
        private void Inst_GetFavoritesCompleted(object sender, GetFavoritesCompletedEventArgs e)
        {
            // This check comes first because a completion can arrive after the control was
            // disposed.
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                // Re-posts this same handler to the UI thread. On that second run InvokeRequired
                // is false and the else branch is taken.
                this.BeginInvoke(new GetFavoritesCompletedEventHandler(this.Inst_GetFavoritesCompleted), sender, e);
            }
            else if (e.Error == null && !e.Cancelled && e.Result != null && e.Result.ErrorCode == 0 && e.Result.Data != null)
            {
                // Reached only for a successful, uncancelled load that returned data; otherwise
                // the list stays as it was. Paging state is updated before the rows are built. An
                // empty page keeps the previous first and last ids but still updates HasMore and
                // HasLess.
                this.navigationData.Loaded(e.Result.Data.Items, uf => uf.Id, e.Result.Data.HasMore, e.Result.Data.HasLess);
                this.LoadItems(e.Result.Data.Items);
                this.list.Invalidate();
                this.OnDataLoaded();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing a new delegate for the same method and instance works, because
                // delegates compare by target and method.
                WSUtils.Inst.GetFavoritesCompleted -= new GetFavoritesCompletedEventHandler(this.Inst_GetFavoritesCompleted);
            }
            base.Dispose(disposing);
        }
    }
}
