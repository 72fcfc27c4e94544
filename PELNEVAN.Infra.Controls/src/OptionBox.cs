#region Usings

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

#endregion

namespace PELNEVAN.Infra.Controls
{
    /// <summary>
    /// The strip of options a ListControl shows under its selected item. A Width or Height of 0
    /// means the list's width or one row of options.
    /// </summary>
    public class OptionBox
    {
        #region Constructor

        public OptionBox()
        {
            this.Items = new List<OptionBoxItem>();
            this.Style = new ItemStyle();
        }

        #endregion

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<OptionBoxItem> Items { get; private set; }

        public int Height { get; set; }

        public int Width { get; set; }

        public Size Size
        {
            get { return new Size(this.Width, this.Height); }
            set
            {
                this.Width = value.Width;
                this.Height = value.Height;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle Style { get; private set; }

        #endregion
    }
}
