/*
 * Stand-in for Wintellect.PowerCollections Set<T> (not served by any registry): an unordered
 * collection without duplicates, over HashSet<T>, with only the members the taxonomy calls
 * (Add, Remove, enumeration). Serializable, as the model elements that hold it are.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    [Serializable]
    public class Set<T> : IEnumerable<T>
    {
        private readonly HashSet<T> _items = new HashSet<T>();

        /// <summary>Adds the item; returns false when it was already in the set.</summary>
        public bool Add(T item)
        {
            return _items.Add(item);
        }

        /// <summary>Removes the item; returns false when it was not in the set.</summary>
        public bool Remove(T item)
        {
            return _items.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
