using System.Drawing;
using System.Windows.Forms;

namespace PELNEVAN.CS.UI
{
    /// <summary>
    /// One entry of CategoriesCheckBoxList: a tick box with its text and, for a group (an item
    /// given an imgRect), the open/close image. The list does the layout and hit testing.
    /// </summary>
    public class CheckBoxItem
    {
        const int BOX_SIZE = 13;
        const int TEXT_MARGIN = 3;

        /// <summary>Bounds of the open/close image; empty for a child item.</summary>
        public RectangleF imgRect = RectangleF.Empty;
        /// <summary>Bounds of the tick box and text.</summary>
        public RectangleF rect = RectangleF.Empty;

        private string text = "";
        private object tag;
        private bool isChecked;
        private bool isOpen;
        private bool enabled = true;

        public string Text { get { return text; } set { text = value ?? ""; } }

        public object Tag { get { return tag; } set { tag = value; } }

        public bool Checked { get { return isChecked; } set { isChecked = value; } }

        /// <summary>
        /// Whether a group shows its children.
        /// </summary>
        public bool IsOpen { get { return isOpen; } set { isOpen = value; } }

        /// <summary>
        /// As last drawn: a disabled item ignores clicks.
        /// </summary>
        public bool Enabled { get { return enabled; } }

        /// <summary>
        /// Width of the tick box and the text.
        /// </summary>
        public float GetItemWidth(Font font)
        {
            return BOX_SIZE + TEXT_MARGIN + TextRenderer.MeasureText(text, font).Width;
        }

        public void Draw(Graphics g, Font font, bool enabled, Color foreColor)
        {
            this.enabled = enabled;
            if (!imgRect.IsEmpty)
            {
                // Open/close image: a box with a minus when open, a plus when closed.
                Rectangle r = Rectangle.Round(imgRect);
                g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                int midY = r.Y + r.Height / 2;
                int midX = r.X + r.Width / 2;
                g.DrawLine(Pens.Black, r.X + 2, midY, r.Right - 3, midY);
                if (!isOpen)
                {
                    g.DrawLine(Pens.Black, midX, r.Y + 2, midX, r.Bottom - 3);
                }
            }
            // Box and text sit at the top of rect, level with a group's image.
            ControlPaint.DrawCheckBox(g, (int)rect.X, (int)rect.Y, BOX_SIZE, BOX_SIZE,
                (isChecked ? ButtonState.Checked : ButtonState.Normal) | (enabled ? 0 : ButtonState.Inactive));
            Rectangle textRect = new Rectangle((int)rect.X + BOX_SIZE + TEXT_MARGIN, (int)rect.Y,
                (int)rect.Width - BOX_SIZE - TEXT_MARGIN, BOX_SIZE);
            TextRenderer.DrawText(g, text, font, textRect, enabled ? foreColor : SystemColors.GrayText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPadding);
        }
    }
}
