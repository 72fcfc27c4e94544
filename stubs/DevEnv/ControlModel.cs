// Part of the Visual Studio stand-in: Microsoft.VisualStudio.CommandBars.CommandBarControl / CommandBarButton, a control on a bar.
using Microsoft.VisualStudio.CommandBars;

namespace DevEnv
{
    [StandsFor(typeof(CommandBarButton), typeof(CommandBarControl))]
    public class ControlModel
    {
        internal ControlList Owner;

        public ControlModel()
        {
            Id = 1;
        }

        public string Caption { get; set; }
        public string TooltipText { get; set; }
        public bool BeginGroup { get; set; }
        public string Tag { get; set; }
        public int Id { get; set; }
        public virtual MsoControlType Type { get { return MsoControlType.msoControlButton; } }
        /// <summary>The command a button runs (null for popups and plain buttons).</summary>
        public CommandModel Command { get; internal set; }

        /// <summary>Removes the control from its bar (nothing when it is no longer there).</summary>
        public void Delete(object temporary)
        {
            Owner.List.Remove(this);
        }
    }
}
