using System;

namespace PELNEVAN.CS.UI.Home
{
    /// <summary>
    /// Paging state of a NavigationControl: the page size, the id of the last item held (0 = from
    /// the start), the direction of the next load and whether pages exist after or before it.
    /// </summary>
    public class NavigationData
    {
        #region Properties
        public int NumItems { get; set; }
        public long LastItem { get; set; }
        public bool Forward { get; set; }
        public bool HasMore { get; set; }
        public bool HasLess { get; set; }
        /// <summary>
        /// Id of the first item shown; a backward load pages from it
        /// </summary>
        public long FirstItem { get; set; }
        /// <summary>
        /// The id the next load pages from: after the last item held, or before the first one shown
        /// </summary>
        public long From
        {
            get { return this.Forward ? this.LastItem : this.FirstItem; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Takes a loaded page: its first and last ids (when it has items) and whether pages exist after and before it
        /// </summary>
        public void Loaded<T>(T[] items, Func<T, long> id, bool hasMore, bool hasLess)
        {
            if (items != null && items.Length > 0)
            {
                this.FirstItem = id(items[0]);
                this.LastItem = id(items[items.Length - 1]);
            }
            this.HasMore = hasMore;
            this.HasLess = hasLess;
        }
        #endregion

        #region Constructor
        public NavigationData()
        {
            this.NumItems = 10;
            this.Forward = true;
        }
        #endregion
    }
}
