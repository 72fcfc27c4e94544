// Part of the Visual Studio stand-in: EnvDTE.Window, a document window or a tool window.
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;

namespace DevEnv
{
    [StandsFor(typeof(Window), typeof(Window2))]
    public class WindowModel
    {
        private readonly DteModel app;
        private bool visible;

        internal WindowModel(DteModel app) { this.app = app; }

        public string Caption { get; set; }
        public string ObjectKind { get; set; }
        public vsWindowType Type { get; set; }
        /// <summary>The control of a tool window.</summary>
        public object Object { get; set; }
        public DocumentModel Document { get; set; }
        public object Selection { get { return Document == null ? null : Document.Selection; } }

        /// <summary>A tool window's control is shown beside the editor while it is visible.</summary>
        public bool Visible
        {
            get { return Document != null || visible; }
            set
            {
                visible = value;
                if (Object is Control && app.Form != null) app.Form.ShowToolWindow(this);
            }
        }

        /// <summary>Shows the window and makes it the active one (a document window activates its document).</summary>
        public void Activate()
        {
            if (Document != null)
                Document.Activate();
            else
            {
                Visible = true;
                app.ActiveWindow = this;
            }
        }
    }
}
