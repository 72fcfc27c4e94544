using System;
using System.Windows.Forms;
using PELNEVAN.CS.UI.BL;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace PELNEVAN.CS.UI
{
    /// <summary>
    /// Base of the tool window's controls.
    /// </summary>
    public class BaseUserControl : UserControl
    {
        /// <summary>
        /// Fills the control's categories list when the control is shown.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                foreach (Control c in Controls)
                {
                    if (c is CategoriesCheckBoxList)
                    {
                        FillCategories((CategoriesCheckBoxList)c);
                    }
                }
            }
        }

        /// <summary>
        /// Fills a categories list once from Common.Inst.Categories (kept in its Tag). Categories
        /// need a session, so this does nothing before the first login.
        /// </summary>
        protected void FillCategories(CategoriesCheckBoxList list)
        {
            if (list.Tag == null && Common.Inst.LoginInfo != null)
            {
                CodeCategories cats = Common.Inst.Categories;
                if (cats != null)
                {
                    list.Tag = cats;
                    list.SetItems(cats);
                }
            }
        }
    }
}
