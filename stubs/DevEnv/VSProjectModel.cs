// Part of the Visual Studio stand-in: VSLangProj.VSProject, the object of a C#/VB project (its references).
using VSLangProj;
using VSLangProj80;

namespace DevEnv
{
    [StandsFor(typeof(VSProject), typeof(VSProject2))]
    public class VSProjectModel
    {
        public VSProjectModel()
        {
            References = new ReferenceList();
        }

        public ReferenceList References { get; private set; }
    }
}
