// Part of the Visual Studio stand-in: marks a plain class with the EnvDTE interfaces it stands for.
using System;

namespace DevEnv
{
    /// <summary>The interfaces a plain class stands for; ComProxy answers casts from this list.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class StandsForAttribute : Attribute
    {
        public Type[] Types;

        public StandsForAttribute(params Type[] types)
        {
            Types = types;
        }
    }
}
