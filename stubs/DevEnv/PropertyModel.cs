// Part of the Visual Studio stand-in: EnvDTE.Property, a named project property.
using EnvDTE;

namespace DevEnv
{
    [StandsFor(typeof(Property))]
    public class PropertyModel
    {
        internal PropertyModel(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }
}
