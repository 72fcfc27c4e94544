// Part of the Visual Studio stand-in: EnvDTE.Document, a file's text buffer with its selection and window.
using System;
using System.IO;
using System.Linq;
using EnvDTE;

namespace DevEnv
{
    [StandsFor(typeof(Document))]
    public class DocumentModel
    {
        private readonly DteModel app;
        private string text;

        internal DocumentModel(DteModel app, string path, ProjectItemModel item)
        {
            this.app = app;
            FullName = path;
            ProjectItem = item;
            text = System.IO.File.Exists(path) ? System.IO.File.ReadAllText(path) : "";
            Selection = new SelectionModel(this);
            Window = new WindowModel(app) { Caption = Name, Document = this, Type = vsWindowType.vsWindowTypeCodeWindow };
        }

        public string FullName { get; private set; }
        public string Name { get { return System.IO.Path.GetFileName(FullName); } }
        /// <summary>The folder, ending with a separator.</summary>
        public string Path { get { return System.IO.Path.GetDirectoryName(FullName) + System.IO.Path.DirectorySeparatorChar; } }
        public ProjectItemModel ProjectItem { get; private set; }
        public SelectionModel Selection { get; private set; }
        public WindowModel Window { get; private set; }

        /// <summary>Makes the document the active one.</summary>
        public void Activate() { app.Activate(this); }

        /// <summary>The buffer's text (not saved to the file).</summary>
        public string Text
        {
            get { return text; }
            set { text = value; Changed(); }
        }

        internal string NewLine { get { return text.Contains("\r\n") ? "\r\n" : "\n"; } }

        internal string[] Lines { get { return text.Split('\n').Select(l => l.TrimEnd('\r')).ToArray(); } }

        /// <summary>1-based line of an offset.</summary>
        internal int LineOf(int offset) { return text.Take(offset).Count(c => c == '\n') + 1; }

        /// <summary>Offset where a 1-based line starts; past the last line, the end of the text.</summary>
        internal int LineStart(int line)
        {
            int o = 0;
            for (int l = 1; l < line; l++)
            {
                int n = text.IndexOf('\n', o);
                if (n < 0) return text.Length;
                o = n + 1;
            }
            return o;
        }

        internal int LineEnd(int line)
        {
            int n = text.IndexOf('\n', LineStart(line));
            return n < 0 ? text.Length : (n > 0 && text[n - 1] == '\r' ? n - 1 : n);
        }

        internal void Replace(int start, int end, string s)
        {
            text = text.Substring(0, start) + s + text.Substring(end);
        }

        /// <summary>Selects from anchor to active (offsets in Text).</summary>
        public void Select(int anchor, int active)
        {
            Selection.Anchor = anchor;
            Selection.Active = active;
            Changed();
        }

        internal void Changed()
        {
            if (app.Form != null) app.Form.ShowDocument(this);
        }
    }
}
