// Part of the Visual Studio stand-in: EnvDTE.TextSelection of a document.
using System;
using EnvDTE;

namespace DevEnv
{
    [StandsFor(typeof(TextSelection))]
    public class SelectionModel
    {
        private readonly DocumentModel doc;
        public int Anchor, Active;

        internal SelectionModel(DocumentModel doc) { this.doc = doc; }

        private int Top { get { return Math.Min(Anchor, Active); } }
        private int Bottom { get { return Math.Max(Anchor, Active); } }

        public string Text { get { return doc.Text.Substring(Top, Bottom - Top); } }
        public bool IsEmpty { get { return Anchor == Active; } }
        public PointModel TopPoint { get { return new PointModel(doc, Top); } }
        /// <summary>A copy of the caret position: it does not follow later moves.</summary>
        public PointModel ActivePoint { get { return new PointModel(doc, Active); } }

        private void MoveTo(int offset, bool extend)
        {
            doc.Select(extend ? Anchor : offset, offset);
        }

        public void MoveToPoint(PointModel point, bool extend) { MoveTo(point.Offset, extend); }

        public void StartOfLine(vsStartOfLineOptions where, bool extend)
        {
            int o = doc.LineStart(doc.LineOf(Active));
            if (where == vsStartOfLineOptions.vsStartOfLineOptionsFirstText)
                while (o < doc.Text.Length && (doc.Text[o] == ' ' || doc.Text[o] == '\t')) o++;
            MoveTo(o, extend);
        }

        /// <summary>Moves count lines down keeping the column; past the last line, to the end of the text.</summary>
        public void LineDown(bool extend, int count)
        {
            int line = doc.LineOf(Active) + count;
            int column = Active - doc.LineStart(doc.LineOf(Active));
            int o = line > doc.Lines.Length ? doc.Text.Length : Math.Min(doc.LineStart(line) + column, doc.LineEnd(line));
            MoveTo(o, extend);
        }

        /// <summary>Replaces the selection (InsertAtEnd: inserts after it); the caret ends after the text unless ContainNewText selects it.</summary>
        public void Insert(string text, int flags)
        {
            int start = (flags & (int)vsInsertFlags.vsInsertFlagsInsertAtEnd) != 0 ? Bottom : Top;
            doc.Replace(start, Bottom, text);
            doc.Select((flags & (int)vsInsertFlags.vsInsertFlagsContainNewText) != 0 ? start : start + text.Length, start + text.Length);
        }

        /// <summary>Deletes the selection, or count characters after the caret when it is empty.</summary>
        public void Delete(int count)
        {
            int start = Top, end = IsEmpty ? Math.Min(Active + count, doc.Text.Length) : Bottom;
            doc.Replace(start, end, "");
            doc.Select(start, start);
        }
    }
}
