using System;
using System.Reflection;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;

namespace PELNEVAN.Infra.VS.AddinUtils.Menus
{
    public partial class CommandBarContextMenu
    {
        /// <summary>
        /// Get the Visual Studio command bar with the given name
        /// </summary>
        /// <param name="IsOnMainMenu">true: the bar of the main menu's popup with that name (e.g. "Tools")</param>
        /// <param name="commandBarName">CommandBarName</param>
        /// <param name="resourceAssembly">resource assembly (names are not localized, so it is not read)</param>
        /// <param name="app">IDE</param>
        /// <returns>the command bar, or null when the IDE has none of that name</returns>
        public static CommandBar GetVisualStudioCommandBar(bool IsOnMainMenu, string commandBarName, Assembly resourceAssembly, DTE2 app)
        {
            try
            {
                CommandBars bars = (CommandBars)app.CommandBars;
                if (!IsOnMainMenu)
                    return bars[commandBarName];
                // The main menu is the "MenuBar" bar; each of its menus is a popup with its own bar.
                return ((CommandBarPopup)bars["MenuBar"].Controls[commandBarName]).CommandBar;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
