using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.CommandBars;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using PELNEVAN.Infra.VS.AddinUtils.Menus;
using Extensibility;
using EnvDTE;
using EnvDTE80;
using stdole;

namespace PELNEVAN.Infra.VS.AddinUtils
{
    /// <summary>The object for implementing an Add-in. Required for Integration with VS IDE</summary>
    /// <seealso class='IDTExtensibility2' />
    [ComVisible(true), ClassInterface( ClassInterfaceType.None)]
    public class CommandManager : IDTCommandTarget, IDTExtensibility2, IDispatch
    {
        /// <summary> /// Root location of the Add-in dll /// </summary>
        public static string AddInFullpath { get { return fullpath; } }

        /// <summary> /// Link to the Visual Studio Instance through the Automation Model /// </summary>
        public static DTE2 ApplicationObject { get { return _applicationObject; } }

        /// <summary>
        /// Called from OnStartupComplete and, for a late load, from OnConnection; both paths rely
        /// on this to place the menus, so any body added here must be safe to run more than once.
        /// </summary>
        public void InstallMenus()
        {
            // One flag for the static cms: a second call finds the menus in place and adds nothing.
            if (menusInstalled) return;
            menusInstalled = true;
            foreach (CommandBarContextMenu cm in cms)
                cm.Install();
        }

        /// <summary>
        /// Called from OnDisconnection, so it must cope with menus that were never installed, for
        /// example when OnConnection failed partway through.
        /// </summary>
        public void UnInstallMenus()
        {
            if (!menusInstalled) return;
            menusInstalled = false;
            foreach (CommandBarContextMenu cm in cms)
            {
                cm.Remove();
            }
        }

        /// <summary>Whether the menus in cms are on their command bars.</summary>
        private static bool menusInstalled = false;

        protected EnvDTE.AddIn _addInInstance = null;
        protected System.Reflection.Assembly PluginAssembly = null;
        protected static string version = null;
        protected static string edition = null;
        protected static string fullpath = null;
        protected static DTE2 _applicationObject = null;
        /// <summary>
        /// Shared by every CommandManager instance because it is static; Exec and QueryStatus
        /// search it in list order, so the first context menu that owns a name wins.
        /// </summary>
        protected static List<CommandBarContextMenu> cms = new List<CommandBarContextMenu>();
        /// <summary>
        /// Derived classes must override this and fill cms; the base version throws, and
        /// OnConnection would then show the exception text in a message box instead of loading.
        /// </summary>
        protected virtual void CreateCommands() { throw new Exception("NOT SUPPORTED - CreateCommands must be implemented in derived class !"); }

        /// <summary>
        /// Returns the first item any registered context menu reports for cmdName, or null when
        /// none does; an empty cms always gives null.
        /// </summary>
        private IAddinMenuItem GetCommand(string cmdName)
        {
            IAddinMenuItem cmd;
            foreach(CommandBarContextMenu cm in cms)
            {
                cmd = cm.GetCommand(cmdName);
                if (cmd != null)
                    return cmd;
            }
            return null;
        }
        /// <summary>Implements the Exec method of the IDTCommandTarget Interface.
        /// <para>Called by the VS IDE when a Menu or Toolbar Item is Clicked</para>
        /// </summary>
        public void Exec(string CmdName, vsCommandExecOption ExecuteOption, ref object VariantIn, ref object VariantOut, ref bool Handled)
        {
            // Handled is reported true only when a command was found and its event raised, so
            // names from other add-ins fall through to their own handlers.
            bool handled = false;
            IAddinMenuItem c = GetCommand(CmdName);
            if (c != null)
            {
                c.RaiseEvent();
                handled = true;
            }
            Handled = handled;
        }

        /// <summary>Implements the QueryStatus method of the IDTCommandTarget interface.
        /// <para>Called by the VS IDE to determine when Menu Items can be displayed</para>
        /// </summary>
        public void QueryStatus(string CmdName, vsCommandStatusTextWanted NeededText, ref vsCommandStatus StatusOption, ref object CommandText)
        {
            // Default when no item or no state handler is found: the command stays visible and
            // clickable.
            StatusOption = vsCommandStatus.vsCommandStatusEnabled |
                            vsCommandStatus.vsCommandStatusSupported;
            IAddinMenuItem c = GetCommand(CmdName);
            // The handler may fill CommandText, since it is passed by reference straight through
            // to the IDE.
            if (c != null && c.GetStateHandler != null)
            {
                MenuState state = c.GetStateHandler(c, NeededText, ref CommandText);
                switch (state)
                {
                    case MenuState.Enabled:
                        StatusOption = vsCommandStatus.vsCommandStatusEnabled |
                                        vsCommandStatus.vsCommandStatusSupported;
                        break;
                    case MenuState.Disabled:
                        StatusOption = vsCommandStatus.vsCommandStatusSupported;
                        break;
                    // Invisible is used on its own, without Supported, which is what hides the
                    // item rather than greying it.
                    case MenuState.Hidden:
                        StatusOption = vsCommandStatus.vsCommandStatusInvisible;
                        break;
                    // Unapplicable and Unknown are shown greyed, the same as Disabled.
                    case MenuState.Unapplicable:
                    case MenuState.Unknown:
                        StatusOption = vsCommandStatus.vsCommandStatusSupported;
                        break;
                    // Any other value leaves the Enabled and Supported default set above.
                    default:
                        break;
                }
            }
        }

        /// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface.
        /// <para>Called by the VS IDE when the Add-In is unloaded, Removes the Add-In Menu Items and Commands</para>
        /// </summary>
        /// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public virtual void OnDisconnection(ext_DisconnectMode disconnectMode, ref System.Array custom) 
        { 
            UnInstallMenus();
        }

        /// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
        /// <para>Called by the VS IDE when the collection of Add-Ins has changed.</para>
        /// </summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public virtual void OnAddInsUpdate(ref System.Array custom) { }

        /// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface.
        /// <para>Called by the VS IDE when the host application has fully loaded the Add-in. Installs the Add-In Menu Items to the VS IDE</para>
        /// </summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public virtual void OnStartupComplete(ref System.Array custom) { InstallMenus(); }

        /// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
        /// <para>Called by the VS IDE when the host application is shutting down.</para>
        /// </summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public virtual void OnBeginShutdown(ref System.Array custom) { }

        /// <summary>
        /// Called when the Add-in is Loaded
        /// <para>Sets Core object's _applicationObject. Optionally Creates Menu and Install's it in VS IDE</para>
        /// </summary>
        /// <param term='application'>Root object of the host application.</param>
        /// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
        /// <param term='addInInst'>Object representing this Add-in.</param>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public virtual void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
        {
            // Any failure here, including the derived CreateCommands, is shown in a message box
            // rather than passed to the IDE, so the add-in still loads without commands.
            try
            {
                _applicationObject = (DTE2)application;
                _addInInstance = (AddIn)addInInst;
                // These statics are overwritten by each connection; the last add-in instance to
                // connect decides what AddInFullpath and ApplicationObject return.
                version = _applicationObject.Version;
                edition = _applicationObject.Edition;
                fullpath = GetType().Assembly.Location;
                // At startup only the commands are created; the menus are installed later by
                // OnStartupComplete once the IDE has finished loading.
                if (connectMode == ext_ConnectMode.ext_cm_Startup)
                {
                    CreateCommands();
                }
                // When loaded after startup OnStartupComplete is never raised, so menus are
                // installed here; commands are created only if none exist yet, so a reload does
                // not add duplicates.
                if (connectMode == ext_ConnectMode.ext_cm_AfterStartup)
                {
                    if (cms != null && cms.Count == 0) CreateCommands();
                    InstallMenus();
                }             
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.ToString());
            }
        }
    } 
}
