/*
 * Stores one player's profile as a map from attribute ID to a boxed value. The map is filled from
 * protocol profile items and read back through typed getters. UpdateData and ParseData both merge
 * items into the map: IDs already present are overwritten and the rest are kept. Only UpdateData
 * also records the player's user ID. The getters convert whatever was stored: numbers are unboxed
 * directly or parsed from their text, and strings are cast.
 */
using System;
using System.Collections.Generic;
using LitJson;
using GameData;
using JalreRia;

namespace GameModel {
    public class BriefPlayerData : ModelData {
        public long m_nPlayerID = 0;
        /// <summary>
        /// Values are boxed objects, so each getter checks the runtime type before converting.
        /// </summary>
        private Dictionary<int, object> m_dictPlayerAttr = null;
        public BriefPlayerData() {
            this.m_dictPlayerAttr = new Dictionary<int, object>();
        }

        public void UpdateData(protocol.PlayerProfile data)
        {
            var itemData = data.profile_items;

            if (itemData!=null)
            {
                int PlayerAttrCount = 0;
                int nRecord = 0;
                // If reading the item count throws, the warning is logged and the method returns
                // without changing the map or m_nPlayerID.
                try {
                    PlayerAttrCount = itemData.Count;
                } catch (Exception e) {
                    LSLog.LogWarning(e.Message);
                    return;
                }
                // An empty item list still records the user ID before returning.
                if (PlayerAttrCount == 0) { m_nPlayerID = data.user_id; return; }
                for (int i = 0; i < PlayerAttrCount; ++i)
                {
                    nRecord = itemData[i].ID;
                    if (m_dictPlayerAttr.ContainsKey(nRecord))
                    {
                        m_dictPlayerAttr[nRecord] = itemData[i].int_value;
                    }
                    else
                    {
                        m_dictPlayerAttr.Add(nRecord, itemData[i].int_value);
                    }
                }
            }
            m_nPlayerID = data.user_id;
        }


        /// <summary>
        /// Unlike UpdateData, this leaves m_nPlayerID alone and only merges the items through
        /// SetPlayerAttr.
        /// </summary>
        public void ParseData(protocol.PlayerProfile profile)
        {
            if (profile == null)
            {
                return;
            }
            int nTotalNumber = 0;
            int nRecord = 0;
            List<protocol.ProfileItem> attrs = profile.profile_items;
            nTotalNumber = attrs.Count;
            for (int i = 0; i < nTotalNumber; ++i)
            {
                if (attrs[i].ID.Equals(102))
                {
                    SetPlayerAttr(attrs[i].ID, attrs[i].int_value);
                }
                else
                {
                    SetPlayerAttr(attrs[i].ID, attrs[i].int_value);
                }
            }
        }

        public void SetPlayerAttr(int attrID, object value)
        {
            int nRecord = attrID;
            if (m_dictPlayerAttr.ContainsKey(nRecord))
            {
                m_dictPlayerAttr[nRecord] = value;
            }
            else
            {
                m_dictPlayerAttr.Add(nRecord, value);
            }
        }
        /// <summary>
        /// The value is stored as a boxed int, so GetPlayerAttrInt64 reaches it through its parse
        /// path rather than the direct unbox.
        /// </summary>
        public void SetPlayerAttrInt(PlayerAttrID attrID, int value)
        {
            int nRecord = (int)attrID;
            if (m_dictPlayerAttr.ContainsKey(nRecord))
            {
                m_dictPlayerAttr[nRecord] = value;
            }
            else
            {
                m_dictPlayerAttr.Add(nRecord, value);
            }
        }
        /// <summary>
        /// Returns 0 when the attribute is absent. A non-int value is converted through its text: a
        /// stored long 42 becomes "42" and then 42, while text that is not a number makes int.Parse
        /// throw.
        /// </summary>
        public int GetPlayerAttrInt(PlayerAttrID attrID)
        {
            int nRecord = (int)attrID;
            if (m_dictPlayerAttr.ContainsKey(nRecord))
            {
                if (m_dictPlayerAttr[nRecord].GetType().Equals(typeof(int)))
                {
                    return (int)m_dictPlayerAttr[nRecord];
                }
                else
                {
                    return int.Parse(m_dictPlayerAttr[nRecord].ToString());
                }
            }

            return 0;
        }
        /// <summary>
        /// Mirrors GetPlayerAttrInt for 64-bit values. A stored int 7 is not a long, so it goes
        /// through ToString and parses to 7L. An absent attribute gives 0.
        /// </summary>
        public long GetPlayerAttrInt64(PlayerAttrID attrID)
        {
            int nRecord = (int)attrID;
            if (m_dictPlayerAttr.ContainsKey(nRecord))
            {
                if (m_dictPlayerAttr[nRecord].GetType().Equals(typeof(long)))
                {
                    return (long)m_dictPlayerAttr[nRecord];
                }
                else
                {
                    return long.Parse(m_dictPlayerAttr[nRecord].ToString());
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns an empty string when the attribute is absent. Returns null when the attribute
        /// holds a non-string such as an int, because the as-cast fails.
        /// </summary>
        public string GetPlayerAttrString(PlayerAttrID attrID)
        {
            int nRecord = (int)attrID;
            if (m_dictPlayerAttr.ContainsKey(nRecord))
            {
                if (m_dictPlayerAttr[nRecord].GetType().Equals(typeof(string)))
                {
                    return (string)m_dictPlayerAttr[nRecord];
                }
                else
                {
                    return m_dictPlayerAttr[nRecord] as string;
                }
            }

            return "";
        }

        public override void Finalized()
        {

        }


    }
}
