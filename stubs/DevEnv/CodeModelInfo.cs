// Part of the Visual Studio stand-in: EnvDTE.FileCodeModel / CodeModel, the language and elements of a file or project.
using System;
using System.Linq;
using EnvDTE;
using EnvDTE80;

namespace DevEnv
{
    [StandsFor(typeof(FileCodeModel), typeof(FileCodeModel2), typeof(CodeModel))]
    public class CodeModelInfo
    {
        internal const string CSharp = "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}";
        internal const string VB = "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}";
        private readonly DocumentModel[] docs;

        internal CodeModelInfo(string language, params DocumentModel[] docs)
        {
            Language = language;
            this.docs = docs;
        }

        public string Language { get; private set; }

        /// <summary>Parsed from the documents' current text on every call.</summary>
        public ItemList CodeElements
        {
            get
            {
                ItemList l = new ItemList();
                l.List.AddRange(docs.SelectMany(d => CodeParser.Parse(d).List));
                return l;
            }
        }
    }
}
