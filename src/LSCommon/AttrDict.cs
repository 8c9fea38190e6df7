/*
 * Stores attribute values by integer id in one dictionary; the AttrID overloads cast to int and
 * reach the same entries. AddAttr reads through GetAttr, so adding to an absent id stores just the
 * delta: AddAttr(5, 30) on an empty dictionary stores 30.
 */
using System;
using System.Collections.Generic;
using GameData;

namespace LSCommon
{
    /// <summary>Attribute values by attribute id (missing ids read as 0).</summary>
    public class AttrDict
    {
        private readonly Dictionary<int, long> m_dictAttr = new Dictionary<int, long>();

        public long GetAttr(int attrID)
        {
            long value;
            return m_dictAttr.TryGetValue(attrID, out value) ? value : 0;
        }

        public long GetAttr(AttrID attrID)
        {
            return GetAttr((int)attrID);
        }

        /// <summary>Replaces the stored value.</summary>
        public void OverwriteAttr(int attrID, long value)
        {
            m_dictAttr[attrID] = value;
        }

        public void OverwriteAttr(AttrID attrID, long value)
        {
            OverwriteAttr((int)attrID, value);
        }

        /// <summary>Adds delta to the stored value.</summary>
        public void AddAttr(int attrID, long delta)
        {
            m_dictAttr[attrID] = GetAttr(attrID) + delta;
        }

        /// <summary>
        /// Only this check tells a stored 0 apart from an absent id, since GetAttr returns 0 for
        /// both.
        /// </summary>
        public bool ContainsAttr(int attrID)
        {
            return m_dictAttr.ContainsKey(attrID);
        }

        public void Clear()
        {
            m_dictAttr.Clear();
        }
    }
}
