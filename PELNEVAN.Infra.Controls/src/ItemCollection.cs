#region Usings

using System;
using System.Collections.Generic;

#endregion

namespace PELNEVAN.Infra.Controls
{
    /// <summary>
    /// A List that tells its owner when items come and go. Only the members declared here do
    /// that (called through this type); the indexer setter and calls through List&lt;T&gt; don't.
    /// </summary>
    public class ItemCollection<T> : List<T>
    {
        #region Private Fields

        private readonly Action<T> added;
        private readonly Action<T> removed;

        #endregion

        #region Constructor

        internal ItemCollection(Action<T> added, Action<T> removed)
        {
            this.added = added;
            this.removed = removed;
        }

        #endregion

        #region Public Methods

        public new void Add(T item)
        {
            base.Add(item);
            added(item);
        }

        public new void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                this.Add(item);
            }
        }

        public new bool Remove(T item)
        {
            if (!base.Remove(item))
            {
                return false;
            }
            removed(item);
            return true;
        }

        public new void Clear()
        {
            T[] old = this.ToArray();
            base.Clear();
            foreach (T item in old)
            {
                removed(item);
            }
        }

        #endregion
    }
}
