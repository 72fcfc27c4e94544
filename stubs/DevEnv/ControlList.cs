// Part of the Visual Studio stand-in: Microsoft.VisualStudio.CommandBars.CommandBarControls of a bar.
using System;
using Microsoft.VisualStudio.CommandBars;

namespace DevEnv
{
    [StandsFor(typeof(CommandBarControls))]
    public class ControlList : ItemList
    {
        protected override string KeyOf(object o)
        {
            return ((ControlModel)o).Caption;
        }

        /// <summary>A popup (msoControlPopup) or a button, before the 1-based position "before" (at the end when none).</summary>
        public ControlModel Add(object type, object id, object parameter, object before, object temporary)
        {
            ControlModel c = type is MsoControlType && (MsoControlType)type == MsoControlType.msoControlPopup ? new PopupModel() : new ControlModel();
            return Insert(c, before == null ? Count + 1 : (int)before);
        }

        internal ControlModel Insert(ControlModel c, int position)
        {
            c.Owner = this;
            List.Insert(Math.Max(0, Math.Min(position - 1, Count)), c);
            return c;
        }
    }
}
