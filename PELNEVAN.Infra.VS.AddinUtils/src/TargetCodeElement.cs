using System;
using System.Collections.Generic;
using EnvDTE;
using VSLangProj80;

namespace PELNEVAN.Infra.VS.AddinUtils
{
    /// <summary>
    /// This class represents a code element within Visual Studios Editor context.
    /// This element can be either an instance of EnvDTE.CodeMember or EnvDTE.CodeContainer.  The element represents the
    /// focal point for analysis by the Add-in and will serve as the basis for locating unit tests in the solution.
    /// </summary>
    public class TargetCodeElement : CodeElement
    {
        /// <summary>
        /// Members found to reference this element; FindReferences fills it and ParseUnitTests
        /// reads it.
        /// </summary>
        private List<CodeElement> referenceElements;

        //gets and sets references to the current target element.
        public List<CodeElement> ReferenceElements
        { get { return referenceElements; } set { referenceElements = value; } }
        
        /// <summary>
        /// The element being wrapped; every CodeElement member below forwards to it, so this class
        /// adds only ReferenceElements.
        /// </summary>
        private CodeElement codeElement;

        //constructor
        public TargetCodeElement(CodeElement ce)
        {
            // ce is stored unchecked; a null here only shows up later as a failure in the first
            // forwarded member used.
            codeElement = ce;
            // Starts empty rather than null, so callers can add and enumerate without checking.
            referenceElements = new List<CodeElement>();
        }
                

        #region CodeElement Method Overrides
        /// <summary>Implements the Children property of the CodeElement interface.</summary>
        /// <returns>The children of the target code element.
        /// <para>For example: For a code class you could get back - Methods, Functions, and Variables.</para>
        /// <para>Only returns the collection of immediate children, methods on the same level of access</para>
        /// </returns>
        public CodeElements Children { get { return codeElement.Children; } }

        /// <summary>Implements the Collection property of the CodeElement interface.</summary>
        /// <para>Returns an object which is a collection of code model objects of the given type, in this file.</para>
        /// <returns>the identity of the collection of code model elements to which this code model element belongs.</returns>
        public CodeElements Collection { get { return codeElement.Collection; } }

        /// <summary>Implements the DTE property of the CodeElement interface.</summary>
        /// <value>root object of the host application.</value>
        public DTE DTE { get { return codeElement.DTE; } }

        /// <summary>Implements the EndPoint property of the CodeElement interface.</summary>
        /// <seealso cref="GetEndPoint(vsCMPart)" />
        /// <returns>The end of the code construct.</returns>
        public TextPoint EndPoint { get { return codeElement.EndPoint; } }

        /// <summary>Implements the ExtenderCATID property of the CodeElement interface.</summary>
        /// <seealso cref="get_Extender(string)" />
        /// <seealso cref="ExtenderNames" />
        /// <returns>the ambient extender catalog ID.</returns>
        public string ExtenderCATID { get { return codeElement.ExtenderCATID; } }

        /// <summary>Implements the ExtenderNames property of the CodeElement interface.</summary>
        /// <seealso cref="get_Extender(string)" />
        /// <seealso cref="ExtenderCATID" />
        /// <returns>The collection of available extender names.</returns>
        public object ExtenderNames { get { return codeElement.ExtenderNames; } }

        /// <summary>Implements the FullName property of the CodeElement interface.</summary>
        /// <returns>The full name of the current context.</returns>
        public string FullName { get { return codeElement.FullName; } }

        /// <summary>Implements the GetEndPoint method of the CodeElement interface.</summary>
        /// <param term='Part'>A vsCMPart containing the bitwise combination of the elements to include.</param>
        /// <seealso cref="EndPoint" />
        /// <returns>The end portion of the code construct.</returns>
        public TextPoint GetEndPoint(vsCMPart Part) { return codeElement.GetEndPoint(Part); }

        /// <summary>Implements the GetStartPoint method of the CodeElement interface.</summary>
        /// <param term='Part'>A vsCMPart containing the bitwise combination of the elements to include.</param>
        /// <seealso cref="StartPoint" />
        /// <returns>The start portion of the code construct.</returns>
        public TextPoint GetStartPoint(vsCMPart Part) { return codeElement.GetStartPoint(Part); }

        /// <summary>Implements the InfoLocation property of the CodeElement interface.</summary>
        /// <value>Location of the Element info</value>
        public vsCMInfoLocation InfoLocation { get { return codeElement.InfoLocation; } }

        /// <summary>Implements the IsCodeType property of the CodeElement interface.</summary>
        /// <value>Yes or no depending upon whether the context is acceptable for built in code features for VS.</value>
        public bool IsCodeType { get { return codeElement.IsCodeType; } }

        /// <summary>Implements the Kind property of the CodeElement interface.</summary>
        /// <seealso cref="vsCMElement" />
        /// <seealso cref="Type" />
        /// <value>The kind of code element represented by this object.</value>
        public vsCMElement Kind { get { return codeElement.Kind; } }

        /// <summary>Implements the Language property of the CodeElement interface.</summary>
        /// <value>Language of the current code element.</value>
        public string Language { get { return codeElement.Language; } }

        /// <summary>Implements the Name property of the CodeElement interface.</summary>
        /// <value>Name of the code element.</value>
        public string Name { get { return codeElement.Name; } set { codeElement.Name = value; } }

        /// <summary>Implements the ProjectItem property of the CodeElement interface.</summary>
        public ProjectItem ProjectItem { get { return codeElement.ProjectItem; } }

        /// <summary>Implements the StartPoint property of the CodeElement interface.</summary>
        /// <seealso cref="GetStartPoint(vsCMPart)" />
        /// <returns>The start of the code construct.</returns>
        public TextPoint StartPoint { get { return codeElement.StartPoint; } }

        /// <summary>Implements the get_Extender method of the CodeElement interface.</summary>
        /// <param term='ExtenderName'>Name of the extender object that the IDE can supply for this source element.</param>
        /// <returns>An object that is an extender for the target source element.</returns>
        /// <seealso cref="ExtenderCATID" />
        /// <seealso cref="ExtenderNames()" />
        public Object get_Extender(string ExtenderName)
        {
            // Forwarded unchanged, so an unknown extender name behaves exactly as it would on the
            // wrapped element.
            return codeElement.get_Extender(ExtenderName);
        } 

        #endregion
    }
}
