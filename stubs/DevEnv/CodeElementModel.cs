// Part of the Visual Studio stand-in: EnvDTE.CodeElement of the C# code model (namespace, using, member...).
using System.Collections.Generic;
using System.Linq;
using EnvDTE;

namespace DevEnv
{
    /// <summary>An element of a parsed file; StartPoint is at its name, EndPoint at its end.</summary>
    [StandsFor(typeof(CodeElement))]
    public class CodeElementModel
    {
        internal DocumentModel Doc;
        internal int Start, NameOffset, End;

        public vsCMElement Kind { get; internal set; }
        public string Name { get; internal set; }
        public string FullName { get; internal set; }
        public ItemList Children { get; internal set; }
        public ItemList Members { get { return Children; } }
        public ProjectItemModel ProjectItem { get { return Doc.ProjectItem; } }
        public PointModel StartPoint { get { return new PointModel(Doc, NameOffset); } }
        public PointModel EndPoint { get { return new PointModel(Doc, End); } }

        /// <summary>The elements and all their descendants, parents first.</summary>
        internal static IEnumerable<CodeElementModel> All(ItemList elements)
        {
            return elements.List.Cast<CodeElementModel>().SelectMany(e => new[] { e }.Concat(All(e.Children)));
        }
    }
}
