// Part of the Visual Studio stand-in: the plain collection behind Projects, Properties and CodeElements.
using System;
using System.Collections;
using System.Collections.Generic;
using EnvDTE;

namespace DevEnv
{
    /// <summary>Items by 1-based index or by Name; the base of the other collections.</summary>
    [StandsFor(typeof(Projects), typeof(Properties), typeof(CodeElements))]
    public class ItemList : IEnumerable
    {
        public readonly List<object> List = new List<object>();

        public int Count { get { return List.Count; } }

        public IEnumerator GetEnumerator() { return List.ToArray().GetEnumerator(); }

        /// <summary>Item(1..Count) or the item whose Name is the given text; throws ArgumentException when none is.</summary>
        public object Item(object index)
        {
            if (index is int) return List[(int)index - 1];
            foreach (object o in List)
                if (string.Equals(KeyOf(o), (string)index, StringComparison.OrdinalIgnoreCase))
                    return o;
            throw new ArgumentException("No item " + index);
        }

        protected virtual string KeyOf(object o)
        {
            return (string)o.GetType().GetProperty("Name").GetValue(o, null);
        }
    }
}
