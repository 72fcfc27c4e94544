/*
 * Resolves each appearance value by walking up the chain of parent styles, so a grandparent's
 * setting reaches a style whose own value and parent's value are unset. Setters compare with the
 * stored field and raise StyleChanged only on a real change, and subscribers read the resolved
 * values again. Because each style forwards its parent's event, one change at the top of a chain
 * raises StyleChanged on every style below it.
 */
#region Usings

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace PELNEVAN.Infra.Controls
{
    /// <summary>
    /// Colours, border and font of a list item. A value not set here (empty colour, null font,
    /// unset border) is read from ParentStyle, and a change of the parent is passed on as this
    /// style's StyleChanged.
    /// </summary>
    public class ItemStyle
    {
        #region Events

        public event EventHandler StyleChanged;

        #endregion

        #region Private Fields

        /// <summary>
        /// Color.Empty marks a colour as unset, and assigning Color.Empty again makes the getter
        /// read the parent once more. Color.Transparent is not empty, so it overrides the parent.
        /// </summary>
        private Color backColor = Color.Empty;
        private Color backColor2 = Color.Empty;
        private Color foreColor = Color.Empty;
        /// <summary>
        /// Nullable so that unset differs from 0; the setter takes an int, so the property itself
        /// never stores null.
        /// </summary>
        private int? borderWidth;
        private Font font;
        private ItemStyle parentStyle;

        #endregion

        #region Properties

        public Color BackColor
        {
            get { return backColor.IsEmpty && parentStyle != null ? parentStyle.BackColor : backColor; }
            set
            {
                // Compares the stored value, not the resolved one: setting a colour equal to the
                // inherited one still stores it, raises the event and stops later parent changes
                // of that colour from showing.
                if (backColor != value)
                {
                    backColor = value;
                    OnStyleChanged();
                }
            }
        }

        public Color BackColor2
        {
            get { return backColor2.IsEmpty && parentStyle != null ? parentStyle.BackColor2 : backColor2; }
            set
            {
                if (backColor2 != value)
                {
                    backColor2 = value;
                    OnStyleChanged();
                }
            }
        }

        public Color ForeColor
        {
            get { return foreColor.IsEmpty && parentStyle != null ? parentStyle.ForeColor : foreColor; }
            set
            {
                if (foreColor != value)
                {
                    foreColor = value;
                    OnStyleChanged();
                }
            }
        }

        /// <summary>
        /// 0 when neither this style nor a parent sets it.
        /// </summary>
        public int BorderWidth
        {
            // Example: own value unset and parent's 2 gives 2; own value 0 gives 0 even if the
            // parent has 2.
            get { return borderWidth ?? (parentStyle != null ? parentStyle.BorderWidth : 0); }
            set
            {
                if (borderWidth != value)
                {
                    borderWidth = value;
                    OnStyleChanged();
                }
            }
        }

        /// <summary>
        /// Control.DefaultFont when neither this style nor a parent sets it, so text can always
        /// be measured and drawn.
        /// </summary>
        public Font Font
        {
            get { return font ?? (parentStyle != null ? parentStyle.Font : Control.DefaultFont); }
            set
            {
                if (font != value)
                {
                    font = value;
                    OnStyleChanged();
                }
            }
        }

        public ItemStyle ParentStyle
        {
            get { return parentStyle; }
            set
            {
                if (parentStyle != value)
                {
                    if (parentStyle != null)
                    {
                        // The old parent is unhooked first, so its later changes no longer raise
                        // this style's event.
                        parentStyle.StyleChanged -= new EventHandler(this.parentStyle_StyleChanged);
                    }
                    parentStyle = value;
                    if (parentStyle != null)
                    {
                        parentStyle.StyleChanged += new EventHandler(this.parentStyle_StyleChanged);
                    }
                    // Raised for any parent swap, whatever values the new parent resolves to,
                    // since every inherited value can differ.
                    OnStyleChanged();
                }
            }
        }

        #endregion

        #region Event Methods

        private void parentStyle_StyleChanged(object sender, EventArgs e)
        {
            OnStyleChanged();
        }

        protected virtual void OnStyleChanged()
        {
            if (this.StyleChanged != null)
            {
                this.StyleChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
