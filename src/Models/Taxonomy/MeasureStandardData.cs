/*
 * Keyed table of norms for a measure. Each StandardKey of race, sex and age range maps to a
 * StandardData norm and deviation, and DCInterpretation gives how results are read. IDictionary is
 * implemented by forwarding to a private Dictionary. The table therefore has no defined order, and
 * two keys match only when race, sex and the AgeRange text are all equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class MeasureStandardData: GiocondaModelElement ,IDictionary<StandardKey, StandardData>
    {
        private readonly Dictionary<StandardKey,StandardData> _data = new Dictionary<StandardKey, StandardData>();
        public MeasureResultInterpretation DCInterpretation { get; set; }
        /// <summary>
        /// Throws on a duplicate key, whereas the indexer setter replaces the existing value.
        /// </summary>
        public void Add(StandardKey key, StandardData value)
        {
            _data.Add(key,value);
        }

        public bool ContainsKey(StandardKey key)
        {
            return _data.ContainsKey(key);
        }

        /// <summary>
        /// A live view that reflects later adds and removes on the table.
        /// </summary>
        public ICollection<StandardKey> Keys { get { return _data.Keys; } }

        public bool Remove(StandardKey key)
        {
            return _data.Remove(key);
        }

        public bool TryGetValue(StandardKey key, out StandardData value)
        {
            return _data.TryGetValue(key, out value);
        }

        public ICollection<StandardData> Values { get { return _data.Values; } }
        public StandardData this[StandardKey key]
        {
            // Throws KeyNotFoundException for a missing key; use TryGetValue when the key may be
            // absent.
            get { return _data[key]; }
            set { _data[key] = value; }
        }

        public void Add(KeyValuePair<StandardKey, StandardData> item)
        {
            _data.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            _data.Clear();
        }

        public bool Contains(KeyValuePair<StandardKey, StandardData> item)
        {
            return ((ICollection<KeyValuePair<StandardKey, StandardData>>)_data).Contains(item);
        }

        public void CopyTo(KeyValuePair<StandardKey, StandardData>[] array, int arrayIndex)
        {
            return;
        }

        public int Count { get { return _data.Count; } }
        public bool IsReadOnly { get { return false; } }
        public bool Remove(KeyValuePair<StandardKey, StandardData> item)
        {
            return ((ICollection<KeyValuePair<StandardKey, StandardData>>)_data).Remove(item);
        }

        public IEnumerator<KeyValuePair<StandardKey,StandardData>> GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _data.GetEnumerator();
        }
    }
}
