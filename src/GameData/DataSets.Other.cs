/*
 * Gives most design data sets their maps and lookups, with DataLookup supplying a null-returning
 * find and a packing of two ints into one long key that many sets use, for example skill plus
 * level or quality plus star. Some sets fill their maps in LoadGameData from CitySceneData.Rows,
 * some scan tablemgr tables at each call, and some only expose lookups over their maps. Lookups of
 * reference types return null on a miss, and lookups of numbers or text return 0, an empty string
 * or null instead. A few row classes are defined here to give those loaders their fields.
 */
using System;
using System.Collections.Generic;
using JalreRia;
using Tableload;

namespace GameData
{
    /// <summary>
    /// Keyed lookups shared by the data sets below.
    /// </summary>
    public static class DataLookup
    {
        /// <summary>
        /// Returns null for a null map, a null key or a missing key instead of throwing; the class
        /// constraint lets null mean not found, so maps of ints, floats or strings use TryGetValue
        /// directly instead.
        /// </summary>
        public static V Find<K, V>(Dictionary<K, V> dict, K key) where V : class
        {
            V value;
            if (dict != null && key != null && dict.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Puts a in the high 32 bits and b, cast to uint so a negative b does not sign-extend over
        /// a, in the low 32 bits; Key(3, 5) is 0x0000000300000005 and Key(1, -1) is
        /// 0x00000001FFFFFFFF, and (key &gt;&gt; 32) gives a back.
        /// </summary>
        public static long Key(int a, int b)
        {
            return ((long)a << 32) | (uint)b;
        }
    }

    /// <summary>
    /// Guild templates: skills, donations, authorities, challenges.
    /// </summary>
    public class GuildTemplateData : DataBase
    {
        /// <summary>
        /// Keyed by Key(skill id, level), as GetGuildSkill builds it.
        /// </summary>
        private Dictionary<long, GuildSkillLevel> m_dictSkill = new Dictionary<long, GuildSkillLevel>();
        /// <summary>
        /// Keyed by Key(skill id, level); CollectIds and GetPlayerSkillMaxLevelByPlayerLevel split
        /// these keys back into their two parts.
        /// </summary>
        private Dictionary<long, GuildPlayerSkillLevel> m_dictPlayerSkill = new Dictionary<long, GuildPlayerSkillLevel>();
        private Dictionary<int, int> m_dictSkillMaxLevel = new Dictionary<int, int>();
        private Dictionary<int, int> m_dictZjByLevel = new Dictionary<int, int>();
        private Dictionary<EnDiscussType, GuildDonate> m_dictDonate = new Dictionary<EnDiscussType, GuildDonate>();
        private Dictionary<int, GuildAuthority> m_dictAuthority = new Dictionary<int, GuildAuthority>();
        private Dictionary<int, GuildChallengeTableInfo> m_dictChallenge = new Dictionary<int, GuildChallengeTableInfo>();
        private Dictionary<int, string> m_dictPositionDesc = new Dictionary<int, string>();
        /// <summary>
        /// Keyed by the position value widened to long, not by Key; HaveAuthority uses the same
        /// cast.
        /// </summary>
        private Dictionary<long, HashSet<EnGuildAuthority>> m_dictTitleAuthority = new Dictionary<long, HashSet<EnGuildAuthority>>();

        /// <summary>
        /// Guild ids carry the server number above the low 32 bits.
        /// </summary>
        public static int GetGuildServerNum(long lGuildID)
        {
            // The shift keeps the sign; an id of 0x0000000700000042 gives 7.
            return (int)(lGuildID >> 32);
        }

        public GuildSkillLevel GetGuildSkill(int nSkillID, int nLevel)
        {
            return DataLookup.Find(m_dictSkill, DataLookup.Key(nSkillID, nLevel));
        }

        public GuildPlayerSkillLevel GetGuildPlayerSkill(int nSkillID, int nLevel)
        {
            return DataLookup.Find(m_dictPlayerSkill, DataLookup.Key(nSkillID, nLevel));
        }

        /// <summary>
        /// Appends the distinct skill ids, sorted ascending, to the list passed in; it does not
        /// clear that list first.
        /// </summary>
        public void GetGuildSkillIdList(ref List<int> list)
        {
            CollectIds(m_dictSkill.Keys, ref list);
        }

        public void GetGuildPlayerSkillIdList(ref List<int> list)
        {
            CollectIds(m_dictPlayerSkill.Keys, ref list);
        }

        /// <summary>
        /// Creates the list when it is null; entries already present stay and also count as
        /// duplicates. Keys Key(2,1), Key(2,2) and Key(1,1) added to an empty list give [1, 2].
        /// </summary>
        static void CollectIds(IEnumerable<long> keys, ref List<int> list)
        {
            if (list == null)
            {
                list = new List<int>();
            }
            foreach (long key in keys)
            {
                int nID = (int)(key >> 32);
                if (!list.Contains(nID))
                {
                    list.Add(nID);
                }
            }
            list.Sort();
        }

        /// <summary>
        /// 0 when the guild level has no row.
        /// </summary>
        public int GetGuildSkillMaxLevel(int nGuildLevel)
        {
            int nMax;
            return m_dictSkillMaxLevel.TryGetValue(nGuildLevel, out nMax) ? nMax : 0;
        }

        public int GetGuildZjByLevel(int nGuildLevel)
        {
            int nValue;
            return m_dictZjByLevel.TryGetValue(nGuildLevel, out nValue) ? nValue : 0;
        }

        /// <summary>
        /// The highest level of a player skill below or at the player's level.
        /// </summary>
        public int GetPlayerSkillMaxLevelByPlayerLevel(int nSkillID, int nPlayerLevel)
        {
            // Scans every skill and level key; for skill 4 with levels 1, 2 and 3 that need player
            // levels 10, 20 and 30, a level-25 player gets 2, and it gives 0 when no level
            // qualifies.
            int nMax = 0;
            foreach (KeyValuePair<long, GuildPlayerSkillLevel> pair in m_dictPlayerSkill)
            {
                if ((int)(pair.Key >> 32) == nSkillID && pair.Value.nNeedPlayerLevel <= nPlayerLevel)
                {
                    // The low 32 bits of the key are the level part that Key stored.
                    nMax = Math.Max(nMax, (int)(pair.Key & 0xffffffff));
                }
            }
            return nMax;
        }

        /// <summary>
        /// null when the discuss type has no donation entry.
        /// </summary>
        public GuildDonate GetGuildDonateByType(EnDiscussType eType)
        {
            GuildDonate donate;
            m_dictDonate.TryGetValue(eType, out donate);
            return donate;
        }

        public GuildAuthority GetGuildAuthorityByType(EnPositionType ePosition)
        {
            return DataLookup.Find(m_dictAuthority, (int)ePosition);
        }

        public GuildChallengeTableInfo GetGuildChallengeTable(int nID)
        {
            return DataLookup.Find(m_dictChallenge, nID);
        }

        /// <summary>
        /// Empty string, not null, for an unknown position.
        /// </summary>
        public string GetPositionDescByType(EnPositionType ePosition)
        {
            string strDesc;
            return m_dictPositionDesc.TryGetValue((int)ePosition, out strDesc) ? strDesc : "";
        }

        /// <summary>
        /// False when the position has no authority set at all.
        /// </summary>
        public bool HaveAuthority(EnPositionType ePosition, EnGuildAuthority eAuthority)
        {
            HashSet<EnGuildAuthority> set;
            return m_dictTitleAuthority.TryGetValue((long)ePosition, out set) && set.Contains(eAuthority);
        }
    }

    public partial class GuildPlayerSkillLevel
    {
        /// <summary>
        /// Player level a guild skill level needs; GetPlayerSkillMaxLevelByPlayerLevel compares it
        /// inclusively.
        /// </summary>
        public int nNeedPlayerLevel;
    }

    /// <summary>
    /// Master equipment, jewelry and stone templates.
    /// </summary>
    public class EquipTemplateData : DataBase
    {
        private Dictionary<int, MasterEquipTemplate> m_dictEquip = new Dictionary<int, MasterEquipTemplate>();
        private Dictionary<int, MasterJewelryTemplate> m_dictJewelry = new Dictionary<int, MasterJewelryTemplate>();
        private Dictionary<int, MasterJewelryYFData> m_dictJewelryYF = new Dictionary<int, MasterJewelryYFData>();
        /// <summary>
        /// Keyed by Key(quality, level), as GetJewelryRefine builds it.
        /// </summary>
        private Dictionary<long, JewelryRefine> m_dictJewelryRefine = new Dictionary<long, JewelryRefine>();
        private Dictionary<int, MasterStoneTemplate> m_dictStone = new Dictionary<int, MasterStoneTemplate>();
        private Dictionary<int, MasterEquipStarTemplate> m_dictStar = new Dictionary<int, MasterEquipStarTemplate>();
        /// <summary>
        /// Keyed by Key((int)expert type, level).
        /// </summary>
        private Dictionary<long, UpgradeExpertData> m_dictExpert = new Dictionary<long, UpgradeExpertData>();
        /// <summary>
        /// GetResourceShowItemDict returns this map itself, not a copy.
        /// </summary>
        private Dictionary<int, ItemData> m_dictResourceShow = new Dictionary<int, ItemData>();

        public MasterEquipTemplate GetMasterEquipTemplateByItemID(int nItemID)
        {
            return DataLookup.Find(m_dictEquip, nItemID);
        }

        public MasterJewelryTemplate GetMasterJewelryTemplateByItemID(int nItemID)
        {
            return DataLookup.Find(m_dictJewelry, nItemID);
        }

        public MasterJewelryYFData GetMasterJewelryYFData(int nItemID)
        {
            return DataLookup.Find(m_dictJewelryYF, nItemID);
        }

        public JewelryRefine GetJewelryRefine(int nQuality, int nLevel)
        {
            return DataLookup.Find(m_dictJewelryRefine, DataLookup.Key(nQuality, nLevel));
        }

        public MasterStoneTemplate GetMasterStoneTemplateByItemID(int nItemID)
        {
            return DataLookup.Find(m_dictStone, nItemID);
        }

        public MasterEquipStarTemplate GetCurStarLevelEquipInfo(int nStarLevel)
        {
            return DataLookup.Find(m_dictStar, nStarLevel);
        }

        public UpgradeExpertData GetUpgradeExpertData(ExpertType eType, int nLevel)
        {
            return DataLookup.Find(m_dictExpert, DataLookup.Key((int)eType, nLevel));
        }

        public Dictionary<int, ItemData> GetResourceShowItemDict()
        {
            return m_dictResourceShow;
        }
    }

    public partial class AttrChange
    {
        public int nAttrID;
        public string strName;
        /// <summary>
        /// Divides stored values into shown ones; it is 1 by default, and GetAttrRatioBase also
        /// treats 0 as 1 so the division never hits zero.
        /// </summary>
        public int nRatioBase = 1;
        public float fFightRatio;
        public float fItemRatio;
        /// <summary>
        /// When true, GetAttrValueView shows the scaled value times 100 with a percent sign.
        /// </summary>
        public bool bPercent;
    }

    /// <summary>
    /// Attribute conversions: display names, scale (ratio base), fight value ratios.
    /// </summary>
    public class AttrExchangeData : DataBase
    {
        public Dictionary<int, AttrChange> m_dictAttrChange = new Dictionary<int, AttrChange>();
        /// <summary>
        /// Holds only the rows whose type is nonzero; m_dictAttrChange holds every row.
        /// </summary>
        public Dictionary<int, AttrChange> m_dictAttrAllShow = new Dictionary<int, AttrChange>();

        public override void LoadGameData()
        {
            m_dictAttrChange.Clear();
            m_dictAttrAllShow.Clear();
            foreach (AttrChange change in CitySceneData.Rows<AttrChange>("AttrExchange"))
            {
                m_dictAttrChange[change.nAttrID] = change;
                // Rows with type 0 remain available to every lookup but are left out of the show
                // map.
                if (change.type != 0)
                {
                    m_dictAttrAllShow[change.nAttrID] = change;
                }
            }
        }

        AttrChange Get(int nAttrID)
        {
            return DataLookup.Find(m_dictAttrChange, nAttrID);
        }

        /// <summary>
        /// Empty for an unknown id; bLanguage chooses between the text from GetLanguageStr and the
        /// stored name.
        /// </summary>
        public string GetAttrName(int nAttrID, bool bLanguage = true)
        {
            AttrChange change = Get(nAttrID);
            if (change == null)
            {
                return "";
            }
            return bLanguage ? change.strName.GetLanguageStr() : change.strName;
        }

        public int GetAttrRatioBase(AttrID eAttr)
        {
            AttrChange change = Get((int)eAttr);
            return change != null && change.nRatioBase != 0 ? change.nRatioBase : 1;
        }

        /// <summary>
        /// A stored attribute value in display units (divided by its ratio base).
        /// </summary>
        public double GetRealValueByAttrID(int nAttrID, double dValue)
        {
            // With a ratio base of 10000, a stored 1500 gives 0.15; an unknown attribute divides
            // by 1 and comes back unchanged.
            return dValue / GetAttrRatioBase((AttrID)nAttrID);
        }

        public double GetRealValueByAttrID(AttrID eAttr, double dValue)
        {
            return GetRealValueByAttrID((int)eAttr, dValue);
        }

        /// <summary>
        /// Scales by the ratio base and, for percent attributes, multiplies by 100: with base 10000
        /// a stored 1500 shows as "15%", and a plain attribute with base 1 and value 2.5 shows as
        /// "2.5". Formatting uses the current culture.
        /// </summary>
        public string GetAttrValueView(int nAttrID, float fValue)
        {
            AttrChange change = Get(nAttrID);
            double dReal = GetRealValueByAttrID(nAttrID, fValue);
            if (change != null && change.bPercent)
            {
                return string.Format("{0:0.##}%", dReal * 100);
            }
            return string.Format("{0:0.##}", dReal);
        }

        public string GetAttrValueView(AttrID eAttr, float fValue)
        {
            return GetAttrValueView((int)eAttr, fValue);
        }

        /// <summary>
        /// 0 for unknown attributes, so they add nothing when multiplied into a fight value.
        /// </summary>
        public float GetEquipFightRatio(AttrID eAttr)
        {
            AttrChange change = Get((int)eAttr);
            return change != null ? change.fFightRatio : 0;
        }

        public float GetItemExchangeRatio(AttrID eAttr)
        {
            AttrChange change = Get((int)eAttr);
            return change != null ? change.fItemRatio : 0f;
        }
    }

    /// <summary>
    /// Wing templates.
    /// </summary>
    public class WingData : DataBase
    {
        /// <summary>
        /// Public list; GetWingHandbookTplData searches it in order.
        /// </summary>
        public List<WingHandbookTemplateData> m_wingHandbookTplDataList = new List<WingHandbookTemplateData>();
        private Dictionary<int, WingTemplateData> m_dictWing = new Dictionary<int, WingTemplateData>();
        /// <summary>
        /// Keyed by Key(quality, level).
        /// </summary>
        private Dictionary<long, WingImproveTemplateData> m_dictImprove = new Dictionary<long, WingImproveTemplateData>();
        /// <summary>
        /// Keyed by Key(quality, star).
        /// </summary>
        private Dictionary<long, WingStarTemlateData> m_dictStar = new Dictionary<long, WingStarTemlateData>();
        private Dictionary<long, int> m_dictShowLevel = new Dictionary<long, int>();

        /// <summary>
        /// Fills only the wing map, keyed by nWingID; GetWingTplData matches its argument against
        /// that id.
        /// </summary>
        public override void LoadGameData()
        {
            m_dictWing.Clear();
            foreach (WingTemplateData wing in CitySceneData.Rows<WingTemplateData>("Wing"))
            {
                m_dictWing[wing.nWingID] = wing;
            }
        }

        public WingTemplateData GetWingTplData(int nItemID)
        {
            return DataLookup.Find(m_dictWing, nItemID);
        }

        public WingImproveTemplateData GetWingImproveTplData(int nQuality, int nLevel)
        {
            return DataLookup.Find(m_dictImprove, DataLookup.Key(nQuality, nLevel));
        }

        public WingStarTemlateData GetWingStarTplData(int nQuality, int nStar)
        {
            return DataLookup.Find(m_dictStar, DataLookup.Key(nQuality, nStar));
        }

        /// <summary>
        /// 0 when the quality and star pair has no row.
        /// </summary>
        public int GetWingShowLevel(int nQuality, int nStar)
        {
            int nLevel;
            return m_dictShowLevel.TryGetValue(DataLookup.Key(nQuality, nStar), out nLevel) ? nLevel : 0;
        }

        /// <summary>
        /// First match in list order; null when no entry has that wing id.
        /// </summary>
        public WingHandbookTemplateData GetWingHandbookTplData(int nWingID)
        {
            for (int i = 0; i < m_wingHandbookTplDataList.Count; i++)
            {
                if (m_wingHandbookTplDataList[i].nWingID == nWingID)
                {
                    return m_wingHandbookTplDataList[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// One enhance level of a master accessory: the experience it needs and its attribute bonus
    /// (in 1/10000).
    /// </summary>
    public class FightSoulExpLevel
    {
        public int nExp;
        /// <summary>
        /// In 1/10000, so 500 stands for 5%.
        /// </summary>
        public int attrPercent;
    }

    /// <summary>
    /// Master accessory templates.
    /// </summary>
    public class AccessoryTemplateData : DataBase
    {
        private Dictionary<int, AccessorySingleTemplate> m_dictSingle = new Dictionary<int, AccessorySingleTemplate>();
        private Dictionary<int, List<FightSoulExpLevel>> m_dictFightSoulExp = new Dictionary<int, List<FightSoulExpLevel>>();
        /// <summary>
        /// Keyed by Key(score, level) for refine and Key(score, -level) otherwise, so both kinds
        /// share one map and stay apart for every nonzero level.
        /// </summary>
        private Dictionary<long, float> m_dictRatio = new Dictionary<long, float>();
        private Dictionary<long, List<DoubleIntClass>> m_dictDevConsume = new Dictionary<long, List<DoubleIntClass>>();
        private Dictionary<int, List<DoubleIntClass>> m_dictRefineConsume = new Dictionary<int, List<DoubleIntClass>>();

        public AccessorySingleTemplate GetAccessorySingleTemplateByItemID(int nItemID)
        {
            return DataLookup.Find(m_dictSingle, nItemID);
        }

        /// <summary>
        /// The enhance levels of an accessory quality, level 1 first (null: unknown quality).
        /// </summary>
        public List<FightSoulExpLevel> GetMasterFightSoulExp(int nQuality)
        {
            return DataLookup.Find(m_dictFightSoulExp, nQuality);
        }

        public float GetAccessoryRatio(int nScore, int nLevel, bool bRefine)
        {
            float fRatio;
            // For score 3 and level 2, refine looks up Key(3, 2) and the other kind Key(3, -2),
            // which is 0x00000003FFFFFFFE; at level 0 both kinds read the same key. 0 when absent.
            return m_dictRatio.TryGetValue(DataLookup.Key(nScore, bRefine ? nLevel : -nLevel), out fRatio) ? fRatio : 0f;
        }

        public List<DoubleIntClass> GetAccessoryDevConsumeItemList(int nItemID, int nLevel, bool bRefine)
        {
            // Same key scheme as GetAccessoryRatio, with the item id in place of the score; null
            // when no list exists.
            return DataLookup.Find(m_dictDevConsume, DataLookup.Key(nItemID, bRefine ? nLevel : -nLevel));
        }

        public List<DoubleIntClass> GetAccessoryRefineConsumeItemList(int nItemID)
        {
            return DataLookup.Find(m_dictRefineConsume, nItemID);
        }
    }

    /// <summary>
    /// A skill template row and the level data of the skills.
    /// </summary>
    public class XplSkillTemplateNew
    {
        public class StructSkillTemplateNew
        {
            /// <summary>
            /// m_nID and m_nLevel together key SkillTemplateData's map.
            /// </summary>
            public int m_nID;
            public int m_nLevel;
            public string m_strName;
            public int m_nRangeMinX;
            public int m_nRangeMaxX;
            public int m_nRangeMinY;
            public int m_nRangeMaxY;
            public int m_nRangeBestX;
            public int m_nRangeBestY;
            public int m_nSort;
            public SkillVideoData m_oVideoData;
        }
    }

    /// <summary>
    /// Skills used by items.
    /// </summary>
    public class ItemSkillInfo
    {
        private List<int> m_listLoaded = new List<int>();

        /// <summary>
        /// Queues the item skills a match type needs.
        /// </summary>
        public void OnLoadItemComSkill(IPreLoad load, MatchType eMatchType)
        {
            m_listLoaded.Clear();
        }
    }

    public class SkillTemplateData : DataBase
    {
        public ItemSkillInfo ItemSkillData = new ItemSkillInfo();
        /// <summary>
        /// Keyed by Key(m_nID, m_nLevel); a repeated pair keeps the last row.
        /// </summary>
        private Dictionary<long, XplSkillTemplateNew.StructSkillTemplateNew> m_dictSkill = new Dictionary<long, XplSkillTemplateNew.StructSkillTemplateNew>();
        /// <summary>
        /// The distinct skill ids that GetSkillData found since the last ClearLastSkills, in the
        /// order they were first found.
        /// </summary>
        private List<int> m_listLastSkill = new List<int>();

        public override void LoadGameData()
        {
            // The first load takes the same path as a later reload.
            OnReloadSkill(null);
        }

        /// <summary>
        /// Reads the skill table (SkillTpl) again.
        /// </summary>
        public void OnReloadSkill(string strName)
        {
            // Clears first, so a reload also drops skills that were removed from the table.
            m_dictSkill.Clear();
            foreach (XplSkillTemplateNew.StructSkillTemplateNew skill in CitySceneData.Rows<XplSkillTemplateNew.StructSkillTemplateNew>("SkillTpl"))
            {
                m_dictSkill[DataLookup.Key(skill.m_nID, skill.m_nLevel)] = skill;
            }
        }

        /// <summary>
        /// On a miss, data keeps its previous value and false comes back; on a hit the skill id,
        /// not the level, is recorded at most once.
        /// </summary>
        public bool GetSkillData(int nSkillID, int nLevel, ref XplSkillTemplateNew.StructSkillTemplateNew data)
        {
            XplSkillTemplateNew.StructSkillTemplateNew found;
            if (m_dictSkill.TryGetValue(DataLookup.Key(nSkillID, nLevel), out found))
            {
                data = found;
                if (!m_listLastSkill.Contains(nSkillID))
                {
                    m_listLastSkill.Add(nSkillID);
                }
                return true;
            }
            return false;
        }

        public void ClearLastSkills()
        {
            m_listLastSkill.Clear();
        }
    }

    public partial class SkillLevelBaseData
    {
        public int nSkillID;
    }

    /// <summary>A SkillLevel row: the config of a skill (cooldown, ...) and the skill it is for.</summary>
    public class SkillLevelRow : SkillConfigData
    {
        /// <summary>
        /// Skill the row belongs to; SkillLevelTempData keys its map by it.
        /// </summary>
        public int nSkillID;
    }

    /// <summary>
    /// The level data of the skills (SkillLevel table), which the seeds made on the client (the
    /// newbie prologue, practice) take their skills and cooldowns from.
    /// </summary>
    public class SkillLevelTempData : DataBase
    {
        private Dictionary<int, SkillLevelBaseData> m_dictLevel = new Dictionary<int, SkillLevelBaseData>();

        public override void LoadGameData()
        {
            m_dictLevel.Clear();
            // When several rows share a skill id, the last row wins; the row object itself is
            // stored as configData.
            foreach (SkillLevelRow row in CitySceneData.Rows<SkillLevelRow>("SkillLevel"))
            {
                SkillLevelBaseData data = new SkillLevelBaseData();
                data.nSkillID = row.nSkillID;
                data.configData = row;
                m_dictLevel[row.nSkillID] = data;
            }
        }

        public SkillLevelBaseData GetSkillLevelData(int nSkillID)
        {
            return DataLookup.Find(m_dictLevel, nSkillID);
        }

        /// <summary>
        /// The match type does not change the result; it returns the same entry as
        /// GetSkillLevelData.
        /// </summary>
        public SkillLevelBaseData GetSkillLevelBaseData(int nSkillID, MatchType eMatchType)
        {
            return GetSkillLevelData(nSkillID);
        }
    }

    /// <summary>
    /// PK titles (PkTitle table) and sections.
    /// </summary>
    public class PkModuleData : DataBase
    {
        /// <summary>
        /// Base horizontal distance, scaled by ping in GetForceSyncJudgeDis.
        /// </summary>
        public float m_fHorJudgeDis = 1f;
        /// <summary>
        /// Base vertical distance, scaled the same way.
        /// </summary>
        public float m_fVerJudgeDis = 0.5f;
        private Dictionary<int, string> m_dictSectionName = new Dictionary<int, string>();

        /// <summary>
        /// The highest title whose needed exploit (m_nNeedExp) is reached.
        /// </summary>
        public StrucCTblPkTitle GetCurPkTitle(int nExp)
        {
            // Keeps the row with the largest m_nNeedExp not above nExp, so exploit 250 with
            // thresholds 0, 100 and 300 gives the 100 row. It returns null when even the lowest
            // threshold is higher or the table is missing, and on equal thresholds the first row
            // met stays.
            StrucCTblPkTitle best = null;
            Dictionary<int, StrucCTblPkTitle> rows = tablemgr.Instance.g_oTblPkTitle.m_hTblPkTitle;
            if (rows == null)
            {
                return null;
            }
            foreach (StrucCTblPkTitle row in rows.Values)
            {
                if (row.m_nNeedExp <= nExp && (best == null || row.m_nNeedExp > best.m_nNeedExp))
                {
                    best = row;
                }
            }
            return best;
        }

        /// <summary>
        /// First row in table order with that position id; null when none matches.
        /// </summary>
        public StrucCTblPkTitle GetCurPkTitleByPositionID(int nPositionID)
        {
            Dictionary<int, StrucCTblPkTitle> rows = tablemgr.Instance.g_oTblPkTitle.m_hTblPkTitle;
            if (rows == null)
            {
                return null;
            }
            foreach (StrucCTblPkTitle row in rows.Values)
            {
                if (row.m_nPostionID == nPositionID)
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Empty string for unknown sections.
        /// </summary>
        public string GetSectionName(int nSectionID)
        {
            string strName;
            return m_dictSectionName.TryGetValue(nSectionID, out strName) ? strName : "";
        }

        /// <summary>
        /// Distances within which a position is not forced back into sync; they grow with ping
        /// (ms): one extra unit a 100 ms.
        /// </summary>
        public void GetForceSyncJudgeDis(long lPing, ref float fHorJudge, ref float fVerJudge)
        {
            // Ping 0 keeps the base distances, and ping 250 scales them by 3.5, turning 1 and 0.5
            // into 3.5 and 1.75.
            float fScale = 1f + lPing / 100f;
            fHorJudge = m_fHorJudgeDis * fScale;
            fVerJudge = m_fVerJudgeDis * fScale;
        }
    }

    /// <summary>
    /// The mystery (secret area) copies.
    /// </summary>
    public class MysteryData : DataBase
    {
        public int maxCopyLevel = 0;
        public Dictionary<int, List<int>> m_dicLevelToWord = new Dictionary<int, List<int>>();
        /// <summary>Reward rows of the mystery copies: copy id to level to row.</summary>
        public Dictionary<int, Dictionary<int, MythicLevelRewardTbl>> m_dicLevelReward = new Dictionary<int, Dictionary<int, MythicLevelRewardTbl>>();
        public Dictionary<EnSecretCopyRewardType, List<ItemData>> m_dicAlllCopyRewardShow = new Dictionary<EnSecretCopyRewardType, List<ItemData>>();
    }

    public enum EnSecretCopyRewardType
    {
        None = 0,
    }

    /// <summary>
    /// Reward strings ("itemId;count|itemId;count") as items.
    /// </summary>
    public class RewardData : DataBase
    {
        /// <summary>
        /// First item the string unpacks to; null when it unpacks to none.
        /// </summary>
        public static ItemData GetItemData(string strReward)
        {
            List<ItemData> items = ItemData.UnpackItemDatas(strReward);
            return items.Count > 0 ? items[0] : null;
        }

        public static List<ItemData> GetListItems(string strReward)
        {
            return ItemData.UnpackItemDatas(strReward);
        }

        /// <summary>
        /// Gives the same list as GetListItems.
        /// </summary>
        public static List<ItemData> GetShowListItems_New(string strReward)
        {
            return ItemData.UnpackItemDatas(strReward);
        }
    }

    /// <summary>
    /// Attribute boosts applied in offline PK.
    /// </summary>
    public class OfficePkModuleData : DataBase
    {
        /// <summary>
        /// The multipliers default to 1, which leaves values unchanged; the Add methods scale
        /// rather than add, so 1000 with an attack multiplier of 1.2 gives 1200.
        /// </summary>
        public double m_dAttackParam = 1.0;
        public double m_dDefenseParam = 1.0;
        public double m_dHpParam = 1.0;

        public double AddAttackParam(double dValue)
        {
            return dValue * m_dAttackParam;
        }

        public double AddDefenseParam(double dValue)
        {
            return dValue * m_dDefenseParam;
        }

        public double AddHpParam(double dValue)
        {
            return dValue * m_dHpParam;
        }
    }

    public class ItemLanguage
    {
        public Dictionary<string, string> ItemLanDic = new Dictionary<string, string>();
    }

    public class EquipLanguage
    {
        public Dictionary<string, string> EquipLanDic = new Dictionary<string, string>();
    }

    public class ActivityLanguage
    {
        public Dictionary<string, string> ActivityLanDic = new Dictionary<string, string>();
    }

    /// <summary>
    /// Item, equipment and activity texts by key.
    /// </summary>
    public class LanguageXmlData : DataBase
    {
        public ItemLanguage ItemLanageData = new ItemLanguage();
        public EquipLanguage equipLanguage = new EquipLanguage();
        public ActivityLanguage activityLanageData = new ActivityLanguage();
    }

    /// <summary>
    /// Five element talisman levels, stars and studies (MasterWuXingLu tables).
    /// </summary>
    public class FiveEleTalismanData : DataBase
    {
        /// <summary>
        /// Reads the level table at each call and builds a new list of the element's rows in table
        /// order; the list is empty when the table is missing.
        /// </summary>
        public List<StrucCTblMasterWuXingLuLevel> GetTalismanLevel(FiveElements eElement)
        {
            int nElement = (int)eElement;
            List<StrucCTblMasterWuXingLuLevel> list = new List<StrucCTblMasterWuXingLuLevel>();
            Dictionary<int, StrucCTblMasterWuXingLuLevel> rows = tablemgr.Instance.g_oTblMasterWuXingLuLevel.m_hTblMasterWuXingLuLevel;
            if (rows != null)
            {
                foreach (StrucCTblMasterWuXingLuLevel row in rows.Values)
                {
                    if (row.m_nElement == nElement)
                    {
                        list.Add(row);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Same as GetTalismanLevel, over the star table.
        /// </summary>
        public List<StrucCTblMasterWuXingLuStar> GetTalismanStar(FiveElements eElement)
        {
            int nElement = (int)eElement;
            List<StrucCTblMasterWuXingLuStar> list = new List<StrucCTblMasterWuXingLuStar>();
            Dictionary<int, StrucCTblMasterWuXingLuStar> rows = tablemgr.Instance.g_oTblMasterWuXingLuStar.m_hTblMasterWuXingLuStar;
            if (rows != null)
            {
                foreach (StrucCTblMasterWuXingLuStar row in rows.Values)
                {
                    if (row.m_nElement == nElement)
                    {
                        list.Add(row);
                    }
                }
            }
            return list;
        }

        public StrucCTblMasterWuXingLuStudy GetWuxingStudyInfo(int nID)
        {
            // Passes straight through to the study table's own Get.
            return tablemgr.Instance.g_oTblMasterWuXingLuStudy.Get(nID);
        }
    }

    /// <summary>
    /// When systems open (SystemOpen table: m_nID = system id, m_nOpenLevel, m_nGuildLevel).
    /// </summary>
    public class SystemOpenData : DataBase
    {
        public class SystemOpenRow
        {
            public int m_nID;
            public int m_nOpenLevel;
            public int m_nGuildLevel;
        }

        /// <summary>
        /// Keyed by m_nID, which the lookups compare against the ENSystemID value.
        /// </summary>
        private Dictionary<int, SystemOpenRow> m_dictOpen = new Dictionary<int, SystemOpenRow>();

        public override void LoadGameData()
        {
            m_dictOpen.Clear();
            // A repeated system id keeps the last row.
            foreach (SystemOpenRow row in CitySceneData.Rows<SystemOpenRow>("SystemOpen"))
            {
                m_dictOpen[row.m_nID] = row;
            }
        }

        public int GetOpenLevelBySystemID(ENSystemID eID)
        {
            SystemOpenRow row = DataLookup.Find(m_dictOpen, (int)eID);
            // 0 for a system without a row.
            return row != null ? row.m_nOpenLevel : 0;
        }

        public int GetGuildLevelBySystemID(ENSystemID eID)
        {
            SystemOpenRow row = DataLookup.Find(m_dictOpen, (int)eID);
            // 0 for a system without a row, the same as a row that sets no guild level.
            return row != null ? row.m_nGuildLevel : 0;
        }
    }

    /// <summary>
    /// Town performances (scripted shows) by id.
    /// </summary>
    public class PerformData : DataBase
    {
        public Dictionary<int, PerformCellData> dictPerformData = new Dictionary<int, PerformCellData>();

        public PerformCellData GetPerformData(int nID)
        {
            // null when no performance has that id.
            return DataLookup.Find(dictPerformData, nID);
        }
    }

    /// <summary>
    /// Try-out items: an item lent for a while in place of another.
    /// </summary>
    public class ItemTryoutData : DataBase
    {
        private Dictionary<int, TryoutData> m_dictTryout = new Dictionary<int, TryoutData>();

        public TryoutData GetTryoutData(int nItemID)
        {
            return DataLookup.Find(m_dictTryout, nItemID);
        }

        /// <summary>
        /// Linear scan; returns the first try-out in map order whose originID matches, or null.
        /// </summary>
        public TryoutData GetTryoutDataByOriginID(int nOriginID)
        {
            foreach (TryoutData data in m_dictTryout.Values)
            {
                if (data.originID == nOriginID)
                {
                    return data;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Player portrait frames (header items).
    /// </summary>
    public class HeaderData : DataBase
    {
        private Dictionary<int, HeaderTemplate> m_dictHeader = new Dictionary<int, HeaderTemplate>();

        public HeaderTemplate GetTemplateDataByID(int nID)
        {
            return DataLookup.Find(m_dictHeader, nID);
        }

        /// <summary>
        /// A header item of the bag as item data: its guid, template and count.
        /// </summary>
        public static void UpdateItemData(protocol.ItemInfo item, out ItemData data)
        {
            // Always builds a new ItemData; UpdateItemData runs last, after guid, template and
            // count are set.
            data = new ItemData();
            data.guid = item.item_guid;
            data.m_nItemID = item.template_id;
            data.count = item.count;
            data.UpdateItemData();
        }
    }

    public struct sEffectBase
    {
        /// <summary>
        /// The default value: null strings and list, zero life time and false.
        /// </summary>
        public static readonly sEffectBase Clear = new sEffectBase();

        public string strEffectID;
        public string strAssetID;
        public float fLifeTime;
        public bool bRandom;
        public List<EffectRandItem> listRand;
    }

    /// <summary>
    /// Effects: effect id to its asset (Effect table: strEffectID, strAssetID, fLifeTime).
    /// </summary>
    public class Effectdata : DataBase
    {
        public class EffectRow
        {
            public string strEffectID;
            public string strAssetID;
            public float fLifeTime;
        }

        private Dictionary<string, EffectRow> m_dictEffect = new Dictionary<string, EffectRow>();

        public override void LoadGameData()
        {
            m_dictEffect.Clear();
            // Rows without an effect id are skipped, and a repeated id keeps the last row.
            foreach (EffectRow row in CitySceneData.Rows<EffectRow>("Effect"))
            {
                if (!string.IsNullOrEmpty(row.strEffectID))
                {
                    m_dictEffect[row.strEffectID] = row;
                }
            }
        }

        public string GetAssetIDByEffID(string strEffectID)
        {
            EffectRow row = DataLookup.Find(m_dictEffect, strEffectID);
            // null when the id is unknown.
            return row != null ? row.strAssetID : null;
        }

        public void GetEffectDataByID(string strEffectID, ref sEffectBase effect)
        {
            EffectRow row = DataLookup.Find(m_dictEffect, strEffectID);
            // On a miss the effect passed in is left untouched; on a hit only the id, asset and
            // life time are copied, and bRandom and listRand keep their values.
            if (row != null)
            {
                effect.strEffectID = row.strEffectID;
                effect.strAssetID = row.strAssetID;
                effect.fLifeTime = row.fLifeTime;
            }
        }
    }

    public class CopyWordData : DataBase
    {
        public Dictionary<int, CopyWordInfo> m_dicCopyWords = new Dictionary<int, CopyWordInfo>();

        public CopyWordInfo GetWordInfo(int nID)
        {
            // null when no word entry has that id.
            return DataLookup.Find(m_dicCopyWords, nID);
        }
    }

    /// <summary>
    /// Buddy stars: assistance ranks (BuddyAssistance table) and star costs.
    /// </summary>
    public class BuddyStarData : DataBase
    {
        private Dictionary<long, int> m_dictStarCost = new Dictionary<long, int>();

        public StrucCTblBuddyAssistance GetBuddyAssistance(int nType, int nStar)
        {
            // Returns the first row in table order that matches both type and star; null when
            // there is none or the table is missing.
            Dictionary<int, StrucCTblBuddyAssistance> rows = tablemgr.Instance.g_oTblBuddyAssistance.m_hTblBuddyAssistance;
            if (rows == null)
            {
                return null;
            }
            foreach (StrucCTblBuddyAssistance row in rows.Values)
            {
                if (row.m_nType == nType && row.m_nStar == nStar)
                {
                    return row;
                }
            }
            return null;
        }

        public int GetBuddyStarCostNumber(int nGrade, int nStar)
        {
            int nCost;
            // Keyed by Key(grade, star); 0 when absent.
            return m_dictStarCost.TryGetValue(DataLookup.Key(nGrade, nStar), out nCost) ? nCost : 0;
        }
    }

    public partial class AudioResBase
    {
        /// <summary>
        /// Key of the audio map; rows with an empty id are not stored.
        /// </summary>
        public string strAudioID;
    }

    /// <summary>
    /// Audio resources (Audio table) and skill voices.
    /// </summary>
    public class AudioData : DataBase
    {
        private Dictionary<string, AudioResBase> m_dictAudio = new Dictionary<string, AudioResBase>();
        private Dictionary<long, string> m_dictSkillVoice = new Dictionary<long, string>();

        public override void LoadGameData()
        {
            m_dictAudio.Clear();
            // Rows with an empty id are skipped, and a repeated id keeps the last row.
            foreach (AudioResBase res in CitySceneData.Rows<AudioResBase>("Audio"))
            {
                if (!string.IsNullOrEmpty(res.strAudioID))
                {
                    m_dictAudio[res.strAudioID] = res;
                }
            }
        }

        public AudioResBase GetAudioResData(string strAudioID)
        {
            return DataLookup.Find(m_dictAudio, strAudioID);
        }

        public string GetCommonSkillVoice(int nTemplateID, int nSkillType)
        {
            string strVoice;
            // Keyed by Key(template id, skill type); null when there is no voice.
            return m_dictSkillVoice.TryGetValue(DataLookup.Key(nTemplateID, nSkillType), out strVoice) ? strVoice : null;
        }
    }

    /// <summary>
    /// AI parameter rows (AI table) by AI kind, and AI state names.
    /// </summary>
    public class AIParamData : DataBase
    {
        /// <summary>
        /// Static, so every AIParamData shares it and GetAIParam works without an instance; each
        /// LoadGameData clears it before refilling.
        /// </summary>
        private static Dictionary<string, StrucCTblAI> s_dictAI = new Dictionary<string, StrucCTblAI>();
        private Dictionary<string, int> m_dictState = new Dictionary<string, int>();

        public override void LoadGameData()
        {
            s_dictAI.Clear();
            Dictionary<int, StrucCTblAI> rows = tablemgr.Instance.g_oTblAI.m_hTblAI;
            if (rows == null)
            {
                // A missing table leaves the map empty.
                return;
            }
            foreach (StrucCTblAI row in rows.Values)
            {
                if (!string.IsNullOrEmpty(row.m_strKind))
                {
                    // Keyed by the kind text; a repeated kind keeps the last row met.
                    s_dictAI[row.m_strKind] = row;
                }
            }
        }

        public static StrucCTblAI GetAIParam(string strKind)
        {
            return DataLookup.Find(s_dictAI, strKind);
        }

        /// <summary>
        /// The state id a state name stands for: a number, or a name listed in the table; -1
        /// when it is neither.
        /// </summary>
        public int GetStateIDByString(string strState)
        {
            int nID;
            // Numeric text is the id itself, so "3" gives 3 without a table lookup; null fails the
            // parse and then yields -1.
            if (int.TryParse(strState, out nID))
            {
                return nID;
            }
            return strState != null && m_dictState.TryGetValue(strState, out nID) ? nID : -1;
        }
    }

    public class TreasureShowData : DataBase
    {
        public Dictionary<int, TreasureShowDataInfo> infosDict = new Dictionary<int, TreasureShowDataInfo>();
    }

    /// <summary>
    /// Town scenarios; read again by the reload command.
    /// </summary>
    public class ScenarioData : DataBase
    {
        public Dictionary<int, string> m_dictScenario = new Dictionary<int, string>();

        public void OnReloadScenario()
        {
            LoadGameData();
        }
    }

    /// <summary>
    /// Hero star steps: every nStepStars stars make one shown star.
    /// </summary>
    public class RoleData : DataBase
    {
        /// <summary>
        /// Stars that make up one shown step.
        /// </summary>
        public int nStepStars = 5;

        public int GetCurIndexStar(int nTopStar, int nIndex)
        {
            // nIndex counts from 1. With 5 stars a step and a top of 12, index 1 gives 12, clamped
            // to 5; index 2 gives 7, clamped to 5; index 3 gives 2; index 4 gives -3, clamped to
            // 0.
            int nStar = nTopStar - (nIndex - 1) * nStepStars;
            if (nStar < 0)
            {
                return 0;
            }
            return nStar > nStepStars ? nStepStars : nStar;
        }
    }

    /// <summary>
    /// A row of the GuideSerial table: one step of a guide serial (rows of a serial in step
    /// order; its mode, count and start condition "Type;Param..." on each row).
    /// </summary>
    public class GuideSerialRow
    {
        /// <summary>
        /// Rows that share this id form one serial.
        /// </summary>
        public int nSerialID;
        public int Guide_Mode;
        public int Count;
        /// <summary>
        /// The first element is the check type and the rest are its parameters.
        /// </summary>
        public List<string> triggerCheck = new List<string>();
        public int EventId;
        public int FinishEvent;
        public int PreStepSerialIdx;
        public int waitTime;
        public int HandleType;
        public List<string> HandleParam = new List<string>();
        public List<int> canUseKeyList = new List<int>();
        public List<int> disAppearList = new List<int>();
    }

    /// <summary>
    /// Guide (tutorial) progress checks.
    /// </summary>
    public class GuideNewData : DataBase
    {
        /// <summary>
        /// Serials in the order their first row appears in the table.
        /// </summary>
        private List<GuideSerialData> m_listSerial = new List<GuideSerialData>();
        private List<SkillFinishTriggerData> m_listSkillFinishTrigger = new List<SkillFinishTriggerData>();
        private Dictionary<string, List<UITriggerData>> m_dictUITrigger = new Dictionary<string, List<UITriggerData>>();
        private Dictionary<long, List<EntityTriggerData>> m_dictEntityTrigger = new Dictionary<long, List<EntityTriggerData>>();

        /// <summary>The guide serials and their steps from the GuideSerial table.</summary>
        public override void LoadGameData()
        {
            m_listSerial.Clear();
            // Groups rows by serial id during this load only.
            Dictionary<int, GuideSerialData> serials = new Dictionary<int, GuideSerialData>();
            foreach (GuideSerialRow row in CitySceneData.Rows<GuideSerialRow>("GuideSerial"))
            {
                GuideSerialData serial;
                // Only a serial's first row sets its mode, count and start check; its later rows
                // add steps only.
                if (!serials.TryGetValue(row.nSerialID, out serial))
                {
                    serial = new GuideSerialData();
                    serial.Guide_Mode = row.Guide_Mode;
                    serial.Count = row.Count;
                    if (row.triggerCheck.Count > 0)
                    {
                        GuideTriCheckData check = new GuideTriCheckData();
                        check.Type = row.triggerCheck[0];
                        // GetRange copies the elements after the type; a one-element list gives an
                        // empty Param.
                        check.Param = row.triggerCheck.GetRange(1, row.triggerCheck.Count - 1);
                        serial.triggerCheckList.Add(check);
                    }
                    serials[row.nSerialID] = serial;
                    m_listSerial.Add(serial);
                }
                GuideOneStepData step = new GuideOneStepData();
                step.EventId = row.EventId;
                step.FinishEvent = row.FinishEvent;
                step.PreStepSerialIdx = row.PreStepSerialIdx;
                step.waitTime = row.waitTime;
                step.HandleType = row.HandleType;
                // These lists are shared with the row, not copied.
                step.HandleParam = row.HandleParam;
                step.canUseKeyList = row.canUseKeyList;
                step.disAppearList = row.disAppearList;
                // Each step points back to the serial that owns it.
                step.mySerialData = serial;
                serial.stepList.Add(step);
            }
        }

        /// <summary>
        /// Guide triggers fired when a skill finishes.
        /// </summary>
        public List<SkillFinishTriggerData> GetSkillFinishTriggerList()
        {
            // Returns the live list, not a copy.
            return m_listSkillFinishTrigger;
        }

        /// <summary>
        /// The guide triggers of a UI panel asset; null when it has none.
        /// </summary>
        public List<UITriggerData> GetUITriggerList(string strAssetID)
        {
            return DataLookup.Find(m_dictUITrigger, strAssetID);
        }

        /// <summary>
        /// The guide triggers of an entity kind on a stage; null when there are none.
        /// </summary>
        public List<EntityTriggerData> GetEntityTriggerList(int nEntityType, int nStageID)
        {
            // Keyed by Key(entity type, stage id).
            return DataLookup.Find(m_dictEntityTrigger, DataLookup.Key(nEntityType, nStageID));
        }

        /// <summary>
        /// Every guide (tutorial) sequence.
        /// </summary>
        public List<GuideSerialData> GetSerialList()
        {
            // Returns the live list, so progress set on a serial is seen by every caller.
            return m_listSerial;
        }

        /// <summary>
        /// A guide is finished once it has run its Count times.
        /// </summary>
        public bool CheckStepFinish(GuideSerialData data)
        {
            // A Count of 0 or less never finishes; with a Count of 3, the guide finishes once
            // nowFinishCount reaches 3.
            return data != null && data.Count > 0 && data.nowFinishCount >= data.Count;
        }
    }

    public class DesignationData : DataBase
    {
        private Dictionary<int, CDesignationInfo> m_dictDesignation = new Dictionary<int, CDesignationInfo>();

        public CDesignationInfo GetDesignationInfoById(int nID)
        {
            return DataLookup.Find(m_dictDesignation, nID);
        }
    }

    public class CopyLimitData : DataBase
    {
        private Dictionary<int, List<CopylimitTemplate>> m_dictLimit = new Dictionary<int, List<CopylimitTemplate>>();

        public List<CopylimitTemplate> GetLimitTemplate(int nCopyID)
        {
            // The copy's limits as one list; null when the copy has none.
            return DataLookup.Find(m_dictLimit, nCopyID);
        }
    }

    /// <summary>
    /// The fight value suggested for a copy level.
    /// </summary>
    public class CopyLevelSuggestion
    {
        public int nCopyID;
        public int nLevel;
        public string m_strStar;
    }

    public class CopyLevelData : DataBase
    {
        private Dictionary<long, CopyLevelSuggestion> m_dictSuggestion = new Dictionary<long, CopyLevelSuggestion>();

        public CopyLevelSuggestion GetSuggestionFight(int nCopyID, int nLevel)
        {
            // Keyed by Key(copy id, level); null when there is no suggestion.
            return DataLookup.Find(m_dictSuggestion, DataLookup.Key(nCopyID, nLevel));
        }
    }

    public class CopyItemTalentInfo
    {
        public int nTalentID;
        public int nBuffID;
    }

    public class CopyItemDevData : DataBase
    {
        private Dictionary<int, CopyItemTalentInfo> m_dictTalent = new Dictionary<int, CopyItemTalentInfo>();

        public CopyItemTalentInfo GetTalentInfoByTalentID(int nTalentID)
        {
            // null when no talent has that id.
            return DataLookup.Find(m_dictTalent, nTalentID);
        }
    }

    /// <summary>
    /// Hit effects by hit type and role material.
    /// </summary>
    public class CommonData : DataBase
    {
        private Dictionary<long, string> m_dictHitEffect = new Dictionary<long, string>();

        public string GetHitEffect(int nHitType, int nRoleMat)
        {
            string strEffect;
            // Tries the exact material first, then material 0 of the same hit type;
            // GetHitEffect(2, 5) with no (2, 5) row returns the (2, 0) effect, and null when
            // neither exists.
            if (m_dictHitEffect.TryGetValue(DataLookup.Key(nHitType, nRoleMat), out strEffect))
            {
                return strEffect;
            }
            return m_dictHitEffect.TryGetValue(DataLookup.Key(nHitType, 0), out strEffect) ? strEffect : null;
        }
    }

    /// <summary>
    /// AI behaviour sets by species.
    /// </summary>
    public class BehaviorConfigData : DataBase
    {
        private Dictionary<long, BehaviorSet> m_dictSet = new Dictionary<long, BehaviorSet>();

        public BehaviorSet GetBehaviorSet(int nSpecies, int nIndex)
        {
            // Keyed by Key(species, index); null when there is no set.
            return DataLookup.Find(m_dictSet, DataLookup.Key(nSpecies, nIndex));
        }
    }
}
