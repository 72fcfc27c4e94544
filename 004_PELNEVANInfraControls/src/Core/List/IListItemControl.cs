using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELNEVAN.Infra.Controls.Core.List
{
    /// <summary>
    /// What a list item offers its list: text, selection, visibility, hit test and painting.
    /// </summary>
    public interface IListItemControl
    {
        string Text { get; set; }
        Boolean Selected { get; set; }
        Boolean Visible { get; set; }
        Boolean IsPointIn(Point p);
        void Paint(PaintEventArgs e, Boolean drawText, Boolean drawSeperator);
    }
}
