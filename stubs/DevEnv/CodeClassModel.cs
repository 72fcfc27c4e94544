// Part of the Visual Studio stand-in: EnvDTE.CodeClass, a class element of the C# code model.
using EnvDTE;

namespace DevEnv
{
    [StandsFor(typeof(CodeClass), typeof(CodeType), typeof(CodeElement))]
    public class CodeClassModel : CodeElementModel
    {
    }
}
