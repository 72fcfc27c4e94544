using System;
using System.Resources;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.CommandBars;
using System.Collections.Generic;
using EnvDTE80;
using EnvDTE;
using Extensibility;
using System.Windows.Forms;
using VSLangProj80;
using System.Text.RegularExpressions;
using System.Text;

namespace PELNEVAN.Infra.VS.AddinUtils
{
    /// <summary>
    /// Menu Command Class
    /// <para>Command Action defined in Perform() method - Modify as required</para>
    /// </summary>
    public class TestMeCommand
    {
        /// <summary>The constructor for the MenuCommand object. Put your constructor code here.</summary>
        public TestMeCommand(DTE2 application)
        { 
            //application (Visual Studio Instance) is a handle into the exposed automation model
        }        

        /// <summary> Add-In Action Method /// </summary>
        /// <param term='app'>Visual Studio Automation Model Object - point to VS IDE</param>
        public static void Perform(DTE2 app)
        {
            //Checks to see if the current window is not a code window.  If so, it displays a message box
            //saying the operation cannot be completed.
            if (IsCodeWindowAForm(app))
            {
                // Designers and documents without a code model are rejected before the selection
                // is cast to TextSelection.
                MessageBox.Show("Not a code");
                return;
            }            

            // Every failure below is swallowed, so the user gets no message and the caret may be
            // left wherever the reference search stopped.
            try
            {
                Document currentDocument = app.ActiveDocument;
                TextSelection selection = (TextSelection)currentDocument.Selection;
                // Caret position recorded before the search moves it, so it can be put back at the
                // end.
                VirtualPoint originPoint = selection.ActivePoint;
                List<TargetCodeElement> currentCodeElements = GetCodeElements(app);
                // Empty when the caret is neither in a member nor inside a class.
                if (currentCodeElements.Count == 0)
                {
                    MessageBox.Show("NoCurrentContext");
                    return;
                }

                // Get all of the references to the target code element.
                // Highly dependent upon UI Threading and the Window objects.
                FindReferences(app, currentCodeElements, currentDocument, selection);


                // Parse any potential tests from the results.
                ParseUnitTests(currentCodeElements);
                
                // Clean up the UI...
                currentDocument.Activate();
                // The document is read again after Activate, because the search can leave a
                // different document active.
                TextSelection sel = (TextSelection)app.ActiveDocument.Selection;
                sel.MoveToPoint(originPoint,false);
            }
            catch (Exception)
            {
            }
        }
 
        /// <summary>
        /// Gets the code element for the current code cursor position.
        /// </summary>
        /// <param name="app">The app.</param>
        /// <returns></returns>
        private static List<TargetCodeElement> GetCodeElements(DTE2 app)
        {           
            // Tries the function at the caret, then a property; if neither is found, falls back to
            // every function and property of the enclosing class.
            List<TargetCodeElement> codeElements = new List<TargetCodeElement>();
            TextSelection selection = (TextSelection)app.ActiveDocument.Selection;
            CodeElement inFunction = selection.ActivePoint.get_CodeElement(vsCMElement.vsCMElementFunction);

            // An element with an empty FullName is treated the same as no element at all.
            if (inFunction == null || inFunction.FullName == string.Empty)
                inFunction =
                    selection.ActivePoint.get_CodeElement(vsCMElement.vsCMElementProperty);

            if (inFunction != null && inFunction.FullName != null && inFunction.FullName.Length > 0)
            {
                codeElements.Add(new TargetCodeElement(inFunction));
            }
            else
            {
                // Throws if the element found is not a CodeClass; Perform catches it and gives up
                // silently.
                CodeClass currentClass = (CodeClass)selection.ActivePoint.get_CodeElement(vsCMElement.vsCMElementClass);
                if (currentClass == null || currentClass.FullName == null || currentClass.FullName.Length == 0)
                {
                    // Returns an empty list when there is no named class either; Perform treats
                    // that as no context.
                    return codeElements;
                }
                else
                {
                    foreach (CodeElement ce in currentClass.Members)
                    {
                        if (ce.Kind == vsCMElement.vsCMElementFunction || ce.Kind == vsCMElement.vsCMElementProperty)
                        {
                            codeElements.Add(new TargetCodeElement(ce));
                        }
                    }
                }
            }
            return codeElements;
        }

        /// <summary>
        /// Iterates through the collection of code elements, and executes the Edit.FindAllReferences behavior
        /// for the Visual Studio shell - collecting those results into a special window, which internally
        /// builds a dataset of code elements corresponding to the members that referenced the original code
        /// element.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="codeElements"></param>
        private static void FindReferences(DTE2 app, List<TargetCodeElement> codeElements, Document originDocument, TextSelection originSelection)
        {
            //Automation of this process is an asynchronous feat.  Essential thread may be blocked in
            //several places during this operation.

            //Create a handle to the current selection in the document we're going to work on.
            TextSelection sel = (TextSelection)app.ActiveWindow.Selection;
            //Create handle to Find Symbols Window - which should already exist and be populated.
            Window findSymbolsWindow = app.Windows.Item("{68487888-204A-11D3-87EB-00C04F7971A5}");
            // Saved so the window's visibility can be restored after the search has shown it.
            bool originalWindowVisible = findSymbolsWindow.Visible;            

            try
            {
                foreach (TargetCodeElement codeElement in codeElements)
                {
                    //Select the item in the origin document that we are interested in.
                    originDocument.Activate();
                    ((TextSelection)originDocument.Selection).MoveToPoint(codeElement.StartPoint, false);
                    // Runs synchronously from the caller's point of view; the result window
                    // caption is read straight afterwards and assumed to be up to date.
                    app.ExecuteCommand("Edit.FindAllReferences", string.Empty);


                    // Takes the first run of digits in the caption as the result count, e.g. a
                    // caption with "3 references" gives 3; a caption with no digits makes
                    // Convert.ToInt32 throw and ends the whole search.
                    Regex _regex = new Regex("[0-9]+");
                    //Find the number of results returned ("x" references, where x is an integer)
                    int resultsReturned = Convert.ToInt32(_regex.Match(findSymbolsWindow.Caption).Value);
                    //Iterate the results, and find the code elements that these results are in that might not
                    //be already referenced by the original code elements list.
                    for (int i = 0; i < resultsReturned; i++)
                    {
                        // The results window must have focus each time so GoToNextLocation steps
                        // through its list rather than another one.
                        findSymbolsWindow.Activate();
                        app.ExecuteCommand("Edit.GoToNextLocation", string.Empty);                        
                        
                        TextSelection selection = (TextSelection)app.ActiveDocument.Selection;
                        CodeElement referencingElement = selection.ActivePoint.get_CodeElement(vsCMElement.vsCMElementFunction);
                        if (referencingElement == null || referencingElement.FullName.Length == 0)
                            referencingElement = selection.ActivePoint.get_CodeElement(vsCMElement.vsCMElementProperty);

                        if (referencingElement != null && referencingElement.FullName.Length > 0)
                        {
                            // References from inside the element itself are skipped. Duplicates
                            // are not, so a member that references it twice is added twice.
                            if (referencingElement.FullName != codeElement.FullName)
                            {
                                codeElement.ReferenceElements.Add(new TargetCodeElement(referencingElement));
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            //Clean up UI.
            findSymbolsWindow.Visible = originalWindowVisible;
        }

        /// <summary>
        /// Builds one line per target and an indented line per referencing member.
        /// </summary>
        private static void ParseUnitTests(List<TargetCodeElement> targetElements)
        {
            StringBuilder testBuilder = new StringBuilder();
            foreach (TargetCodeElement targetElement in targetElements)
            {
                testBuilder.Append(targetElement.FullName + ": \r\n");
                foreach (CodeElement codeElement in targetElement.ReferenceElements)
                {
                    testBuilder.Append("\t" + codeElement.FullName + ": \r\n");
                }
            }
        }

        /// <summary>
        /// For every project in the solution, iterates the references of the project.
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        private static List<VSProject2> FindUnitTestProjects(DTE2 app)
        {
            // Never filled here, so the method always returns an empty list.
            List<VSProject2> unitTestProjects = new List<VSProject2>();

            foreach (VSProject2 project in app.Solution.Projects)
            {
                foreach (object reference in project.References)
                {
                }
            }

            return unitTestProjects;
        }

        /// <summary>
        /// Returns true if the current code cursor is in a member function or in a property.
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        private static bool IsInMemberOrProperty(DTE2 app)
        {
            // Any COM or cast failure counts as "not in a member".
            try
            {
                TextSelection selection = (TextSelection)app.ActiveDocument.Selection;
                CodeElement currentFunction = selection.ActivePoint.get_CodeElement(vsCMElement.vsCMElementFunction);
                CodeElement currentProperty = selection.ActivePoint.get_CodeElement(vsCMElement.vsCMElementProperty);

                // Returns false only when both lookups come back null.
                if (currentFunction == null && currentProperty == null)
                    return false;

                // A null element counts as one with an empty name, so a caret in a property
                // (no function) still gives true.
                if ((currentFunction == null || currentFunction.FullName == string.Empty) && (currentProperty == null || currentProperty.FullName == string.Empty))
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// Returns true if the current window is a designer or its document has no code model.
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        private static bool IsCodeWindowAForm(DTE2 app)
        {
            Window currentWindow = app.ActiveWindow;
            Document currentDocument = app.ActiveDocument;

            // True when the window is a designer, no document is open, or the document has no
            // project item or no code model; Perform stops in each of these cases.
            return ((currentWindow.Type == vsWindowType.vsWindowTypeDesigner || currentDocument == null || currentDocument.ProjectItem == null)
                    || (currentDocument.ProjectItem.FileCodeModel == null));
        }
    }
}
