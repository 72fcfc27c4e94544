/*
 * Declares the contract for an add-in menu item tied to Visual Studio command bars: its text,
 * tooltip, bitmap, identity, parent item and state callback. It also holds the enums and delegates
 * used to report the item's state and query phase. Implementers supply all behaviour.
 */
using System;
using Microsoft.VisualStudio.CommandBars;
using EnvDTE;

namespace PELNEVAN.Infra.VS.AddinUtils.Menus
{
    public interface IAddinMenuItem
    {
        event EventHandler Click;
        IAddinMenuItem Parent { get; }
        CommandBar CommandBar { get; set; }
        CommandBarContextMenu ContextMenu { get; set; }
        string Tooltip { get; set; }
        string Text { get; set; }
        object NativeObject { get; }
        int BitmapResourceId { get; set; }
        string Name { get; set; }
        string UniqueID { get; }
        NewMenuItemGetStateEventHandler GetStateHandler { get; }
        object Tag { get; set; }
        void RaiseEvent();
        QueryMenuVSCommandStatus TranslateCommandState(vsCommandStatusTextWanted NeededText);
    }

    /// <summary>
    /// Handlers return the item's MenuState and may write display text into CommandText, depending
    /// on what NeededText asks for.
    /// </summary>
    public delegate MenuState NewMenuItemGetStateEventHandler(IAddinMenuItem item, vsCommandStatusTextWanted NeededText, ref object CommandText); 

    public enum MenuType
    {
        Unknown,
        Default,
        Popup
    }

    public enum MenuState
    {
        /// <summary>
        /// NONE of below.
        /// </summary>
        Unapplicable,
        Unknown,
        Enabled,
        Disabled,
        Hidden,
    }

    public delegate void PerformActionForVSCommandDelegate();

    public enum QueryMenuVSCommandStatus
    {
        Unknown,
        Step1_BeforeDisplay,
        Step2_GetText,
        Step3_FinalState
    }
}
