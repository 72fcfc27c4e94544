// Part of the Visual Studio stand-in: VSLangProj.Reference, one assembly reference of a project.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using VSLangProj;

namespace DevEnv
{
    [StandsFor(typeof(Reference))]
    public class ReferenceModel
    {
        public string Name { get { return Identity; } }
        public string Identity { get; private set; }
        public string Version { get; private set; }
        public string Culture { get; private set; }
        public string PublicKeyToken { get; private set; }
        public string Path { get; private set; }
        public bool StrongName { get { return PublicKeyToken != ""; } }

        /// <summary>
        /// A reference from a file (hint path or spec) or an assembly name the runtime finds (GAC);
        /// otherwise, when mustExist is false, an unresolved one with only a name.
        /// </summary>
        internal static ReferenceModel Resolve(string spec, string hintPath, bool mustExist)
        {
            string path = hintPath != null && File.Exists(hintPath) ? hintPath : File.Exists(spec) ? System.IO.Path.GetFullPath(spec) : null;
            AssemblyName name;
            if (path != null)
                name = AssemblyName.GetAssemblyName(path);
            else
            {
                Assembly a = Assembly.LoadWithPartialName(spec);
                if (a == null && mustExist) throw new ArgumentException("Reference not found: " + spec);
                name = a == null ? new AssemblyName(spec) : a.GetName();
                path = a == null ? "" : a.Location;
            }
            byte[] token = name.GetPublicKeyToken() ?? new byte[0];
            return new ReferenceModel
            {
                Identity = name.Name,
                Version = (name.Version ?? new Version(0, 0, 0, 0)).ToString(),
                Culture = name.CultureName ?? "",
                PublicKeyToken = string.Concat(token.Select(b => b.ToString("x2"))),
                Path = path
            };
        }
    }
}
