// Part of the Visual Studio stand-in: EnvDTE.Commands / EnvDTE80.Commands2.
using System;
using EnvDTE;
using EnvDTE80;

namespace DevEnv
{
    [StandsFor(typeof(Commands2), typeof(Commands))]
    public class CommandList : ItemList
    {
        /// <summary>The command with that full name; throws ArgumentException when there is none.</summary>
        public CommandModel Item(object index, int id)
        {
            return (CommandModel)Item(index);
        }

        /// <summary>Adds the command "ProgID.Name"; throws when that name exists.</summary>
        public CommandModel AddNamedCommand2(AddInModel addIn, string name, string buttonText, string tooltip, bool msoButton, object bitmap, ref object[] contextUIGUIDs, int status, int style, vsCommandControlType controlType)
        {
            string full = addIn.ProgID + "." + name;
            if (List.Exists(c => ((CommandModel)c).Name == full))
                throw new ArgumentException("Command \"" + full + "\" exists.");
            CommandModel cmd = new CommandModel(this, addIn, full, buttonText);
            List.Add(cmd);
            return cmd;
        }
    }
}
