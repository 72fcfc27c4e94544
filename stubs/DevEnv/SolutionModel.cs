// Part of the Visual Studio stand-in: EnvDTE.Solution, the open solution and its projects.
using EnvDTE;
using EnvDTE80;

namespace DevEnv
{
    [StandsFor(typeof(Solution2), typeof(Solution))]
    public class SolutionModel
    {
        public SolutionModel()
        {
            Projects = new ItemList();
        }

        public ItemList Projects { get; private set; }
        public int Count { get { return Projects.Count; } }
    }
}
