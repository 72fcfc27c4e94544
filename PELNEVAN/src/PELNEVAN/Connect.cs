using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using PELNEVAN.CS.UI;
using PELNEVAN.CS.UI.BL;
using PELNEVAN.CS.UI.CodeSearchWS;
using PELNEVAN.Infra.VS.AddinUtils;
using PELNEVAN.Infra.VS.AddinUtils.Menus;

namespace PELNEVAN
{
    /// <summary>
    /// The class Visual Studio loads (named in PELNEVAN.AddIn): adds the CodeSearch menu to the code
    /// editor and joins the SeldeRel tool window to the editor.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class Connect : CommandManager
    {
        #region Private Fields

        private const string TOOL_WINDOW_GUID = "{6A3F2C61-0B7E-4C2D-9D53-2F4B8E1A7C90}";

        /// <summary>
        /// Created on the first connection; a later menu click shows the same window.
        /// </summary>
        private Window toolWindow = null;
        private SeldeRelCtrl seldeRelCtrl = null;

        #endregion

        #region CommandManager

        /// <summary>
        /// The "CodeSearch" popup of the code window's context menu, with Find and Share.
        /// </summary>
        protected override void CreateCommands()
        {
            AddinMenuItem root = new AddinMenuItem("CodeSearch", "CodeSearch");
            AddinMenuItem find = new AddinMenuItem("Find", "Find", "Finds the selected text with CodeSearch", 0, AddinMenuItem.HandlerType.RequiresProjectAndTextSelecion);
            AddinMenuItem share = new AddinMenuItem("Share", "Share", "Shares the selected code with CodeSearch", 0, AddinMenuItem.HandlerType.RequiresProjectAndTextSelecion);
            find.Click += new EventHandler(find_Click);
            share.Click += new EventHandler(share_Click);
            root.AddChild(find);
            root.AddChild(share);
            cms.Add(new CommandBarContextMenu(Assembly.GetExecutingAssembly(), _applicationObject, _addInInstance, root, "Code Window"));
        }

        public override void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            base.OnConnection(application, connectMode, addInInst, ref custom);
            Common.Inst.AddinPath = Assembly.GetExecutingAssembly().Location;
            EnvironmentInfo info = new EnvironmentInfo();
            info.AddInVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            info.HostVersion = version;
            info.HostEdition = edition;
            Common.Inst.EnvironmentInfo = info;
            ShowToolWindow();
        }

        /// <summary>
        /// Removes the menus and drops the commands, so that a later connection creates them anew.
        /// </summary>
        public override void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            base.OnDisconnection(disconnectMode, ref custom);
            cms.Clear();
        }

        #endregion

        #region Private Functions

        private void ShowToolWindow()
        {
            if (toolWindow == null)
            {
                object ctrl = null;
                Windows2 windows = (Windows2)_applicationObject.Windows;
                toolWindow = windows.CreateToolWindow2(_addInInstance, Assembly.GetExecutingAssembly().Location,
                    typeof(SeldeRelCtrl).FullName, "PELNEVAN - Code Search", TOOL_WINDOW_GUID, ref ctrl);
                seldeRelCtrl = (SeldeRelCtrl)ctrl;
                seldeRelCtrl.AddingCodeRequest += new AddingCodeEventHandler(seldeRelCtrl_AddingCodeRequest);
                seldeRelCtrl.AddCodeRequest += new OnCodeSelectedEventHandler(seldeRelCtrl_AddCodeRequest);
            }
            toolWindow.Visible = true;
        }

        private void find_Click(object sender, EventArgs e)
        {
            ShowToolWindow();
            seldeRelCtrl.ShowTab(SeldeRelTabs.Search, ((AddinMenuItem)sender).Tag);
        }

        private void share_Click(object sender, EventArgs e)
        {
            ShowToolWindow();
            Project project = VStudioHelpers.GetActiveProject(_applicationObject);
            seldeRelCtrl.UploadCode((string)((AddinMenuItem)sender).Tag, VStudioHelpers.GetReferences(project));
        }

        /// <summary>
        /// The code can go to the editor when a document with a text selection is open.
        /// </summary>
        private void seldeRelCtrl_AddingCodeRequest(object sender, AddCodeEventArgs e)
        {
            e.TextSelected = VStudioHelpers.GetTextSelection(_applicationObject) != null;
        }

        /// <summary>
        /// Inserts the code at the caret and adds each reference the active project lacks.
        /// </summary>
        private void seldeRelCtrl_AddCodeRequest(string code, List<KeyValuePair<string, string>> refs)
        {
            VStudioHelpers.InsertCode(_applicationObject, code);
            Project project = VStudioHelpers.GetActiveProject(_applicationObject);
            if (project == null)
            {
                return;
            }
            List<string> names = new List<string>();
            foreach (KeyValuePair<string, string> reference in VStudioHelpers.GetReferences(project))
            {
                names.Add(reference.Key);
            }
            foreach (KeyValuePair<string, string> reference in refs)
            {
                if (!names.Contains(reference.Key))
                {
                    VStudioHelpers.AddReference(project, reference.Key, reference.Value);
                }
            }
        }

        #endregion
    }
}
