// Part of the Visual Studio stand-in: EnvDTE.TextPoint / VirtualPoint / EditPoint, a fixed position in a document.
using System;
using System.Linq;
using EnvDTE;

namespace DevEnv
{
    [StandsFor(typeof(TextPoint), typeof(VirtualPoint), typeof(EditPoint))]
    public class PointModel
    {
        private readonly DocumentModel doc;
        public readonly int Offset;

        internal PointModel(DocumentModel doc, int offset)
        {
            this.doc = doc;
            Offset = offset;
        }

        public int Line { get { return doc.LineOf(Offset); } }
        public int LineCharOffset { get { return Offset - doc.LineStart(Line) + 1; } }

        public PointModel CreateEditPoint() { return new PointModel(doc, Offset); }

        /// <summary>Lines first..last-1 joined by the document's line break.</summary>
        public string GetLines(int first, int last)
        {
            return string.Join(doc.NewLine, doc.Lines.Skip(first - 1).Take(last - first));
        }

        /// <summary>The innermost code element of that kind around this point, or null.</summary>
        public CodeElementModel CodeElement(vsCMElement scope)
        {
            CodeElementModel found = null;
            foreach (CodeElementModel e in CodeElementModel.All(CodeParser.Parse(doc)))
                if (e.Kind == scope && e.Start <= Offset && Offset <= e.End)
                    found = e;
            return found;
        }
    }
}
