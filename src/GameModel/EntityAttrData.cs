/*
 * Caches per-unit attribute tables sent by the server, each keyed by a unit's guid and mapping
 * attribute ID to a double. Three tables are kept: hero attributes, assistance-unit attributes and
 * battle properties. Every update merges: listed IDs are overwritten, unlisted ones keep earlier
 * values, and null items are skipped. Initialize must run before the hero and assistance updates,
 * because it creates those two tables. The battle property table is created on its first update.
 */
using System.Collections.Generic;
using GameData;
using protocol;
using JalreRia;



namespace GameModel
{
	public class EntityAttrData
    {
        /// <summary>
        /// The outer key is the unit guid. Inner maps are preallocated to AttrComp.MaxAttrPre
        /// entries.
        /// </summary>
        public  Dictionary<long, Dictionary<int, double>> m_dictHeroAttr;

        public Dictionary<long, Dictionary<int, double>> m_dictAssistanceHeroAttr;

        public Dictionary<long, Dictionary<int, double>> m_dictBuddyBattlePropFromServer;


        public bool Initialize()
        {
            this.m_dictHeroAttr = new Dictionary<long, Dictionary<int, double>>();
            this.m_dictAssistanceHeroAttr = new Dictionary<long, Dictionary<int, double>>();
            return true;
        }

		/// <summary>
		/// A guid seen for the first time gets a new inner map. A later message for the same guid
		/// overwrites only the IDs it carries.
		/// </summary>
		public void UpdateAssistanceData(List<BuddyAttribute> data)
		{
			if (data != null && data.Count > 0)
			{
				for (int i = 0; i < data.Count; i++)
				{
					int nAttrCount = 0;
					Dictionary<int, double> dictNullEntityAttr = null;
					if(m_dictAssistanceHeroAttr.TryGetValue(data[i].guid, out dictNullEntityAttr) == false)
					{
						dictNullEntityAttr = new Dictionary<int, double>((int)AttrComp.MaxAttrPre);
						m_dictAssistanceHeroAttr.Add(data[i].guid, dictNullEntityAttr);
					}
					nAttrCount = data[i].attrs.Count;
					for (int j = 0; j < nAttrCount; ++j)
					{
						var tmpBuddyAttrItem = data[i].attrs[j];
						if (tmpBuddyAttrItem != null)
						{
							if (dictNullEntityAttr.ContainsKey(tmpBuddyAttrItem.id))
							{
								dictNullEntityAttr[tmpBuddyAttrItem.id] = (double)tmpBuddyAttrItem.value;
							}
							else
							{
								dictNullEntityAttr.Add(tmpBuddyAttrItem.id, (double)tmpBuddyAttrItem.value);
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// A null or empty list leaves every table unchanged.
        /// </summary>
        public void UpdateData(List<BuddyAttribute> data)
        {
            if (data != null)
            {
                int nAttrCount = data.Count;
                if (nAttrCount == 0) return;
                for (int i = 0; i < nAttrCount; ++i)
                {
                    ParseEntity(data[i]);
                }
            }
        }

        /// <summary>
        /// Writes the level into attribute key 8 of every hero map already stored. Heroes added
        /// later do not get it until the next call.
        /// </summary>
        public void UpdateLevel(int level)
        {
            var itr = this.m_dictHeroAttr.GetEnumerator(); ;
            while (itr.MoveNext())
            {
                if(itr.Current.Value != null)
                    itr.Current.Value[8] = (double)level;
            }
        }

        /// <summary>
        /// Returns before creating the table when the message has no battle properties. The table
        /// can therefore still be null, which GetBuddyBattleProp handles by returning null.
        /// </summary>
        public void UpdateBuddyBattleProp(PlayerData data)
        {
            if (data.buddy_props == null)
                return;
            if (this.m_dictBuddyBattlePropFromServer == null)
                this.m_dictBuddyBattlePropFromServer = new Dictionary<long, Dictionary<int, double>>();
            int nAttrCount = data.buddy_props.Count;
            for (int i = 0; i < nAttrCount; ++i)
            {
                ParseEntity(data.buddy_props[i]);
            }
        }

        /// <summary>
        /// Relies on UpdateBuddyBattleProp having created the table first; that method is its only
        /// caller.
        /// </summary>
        private void ParseEntity(BuddyBattleProp buddyBattleProp)
        {
            if (buddyBattleProp == null || buddyBattleProp.prop_list== null) return;
            int nTotalNumber = 0;
            Dictionary<int, double> buddyAttribute = null;
            BattlePropItem attr = null;
            if (m_dictBuddyBattlePropFromServer.TryGetValue(buddyBattleProp.buddy_guid, out buddyAttribute) == false)
            {
                buddyAttribute = new Dictionary<int, double>((int)AttrComp.MaxAttrPre);
                this.m_dictBuddyBattlePropFromServer.Add(buddyBattleProp.buddy_guid, buddyAttribute);
            }
            nTotalNumber = buddyBattleProp.prop_list.Count;
            for (int i = 0; i < nTotalNumber; ++i)
            {
                attr = buddyBattleProp.prop_list[i];

                if (attr != null)
                {
                    if (buddyAttribute.ContainsKey(attr.id))
                    {
                        buddyAttribute[attr.id] = (double)attr.value;
                    }
                    else
                    {
                        buddyAttribute.Add(attr.id, (double)attr.value);
                    }
                }
            }
        }

        /// <summary>
        /// Same merge as UpdateData, fed from the player data's buddyattr list. A null list is
        /// ignored.
        /// </summary>
        public void ParseData(PlayerData data)
        {
            List<BuddyAttribute> attrs = data.buddyattr;
            if (attrs == null) return;
            int nTotalNumber = attrs.Count;
            for (int i = 0; i < nTotalNumber; ++i)
            {
                ParseEntity(attrs[i]);
            }
        }

        /// <summary>
        /// Hero-attribute overload. It is public, so callers can merge a single unit directly, but
        /// Initialize must have created m_dictHeroAttr first.
        /// </summary>
        public void ParseEntity(BuddyAttribute buddy)
        {
            if (buddy == null || buddy.attrs == null) return;
            int nTotalNumber = 0;
            Dictionary<int, double> buddyAttribute = null;
            BuddyAttrItem attr = null;
            if (m_dictHeroAttr.TryGetValue(buddy.guid, out buddyAttribute) == false)
            {
                buddyAttribute = new Dictionary<int, double>((int)AttrComp.MaxAttrPre);
                this.m_dictHeroAttr.Add(buddy.guid, buddyAttribute);
            }
            nTotalNumber = buddy.attrs.Count;
            for (int i = 0; i < nTotalNumber; ++i)
            {
                attr = buddy.attrs[i];

                if (attr != null)
                {
                    if (buddyAttribute.ContainsKey(attr.id))
                    {
                        buddyAttribute[attr.id] = (double)attr.value;
                    }else
                    {
                        buddyAttribute.Add(attr.id, (double)attr.value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live inner map, so changes made by the caller alter the cache. Returns null
        /// for an unknown guid.
        /// </summary>
        public Dictionary<int, double> GetEntityAttr(long nNetID)
        {
            Dictionary<int, double> attrs = null;
            if (m_dictHeroAttr.TryGetValue(nNetID, out attrs))
            {
               
            }else
            {
                return null;
            }

            return attrs;
        }
        /// <summary>
        /// Null when no battle properties have been received yet or when the guid is unknown.
        /// </summary>
        public Dictionary<int, double> GetBuddyBattleProp(long nNetID)
        {
            if (m_dictBuddyBattlePropFromServer == null)
                return null;
            Dictionary<int, double> attrs = null;
            if (m_dictBuddyBattlePropFromServer.TryGetValue(nNetID, out attrs))
            {

            }
            else
            {
                return null;
            }

            return attrs;
        }

        /// <summary>
        /// Returns -1 both for an unknown guid and for a missing attribute, so a stored -1 cannot
        /// be told apart from either. Stored values are truncated toward zero: 12.7 gives 12 and
        /// -3.9 gives -3.
        /// </summary>
        public int GetEntityAttrValue(long nNetID, GameData.AttrID attrid)
        {
            if (m_dictHeroAttr.ContainsKey(nNetID))
            {
                if (m_dictHeroAttr[nNetID].ContainsKey((int)attrid))
                {
                    return (int)m_dictHeroAttr[nNetID][(int)attrid];
                }
                else
                {
                    return -1;
                }
                
            }else
            {
                return -1;
            }
        }

    }
}
