/*
 * Contract for a set of menu commands: create, install and uninstall them, and answer ownership,
 * state and execution queries by command name.
 */
using System.Windows.Forms;
using EnvDTE;

namespace PELNEVAN.Infra.VS.AddinUtils.Menus
{
    public interface IMenuImplementation
    {
        void CreateCommands();
        void Install();
        void UnInstall();
        MenuState GetState(string command, vsCommandStatusTextWanted NeededText, ref object CommandText);
        bool IsItMycommand(string command);
        bool Exec(string command);
    }
}
