using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELNEVAN.Infra.VS;
using EnvDTE;
using Microsoft.VisualStudio.CommandBars;

namespace PELNEVAN.Infra.VS.AddinUtils.Menus
{
    /// <summary>
    /// Represents in a gnostic way a menu item.
    /// </summary>
    public class AddinMenuItem : IAddinMenuItem
    {
        #region Events
        /// <summary>
        /// Triggered when the menu item is clicked
        /// </summary>
        public event EventHandler Click;
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the collection of children of this menu item
        /// </summary>
        public AddinMenuItem[] Children
        {
            get
            {
                // Returns a copy in dictionary enumeration order, so changing the array does not
                // add or remove children.
                AddinMenuItem[] items = new AddinMenuItem[children.Values.Count];
                children.Values.CopyTo(items, 0);
                return items;
            }
        }

        /// <summary>
        /// Gets or sets the context menu this item belongs to
        /// </summary>
        public CommandBarContextMenu ContextMenu
        {
            get { return contextMenu; }
            set { contextMenu = value; }
        }

        /// <summary>
        /// Gets the number of children this item has
        /// </summary>
        public int ChildCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// Gets or sets the CommandBar for this menu item
        /// </summary>
        public CommandBar CommandBar
        {
            get { return commandBar; }
            set { commandBar = value; }
        }

        /// <summary>
        /// Gets the parent of this item, if it has one
        /// </summary>
        public IAddinMenuItem Parent
        {
            get { return parent; }
            private set { parent = value; }
        }

        /// <summary>
        /// Gets or sets the tool tip to add to this menu item
        /// </summary>
        public string Tooltip
        {
            get { return toolTip; }
            set { toolTip = value; }
        }

        /// <summary>
        /// Gets or sets the text for this menu item
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// For internal use only
        /// </summary>
        public object NativeObject
        {
            // Only code in this assembly can set this value.
            get { return nativeObj; }
            internal set { nativeObj = value; }
        }

        /// <summary>
        /// Gets or sets any object which should be hidden from the user but used
        /// as reference to identify this menu item.
        /// </summary>
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Gets or sets the resource bitmap ID for this item.
        /// </summary>
        public int BitmapResourceId
        {
            get { return bitmapResourceId; }
            set { bitmapResourceId = value; }
        }

        /// <summary>
        /// Gets or sets the local name of this item, to be used when defining
        /// submenus.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Determine a unique ID whichis set at design time
        /// </summary>
        public string UniqueID
        {
            get { return uniqueID; }
            set { uniqueID = value; }
        }

        /// <summary>
        /// Gets or sets the handler for the get state query of this menu item.
        /// </summary>
        public NewMenuItemGetStateEventHandler GetStateHandler
        {
            get { return getStateHandler; }
            set { getStateHandler = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name of this item</param>
        /// <param name="text">Text of this item</param>
        public AddinMenuItem(string name, string text)
            : this(name, text, "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddinMenuItem"/> class,
        /// assuming no need to handle text selection.
        /// </summary>
        /// <param name="name">Name of this item</param>
        /// <param name="text">Text of this item</param>
        /// <param name="toolTip">Tool tip of this item</param>
        public AddinMenuItem(string name, string text, string toolTip)
            : this(name, text, toolTip, 0, HandlerType.RequiresProject)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddinMenuItem"/> class,
        /// using the specified handler and assuming no need to handle text selection.
        /// </summary>
        /// <param name="name">Name of this item</param>
        /// <param name="text">Text of this item</param>
        /// <param name="toolTip">Tool tip of this item</param>
        /// <param name="bitmapResourceId">ID of this resource</param>
        public AddinMenuItem(string name, string text, string toolTip, int bitmapResourceId)
            : this(name, text, toolTip, bitmapResourceId, HandlerType.RequiresProject)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddinMenuItem"/> class,
        /// using the specified handler.
        /// </summary>
        /// <param name="name">Name of this item</param>
        /// <param name="text">Text of this item</param>
        /// <param name="toolTip">Tool tip of this item</param>
        /// <param name="bitmapResourceId">ID of this resource</param>
        /// <param name="handlerType">The handler type.</param>
        public AddinMenuItem(string name, string text, string toolTip, int bitmapResourceId, HandlerType handlerType)
        {
            this.Name = name;
            this.Text = text;
            this.Tooltip = toolTip;
            this.BitmapResourceId = bitmapResourceId;
            this.handlerType = handlerType;

            // The handler type picks both the state query installed here and the guard OnClick
            // applies; any value not listed behaves like None.
            switch (handlerType) {
                case HandlerType.RequiresProject:
                    this.GetStateHandler = this.GetStateMenuItemSearch;
                    break;
                case HandlerType.RequiresProjectAndTextSelecion:
                    this.GetStateHandler = this.GetStateMenuItem_HasProjectAndText;
                    break;
                case HandlerType.None:
                default:
                    this.GetStateHandler = this.GetStateMenuItemSearchNon;
                    break;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Raises the click event
        /// </summary>
        public virtual void RaiseEvent()
        {
            OnClick();
        }

        /// <summary>
        /// Called when the item is clicked.
        /// Calls the Click event if registered to it
        /// </summary>
        protected virtual void OnClick()
        {
            // For the project-based types, Click fires only when a solution is loaded, an active
            // project exists and it is supported; otherwise the click is dropped with no feedback.
            // ContextMenu must be set before the first click, because its App is read here.
            switch (this.handlerType) {
                case HandlerType.RequiresProject:
                case HandlerType.RequiresProjectAndTextSelecion:
                    bool hasSolution = VStudioHelpers.isSolutionLoaded(this.ContextMenu.App);
                    if (hasSolution) {
                        ProjectType type = null;
                        Project project = VStudioHelpers.GetActiveProject(this.ContextMenu.App);
                        if (project != null) {
                            if (VStudioHelpers.IsSupportedProject(project, out type)) {
                                if (this.Click != null) {
                                    this.Click(this, EventArgs.Empty);
                                }
                            }
                        }
                    }
                    break;
                case HandlerType.None:
                default:
                    // With no requirement, every click is passed to the subscribers.
                    if (this.Click != null)
                    {
                        this.Click(this, EventArgs.Empty);
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds the specified chlid to the menu item
        /// </summary>
        /// <param name="item">The item to add.</param>
        public void AddChild(AddinMenuItem item)
        {
            // Null, the item itself, an item that already has a parent, and a name already used by
            // a sibling are all ignored without error. Children are keyed by Name, so Name must be
            // set before the item is added.
            if (item != null && item != this && item.Parent == null)
            {
                if (!children.ContainsKey(item.Name))
                {
                    children.Add(item.Name, item);
                    item.Parent = this;
                }
            }
        }

        /// <summary>
        /// Gets the menu items, this one and its descendants, with the specified unique identifier.
        /// </summary>
        /// <param name="uniqueId">The unique id of the sonneted menu item</param>
        /// <returns></returns>
        public IEnumerable<AddinMenuItem> GetMenuById(string uniqueId)
        {
            // A null or empty id yields nothing. An item that matches is returned without
            // searching its own descendants. The search is depth-first and lazy, and runs only as
            // the result is enumerated.
            if (!string.IsNullOrEmpty(uniqueId)) {
                if (this.UniqueID == uniqueId) {
                    yield return this;
                }
                else if (this.children.Count > 0) {
                    foreach (AddinMenuItem item in this.children.Values) {
                        foreach (AddinMenuItem childItem in item.GetMenuById(uniqueId)) {
                            yield return childItem;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the specified chlid from the item
        /// </summary>
        /// <param name="item">The item to remove.</param>
        public void RemoveChild(AddinMenuItem item)
        {
            if (item != null)
            {
                // The child is found by Name only, not by reference.
                if (children.ContainsKey(item.Name))
                {
                    children.Remove(item.Name);
                    item.Parent = null;
                }
            }
        }

        #region OnGetState handlers
        /// <summary>
        /// Gets the menu state of an item that requires to have an opened project or solution.
        /// If the condition is not met, the item will be disabled, because it would have no context to run on.
        /// Only supported projects should be enabled, remember to inherit and override base(...) when neccesary
        /// </summary>
        /// <param name="item">Any AddinMenuItem</param>
        /// <param name="NeededText">A member <see cref="vsCommandStatusTextWanted">vsCommandStatusTextWanted</see></param>
        /// <param name="CommandText">Text to display on the menu, if <see cref="vsCommandStatusTextWanted">vsCommandStatusTextWanted.vsCommandStatusTextWantedName</see> is requested</param>
        protected virtual MenuState GetStateMenuItemSearch(IAddinMenuItem item, vsCommandStatusTextWanted NeededText, ref object CommandText)
        {
            MenuState state = MenuState.Enabled;

            // The item is enabled only when the active project is supported; the same test drives
            // both the label and the final state.
            bool a_project_is_opened = VStudioHelpers.IsActiveProjectSupported(this.ContextMenu.App);

            switch (TranslateCommandState(NeededText))
            {
                // The label changes only when the project is not supported, for example "Build"
                // becomes "Build - NOT SUPPORTED"; otherwise CommandText is left as it was.
                case QueryMenuVSCommandStatus.Step2_GetText:
                    if (a_project_is_opened == false) {
                        if (item != null)
                            CommandText = item.Text + " - NOT SUPPORTED";
                        else
                            CommandText = "NOT SUPPORTED";
                    }

                    break;

                // The Step1_BeforeDisplay and Unknown queries fall through and leave the item
                // enabled.
                case QueryMenuVSCommandStatus.Step3_FinalState:
                    if (a_project_is_opened == false)
                        state = MenuState.Disabled;
                    else
                        state = MenuState.Enabled;
                    break;
            }

            return state;
        }


        /// <summary>
        /// Gets the menu state of an item that requires an opened document and one its of selected text to work on.
        /// If the condition is not met, the item will be disabled, because it would have no context to run on
        /// </summary>
        /// <param name="item">Any AddinMenuItem</param>
        /// <param name="NeededText">A member <see cref="vsCommandStatusTextWanted">vsCommandStatusTextWanted</see></param>
        /// <param name="CommandText">Text to display on the menu, if <see cref="vsCommandStatusTextWanted">vsCommandStatusTextWanted.vsCommandStatusTextWantedName</see> is requested</param>
        protected virtual MenuState GetStateMenuItem_HasProjectAndText(IAddinMenuItem item, vsCommandStatusTextWanted NeededText, ref object CommandText)
        {
            MenuState state = MenuState.Enabled;

            bool a_project_is_opened = VStudioHelpers.IsActiveProjectSupported(this.ContextMenu.App);
            TextSelection text_selection = null;
            if (a_project_is_opened)
            {
                // Is there any text selected ?
                text_selection = VStudioHelpers.GetTextSelection(this.ContextMenu.App);
                // From here the flag means a supported project and a non-empty selection, both
                // together.
                a_project_is_opened = ((text_selection != null) && (text_selection.IsEmpty == false));
            }

            switch (TranslateCommandState(NeededText))
            {
                case QueryMenuVSCommandStatus.Step2_GetText:
                    if (a_project_is_opened == false)
                    {
                        if (item != null)
                        {
                            CommandText = item.Text;
                            // Clearing Tag ensures that a selection from an earlier query is not
                            // left behind once no text is selected.
                            item.Tag = null;
                        }
                        else
                            CommandText = "NOT SUPPORTED";
                    }
                    else
                    {
                        // The selection is read again on every name query, so the label follows
                        // the current selection.
                        string selected_text = text_selection.Text;
                        // Only the label is shortened, to 30 characters plus "..."; a 45-character
                        // selection shows its first 30 characters. Tag below keeps the full text.
                        if (selected_text.Length > 30)
                        {
                            selected_text = selected_text.Substring(0, 30) + "...";
                        }
                        // For example, Text "Find" and selection foo give the label: Find "foo"
                        // with CodeSearch.
                        CommandText = item.Text + " \"" + selected_text + "\" with CodeSearch";
                        if (item != null)
                            item.Tag = text_selection.Text;
                    }

                    break;

                // The item stays enabled only while the project is supported and text is selected.
                case QueryMenuVSCommandStatus.Step3_FinalState:
                    if (a_project_is_opened == false)
                        state = MenuState.Disabled;
                    else
                        state = MenuState.Enabled;
                    break;
            }

            return state;
        }


        /// <summary>
        /// Gets the menu state of an item that is non-manipulative, most of the time this item will be
        /// left enabled.
        /// Check for supported projects and override the base(...) function when neccesary
        /// </summary>
        /// <param name="item">Any AddinMenuItem</param>
        /// <param name="NeededText">A member <see cref="vsCommandStatusTextWanted">vsCommandStatusTextWanted</see></param>
        /// <param name="CommandText">Text to display on the menu, if <see cref="vsCommandStatusTextWanted">vsCommandStatusTextWanted.vsCommandStatusTextWantedName</see> is requested</param>
        protected virtual MenuState GetStateMenuItemSearchNon(IAddinMenuItem item, vsCommandStatusTextWanted NeededText, ref object CommandText)
        {
            // This handler always answers Enabled and never changes CommandText, whatever is
            // asked.
            MenuState state = MenuState.Enabled;

            switch (TranslateCommandState(NeededText))
            {
                case QueryMenuVSCommandStatus.Step2_GetText:
                    break;

                case QueryMenuVSCommandStatus.Step3_FinalState:
                    break;
            }

            return state;
        }

        /// <summary>
        /// Translates the state of the command.
        /// </summary>
        /// <param name="NeededText">The needed text specified by the OnGetState event.</param>
        /// <returns><see cref="QueryMenuVSCommandStatus"/></returns>
        public QueryMenuVSCommandStatus TranslateCommandState(vsCommandStatusTextWanted NeededText)
        {
            // Values outside the three mapped below give Unknown, which the state handlers ignore,
            // so the item stays enabled.
            QueryMenuVSCommandStatus state = QueryMenuVSCommandStatus.Unknown;

            switch (NeededText)
            {
                // A status query maps to the first step, which the handlers leave enabled.
                case vsCommandStatusTextWanted.vsCommandStatusTextWantedStatus:
                    state = QueryMenuVSCommandStatus.Step1_BeforeDisplay;
                    break;
                // A name query maps to the step where the handlers may change CommandText.
                case vsCommandStatusTextWanted.vsCommandStatusTextWantedName:
                    state = QueryMenuVSCommandStatus.Step2_GetText;
                    break;
                // A query wanting no text maps to the step where the handlers decide enabled or
                // disabled.
                case vsCommandStatusTextWanted.vsCommandStatusTextWantedNone:
                    state = QueryMenuVSCommandStatus.Step3_FinalState;
                    break;
            }

            return state;
        }
        #endregion

        /// <summary>
        /// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"></see> that represents the current object 
        /// </returns>
        public override string ToString()
        {
            return this.Text;
        }
        #endregion

        #region Members

        /// <summary>
        /// Possible handling types for events
        /// </summary>
        public enum HandlerType
        {
            /// <summary>
            /// Handler with not need for any special requierements 
            /// </summary>
            None = 0,
            /// <summary>
            /// Handler which requires at least one open VS Project/Solution
            /// </summary>
            RequiresProject = 1,
            /// <summary>
            /// Handler which requires a source code file with selected text to operate
            /// </summary>
            RequiresProjectAndTextSelecion = 2
        }

        private CommandBarContextMenu contextMenu;
        private CommandBar commandBar;
        private IAddinMenuItem parent;
        private string toolTip;
        private string text;
        private object nativeObj;
        private object tag;
        private int bitmapResourceId;
        private string name;
        private string uniqueID;
        private NewMenuItemGetStateEventHandler getStateHandler;
        /// <summary>
        /// Every constructor overwrites this value.
        /// </summary>
        private HandlerType handlerType = HandlerType.RequiresProject;
        /// <summary>
        /// Keys are child Names, so siblings must have distinct names; a null Name makes the
        /// dictionary throw.
        /// </summary>
        private Dictionary<string, AddinMenuItem> children = new Dictionary<string, AddinMenuItem>();
        #endregion
    }
}
