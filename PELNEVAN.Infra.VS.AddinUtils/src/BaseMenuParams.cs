/*
 * Bundles the IDE automation object, the add-in object and a resource assembly as public fields.
 */
using System.Reflection;
using System.Resources;

namespace PELNEVAN.Infra.VS.AddinUtils
{
    public class BaseMenuParams
    {
        public EnvDTE80.DTE2 VisualStudioInstance;
        public EnvDTE.AddIn AddInInstance;
        public Assembly ResourceAssembly;
    }
}
