// Part of the Visual Studio stand-in: VSLangProj.References of a project.
using VSLangProj;

namespace DevEnv
{
    [StandsFor(typeof(References))]
    public class ReferenceList : ItemList
    {
        /// <summary>The reference with that identity, or null.</summary>
        public ReferenceModel Find(string identity)
        {
            return (ReferenceModel)List.Find(r => ((ReferenceModel)r).Identity == identity);
        }

        /// <summary>Adds an assembly given by file path or assembly name; throws ArgumentException when it cannot be found.</summary>
        public ReferenceModel Add(string path)
        {
            ReferenceModel r = ReferenceModel.Resolve(path, null, true);
            List.Add(r);
            return r;
        }
    }
}
