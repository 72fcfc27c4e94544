// Part of the Visual Studio stand-in: the main window, with the active document's editor, its right-click menu
// built from the "Code Window" command bar (QueryStatus for text and state, Exec on click) and the tool windows beside it.
using System;
using System.Windows.Forms;
using EnvDTE;

namespace DevEnv
{
    public class MainForm : Form
    {
        private readonly DteModel app;
        private bool showing;

        public MainForm(DteModel app)
        {
            this.app = app;
            InitializeComponent();
            app.Form = this;
        }

        /// <summary>The editor of the active document.</summary>
        public TextBox Editor { get { return editor; } }
        /// <summary>The tool windows docked beside the editor, one tab each.</summary>
        public TabControl ToolWindows { get { return tools; } }

        /// <summary>Shows the document in the editor when it is the active one.</summary>
        internal void ShowDocument(DocumentModel d)
        {
            if (d != app.ActiveDocument || showing) return;
            showing = true;
            Text = "DevEnv - " + d.Name;
            if (editor.Text != d.Text) editor.Text = d.Text;
            SelectionModel s = d.Selection;
            editor.Select(Math.Min(s.Anchor, s.Active), Math.Abs(s.Active - s.Anchor));
            showing = false;
        }

        internal void AddToolWindow(WindowModel w)
        {
            Control c = (Control)w.Object;
            c.Dock = DockStyle.Fill;
            TabPage page = new TabPage(w.Caption) { Tag = w };
            page.Controls.Add(c);
            ShowToolWindow(w);
        }

        internal void ShowToolWindow(WindowModel w)
        {
            TabPage page = (TabPage)((Control)w.Object).Parent;
            if (page == null) return;
            if (w.Visible && !tools.TabPages.Contains(page)) tools.TabPages.Add(page);
            if (!w.Visible) tools.TabPages.Remove(page);
            else tools.SelectedTab = page;
            tools.Visible = splitter.Visible = tools.TabCount > 0;
        }

        /// <summary>Fills the menu from the "Code Window" bar, asking the add-in for each command's text and state.</summary>
        public ContextMenuStrip BuildMenu()
        {
            menu.Items.Clear();
            AddItems(menu.Items, ((CommandBarModel)app.CommandBars.Item("Code Window")).Controls);
            return menu;
        }

        private void AddItems(ToolStripItemCollection items, ControlList controls)
        {
            foreach (ControlModel c in controls.List)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(c.Caption);
                if (c is PopupModel)
                    AddItems(item.DropDownItems, ((PopupModel)c).Controls);
                else if (c.Command != null && !QueryStatus(c.Command, item))
                    continue;
                if (c.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(item);
            }
        }

        /// <summary>Sets the item's text and state from the add-in's QueryStatus and runs its Exec on click; false when hidden.</summary>
        private bool QueryStatus(CommandModel cmd, ToolStripMenuItem item)
        {
            IDTCommandTarget target = cmd.AddIn.Object as IDTCommandTarget;
            if (target == null) return true;
            vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
            object text = item.Text, none = null;
            target.QueryStatus(cmd.Name, vsCommandStatusTextWanted.vsCommandStatusTextWantedName, ref status, ref text);
            target.QueryStatus(cmd.Name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref none);
            item.Text = (string)text;
            item.Enabled = (status & vsCommandStatus.vsCommandStatusEnabled) != 0;
            item.Click += delegate
            {
                object input = null, output = null;
                bool handled = false;
                target.Exec(cmd.Name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref input, ref output, ref handled);
            };
            return (status & vsCommandStatus.vsCommandStatusInvisible) == 0;
        }

        /// <summary>Takes the user's edits and selection into the active document.</summary>
        private void editor_Changed(object sender, EventArgs e)
        {
            DocumentModel d = app.ActiveDocument;
            if (showing || d == null) return;
            showing = true;
            if (d.Text != editor.Text) d.Text = editor.Text;
            // SelectedText, as Mono's SelectionLength miscounts across line breaks.
            d.Select(editor.SelectionStart, editor.SelectionStart + editor.SelectedText.Length);
            showing = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) menu.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private TextBox editor;
        private TabControl tools;
        private Splitter splitter;
        private ContextMenuStrip menu;

        private void InitializeComponent()
        {
            this.editor = new TextBox();
            this.tools = new TabControl();
            this.splitter = new Splitter();
            this.menu = new ContextMenuStrip();
            this.SuspendLayout();
            // editor
            this.editor.Multiline = true;
            this.editor.ScrollBars = ScrollBars.Both;
            this.editor.WordWrap = false;
            this.editor.AcceptsTab = true;
            this.editor.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 10F);
            this.editor.Dock = DockStyle.Fill;
            // Mono's TextBox brings its own ContextMenu, which would win over the strip.
            this.editor.ContextMenu = null;
            this.editor.ContextMenuStrip = this.menu;
            this.editor.TextChanged += new EventHandler(this.editor_Changed);
            this.editor.MouseUp += new MouseEventHandler(this.editor_Changed);
            this.editor.KeyUp += new KeyEventHandler(this.editor_Changed);
            // tools
            this.tools.Dock = DockStyle.Right;
            this.tools.Width = 420;
            this.tools.Visible = false;
            // splitter
            this.splitter.Dock = DockStyle.Right;
            this.splitter.Visible = false;
            // menu
            this.menu.Opening += delegate(object sender, System.ComponentModel.CancelEventArgs e) { e.Cancel = BuildMenu().Items.Count == 0; };
            // MainForm
            this.ClientSize = new System.Drawing.Size(1100, 700);
            this.Controls.Add(this.editor);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.tools);
            this.Text = "DevEnv";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
