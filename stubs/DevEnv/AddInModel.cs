// Part of the Visual Studio stand-in: EnvDTE.AddIn, the connected add-in.
using EnvDTE;

namespace DevEnv
{
    [StandsFor(typeof(AddIn))]
    public class AddInModel
    {
        public string ProgID { get; set; }
        public string Name { get; set; }
        /// <summary>The add-in's instance (its IDTExtensibility2 / IDTCommandTarget).</summary>
        public object Object { get; set; }
    }
}
