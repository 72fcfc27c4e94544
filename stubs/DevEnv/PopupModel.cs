// Part of the Visual Studio stand-in: Microsoft.VisualStudio.CommandBars.CommandBarPopup, a control that opens a sub-menu.
using Microsoft.VisualStudio.CommandBars;

namespace DevEnv
{
    [StandsFor(typeof(CommandBarPopup), typeof(CommandBarControl))]
    public class PopupModel : ControlModel
    {
        public PopupModel()
        {
            CommandBar = new CommandBarModel("");
        }

        /// <summary>The sub-menu's bar.</summary>
        public CommandBarModel CommandBar { get; private set; }
        public ControlList Controls { get { return CommandBar.Controls; } }
        public override MsoControlType Type { get { return MsoControlType.msoControlPopup; } }
    }
}
