#region Usings

using System;

#endregion

namespace PELNEVAN.Infra.Controls
{
    /// <summary>
    /// The tabs of a RibbonTabControl, in strip order.
    /// </summary>
    public class RibbonTabItemCollection : ItemCollection<RibbonTabItem>
    {
        internal RibbonTabItemCollection(Action<RibbonTabItem> added, Action<RibbonTabItem> removed)
            : base(added, removed)
        {
        }
    }
}
