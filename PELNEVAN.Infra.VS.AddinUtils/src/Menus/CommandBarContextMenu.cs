using System;
using Microsoft.VisualStudio.CommandBars;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using EnvDTE;
using EnvDTE80;
using VSLangProj;
using VsWebSite;

namespace PELNEVAN.Infra.VS.AddinUtils.Menus
{
    public partial class CommandBarContextMenu : IMenuInstaller
    {
        private EnvDTE80.DTE2 app;
        /// <summary>Get the applicable DTE2 App</summary>
        public DTE2 App { get { return app; } }

        private EnvDTE.AddIn addIn;

        private AddinMenuItem menuItem;

        private string commandBarName;

        private Assembly assembly;

        /// <summary>
        /// constructor method
        /// </summary>
        /// <param name="assembly">resource assembly</param>
        /// <param name="app">IDE</param>
        /// <param name="addIn">current addin</param>
        /// <param name="menu">AddinMenuItem</param>
        /// <param name="commandBarName">CommandBarName</param>
        public CommandBarContextMenu(Assembly assembly, DTE2 app, EnvDTE.AddIn addIn, AddinMenuItem menu, string commandBarName)
        {
            // Only references are stored here; nothing is created in the IDE until Install is
            // called.
            this.assembly = assembly;
            this.app = app;
            this.addIn = addIn;
            this.menuItem = menu;
            this.commandBarName = commandBarName;
        }

        /// <summary>Install this context menu</summary>
        public void Install()
        {
            // The root always goes at position 1. A root with no children becomes a plain command;
            // one with children becomes a popup whose children are installed under it.
            if (menuItem != null)
            {
                // Ensure that the root menu has a UniqueID
                menuItem.UniqueID = addIn.ProgID + "." + menuItem.Name;
                // Set so the items can find this menu again later.
                menuItem.ContextMenu = this;
                if (menuItem.ChildCount == 0)
                {
                    // position 1 places the root at the top of the target command bar.
                    AddRootMenuItem(menuItem, 1);
                }
                else
                {
                    CreatePopupMenu(menuItem, 1, true);
                    InstallChildren(menuItem);
                }
            }
        }
        /// <summary>
        /// install children menu items
        /// </summary>
        private void InstallChildren(AddinMenuItem menu)
        {
            if (menu != null && menu.ChildCount > 0)
            {
                // Child positions are 1-based and follow the order of Children.
                int position = 1;
                foreach (AddinMenuItem item in menu.Children)
                {
                    // Ensure that the children also has a unique ID
                    item.UniqueID = addIn.ProgID + "." + item.Name;
                    item.ContextMenu = this;
                    if (item.ChildCount == 0)
                        AddMenuItem(item, position++);
                    else
                    {
                        // The popup has to exist before its children are installed, because
                        // AddMenuItem and CreatePopupMenuChild look up the parent's NativeObject.
                        CreatePopupMenuChild(item, position++, true);
                        // Install children of this popup
                        InstallChildren(item);
                    }
                }
            }
        }

        /// <summary>Remove this context menu</summary>
        public void Remove()
        {
            // Removes children before parents, depth first, so no control is left under a popup
            // that has already been deleted.
            Remove(menuItem);
        }


        /// <summary>
        /// Remove current CommandBarControl
        /// </summary>
        /// <param name="menu">AddinMenuItem</param>
        protected virtual void Remove(AddinMenuItem menu)
        {
            if (menu != null)
            {
                // Remove children given in the tag of this popup GUI element
                foreach (AddinMenuItem item in menu.Children)
                    Remove(item);
                // Remove this popup element
                if (menu.NativeObject is CommandBarControl)
                    ((CommandBarControl)menu.NativeObject).Delete();
                else if (menu.NativeObject is CommandBarPopup)
                    ((CommandBarPopup)menu.NativeObject).Delete();
            }
        }


        /// <summary>
        /// Add Command&Menu on CommandBar
        /// </summary>
        /// <param name="item">IAddinMenuItem</param>
        /// <param name="position">position</param>
        protected virtual void AddMenuItem(IAddinMenuItem item, int position)
        {
            // Does nothing unless the parent is already an installed popup, so items only appear
            // when installed through InstallChildren.
            if (item.Parent != null && (item.Parent.NativeObject is CommandBarPopup))
            {
                try
                {
                    CommandBarPopup parentPopup = (CommandBarPopup)item.Parent.NativeObject;
                    object[] ContextGUIDS = new object[] { };
                    Commands2 cmds = (Commands2)app.Commands;

                    //Checks if the command already exists and if yes then deletes it
                    try
                    {
                        // Item throws when the name is not registered, and the catch ignores that;
                        // any existing command is deleted first so AddNamedCommand2 does not fail
                        // on a duplicate name.
                        Command c = app.Commands.Item(item.UniqueID, -1);
                        if (c != null)
                            c.Delete();
                    }
                    catch
                    { }


                    // Add Command 
                    // Generate icon from 16x16 bmp file
                    // bitmap is image's name in the project, is a value/option for commandoption
                    // we can use vsCommandControlType:vsCommandControlTypeButton - button
                    int icoId = item.BitmapResourceId;
                    bool isICOdefault = false;
                    // A missing or non-positive bitmap id falls back to built-in icon 59; the flag
                    // tells AddNamedCommand2 whether the id is built-in.
                    if (!(icoId > 0))
                    {
                        icoId = 59;
                        isICOdefault = true;
                    }

                    Command newMenuCommand = cmds.AddNamedCommand2(
                        addIn, item.Name, item.Text, item.Tooltip,
                        isICOdefault, icoId, ref ContextGUIDS,
                        (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled,
                        (int)vsCommandStyle.vsCommandStylePictAndText,
                        vsCommandControlType.vsCommandControlTypeButton);

                    // Add a control for this sub command


                    CommandBarControl cmdControl = null;
                    // Position 0 means append at the end of the popup; InstallChildren always
                    // passes 1 or more.
                    if (position == 0)
                        position = parentPopup.Controls.Count + 1;
                    cmdControl = (CommandBarControl)newMenuCommand.AddControl(parentPopup.CommandBar, position);
                    // NativeObject is what Remove later deletes.
                    if (item is AddinMenuItem)
                        ((AddinMenuItem)item).NativeObject = cmdControl;
                }
                catch (Exception ex)
                {
                    // The error is shown and the item is skipped, so the remaining siblings are
                    // still installed.
                    MessageBox.Show(ex.Message, "Adding Sub-Item : " + item.Text);
                }
            }
        }

        /// <summary>
        /// Add Root Command&Menu on CommandBar
        /// </summary>
        /// <param name="item">IAddinMenuItem</param>
        /// <param name="position">position</param>
        protected virtual void AddRootMenuItem(IAddinMenuItem item, int position)
        {
            // Resolves the named bar lazily and caches it on the item.
            if (item.CommandBar == null)
            {
                item.CommandBar = GetVisualStudioCommandBar(false, commandBarName,assembly,app);
            }
            if (item.CommandBar != null)
            {
                CommandBar bar = item.CommandBar;
                // First find if exists, replace it with a new one
                CommandBarControl ctrl = bar.FindControl(Type.Missing,
                    Type.Missing, item.Text, System.Reflection.Missing.Value, System.Reflection.Missing.Value);

                // An existing control with the same caption is deleted first, so reinstalling does
                // not leave a duplicate on the bar.
                if (ctrl != null)
                {
                    ctrl.Delete(true);
                }

                try
                {
                    object[] ContextGUIDS = new object[] { };
                    Commands2 cmds = (Commands2)app.Commands;

                    //Checks if the command already exists and if yes then deletes it
                    try
                    {
                        Command c = app.Commands.Item(item.UniqueID, -1);
                        if (c != null)
                            c.Delete();
                    }
                    catch
                    { }
                    // Add Command 
                    // Generate icon from 16x16 bmp file
                    // bitmap is image's name in the project 
                    // we can use vsCommandControlType:vsCommandControlTypeButton - button
                    int icoId = item.BitmapResourceId;
                    bool isICOdefault = false;
                    if (!(icoId > 0))
                    {
                        icoId = 59;
                        isICOdefault = true;
                    }

                    Command newMenuCommand = cmds.AddNamedCommand2(
                        addIn, item.Name, item.Text, item.Tooltip,
                        isICOdefault, icoId, ref ContextGUIDS,
                        (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled,
                        (int)vsCommandStyle.vsCommandStylePictAndText,
                        vsCommandControlType.vsCommandControlTypeButton);

                    // Add a control for this sub command
                    if (position == 0)
                        position = bar.Controls.Count + 1;
                    // The control is tied to the command, so clicking it goes through Exec with
                    // the command's full name.
                    ctrl = (CommandBarControl)
                        newMenuCommand.AddControl(bar, position);

                    // Set the tag so we can find this control later.
                    if (item is AddinMenuItem)
                        ((AddinMenuItem)item).NativeObject = ctrl;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Adding Sub-Item : " + item.Text);
                }
            }
        }

        /// <summary>
        /// Create POP-UP Root-Menu on CommandBar
        /// </summary>
        /// <param name="item">IAddinMenuItem</param>
        /// <param name="position">Position</param>
        /// <param name="separator">seprator of menu</param>
        /// <returns>return CommandBarPopup</returns>
        protected virtual CommandBarPopup CreatePopupMenu(IAddinMenuItem item, int position, bool separator)
        {
            // Create the edit menu popup.
            try
            {
                if (item.CommandBar == null)
                {
                    item.CommandBar = GetVisualStudioCommandBar(false, commandBarName,assembly,app);
                }
                if (item.CommandBar != null)
                {
                    CommandBar bar = item.CommandBar;
                    // First find if exists, add only new !
                    try
                    {
                        Command command = app.Commands.Item(item.UniqueID, -1);
                        if (command != null)
                            command.Delete();
                    }
                    catch
                    { }

                    CommandBarControl ctrl = bar.FindControl(
                        Type.Missing, Type.Missing, item.Text, Type.Missing, Type.Missing);

                    if (ctrl != null)
                    {
                        ctrl.Delete(true);
                    }

                    // Clamps position. With 3 controls, 5 becomes 4, the end. An empty bar always gets 1.
                    if (position <= 0) position = 1;
                    if (position > bar.Controls.Count) position = bar.Controls.Count + 1;
                    if (bar.Controls.Count <= 0) position = 1;

                    // The last argument marks the popup as temporary.
                    CommandBarPopup itemSubMenu =
                        (CommandBarPopup)
                        bar.Controls.Add(MsoControlType.msoControlPopup, 1, "", position, true);
                    itemSubMenu.Caption = item.Text;
                    // The tag is what FindControl above looks for when the menu is installed again.
                    itemSubMenu.Tag = item.Text;
                    itemSubMenu.TooltipText = item.Tooltip;
                    if (separator)
                        itemSubMenu.BeginGroup = true;

                    // Stored so child items can find this popup as their parent's native object.
                    if (item is AddinMenuItem)
                        ((AddinMenuItem)item).NativeObject = itemSubMenu;
                    return itemSubMenu;
                }
                else return null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Adding Menu : " + item.Text);
            }
            return null;
        }

        /// <summary>
        /// Create child POP-UP Menu and the control on command bar
        /// </summary>
        /// <param name="item">AddinMenuItem</param>
        /// <param name="position">position</param>
        /// <param name="separator">separator</param>
        /// <returns>return CommandBarPopup</returns>
        protected virtual CommandBarPopup CreatePopupMenuChild(IAddinMenuItem item, int position, bool separator)
        {
            try
            {
                if (item.Parent != null &&
                    (item.Parent.NativeObject is CommandBarPopup))
                {
                    CommandBarPopup parentPopup = (CommandBarPopup)item.Parent.NativeObject;

                    // Same clamping as CreatePopupMenu, but against the parent popup's own
                    // controls.
                    if (position <= 0) position = 1;
                    if (position > parentPopup.Controls.Count) position = parentPopup.Controls.Count + 1;
                    if (parentPopup.Controls.Count <= 0) position = 1;

                    CommandBarPopup itemSubMenu =
                        (CommandBarPopup)
                        parentPopup.Controls.Add(MsoControlType.msoControlPopup, 1, "", position, true);
                    itemSubMenu.Caption = item.Text;
                    itemSubMenu.TooltipText = item.Tooltip;
                    if (separator)
                        itemSubMenu.BeginGroup = true;

                    if (item is AddinMenuItem)
                        ((AddinMenuItem)item).NativeObject = itemSubMenu;
                    return itemSubMenu;
                }
                else return null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Adding Sub-Menu : " + item.Text);
            }
            return null;
        }
        /// <summary>
        /// Get the command with the specified identifier
        /// </summary>
        /// <param name="uniqueId">the identifier</param>
        /// <returns>The command with the given id</returns>
        public IAddinMenuItem GetCommand(string uniqueId)
        {
            // Returns the first match from GetMenuById, or null when there is no root item or no
            // match.
            if (menuItem != null)
                foreach (AddinMenuItem item in menuItem.GetMenuById(uniqueId))
                    return item;
            return null;
        }

        /// <summary>
        /// Get the Visual Studio command bar with the given name, using this menu's resource assembly and IDE
        /// </summary>
        /// <param name="IsOnMainMenu">whether the command bar is on the main menu</param>
        /// <param name="commandBarName">CommandBarName</param>
        /// <returns>the command bar</returns>
        internal CommandBar GetVisualStudioCommandBar(bool IsOnMainMenu, string commandBarName)
        {
            // Uses the resource assembly and IDE captured in the constructor.
            return GetVisualStudioCommandBar(IsOnMainMenu, commandBarName, assembly, app);
        }

    }

}
