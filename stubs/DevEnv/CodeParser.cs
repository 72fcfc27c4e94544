// Part of the Visual Studio stand-in: builds the C# code model of a document with Roslyn's parser.
using System.Linq;
using EnvDTE;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace DevEnv
{
    internal static class CodeParser
    {
        /// <summary>The top-level elements of a C# document's current text (none for other files).</summary>
        internal static ItemList Parse(DocumentModel doc)
        {
            ItemList list = new ItemList();
            if (doc.FullName.EndsWith(".cs"))
                Add(list, CSharpSyntaxTree.ParseText(doc.Text).GetRoot(), doc, null);
            return list;
        }

        private static void Add(ItemList list, SyntaxNode node, DocumentModel doc, string parent)
        {
            foreach (SyntaxNode n in node.ChildNodes())
            {
                vsCMElement kind;
                SyntaxNode name = null;
                SyntaxToken id = default(SyntaxToken);
                // Only usings, namespaces, classes, structs, interfaces, enums, methods,
                // constructors, properties and fields become elements here, and a field declaring
                // several variables gives one element for its first variable; Visual Studio's code
                // model also lists delegates and events, and one element per declared variable.
                if (n is UsingDirectiveSyntax) { kind = vsCMElement.vsCMElementImportStmt; name = ((UsingDirectiveSyntax)n).Name; }
                else if (n is BaseNamespaceDeclarationSyntax) { kind = vsCMElement.vsCMElementNamespace; name = ((BaseNamespaceDeclarationSyntax)n).Name; }
                else if (n is ClassDeclarationSyntax) kind = vsCMElement.vsCMElementClass;
                else if (n is StructDeclarationSyntax) kind = vsCMElement.vsCMElementStruct;
                else if (n is InterfaceDeclarationSyntax) kind = vsCMElement.vsCMElementInterface;
                else if (n is EnumDeclarationSyntax) kind = vsCMElement.vsCMElementEnum;
                else if (n is MethodDeclarationSyntax) { kind = vsCMElement.vsCMElementFunction; id = ((MethodDeclarationSyntax)n).Identifier; }
                else if (n is ConstructorDeclarationSyntax) { kind = vsCMElement.vsCMElementFunction; id = ((ConstructorDeclarationSyntax)n).Identifier; }
                else if (n is PropertyDeclarationSyntax) { kind = vsCMElement.vsCMElementProperty; id = ((PropertyDeclarationSyntax)n).Identifier; }
                else if (n is FieldDeclarationSyntax) { kind = vsCMElement.vsCMElementVariable; id = ((FieldDeclarationSyntax)n).Declaration.Variables.First().Identifier; }
                else continue;
                if (n is BaseTypeDeclarationSyntax) id = ((BaseTypeDeclarationSyntax)n).Identifier;
                string text = name != null ? name.ToString() : id.Text;
                int at = name != null ? name.SpanStart : id.SpanStart;
                CodeElementModel e = kind == vsCMElement.vsCMElementClass ? new CodeClassModel() : new CodeElementModel();
                e.Doc = doc;
                e.Kind = kind;
                e.Name = text;
                e.FullName = parent == null || kind == vsCMElement.vsCMElementImportStmt ? text : parent + "." + text;
                e.Start = n.SpanStart;
                e.NameOffset = at;
                e.End = n.Span.End;
                e.Children = new ItemList();
                list.List.Add(e);
                Add(e.Children, n, doc, e.FullName);
            }
        }
    }
}
