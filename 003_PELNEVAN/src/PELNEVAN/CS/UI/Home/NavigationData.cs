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
