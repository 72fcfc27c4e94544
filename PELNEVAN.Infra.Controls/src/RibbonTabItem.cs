#region Usings

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace PELNEVAN.Infra.Controls
{
    /// <summary>
    /// A page of a RibbonTabControl; Text and Image are shown on its tab.
    /// </summary>
    public class RibbonTabItem : Panel
    {
        #region Private Fields

        internal bool selected = false;

        #endregion

        #region Properties

        public Image Image { get; set; }

        /// <summary>
        /// Inside a RibbonTabControl, setting true selects this page there and setting false
        /// leaves no page selected.
        /// </summary>
        public bool Selected
        {
            get { return selected; }
            set
            {
                RibbonTabControl owner = this.Parent as RibbonTabControl;
                if (owner == null)
                {
                    selected = value;
                }
                else if (value)
                {
                    owner.SelectedTab = this;
                }
                else if (selected)
                {
                    owner.SelectedTab = null;
                }
            }
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// The tab strip shows the text, so it is repainted.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (this.Parent != null)
            {
                this.Parent.Invalidate();
            }
        }

        #endregion
    }
}
