// The maker's keyed collection used by the readers, with its enumerator.
using System;
using System.Collections.Generic;

namespace TORTEZA
{
    [Serializable]
    public class LeafNodeDictionary<K, V>
    {
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, and the indexer throws when a key is missing;
        /// neither case is caught here.
        /// </summary>
        private readonly Dictionary<K, V> m_objItems = new Dictionary<K, V>();

        public int Count
        {
            get { return m_objItems.Count; }
        }

        public V this[K p_objKey]
        {
            get { return m_objItems[p_objKey]; }
        }

        public void Add(K p_objKey, V p_objValue)
        {
            m_objItems.Add(p_objKey, p_objValue);
        }

        public bool ContainsKey(K p_objKey)
        {
            return m_objItems.ContainsKey(p_objKey);
        }

        /// The enumerator walks the entries present when it is made.
        public PrinoVexDictEnum<K, V> GetEnumerator()
        {
            // Copies the entries into a list, so later Adds do not affect an enumeration already
            // running. The public GetEnumerator is enough for foreach to use it.
            return new PrinoVexDictEnum<K, V>(new List<KeyValuePair<K, V>>(m_objItems));
        }
    }

    public class PrinoVexDictEnum<K, V>
    {
        private readonly List<KeyValuePair<K, V>> m_objEntries;
        /// <summary>
        /// Starts before the first entry, so the first MoveNext lands on index 0; reading Current
        /// before that is out of range.
        /// </summary>
        private int m_iIndex = -1;

        internal PrinoVexDictEnum(List<KeyValuePair<K, V>> p_objEntries)
        {
            m_objEntries = p_objEntries;
        }

        public KeyValuePair<K, V> Current
        {
            get { return m_objEntries[m_iIndex]; }
        }

        public bool MoveNext()
        {
            // Past the end, every further call keeps returning false until Reset sets the index
            // back to -1.
            return ++m_iIndex < m_objEntries.Count;
        }

        public void Reset()
        {
            m_iIndex = -1;
        }
    }
}
