/*
 * Represents one row of a ListControl. It holds the row's text, its selected, highlighted and
 * visible state, and three styles, and it lays out, paints and hit-tests itself within its bounds.
 * Setting Rectangle, Width, Height or GripWidth to a new value runs RecalculateRectangles, which
 * fills the grip, content, before-text and text rectangles in that order, each built from the ones
 * before it. State setters go through OnChanged, OnSelectedChanged or OnStyleChanged, which pick
 * currentStyle and then raise the matching event. Paint draws the background, grip, content,
 * bottom line and border in that order, and subclasses reshape it through the virtual layout and
 * draw hooks.
 */
#region Usings

using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using PELNEVAN.Infra.Controls.Core.List;

using Rectangle = System.Drawing.Rectangle;
using System.ComponentModel;
using System.Xml.Serialization;

#endregion

namespace PELNEVAN.Infra.Controls
{
    /// <summary>
    /// Can be created without a parent. In that case the style getters have no fallback and return
    /// only the item's own styles.
    /// </summary>
    public class ListItemControl : Component, IListItemControl
    {

        #region Events

        /// <summary>
        /// Raised by OnSelectedChanged after currentStyle has already been switched, so handlers
        /// see the new style.
        /// </summary>
        public event EventHandler SelectedChanged;
        /// <summary>
        /// When a selected item is hidden, SelectedChanged fires first, because the Visible setter
        /// clears Selected before raising this event.
        /// </summary>
        public event EventHandler VisibleChanged;
        /// <summary>
        /// Raised when one of the three attached ItemStyle objects reports its own StyleChanged.
        /// </summary>
        public event EventHandler StyleChanged;
        /// <summary>
        /// Raised by the GripColor, Text, HighLighted and DrawRectangles setters, and only when the
        /// value really changes.
        /// </summary>
        public event EventHandler Changed;

        #endregion

        #region Constantes

        /// <summary>
        /// contentMargin is the gap between the content's left edge and the before-text area.
        /// textMargin is the gap between that area and the text.
        /// </summary>
        protected int contentMargin = 5;
        protected int textMargin = 2;

        #endregion Constantes

        #region Static Properties

        /// <summary>
        /// Must stay equal to the DefaultValue string on GripColor, because the designer compares
        /// against that string to decide whether to serialize the colour.
        /// </summary>
        public static Color DEFAULT_GRIP_COLOR
        {
            get
            {
                return Color.FromArgb(0, 103, 176);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The value goes through the Color type converter. It has to match DEFAULT_GRIP_COLOR, or
        /// the designer will persist the default as if it had been changed.
        /// </summary>
        [DefaultValue(typeof(Color), "0, 103, 176")]
        public Color GripColor
        {
            get { return gripColor; }
            set
            {
                if (gripColor != value)
                {
                    gripColor = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// The internal setter only swaps the reference. It does not relink the ParentStyle chains
        /// set up in the constructor, and it raises no event.
        /// </summary>
        public ListControl Parent
        {
            get
            {
                return parent;
            }
            internal set
            {
                parent = value;
            }
        }

        /// <summary>
        /// When true, a mouse down flips the selection. When false, a mouse down always selects.
        /// Changing this raises no event.
        /// </summary>
        public bool ToggleSelected
        {
            get
            {
                return toggleSelected;
            }
            set
            {
                toggleSelected = value;
            }
        }

        #endregion

        #region Protected fields

        /// <summary>
        /// Layout rectangles filled by RecalculateRectangles. They stay empty until Rectangle,
        /// Width, Height or GripWidth is set.
        /// </summary>
        protected RectangleF rectGrip = RectangleF.Empty;
        protected RectangleF rectText = RectangleF.Empty;
        protected RectangleF rectContectBeforeText = RectangleF.Empty;
        protected RectangleF rectContectAfterText = RectangleF.Empty;
        protected RectangleF rectContent = RectangleF.Empty;

        private Color gripColor = DEFAULT_GRIP_COLOR;
        protected float imageSize = 20;

        protected internal string sampleText = "";

        #endregion

        #region Private Fields

        private Guid internalid = Guid.Empty;
        protected Boolean toggleSelected = false;
        protected string id = "";
        protected string text = "";
        protected Boolean selected = false;
        protected Boolean highlighted = false;
        protected Boolean visible = true;
        protected Boolean drawRectangles = false;
        /// <summary>
        /// Item bounds. Every layout rectangle and every paint step is derived from this value.
        /// </summary>
        protected Rectangle thisRect = Rectangle.Empty;
        /// <summary>
        /// Zero by default, so the grip has no width and the content starts 1 pixel right of the
        /// item's X.
        /// </summary>
        protected int gripWidth = 0;
        #endregion

        #region GET's / SET's

        /// <summary>
        /// Raises no event. The constructor fills it with a new Guid string.
        /// </summary>
        public string Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                }
            }
        }

        /// <summary>
        /// A new text raises Changed but does not relayout. DrawContent recomputes the text
        /// rectangle at every paint.
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                if (text != value)
                {
                    text = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// OnSelectedChanged reselects currentStyle before notifying, so a selected item switches
        /// to SelectedStyle at once.
        /// </summary>
        public Boolean Selected
        {
            get { return selected; }
            set
            {
                if (selected != value)
                {
                    selected = value;
                    OnSelectedChanged();
                }
            }
        }

        /// <summary>
        /// Hover state. It only takes effect when the item is not selected, because SetCurrentStyle
        /// checks selection first.
        /// </summary>
        public Boolean HighLighted
        {
            get
            {
                return highlighted;
            }
            set
            {
                if (highlighted != value)
                {
                    highlighted = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Hiding a selected item deselects it. Showing it again does not restore the selection.
        /// Invisible items paint nothing.
        /// </summary>
        public Boolean Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    if (!visible && selected)
                    {
                        this.Selected = false;
                    }
                    OnVisibleChanged();
                }
            }
        }

        /// <summary>
        /// Turns on black debug outlines, which DrawContent draws around the laid-out text
        /// rectangle and the measured text rectangle.
        /// </summary>
        public Boolean DrawRectangles
        {
            get
            {
                return drawRectangles;
            }
            set
            {
                if (drawRectangles != value)
                {
                    drawRectangles = value;
                    OnChanged();
                }
            }
        }


        /// <summary>
        /// Caller-owned data. Nothing in this class reads it.
        /// </summary>
        object tag;
        public object Tag { get { return this.tag; } set { tag = value; } }

        /// <summary>
        /// Assigning an equal rectangle skips the relayout. Any other value recomputes every layout
        /// rectangle at once.
        /// </summary>
        public Rectangle Rectangle
        {
            get { return thisRect; }
            internal set
            {
                if (!thisRect.Equals(value))
                {
                    thisRect = value;
                    RecalculateRectangles();
                }
            }
        }
        /// <summary>
        /// Because of the Conditional attribute, calls vanish outside DEBUG builds. Even then it
        /// writes only for the selected item.
        /// </summary>
        [Conditional("DEBUG")]
        void Print(string text)
        {
            if (this.selected)
            {
                Debug.WriteLine(text);
            }
        }

        /// <summary>
        /// Builds a new rectangle that keeps X, Y and Width and goes through the Rectangle setter,
        /// so changing the height relayouts.
        /// </summary>
        internal int Height
        {
            get
            {
                return thisRect.Height;
            }
            
            set
            {
                if (thisRect.Height != value)
                {
                    this.Rectangle = new Rectangle(thisRect.X, thisRect.Y, thisRect.Width, value);
                }
            }
        }

        /// <summary>
        /// Builds a new rectangle that keeps X, Y and Height, so changing the width relayouts
        /// through the Rectangle setter.
        /// </summary>
        internal int Width
        {
            get
            {
                return thisRect.Width;
            }
            
            set
            {
                if (thisRect.Width != value)
                {
                    this.Rectangle = new Rectangle(thisRect.X, thisRect.Y, value, thisRect.Height);
                }
            }
        }

        /// <summary>
        /// Calls RecalculateRectangles directly, because thisRect itself does not change and the
        /// Rectangle setter would skip the update.
        /// </summary>
        internal int GripWidth
        {
            get
            {
                return gripWidth;
            }
            
            set
            {
                if (gripWidth != value)
                {
                    gripWidth = value;
                    RecalculateRectangles();
                }
            }
        }


        /// <summary>
        /// When the item's own style is null, the getter returns the parent's DefaultItemStyle, or
        /// null when there is no parent. The setter unhooks the old style and hooks the new one, so
        /// only the current object's changes reach this item.
        /// </summary>
        [Category("Style")]
        [Browsable(true)]
        [Description("Default Style")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle DefaultStyle
        {
            get
            {
                if (defaultStyle == null)
                {
                    if (parent != null)
                    {
                        return parent.DefaultItemStyle;
                    }
                }
                return defaultStyle;
            }
            internal set
            {
                if (defaultStyle != value)
                {
                    if (defaultStyle != null)
                    {
                        defaultStyle.StyleChanged -= new EventHandler(this.OnStyleChanged);
                    }
                    defaultStyle = value;
                    if (defaultStyle != null)
                    {
                        defaultStyle.StyleChanged += new EventHandler(this.OnStyleChanged);
                    }
                    SetCurrentStyle();
                }
            }
        }
        /// <summary>
        /// May be null after an internal set. Readers should use the DefaultStyle getter to get the
        /// parent fallback.
        /// </summary>
        protected ItemStyle defaultStyle;

        /// <summary>
        /// Same pattern as DefaultStyle. A null own style falls back to the parent's
        /// DefaultHoverItemStyle.
        /// </summary>
        [Browsable(true)]
        [Category("Style")]
        [Description("Default Style")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle HoverStyle
        {
            get
            {
                if (hoverStyle == null)
                {
                    if (parent != null)
                    {
                        return parent.DefaultHoverItemStyle;
                    }
                }
                return hoverStyle;
            }
            internal set
            {
                if (hoverStyle != value)
                {
                    if (hoverStyle != null)
                    {
                        hoverStyle.StyleChanged -= new EventHandler(this.OnStyleChanged);
                    }
                    hoverStyle = value;
                    if (hoverStyle != null)
                    {
                        hoverStyle.StyleChanged += new EventHandler(this.OnStyleChanged);
                    }
                    SetCurrentStyle();
                }
            }
        }
        protected ItemStyle hoverStyle;

        /// <summary>
        /// Same pattern as DefaultStyle. A null own style falls back to the parent's
        /// DefaultItemSelectedStyle.
        /// </summary>
        [Category("Style")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        [Description("Selected Style")]
        public ItemStyle SelectedStyle
        {
            get
            {
                if (selectedStyle == null)
                {
                    if (parent != null)
                    {
                        return parent.DefaultItemSelectedStyle;
                    }
                }
                return selectedStyle;
            }
            internal set
            {
                if (selectedStyle != value)
                {
                    if (selectedStyle != null)
                    {
                        selectedStyle.StyleChanged -= new EventHandler(this.OnStyleChanged);
                    }
                    selectedStyle = value;
                    if (selectedStyle != null)
                    {
                        selectedStyle.StyleChanged += new EventHandler(this.OnStyleChanged);
                    }
                    SetCurrentStyle();
                }
            }
        }
        protected ItemStyle selectedStyle;
        #endregion
        #region Protected Fields

        /// <summary>
        /// The style read by every paint step. SetCurrentStyle(ItemStyle) replaces a null choice
        /// with defaultStyle or a new ItemStyle, so it is never null after construction.
        /// </summary>
        protected ItemStyle currentStyle;
        protected ListControl parent;

        #endregion

        #region Constructors

        /// <summary>
        /// Parameterless form for designer use. It leaves parent null, so no style falls back to a
        /// parent.
        /// </summary>
        public ListItemControl() : this(null)
        {
        }

        /// <summary>
        /// Each style setter calls SetCurrentStyle, so after these assignments currentStyle points
        /// at the item's own DefaultStyle. Any exception is shown in a MessageBox and swallowed,
        /// which can leave a partly built item instead of throwing.
        /// </summary>
        public ListItemControl(ListControl parent)
        {
            try
            {
                this.internalid = Guid.NewGuid();
                this.parent = parent;
                this.Id = Guid.NewGuid().ToString();
                this.currentStyle = new ItemStyle();
                this.DefaultStyle = new ItemStyle();
                this.SelectedStyle = new ItemStyle();
                this.HoverStyle = new ItemStyle();
                if (parent != null)
                {
                    // Links each own style to the matching parent style through ParentStyle. This
                    // runs only when a parent is passed here.
                    this.SelectedStyle.ParentStyle = parent.DefaultItemSelectedStyle;
                    this.DefaultStyle.ParentStyle = parent.DefaultItemStyle;
                    this.HoverStyle.ParentStyle = parent.DefaultHoverItemStyle;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
        }

        #endregion

        #region Get Rectangle Componets
        /// <summary>
        /// Inset 1 pixel from the left and 2 pixels from the top and bottom. For example, Y=0 and
        /// Height=30 give a grip at Y=2 that is 26 high.
        /// </summary>
        protected virtual RectangleF GetGripRectangle()
        {
            int VERTICAL_MARGIN = 2;
            int HORIZONTAL_MARGIN = 1;
            return new RectangleF(thisRect.X + HORIZONTAL_MARGIN, thisRect.Y + VERTICAL_MARGIN, gripWidth, thisRect.Height - VERTICAL_MARGIN * 2);
        }

        /// <summary>
        /// Spans from the grip's right edge at full item height. For example, X=0, Width=200 and
        /// gripWidth=6 put the grip's Right at 7, so the content is X=7 and Width=193.
        /// </summary>
        protected virtual RectangleF GetContentRectangle()
        {
            return new RectangleF(rectGrip.Right, thisRect.Y, thisRect.Width - rectGrip.Right, thisRect.Height);
        }

        /// <summary>
        /// Hook for subclasses that draw something before the text, such as an image. The default
        /// zero means no before-text area.
        /// </summary>
        protected virtual float GetContectBeforeTextWidth()
        {
            return 0;
        }


        /// <summary>
        /// Starts contentMargin past the content's left edge. With content X=7 it starts at 12, and
        /// it has the width returned by GetContectBeforeTextWidth.
        /// </summary>
        protected virtual RectangleF GetContectBeforeTextRectangle()
        {
            float width = GetContectBeforeTextWidth();
            return new RectangleF(rectContent.X + contentMargin, rectContent.Top, width, rectContent.Height);
        }

        /// <summary>
        /// Continuing the example, a before-text Right of 12 gives text X=14 and
        /// Width=193-12-2=179.
        /// </summary>
        protected virtual RectangleF GetTextRectangle()
        {
            return new RectangleF(rectContectBeforeText.Right + textMargin, rectContent.Top
                , rectContent.Width - rectContectBeforeText.Right - textMargin, rectContent.Height);
        }



        #endregion

        #region Internal Methods


        /// <summary>
        /// The order matters, because each getter reads the fields set just before it. It is called
        /// from the Rectangle and GripWidth setters and from GetTextHeight(Graphics).
        /// </summary>
        internal virtual void RecalculateRectangles()
        {
            this.rectGrip = this.GetGripRectangle();
            this.rectContent = this.GetContentRectangle();
            this.rectContectBeforeText = this.GetContectBeforeTextRectangle();
            this.rectText = this.GetTextRectangle();
            if (this.selected)
            {
            }
        }


        #endregion Internal Methods


        #region Public Methods
        /// <summary>
        /// handle is always false here, so the selection rule always runs. With toggling off,
        /// clicking an item that is already selected changes nothing, since the setter ignores
        /// equal values.
        /// </summary>
        public virtual void OnMouseDown(MouseEventArgs e)
        {
            Boolean handle = false;

            if (!handle)
            {
                if(this.toggleSelected)
                    this.Selected = !this.Selected;
                else
                    this.Selected = true;
            }
        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void OnMouseMove(MouseEventArgs e)
        {

        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void OnMouseEnter(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void OnMouseLeave(EventArgs e)
        {
        }

        /// <summary>
        /// Each later step draws over the earlier ones, which is why the border comes last. The
        /// drawText and drawSeperator flags are passed through to the content and bottom-line
        /// steps.
        /// </summary>
        public virtual void Paint(PaintEventArgs e, Boolean drawText, Boolean drawSeperator)
        {
            if (visible)
            {
                 
                Graphics g = e.Graphics;
                float imgMargin = 5;
                if (this.currentStyle.BorderWidth > 0)
                    imgMargin +=  this.currentStyle.BorderWidth;

                RectangleF rectImage = RectangleF.Empty;
                #region Background

                // Shrunk by 1 pixel because GDI+ DrawRectangle covers Width+1 by Height+1 pixels.
                // Without this, the outline's right and bottom edges would fall outside thisRect.
                Rectangle borderOutline = this.thisRect;
                borderOutline.Width -= 1; borderOutline.Height -= 1;
                #endregion              
                #region Image
                
                // Inset by the border width on every side. For example, a 200x30 item at 0,0 with
                // BorderWidth 2 gives 196x26 at 2,2.
                RectangleF rectBorder = this.thisRect;
                if(this.currentStyle.BorderWidth > 0)
                    rectBorder.Inflate(- currentStyle.BorderWidth, -currentStyle.BorderWidth);
                
                Single imgY =
                     rectBorder.Height > imageSize ?
                        rectBorder.Top + ((rectBorder.Height - imageSize) / 2) :
                        rectBorder.Top;
                
                this.DrawBackground(g);
                
                // gripColor is read at paint time, so a new GripColor appears on the next paint.
                // The brush is disposed right after use.
                using (SolidBrush gripBrush = new SolidBrush(gripColor))
                {
                    this.DrawGrip(g, rectGrip, gripBrush);
                }
                
                #endregion
                #region Content

                
                // Uses a freshly computed content rectangle and the current style's font.
                this.DrawContent(g, this.GetContentRectangle(), currentStyle.Font, drawText);
                
                #endregion
                #region Ferramenter 
               
                this.DrawBottomLine(g, rectBorder, drawSeperator);
              
                #endregion
                #region Border

                // Drawn last so the outline sits on top of the background and the content.
                this.DrawBorder(g, borderOutline);

                #endregion
            }
        }


        /// <summary>
        /// Edges count as inside. For bounds 0,0,200,30, the point 200,30 matches, so two items
        /// that touch can both claim a point on their shared edge.
        /// </summary>
        public virtual Boolean IsPointIn(Point p)
        {
            return IsPointInRect(p, this.thisRect);
        }
        #endregion Public Methods

        #region Virtual Methods
        /// <summary>
        /// Draws only when DrawRectangles is on. It uses a fixed black 1-pixel pen.
        /// </summary>
        protected virtual void DrawRectangle(Graphics g, RectangleF rect)
        {
            if (this.DrawRectangles)
            {
                g.DrawRectangle(Pens.Black,rect.X, rect.Y, rect.Width, rect.Height);
            }
        }


        /// <summary>
        /// All four bounds are inclusive, so a rectangle with zero width still matches points on
        /// its single column.
        /// </summary>
        protected virtual Boolean IsPointInRect(Point p, RectangleF rect)
        {
            return (
                (p.X >= rect.Left && p.X <= rect.Right)
                && (p.Y >= rect.Top && p.Y <= rect.Bottom)
                );
        }

        #endregion Virtual Methods

        #region Style Methods
        /// <summary>
        /// The priority is selected, then highlighted, then default. It reads the property getters,
        /// so a null own style falls back to the parent's.
        /// </summary>
        protected virtual void SetCurrentStyle()
        {

            if (this.selected)
            {
                SetCurrentStyle(this.SelectedStyle);
            }
            else if (highlighted)
            {
                SetCurrentStyle(this.HoverStyle);
            }
            else
            {
                SetCurrentStyle(this.DefaultStyle);
            }
        }

        /// <summary>
        /// A null choice falls back to the own defaultStyle field, not to the parent, and then to a
        /// fresh ItemStyle. A new object is created on each such call.
        /// </summary>
        protected virtual void SetCurrentStyle(ItemStyle baseStyle)
        {
            if (baseStyle != null)
            {
                currentStyle = baseStyle;
            }
            else
            {

                if (defaultStyle == null)
                    currentStyle = new ItemStyle();
                else
                    currentStyle = defaultStyle;
            }
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Reselects the style before raising the event, so handlers see the updated currentStyle.
        /// </summary>
        protected virtual void OnSelectedChanged()
        {
            this.SetCurrentStyle();
            if (this.SelectedChanged != null)
            {
                this.SelectedChanged(this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// Visibility plays no part in style choice, so no reselection happens here.
        /// </summary>
        protected virtual void OnVisibleChanged()
        {
            if (this.VisibleChanged != null)
            {
                this.VisibleChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnStyleChanged()
        {
            this.SetCurrentStyle();
            if (this.StyleChanged != null)
            {
                this.StyleChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reselecting here is what makes a change to HighLighted swap in HoverStyle.
        /// </summary>
        protected virtual void OnChanged()
        {
            this.SetCurrentStyle();
            if (this.Changed != null)
            {
                this.Changed(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Events Handlers

        /// <summary>
        /// Attached to each own style's StyleChanged in the three style setters. It forwards to the
        /// parameterless overload.
        /// </summary>
        protected virtual void OnStyleChanged(object sender, EventArgs e)
        {
            OnStyleChanged();
        }

        #endregion

        #region Paint Item

        /// <summary>
        /// If BackColor is empty, BackColor2 is used for both ends. If BackColor2 is empty, the
        /// fill is solid BackColor. With an angle of 180 the gradient runs from ca on the right to
        /// cb on the left. GDI+ rejects a gradient rectangle with zero width or height, so thisRect
        /// must be set before painting.
        /// </summary>
        protected virtual void DrawBackground(Graphics e)
        {
            if (e != null)
            {
                Color ca = Color.Empty, cb = Color.Empty;

                if (this.currentStyle.BackColor != Color.Empty)
                {
                    ca = this.currentStyle.BackColor;
                }
                else
                {
                    ca = this.currentStyle.BackColor2;
                }

                if (this.currentStyle.BackColor2 != Color.Empty)
                {
                    cb = this.currentStyle.BackColor2;
                }
                else
                {
                    cb = ca;
                }

                using (Brush b = new LinearGradientBrush(this.thisRect, ca, cb, 180F))
                {
                    e.FillRectangle(b, this.thisRect);
                }
            }

        }

        /// <summary>
        /// Fills the precomputed grip rectangle. With the default gripWidth of zero, nothing
        /// visible is drawn.
        /// </summary>
        protected virtual void DrawGrip(Graphics e, RectangleF rectGrip, Brush b)
        {
            if (e != null)
            {
                e.FillRectangle(b, rectGrip);
            }
        }

        /// <summary>
        /// The before-text area uses the stored layout rectangle. DrawText then shrinks the text
        /// rectangle to the measured text, and that measured rectangle is handed to DrawAfterText
        /// so subclasses can draw right after the text.
        /// </summary>
        protected virtual void DrawContent(Graphics g, RectangleF rect, Font font, bool drawText)
        {
            this.DrawBeforeText(g, this.rectContectBeforeText);
            Color f = this.currentStyle.ForeColor;
            this.rectText = this.GetTextRectangle();
            RectangleF drawnTextRect = DrawText(g, this.rectText, font, f, this.GetTextToDraw());
            DrawRectangle(g, rectText);

            this.DrawAfterText(g, drawnTextRect);
            DrawRectangle(g, drawnTextRect);
        }

        /// <summary>
        /// Override point for the displayed string. Measuring and drawing both call it, so they
        /// always agree on the text.
        /// </summary>
        protected virtual string GetTextToDraw()
        {
            return this.text;
        }

        /// <summary>
        /// Measures with wrapping at w, centres the text vertically when it fits, and pads the
        /// width by 3 up to w. For example, rect 14,0,179,30 with text measured at 80x15 gives
        /// y=7.5, width 83, and a result of 14,7.5,83,15. Text taller than rect stays top-aligned
        /// and overflows.
        /// </summary>
        protected virtual void AdjustTextRectangle(Graphics g, ref RectangleF rect, Font font, int leftOffset)
        {
            int w = (int)rect.Width - leftOffset;
            String txt = this.GetTextToDraw();
            SizeF sz = g.MeasureString(txt, font, w);

            float y = rect.Height > sz.Height ?
                       rect.Top + ((rect.Height - sz.Height) / 2) : rect.Top;

            float width = sz.Width + 3 > w ? w : sz.Width + 3;
            rect = new RectangleF(rect.X + leftOffset, y, width, sz.Height);
        }

        /// <summary>
        /// Same as the four-argument form with no left offset.
        /// </summary>
        protected virtual void AdjustTextRectangle(Graphics e, ref RectangleF rect, Font font)
        {
            AdjustTextRectangle(e, ref rect, font, 0);
        }

        /// <summary>
        /// Empty hook. Subclasses draw into the before-text rectangle here.
        /// </summary>
        protected virtual void DrawBeforeText(System.Drawing.Graphics e, System.Drawing.RectangleF rect)
        {
        }

        /// <summary>
        /// Overwrites rectText with the shrunk rectangle until the next layout pass. It draws only
        /// when the adjusted width is positive, and it returns the rectangle unadjusted when there
        /// is no Graphics.
        /// </summary>
        protected virtual RectangleF DrawText(Graphics e, RectangleF rect, Font font, Color foreColor, String text)
        {
            if (e != null)
            {
                AdjustTextRectangle(e, ref rect, font);
                this.rectText = rect;
                if (rect.Width > 0)
                {
                    using (SolidBrush b = new SolidBrush(foreColor))
                    {
                        e.DrawString(text, font, b, rect);
                    }
                }
            }
            return rect;
        }

        /// <summary>
        /// Default returns an empty rectangle, which DrawContent then outlines in debug mode.
        /// </summary>
        protected virtual RectangleF DrawAfterText(Graphics g, RectangleF rectText)
        {
            return RectangleF.Empty;
        }

        protected virtual void DrawBottomLine(Graphics e, RectangleF r, Boolean drawSeperator)
        {
            if (e != null && drawSeperator)
            {
                using (SolidBrush b = new SolidBrush(Color.FromArgb(60, 60, 70, 80)))
                {
                    int MARGIN = 3;
                    if (this.thisRect.Width - MARGIN * 2 > 0)
                    {
                        using (Pen p = new Pen(b, 1.2F))
                        {
                            e.DrawLine(p, MARGIN, this.thisRect.Bottom - 1, this.thisRect.Width - MARGIN * 2, this.thisRect.Bottom - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The border colour is always black. Its width comes from currentStyle.BorderWidth, and a
        /// width of zero or less draws nothing.
        /// </summary>
        protected virtual void DrawBorder(Graphics e, RectangleF r)
        {
            if (e != null)
            {
                if (this.currentStyle.BorderWidth > 0)
                {
                    using (Pen p = new Pen(Color.Black, currentStyle.BorderWidth))
                    {
                        e.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Measures with TextRenderer (GDI) inside the content rectangle's size, with no padding.
        /// Its result can differ from the Graphics-based overload, which measures against the text
        /// rectangle's width.
        /// </summary>
        internal virtual int GetTextHeight()
        {
            String txt = GetTextToDraw();
            RectangleF rect = GetContentRectangle();
            Size size = new Size((int)rect.Width, (int)rect.Height);
            TextFormatFlags flags = TextFormatFlags.NoPadding;
            return TextRenderer.MeasureText(txt, this.currentStyle.Font, size, flags).Height;
        }

        /// <summary>
        /// Relayouts first because an earlier DrawText may have left rectText shrunk to the last
        /// measured size. One pixel is added to the truncated height, so 15.6 becomes 16.
        /// </summary>
        internal virtual int GetTextHeight(Graphics g)
        {
            this.RecalculateRectangles();
            String txt = GetTextToDraw();
            float w = this.rectText.Width;
            SizeF size = g.MeasureString(txt, this.currentStyle.Font, (int)w);
            if (this.selected)
            {
            }
            return (int)size.Height + 1;
        }
    }
}
