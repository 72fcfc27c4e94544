/*
 * Lays out, paints and routes mouse input for a scrollable list of ListItemControls. Items join
 * through an ItemCollection whose add and remove callbacks hook each item's events, and every
 * item, selection or property change ends in ArrangeItems, which computes unscrolled rectangles
 * for the items and the option box, sets the scroll height and repaints. Painting translates by
 * the scroll position, and mouse handlers map points back with Unscrolled, so both work in the
 * same layout coordinates. GetOptionRectangles is recomputed for both painting and clicks, so
 * drawn options and hit options agree.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion

namespace PELNEVAN.Infra.Controls
{
    /// <summary>
    /// Paints ListItemControls top to bottom and passes the mouse to them. One item is selected at
    /// a time; the option box is shown under it. The list scrolls vertically when its items are
    /// taller than it.
    /// </summary>
    public class ListControl : ScrollableControl
    {
        #region Nested Types

        public enum SortBy
        {
            None
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised once after a selection settles in item_SelectedChanged, and when a selected item
        /// is removed.
        /// </summary>
        public event EventHandler SelectedItemsChanged;
        public event OptionBoxItemClickedEventHandler OptionBoxItemClicked;

        #endregion

        #region Constantes

        /// <summary>
        /// Height of an item that is not auto-sized.
        /// </summary>
        private const int ROW_HEIGHT = 24;
        /// <summary>
        /// Pixel gap around and between option buttons; the default option box height is the font
        /// height plus four of these, e.g. 13 + 16 = 29.
        /// </summary>
        private const int OPTION_MARGIN = 4;

        #endregion

        #region Private Fields

        // Used only to measure text, so layout works before the control has a handle.
        private static readonly Graphics measureGraphics = Graphics.FromImage(new Bitmap(1, 1));

        /// <summary>
        /// Created with the add and remove callbacks, so adding or removing through Items wires the
        /// item to this list or unhooks it.
        /// </summary>
        private ItemCollection<ListItemControl> items;
        /// <summary>
        /// Parent style of every item's default style; the selected and hover styles below also
        /// fall back to it.
        /// </summary>
        private ItemStyle defaultItemStyle = new ItemStyle();
        private ItemStyle defaultItemSelectedStyle = new ItemStyle();
        private ItemStyle defaultHoverItemStyle = new ItemStyle();
        private OptionBox optionBox = new OptionBox();
        /// <summary>
        /// Unscrolled bounds of the option box under the selected item; Empty when nothing is
        /// selected or there are no options. Written by ArrangeItems, read by clicks and painting.
        /// </summary>
        private Rectangle optionBoxRect = Rectangle.Empty;
        private bool toggleSelected = false;
        private int gripWidth = 0;
        /// <summary>
        /// Re-entrancy guard: deselecting the other items fires their SelectedChanged, which would
        /// otherwise recurse and raise SelectedItemsChanged once per item.
        /// </summary>
        private bool selecting = false;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        public ListControl()
        {
            // Created first, because ArrangeItems, reached through OnLayout, reads items.
            this.items = new ItemCollection<ListItemControl>(this.OnItemAdded, this.OnItemRemoved);
            InitializeComponent();
            // The whole surface is painted in OnPaint through a back buffer, and a resize repaints
            // everything.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            this.BackColor = SystemColors.Window;
            this.AutoScroll = true;
            this.defaultItemStyle.Font = this.Font;
            this.defaultItemStyle.ForeColor = SystemColors.WindowText;
            // The selected and hover styles only set a back color; every other value comes from
            // defaultItemStyle through ParentStyle.
            this.defaultItemSelectedStyle.BackColor = Color.FromArgb(205, 230, 247);
            this.defaultItemSelectedStyle.ParentStyle = this.defaultItemStyle;
            this.defaultHoverItemStyle.BackColor = Color.FromArgb(230, 242, 250);
            this.defaultHoverItemStyle.ParentStyle = this.defaultItemStyle;
            this.optionBox.Style.BackColor = SystemColors.Info;
            this.optionBox.Style.ParentStyle = this.defaultItemStyle;
        }

        #endregion

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ItemCollection<ListItemControl> Items
        {
            get { return items; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle DefaultItemStyle
        {
            get { return defaultItemStyle; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle DefaultItemSelectedStyle
        {
            get { return defaultItemSelectedStyle; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle DefaultHoverItemStyle
        {
            get { return defaultHoverItemStyle; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public OptionBox OptionBox
        {
            get { return optionBox; }
        }

        /// <summary>
        /// The first selected item, or null.
        /// </summary>
        [Browsable(false)]
        public ListItemControl SelectedItem
        {
            // Linear search in list order; null when no item is selected.
            get { return items.Find(delegate(ListItemControl item) { return item.Selected; }); }
        }

        public bool ToggleSelected
        {
            get { return toggleSelected; }
            set
            {
                toggleSelected = value;
                // ArrangeItems pushes the new value into every item and repaints.
                ArrangeItems();
            }
        }

        public int GripWidth
        {
            get { return gripWidth; }
            set
            {
                gripWidth = value;
                ArrangeItems();
            }
        }

        /// <summary>
        /// Read only when ArrangeItems runs; setting it alone does not relayout.
        /// </summary>
        public bool SelectedAutoHeight { get; set; }

        public bool DrawSeperator { get; set; }

        public string NoItemsText { get; set; }

        public int BorderWidth { get; set; }

        public bool EnableTextEditor { get; set; }

        public ItemTypes ItemType { get; set; }

        public SortBy SortType { get; set; }

        #endregion

        #region Items

        /// <summary>
        /// Links the item to this list: its styles fall back to the list's default styles and
        /// its changes relayout and repaint the list.
        /// </summary>
        private void OnItemAdded(ListItemControl item)
        {
            item.Parent = this;
            item.DefaultStyle.ParentStyle = defaultItemStyle;
            item.SelectedStyle.ParentStyle = defaultItemSelectedStyle;
            item.HoverStyle.ParentStyle = defaultHoverItemStyle;
            // Each handler is a new delegate, but delegates compare by target and method, so the
            // matching -= in OnItemRemoved removes them.
            item.SelectedChanged += new EventHandler(this.item_SelectedChanged);
            item.VisibleChanged += new EventHandler(this.item_Changed);
            item.StyleChanged += new EventHandler(this.item_Changed);
            item.Changed += new EventHandler(this.item_Changed);
            ArrangeItems();
        }

        private void OnItemRemoved(ListItemControl item)
        {
            item.SelectedChanged -= new EventHandler(this.item_SelectedChanged);
            item.VisibleChanged -= new EventHandler(this.item_Changed);
            item.StyleChanged -= new EventHandler(this.item_Changed);
            item.Changed -= new EventHandler(this.item_Changed);
            item.Parent = null;
            ArrangeItems();
            // SelectedItem changes when a selected item leaves, so listeners are told; the removed
            // item keeps its Selected value.
            if (item.Selected)
            {
                OnSelectedItemsChanged();
            }
        }

        /// <summary>
        /// Selecting an item deselects the others; the list raises SelectedItemsChanged once.
        /// </summary>
        private void item_SelectedChanged(object sender, EventArgs e)
        {
            if (selecting)
            {
                return;
            }
            ListItemControl selected = (ListItemControl)sender;
            selecting = true;
            try
            {
                // Only a newly selected sender clears the others. Example: A is selected and B
                // gets selected; B's event arrives, A.Selected = false fires A's event, which
                // returns at the guard, then one relayout and one SelectedItemsChanged follow.
                if (selected.Selected)
                {
                    foreach (ListItemControl item in items)
                    {
                        if (item != selected)
                        {
                            item.Selected = false;
                        }
                    }
                }
            }
            finally
            {
                // Reset in finally so an exception from an item setter does not leave later
                // selection events ignored.
                selecting = false;
            }
            ArrangeItems();
            OnSelectedItemsChanged();
        }

        private void item_Changed(object sender, EventArgs e)
        {
            ArrangeItems();
        }

        protected virtual void OnSelectedItemsChanged()
        {
            if (this.SelectedItemsChanged != null)
            {
                this.SelectedItemsChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnOptionBoxItemClicked(OptionBoxItem item)
        {
            if (this.OptionBoxItemClicked != null)
            {
                this.OptionBoxItemClicked(this, item);
            }
        }

        #endregion

        #region Layout

        /// <summary>
        /// Places the visible items top to bottom at the list's width. The selected item is as
        /// high as its text when SelectedAutoHeight is set, and the option box (when it has
        /// options) follows it. Rectangles are unscrolled; the total height is the scroll height.
        /// </summary>
        private void ArrangeItems()
        {
            // Unscrolled top of the next row; it ends as the total content height.
            int y = 0;
            ListItemControl selected = this.SelectedItem;
            optionBoxRect = Rectangle.Empty;
            foreach (ListItemControl item in items)
            {
                // Pushed to hidden items too, so they are current when shown again.
                item.GripWidth = gripWidth;
                item.ToggleSelected = toggleSelected;
                if (!item.Visible)
                {
                    continue;
                }
                // The height is reset to ROW_HEIGHT on every pass, so an item that lost selection
                // shrinks back.
                item.Rectangle = new Rectangle(0, y, this.DisplayRectangle.Width, ROW_HEIGHT);
                if (item.Selected && this.SelectedAutoHeight)
                {
                    // Example: text 40 high gives 46; text 10 high gives 16, so ROW_HEIGHT 24
                    // wins.
                    item.Height = Math.Max(ROW_HEIGHT, item.GetTextHeight(measureGraphics) + 6);
                }
                y += item.Height;
                // The box sits right below the selected row and pushes later items down; a zero
                // Height or Width falls back to one row of options or the display width.
                if (item == selected && optionBox.Items.Count > 0)
                {
                    int height = optionBox.Height > 0 ? optionBox.Height
                        : optionBox.Style.Font.Height + 4 * OPTION_MARGIN;
                    optionBoxRect = new Rectangle(0, y, optionBox.Width > 0 ? optionBox.Width : this.DisplayRectangle.Width, height);
                    y += height;
                }
            }
            // Width 0 means only vertical scrolling is requested.
            this.AutoScrollMinSize = new Size(0, y);
            this.Invalidate();
        }

        /// <summary>
        /// The options left to right inside the option box, wrapping to a new row when one does
        /// not fit.
        /// </summary>
        private Rectangle[] GetOptionRectangles()
        {
            Rectangle[] rects = new Rectangle[optionBox.Items.Count];
            Font font = optionBox.Style.Font;
            // Options start one margin in from the left and from the top of the box; each row is
            // the font height plus two margins.
            int x = OPTION_MARGIN, y = optionBoxRect.Y + OPTION_MARGIN, h = font.Height + 2 * OPTION_MARGIN;
            for (int i = 0; i < rects.Length; i++)
            {
                int w = (int)measureGraphics.MeasureString(optionBox.Items[i].Text, font).Width + 2 * OPTION_MARGIN;
                // Wraps only when the option is not first in its row, so an option wider than the
                // box still gets a row of its own. Example: box right 200, widths 120 and 90; the
                // first spans 4 to 124, x becomes 128, and 128 + 90 > 200 moves the second to x 4
                // on the next row.
                if (x > OPTION_MARGIN && x + w > optionBoxRect.Right)
                {
                    x = OPTION_MARGIN;
                    y += h + OPTION_MARGIN;
                }
                rects[i] = new Rectangle(x, y, w, h);
                x += w + OPTION_MARGIN;
            }
            return rects;
        }

        private ListItemControl GetItemAt(Point p)
        {
            // Takes an unscrolled point; hidden items are skipped, and the first match in list
            // order wins.
            return items.Find(delegate(ListItemControl item) { return item.Visible && item.IsPointIn(p); });
        }

        /// <summary>
        /// A point on the control moved by the scroll position into the items' coordinates.
        /// </summary>
        private Point Unscrolled(Point p)
        {
            // AutoScrollPosition is negative when scrolled, so subtracting adds the offset:
            // scrolled down 50 gives Y -50, and a click at Y 10 maps to 60.
            return new Point(p.X - this.AutoScrollPosition.X, p.Y - this.AutoScrollPosition.Y);
        }

        /// <summary>
        /// Runs on a resize and when the scroll height changes, after the base has shown or hidden
        /// the scroll bar, so the items take the width it leaves.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            ArrangeItems();
        }

        #endregion

        #region Mouse

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ListItemControl hit = GetItemAt(Unscrolled(e.Location));
            // Iterates a copy, so the collection can change while highlights are set without
            // breaking the enumeration.
            foreach (ListItemControl item in items.ToArray())
            {
                // Every other item is unhighlighted; hit is null over the option box or empty
                // space.
                item.HighLighted = item == hit;
            }
            if (hit != null)
            {
                // The item gets the original event arguments, in control coordinates, not
                // unscrolled ones.
                hit.OnMouseMove(e);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            foreach (ListItemControl item in items.ToArray())
            {
                // Only items that were highlighted get OnMouseLeave.
                if (item.HighLighted)
                {
                    item.HighLighted = false;
                    item.OnMouseLeave(e);
                }
            }
        }

        /// <summary>
        /// A click on an option raises OptionBoxItemClicked; a click on an item is passed to it,
        /// which selects it (or flips it in toggle mode).
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Point p = Unscrolled(e.Location);
            // Checked before items, so a click in the box never reaches an item; a click in the
            // box but between options does nothing.
            if (optionBoxRect.Contains(p))
            {
                Rectangle[] rects = GetOptionRectangles();
                for (int i = 0; i < rects.Length; i++)
                {
                    if (rects[i].Contains(p))
                    {
                        OnOptionBoxItemClicked(optionBox.Items[i]);
                    }
                }
                return;
            }
            ListItemControl hit = GetItemAt(p);
            if (hit != null)
            {
                // Passed the unconverted event arguments, as in OnMouseMove.
                hit.OnMouseDown(e);
            }
        }

        #endregion

        #region Paint

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // With no items only NoItemsText is drawn, centered at the top of the client area.
            if (items.Count == 0)
            {
                TextRenderer.DrawText(g, this.NoItemsText, defaultItemStyle.Font, this.ClientRectangle,
                    SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.Top);
                return;
            }
            // Items are laid out unscrolled; the scroll position moves the whole drawing.
            g.TranslateTransform(this.AutoScrollPosition.X, this.AutoScrollPosition.Y);
            // The clip is moved into unscrolled coordinates to compare with item rectangles.
            Rectangle clip = new Rectangle(Unscrolled(e.ClipRectangle.Location), e.ClipRectangle.Size);
            foreach (ListItemControl item in items)
            {
                Rectangle r = item.Rectangle;
                // Zero-sized rectangles belong to items not yet placed by ArrangeItems.
                if (item.Visible && r.Width > 0 && r.Height > 0 && r.IntersectsWith(clip))
                {
                    // Each item is clipped to its own row, so a long text cannot spill over.
                    GraphicsState state = g.Save();
                    g.SetClip(r, CombineMode.Intersect);
                    item.Paint(e, true, this.DrawSeperator);
                    g.Restore(state);
                }
            }
            // Width is above zero only when ArrangeItems placed the box.
            if (optionBoxRect.Width > 0)
            {
                PaintOptionBox(g);
            }
        }

        private void PaintOptionBox(Graphics g)
        {
            ItemStyle style = optionBox.Style;
            using (SolidBrush back = new SolidBrush(style.BackColor))
            {
                // Fills the whole box, then outlines each option and centers its text.
                g.FillRectangle(back, optionBoxRect);
            }
            Rectangle[] rects = GetOptionRectangles();
            for (int i = 0; i < rects.Length; i++)
            {
                g.DrawRectangle(SystemPens.ControlDark, rects[i]);
                // TextRenderer ignores the Graphics transform unless this flag is set; without it,
                // option text would be drawn at unscrolled positions.
                TextRenderer.DrawText(g, optionBox.Items[i].Text, style.Font, rects[i], style.ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter
                    | TextFormatFlags.PreserveGraphicsTranslateTransform);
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
