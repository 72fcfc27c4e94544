// Part of the Visual Studio stand-in: EnvDTE.Command, a named command of an add-in.
using System.Collections.Generic;
using EnvDTE;

namespace DevEnv
{
    [StandsFor(typeof(Command))]
    public class CommandModel
    {
        private readonly CommandList owner;
        private readonly List<ControlModel> controls = new List<ControlModel>();

        internal CommandModel(CommandList owner, AddInModel addIn, string name, string text)
        {
            this.owner = owner;
            AddIn = addIn;
            Name = name;
            ButtonText = text;
        }

        /// <summary>"ProgID.Name"; the name QueryStatus and Exec get.</summary>
        public string Name { get; private set; }
        public AddInModel AddIn { get; private set; }
        internal string ButtonText;

        /// <summary>A button for this command on the bar at the 1-based position.</summary>
        public ControlModel AddControl(CommandBarModel owner, int position)
        {
            ControlModel c = owner.Controls.Insert(new ControlModel { Caption = ButtonText, Command = this }, position);
            controls.Add(c);
            return c;
        }

        /// <summary>Removes the command and its buttons.</summary>
        public void Delete()
        {
            owner.List.Remove(this);
            foreach (ControlModel c in controls)
                c.Delete(null);
        }
    }
}
