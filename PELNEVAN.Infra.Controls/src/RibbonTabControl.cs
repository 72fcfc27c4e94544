/*
 * Tabs are added and removed through Items, whose callbacks make each tab a child control and pick
 * a new selection when a tab is added to a control with none selected or when the selected tab is
 * removed. Selection is one field here plus each tab's internal flag and Visible, all set together
 * by SelectedTab. Tab rectangles are not stored: GetTabRectangles measures every tab's text again
 * for each paint and each click, so OnMouseDown and OnPaint agree with the current text, image and
 * font. OnLayout sizes every page, visible or not, so switching tabs needs no new layout.
 */
#region Usings

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace PELNEVAN.Infra.Controls
{
    /// <summary>
    /// A strip of tabs, TopMargin below the top, over RibbonTabItem pages. Only the selected
    /// page is visible; it fills the control under the strip.
    /// </summary>
    public class RibbonTabControl : Control
    {
        #region Constantes

        /// <summary>
        /// TAB_PADDING pads each side of a tab's text and the strip's height; IMAGE_SIZE is the
        /// square size an image is drawn at.
        /// </summary>
        private const int TAB_PADDING = 8;
        private const int IMAGE_SIZE = 16;

        #endregion

        #region Private Fields

        private ItemCollection<RibbonTabItem> items;
        private RibbonTabItem selectedTab;
        private int topMargin = 0;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        public RibbonTabControl()
        {
            // The collection calls OnTabAdded and OnTabRemoved after changing its own list, so
            // those callbacks already see the new contents.
            this.items = new ItemCollection<RibbonTabItem>(this.OnTabAdded, this.OnTabRemoved);
            InitializeComponent();
            // All drawing happens in OnPaint into a back buffer, and a resize repaints the whole
            // strip.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        #endregion

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ItemCollection<RibbonTabItem> Items
        {
            get { return items; }
        }

        /// <summary>
        /// Shows this page and hides the others; null hides all.
        /// </summary>
        [Browsable(false)]
        public RibbonTabItem SelectedTab
        {
            get { return selectedTab; }
            set
            {
                if (selectedTab != value)
                {
                    selectedTab = value;
                    foreach (RibbonTabItem tab in items)
                    {
                        // Writes the field rather than Selected, whose setter would route back
                        // into this property.
                        tab.selected = tab == value;
                        tab.Visible = tab == value;
                    }
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Space above the tab strip.
        /// </summary>
        public int TopMargin
        {
            get { return topMargin; }
            set
            {
                topMargin = value;
                this.PerformLayout();
                this.Invalidate();
            }
        }

        private int TabHeight
        {
            // Example: a font 13 px high gives Math.Max(13, 16) + 8 = 24.
            get { return Math.Max(this.Font.Height, IMAGE_SIZE) + TAB_PADDING; }
        }

        #endregion

        #region Tabs

        /// <summary>
        /// A new tab becomes a child page; it is shown when it is selected or the first tab.
        /// </summary>
        private void OnTabAdded(RibbonTabItem tab)
        {
            if (!this.Controls.Contains(tab))
            {
                this.Controls.Add(tab);
            }
            tab.Visible = false;
            // A tab flagged selected before it was added takes the selection from the current one;
            // otherwise only a tab added while none is selected becomes selected.
            if (tab.selected || selectedTab == null)
            {
                this.SelectedTab = tab;
            }
            this.PerformLayout();
            this.Invalidate();
        }

        private void OnTabRemoved(RibbonTabItem tab)
        {
            this.Controls.Remove(tab);
            if (tab == selectedTab)
            {
                // base.Remove has already run, so items[0] is another tab; after Clear the list is
                // empty and nothing stays selected.
                this.SelectedTab = items.Count > 0 ? items[0] : null;
            }
            this.Invalidate();
        }

        private Rectangle[] GetTabRectangles()
        {
            Rectangle[] rects = new Rectangle[items.Count];
            int x = 2;
            for (int i = 0; i < rects.Length; i++)
            {
                // Example: text 40 px wide gives 40 + 16 = 56; with an image, 56 + 16 + 4 = 76.
                int w = TextRenderer.MeasureText(items[i].Text, this.Font).Width + 2 * TAB_PADDING;
                if (items[i].Image != null)
                {
                    w += IMAGE_SIZE + TAB_PADDING / 2;
                }
                rects[i] = new Rectangle(x, topMargin, w, this.TabHeight);
                x += w;
            }
            return rects;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Every page fills the area under the strip.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Example: TopMargin 0 and TabHeight 24 put pages at y 24 with height Height - 24,
            // held at 0 when the control is shorter than the strip.
            int top = topMargin + this.TabHeight;
            foreach (RibbonTabItem tab in items)
            {
                tab.Bounds = new Rectangle(0, top, this.Width, Math.Max(0, this.Height - top));
            }
        }

        /// <summary>
        /// The designer sets page bounds after adding the tabs and resumes without a layout, so
        /// the pages are placed once more when the control is created.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this.PerformLayout();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Rectangle[] rects = GetTabRectangles();
            for (int i = 0; i < rects.Length; i++)
            {
                // Rectangles sit side by side without overlap, so at most one tab matches.
                if (rects[i].Contains(e.Location))
                {
                    this.SelectedTab = items[i];
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle[] rects = GetTabRectangles();
            int bottom = topMargin + this.TabHeight - 1;
            g.DrawLine(SystemPens.ControlDark, 0, bottom, this.Width, bottom);
            for (int i = 0; i < rects.Length; i++)
            {
                Rectangle r = rects[i];
                bool selected = items[i] == selectedTab;
                // An unselected tab is filled one pixel short so the base line stays visible under
                // it.
                g.FillRectangle(selected ? SystemBrushes.Window : SystemBrushes.ControlLight, r.X, r.Y, r.Width, r.Height - (selected ? 0 : 1));
                g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width, r.Height - 1);
                if (selected)
                {
                    // Erasing the base line under the selected tab joins it to the page below.
                    g.DrawLine(SystemPens.Window, r.X + 1, bottom, r.Right - 1, bottom);
                }
                if (items[i].Image != null)
                {
                    g.DrawImage(items[i].Image, r.X + TAB_PADDING, r.Y + (r.Height - IMAGE_SIZE) / 2, IMAGE_SIZE, IMAGE_SIZE);
                    // The text then centres in the width left after the image and half a padding;
                    // the image itself starts one padding in.
                    r = new Rectangle(r.X + IMAGE_SIZE + TAB_PADDING / 2, r.Y, r.Width - IMAGE_SIZE - TAB_PADDING / 2, r.Height);
                }
                TextRenderer.DrawText(g, items[i].Text, this.Font, r, this.ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        #endregion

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

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
