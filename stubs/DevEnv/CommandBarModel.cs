// Part of the Visual Studio stand-in: Microsoft.VisualStudio.CommandBars.CommandBar, a named bar (menu) of controls.
using System.Linq;
using Microsoft.VisualStudio.CommandBars;

namespace DevEnv
{
    [StandsFor(typeof(CommandBar))]
    public class CommandBarModel
    {
        internal CommandBarModel(string name)
        {
            Name = name;
            Controls = new ControlList();
        }

        public string Name { get; set; }
        public ControlList Controls { get; private set; }

        /// <summary>The first control matching the given type, id and tag (null ones match all), searching popups when recursive; null when none does.</summary>
        public ControlModel FindControl(object type, object id, object tag, object visible, object recursive)
        {
            return Controls.List.Cast<ControlModel>()
                .SelectMany(c => recursive is bool && (bool)recursive && c is PopupModel ? new[] { c, ((PopupModel)c).CommandBar.FindControl(type, id, tag, visible, recursive) } : new[] { c })
                .FirstOrDefault(c => c != null && (type == null || c.Type == (MsoControlType)type) && (id == null || c.Id == (int)id) && (tag == null || c.Tag == (string)tag));
        }
    }
}
