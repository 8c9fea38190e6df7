/*
 * Keeps one player's master equipment, inlaid stones, equipment stars, jewelry, karma-shelf
 * jewelry, fight-soul schemes, guild exercise skills and upgrade-expert bonuses, and folds their
 * attribute contributions into the running totals in m_DicAttr. Most Update methods follow the
 * same order. They subtract the contribution of whatever already held a position, store or refresh
 * the data object, then add its new contribution, recording every touched attribute id in the
 * shared m_changedAttr list. Many of them then call CalucateTotalFight to rewrite the FIGHT entry
 * from those totals and send MasterAttriChange with the changed ids through AttrChangeNotify.
 * Template tables and other models are reached through lazily cached private properties at the end
 * of the class.
 */
using System.Collections.Generic;
using System;
using GameMain;
using protocol;
using Tableload;
using Games.Item;
using LitJson;
using GameData;
using JalreRia;

namespace GameModel
{
    /// <summary>
    /// One instance holds the data of the player whose id is in m_nPlayerID. Several methods branch
    /// on whether that id equals the local player's id read from dataPlayer: the local player's
    /// values come from PlayerModel and HeroModel, and other players' values come from the
    /// playerOtherListData cache.
    /// </summary>
    public class MasterModel : ModelData
    {
        /// <summary>
        /// Number of jewelry and karma-shelf slots. The constructor and Clear fill keys 1 through 6
        /// of m_DictMasterJewelry and m_DictKarmaShelf with null, so those slot keys are always
        /// present even when nothing is worn or shelved.
        /// </summary>
        private const int nMaxPosNumb = 6;
        public int MasterEquipLevel
        {
            get;
            set;
        }
        public bool bDecomposeTip = false;
        public bool bFightSoulTips = false; //fightSoul 红点用

        /// <summary>
        /// Each of these six dictionaries holds exactly the bonus that AddUpExperAttr last added to
        /// m_DicAttr for one ExpertType. Keeping it lets DeleteUpExpertAttr subtract that same
        /// amount before the next level's bonus is added, so an expert level change replaces its
        /// bonus instead of stacking it.
        /// </summary>
        private Dictionary<int, int> m_MasterEquipExpertAttr = new Dictionary<int, int>();
        private Dictionary<int, int> m_EquipStoneExpertAttr = new Dictionary<int, int>();
        private Dictionary<int, int> m_EquipStarExpertAttr = new Dictionary<int, int>();
        private Dictionary<int, int> m_FightSoulExpertAttr = new Dictionary<int, int>();
        private Dictionary<int, int> m_AccessoryRefineExpertAttr = new Dictionary<int, int>();
        private Dictionary<int, int> m_AccessoryEnhanceExpertAttr = new Dictionary<int, int>(); //饰品

        /// <summary>
        /// Some sources are converted through attrData.GetRealValueByAttrID before they land here:
        /// misc base properties, server battle props and guild skills. Equipment, stone, star,
        /// jewelry and expert values are added as they are stored. CalucateTotalFight also writes
        /// the computed FIGHT value into this same dictionary.
        /// </summary>
        public Dictionary<int, double> m_DicAttr = new Dictionary<int, double>();  //匠人总属性（包括装备属性 符石属性 宝物属性）
        /// <summary>
        /// Holds the running sum of equipment contributions only, updated alongside m_DicAttr by
        /// both UpdateEquip overloads and by CheckEquipLock, so the equipment share can be read
        /// apart from the grand total.
        /// </summary>
        public Dictionary<int, int> m_DicEquipAttr = new Dictionary<int, int>(); //装备属性改变了不需要重新计算战斗力
        public Dictionary<int, int> m_DicStoneAttr = new Dictionary<int, int>(); //符石属性改变了不需要重新计算战斗力
        public Dictionary<int, double> m_DicJewelryAttr = new Dictionary<int, double>(); //宝物属性改变了不需要重新计算战斗力
        public Dictionary<int, double> m_DicFightSoulAttr = new Dictionary<int, double>(); //新增战魂属性
        /// <summary>
        /// Keyed by equipment position. GetEquipDataByTemplateId, CheckEquipLock and the star
        /// fill-in loop of UpdateEquipStar read values here without a null check, so entries are
        /// only stored once the equipment data is non-null, as the UpdateEquip methods do.
        /// </summary>
        private Dictionary<int, MasterEquipData> _testDat = new Dictionary<int, MasterEquipData>(); //匠人装备位置与装备映射  EquipPos => MasterEquipData      
        /// <summary>
        /// Returns the backing dictionary itself, so callers that add or remove entries change this
        /// model's cache directly.
        /// </summary>
        public Dictionary<int, MasterEquipData> m_DicMasterEquips
        {
            get
            {
                return _testDat;
            }
        }

        /// <summary>
        /// The list index is the stone slot index within that position. UpdateOneStone pads skipped
        /// slots with null entries, so readers must allow null elements.
        /// </summary>
        public Dictionary<int, List<MasterStoneData>> m_DicMasterStones = new Dictionary<int, List<MasterStoneData>>(); //各装备位置 与 各装备位置 对应符石 的 映射 

        /// <summary>
        /// Keyed by the template's nJewelryPos. Slots 1 to 6 exist from construction with null
        /// values, and UpdateJewelry overwrites a slot with the new data object.
        /// </summary>
        public Dictionary<int, MasterJewelryData> m_DictMasterJewelry = new Dictionary<int, MasterJewelryData>();

        /// <summary>
        /// Keyed by the slot number that UpdateKarmaShelf derives as status % 100. A null value
        /// marks an empty slot, which IsKarmaShelf looks for.
        /// </summary>
        public Dictionary<int, MasterJewelryData> m_DictKarmaShelf = new Dictionary<int, MasterJewelryData>();

        /// <summary>
        /// Read as the set of worn jewelry by UpdateJewelryYFInfo and UpdateMaterJewelryAttr.
        /// Within this class it is only emptied by Clear.
        /// </summary>
        public List<MasterJewelryData> m_MasterJewelrylist = new List<MasterJewelryData>();

        /// <summary>
        /// UpdateFightSoul replaces this reference with the server's scheme list. Entries are
        /// indexed by scheme index, which curUsedSpellListIndex and curOperationSpellListIndex
        /// refer to.
        /// </summary>
        public List<FightSoulScheme> m_masterFightSoulList = new List<FightSoulScheme>();

        public int curUsedSpellListIndex = 0; //当前使用的战魂方案

        /// <summary>
        /// The value -1 means no scheme has been chosen for editing. GetCurOperationSpellListIndex
        /// then adopts the in-use index on first read.
        /// </summary>
        public int curOperationSpellListIndex = -1;//当前操作战魂方案

        /// <summary>
        /// Keyed by ForgeSlotInfo.pos. UpdateForegeInfo rebuilds it from scratch on each call.
        /// </summary>
        public Dictionary<int, ForgeSlotInfo> m_ForgeSlotInfo = new Dictionary<int, ForgeSlotInfo>();//强化界面信息
        /// <summary>
        /// Keyed by (int)ExpertType, with the expert level as the value. AddUpExperAttr reads
        /// levels from here, so UpdateUpgradeInfo must store them before adding bonuses.
        /// </summary>
        public Dictionary<int, int> m_upgradeExpertDict = new Dictionary<int, int>();//装备,符石，强化，铸魂的淬炼大师
       

        /// <summary>
        /// Holds the unconverted values from the guild skill tables, so the next
        /// UpdateExerciseSkillInfo can convert and subtract exactly what was added before.
        /// </summary>
        public Dictionary<int, int> m_DicGuildSkillAttr = new Dictionary<int, int>();
        public List<GuildExerciseSkillNode> m_masterExerciseList = new List<GuildExerciseSkillNode>();

        /// <summary>
        /// Keyed by equipment position. An entry is replaced whenever a star update for that
        /// position arrives.
        /// </summary>
        public Dictionary<int, MasterStarData> m_DicMasterEquipStar = new Dictionary<int, MasterStarData>();

        public List<protocol.TopstonePosInfo> m_runeSotnePosInfoList = new List<protocol.TopstonePosInfo>();

        /// <summary>
        /// Shared scratch list of attribute ids touched by the current update. Each update clears
        /// it at the start and passes the same list object to DispatchMsgUp at the end.
        /// </summary>
        private List<int> m_changedAttr = new List<int>(); //改变的属性
        /// <summary>
        /// Lets RefreshEntityAttrComp send its full refresh only once. Clear sets it back to true
        /// so the next session refreshes again.
        /// </summary>
        private bool bRefreshAttrComp = true;

        /// <summary>
        /// Compared with dataPlayer.m_nPlayerID to decide whether this model is the local player's
        /// or another player's.
        /// </summary>
        public long m_nPlayerID = 0;
        
        /// <summary>
        /// UpdateHalidom can replace this with null, which is why SetHalidominfo and GetHalidomInfo
        /// check for null first.
        /// </summary>
        private List<MasterHalidomInfo> m_halidomList = new List<MasterHalidomInfo>();

        /// <summary>
        /// Null until UpdatePlayerShow runs. The title and head-frame getters return 0 while it is
        /// null.
        /// </summary>
        private MasterShowInfo curMasterShowInfo = null;
        

        public MasterAttrChangeNotifyList AttrChangeNotify = new MasterAttrChangeNotifyList();
        /// <summary>
        /// Pre-fills the six jewelry and karma-shelf slot keys with null, so slot lookups and the
        /// empty-slot scan in IsKarmaShelf see every slot from the start.
        /// </summary>
        public MasterModel()
        {
            for (int i = 1; i <= nMaxPosNumb; i++)
            {
                m_DictMasterJewelry[i] = null;
                m_DictKarmaShelf[i] = null;
            }
        }
        /// <summary>
        /// Reused key buffer for DeleteUpExpertAttr. It is cleared on each call rather than
        /// allocated anew.
        /// </summary>
        List<int> attrId = new List<int>();
        /// <summary>
        /// Holds the expert template found by the latest AddUpExperAttr call. It is only used
        /// within that call.
        /// </summary>
        private GameData.UpgradeExpertData m_tempUpgradeExpertData = null;
        //初始化属性值，属性值来子misc表
        public void InitProperty()
        {
            // Overwrites rather than adds: each id in MasterInitProperty is set to its converted
            // base value, replacing any total already stored for that id. When miscData is null,
            // which happens while WorldManager.Instance() is null, nothing is set.
            // CalucateTotalFight subtracts these same converted values so base properties never
            // count toward FIGHT.
            if (miscData != null)
            {
                Dictionary<int, int>.Enumerator it = miscData.MasterInitProperty.GetEnumerator();
                while (it.MoveNext())
                {
                    m_DicAttr[it.Current.Key] = attrData.GetRealValueByAttrID(it.Current.Key, (double)it.Current.Value);
                }
            }
        }

        /// <summary>
        /// Resets the attribute totals, the caches, the expert levels and the flags.
        /// m_ForgeSlotInfo, m_halidomList, m_runeSotnePosInfoList, m_nPlayerID, MasterEquipLevel
        /// and both fight-soul scheme indices are not reset here.
        /// </summary>
        public override void Clear()
        {
            m_upgradeExpertDict.Clear();
            bRefreshAttrComp = true;
            bDecomposeTip = false;
            bFightSoulTips = false;

            m_DicAttr.Clear();
            m_DicEquipAttr.Clear();
            m_DicMasterEquipStar.Clear();
            m_MasterEquipExpertAttr.Clear();
            m_EquipStoneExpertAttr.Clear();
            m_EquipStarExpertAttr.Clear();
            m_FightSoulExpertAttr.Clear();
            m_AccessoryRefineExpertAttr.Clear();
            m_AccessoryEnhanceExpertAttr.Clear();
            m_DicStoneAttr.Clear();
            m_DicJewelryAttr.Clear();
            m_DicMasterEquips.Clear();
            m_DicMasterStones.Clear();
            m_DicFightSoulAttr.Clear();
            // Slots are set back to null instead of cleared, so keys 1 to nMaxPosNumb stay present
            // after a reset, just as after construction.
            for (int i = 1; i <= nMaxPosNumb; i++)
            {
                m_DictMasterJewelry[i] = null;
                m_DictKarmaShelf[i] = null;
            }

            m_MasterJewelrylist.Clear();
            m_masterFightSoulList.Clear();
            m_DicGuildSkillAttr.Clear();
            m_masterExerciseList.Clear();
            curMasterShowInfo = null;
        }

        /// <summary>
        /// Replaces the whole guild exercise bonus. It removes every previously added skill
        /// attribute, rebuilds the node list and the raw attribute map from the incoming skills,
        /// and adds each converted value to m_DicAttr. It ends by sending MasterArriLearn with the
        /// touched ids.
        /// </summary>
        public void UpdateExerciseSkillInfo(List<protocol.ExerciseSkillInfo> info)
        {
            // A null or empty list returns at once, so the previous guild skill bonus stays in
            // m_DicAttr; an empty list cannot be used to remove it.
            if (info == null || info.Count == 0)
                return;
            m_changedAttr.Clear();
            // The stored raw values are converted again with GetRealValueByAttrID before
            // subtracting, so the amount removed matches the converted amount added earlier. Ids
            // already missing from m_DicAttr, for example after a server overwrite, are skipped
            // and not reported as changed.
            Dictionary<int, int>.Enumerator duit = m_DicGuildSkillAttr.GetEnumerator();
            GuildExerciseSkillNode node;
            int attrid;
            while (duit.MoveNext())
            {
                attrid = duit.Current.Key;
                if (m_DicAttr.ContainsKey(attrid))
                {
                    m_DicAttr[attrid] -= attrData.GetRealValueByAttrID(duit.Current.Key, m_DicGuildSkillAttr[attrid]);
                    m_changedAttr.Add(attrid);
                }
            }
            m_DicGuildSkillAttr.Clear();
            m_masterExerciseList.Clear();
            for (int i = 0; i < info.Count; i++)
            {
                ExerciseSkillInfo pInfo = info[i];
                if (pInfo != null)
                {
                    // AddData builds the node from the protocol entry. The Contains test relies on
                    // the node type's equality to avoid listing the same node twice.
                    GuildExerciseSkillNode.AddData(pInfo, out node);
                    if (!m_masterExerciseList.Contains(node))
                    {
                        m_masterExerciseList.Add(node);
                    }
                    // Looks up the attribute grant for this skill id and level. A skill with no
                    // table row still gets its node listed but adds no attributes.
                    GuildPlayerSkillLevel data = guildTpModel.GetGuildPlayerSkill(pInfo.id, pInfo.level);
                    if (data != null)
                    {
                        Dictionary<int, int>.Enumerator it = data.attrDic.GetEnumerator();
                        while (it.MoveNext())
                        {
                            // Dictionary.Add requires each attribute id to appear only once across
                            // all skills in one call; a second skill granting the same id raises
                            // an ArgumentException at this line.
                            m_DicGuildSkillAttr.Add(it.Current.Key, it.Current.Value);
                            if (m_DicAttr.ContainsKey(it.Current.Key))
                                m_DicAttr[it.Current.Key] += attrData.GetRealValueByAttrID(it.Current.Key, (double)it.Current.Value);
                            else
                                m_DicAttr[it.Current.Key] = attrData.GetRealValueByAttrID(it.Current.Key, (double)it.Current.Value);
                            if (!m_changedAttr.Contains(it.Current.Key))
                                m_changedAttr.Add(it.Current.Key);
                        }
                    }
                }
            }
            // This path does not call CalucateTotalFight, so FIGHT keeps its previous value until
            // another update recomputes it. The message id is MasterArriLearn, not
            // MasterAttriChange.
            if (m_changedAttr.Count > 0)
                AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterArriLearn, m_changedAttr);
        }

        public void UpdateUpgradeInfo(UpgradeExpertInfo info, bool showExpertUpgrade = true)
        {
            if (info == null)
                return;
            // Compares each stored level with the incoming one. Only a rise in the Accessory level
            // broadcasts ViewHeroAttrUpgradeExpert, and only when showExpertUpgrade is true. On
            // the first call the dictionary is empty, so nothing is broadcast. For example, a
            // stored Accessory level of 3 and an incoming accessory_intensify_expert of 4
            // broadcast once. AccessoryRefine has no case, so its computed level stays 0.
            Dictionary<int, int>.Enumerator it = m_upgradeExpertDict.GetEnumerator();
            while (it.MoveNext())
            {
                int level = 0;
                switch ((ExpertType)it.Current.Key)
                {
                    case ExpertType.MasterEquip:
                        level = info.equip_expert;
                        break;
                    case ExpertType.EquipStar:
                        level = info.equip_star_expert;
                        break;
                    case ExpertType.EquipStone:
                        level = info.equip_stone_expert;
                        break;
                    case ExpertType.FightSoul:
                        level = info.fightsoul_expert;
                        break;
                    case ExpertType.Accessory:
                        level = info.accessory_intensify_expert;
                        break;
                }
                if (showExpertUpgrade)
                {
                    if (it.Current.Value < level)
                    {
                        if (it.Current.Key == (int)ExpertType.Accessory)
                        {
                            Global.Messenger.Broadcast(DgMsgID.ViewHeroAttrUpgradeExpert);
                        }
                    }
                }
            }

            //更新缓存表大师总属性,先删除老的，在添加新的
            m_upgradeExpertDict[(int)ExpertType.MasterEquip] = info.equip_expert;
            m_upgradeExpertDict[(int)ExpertType.EquipStone] = info.equip_stone_expert;
            m_upgradeExpertDict[(int)ExpertType.EquipStar] = info.equip_star_expert;
            m_upgradeExpertDict[(int)ExpertType.FightSoul] = info.fightsoul_expert;
            m_upgradeExpertDict[(int)ExpertType.Accessory] = info.accessory_intensify_expert;
            m_upgradeExpertDict[(int)ExpertType.AccessoryRefine] = info.accessory_refine_expert;
            // The order matters: every old expert bonus is subtracted before any new one is added,
            // and the levels must already be stored above because AddUpExperAttr reads them from
            // m_upgradeExpertDict. Adding first would double-count the old bonus and make the Add
            // calls on still-filled dictionaries throw.
            DeleteUpExpertAttr(m_MasterEquipExpertAttr);
            DeleteUpExpertAttr(m_EquipStoneExpertAttr);
            DeleteUpExpertAttr(m_EquipStarExpertAttr);
            DeleteUpExpertAttr(m_FightSoulExpertAttr);
            DeleteUpExpertAttr(m_AccessoryRefineExpertAttr);
            DeleteUpExpertAttr(m_AccessoryEnhanceExpertAttr);

            // Each type's new bonus goes into its own dictionary, so the next call can remove
            // exactly this amount. No FIGHT recompute or attribute message follows here.
            AddUpExperAttr(ExpertType.MasterEquip, m_MasterEquipExpertAttr);
            AddUpExperAttr(ExpertType.EquipStar, m_EquipStarExpertAttr);
            AddUpExperAttr(ExpertType.EquipStone, m_EquipStoneExpertAttr);
            AddUpExperAttr(ExpertType.FightSoul, m_FightSoulExpertAttr);
            AddUpExperAttr(ExpertType.AccessoryRefine, m_AccessoryRefineExpertAttr);
            AddUpExperAttr(ExpertType.Accessory, m_AccessoryEnhanceExpertAttr);
        }

        //添加淬炼大师属性
        private void AddUpExperAttr(GameData.ExpertType type, Dictionary<int, int> dict)
        {
            // Looks up the expert template for the stored level of this type. A null result, such
            // as level 0 having no row, adds nothing, which leaves the type's dictionary empty.
            m_tempUpgradeExpertData = equipTemplateData.GetUpgradeExpertData(type, m_upgradeExpertDict[(int)type]);
            if (m_tempUpgradeExpertData != null)
            {
                Dictionary<int, int>.Enumerator it = m_tempUpgradeExpertData.attrDict.GetEnumerator();
                while (it.MoveNext())
                {
                    // The target dictionary was emptied by DeleteUpExpertAttr just before this, so
                    // Add does not meet existing keys. Values go into m_DicAttr as stored, without
                    // GetRealValueByAttrID conversion.
                    dict.Add(it.Current.Key, it.Current.Value);
                    if (m_DicAttr.ContainsKey(it.Current.Key))
                        m_DicAttr[it.Current.Key] += it.Current.Value;
                    else
                        m_DicAttr[it.Current.Key] = it.Current.Value;
                }
            }
        }

        //删除老属性
        private void DeleteUpExpertAttr(Dictionary<int, int> tempDict)
        {
            // Subtracts each recorded bonus from m_DicAttr and skips ids that are no longer
            // present, for example after Clear. It then empties the dictionary so it only ever
            // holds the bonus currently applied.
            attrId.Clear();
            Dictionary<int, int>.Enumerator it = tempDict.GetEnumerator();
            while (it.MoveNext())
            {
                attrId.Add(it.Current.Key);
            }
            for (int i = 0; i < attrId.Count; i++)
            {
                if (m_DicAttr.ContainsKey(attrId[i]))
                {
                    m_DicAttr[attrId[i]] -= tempDict[attrId[i]];
                }
            }
            tempDict.Clear();
        }

        /// <summary>
        /// Overwrites the total for this id with an int. Setting EQUIPLOCKED_NUM also runs
        /// CheckEquipLock, which may add newly opened equipment and send its own MasterAttriChange,
        /// before MasterEquipUnlock is sent.
        /// </summary>
        public void SetAttrbuteValue(GameData.AttrID attrId, int value)
        {
            m_DicAttr[(int)attrId] = value;
            if (attrId == GameData.AttrID.EQUIPLOCKED_NUM) //装备解锁数量
            {
                CheckEquipLock();
                AttrChangeNotify.DispatchMsgUp((int)DgMsgID.MasterEquipUnlock);
            }
        }

        /// <summary>
        /// A missing attribute reads as 0.
        /// </summary>
        public double GetAttrbuteValue(GameData.AttrID attrId)
        {
            if (m_DicAttr.ContainsKey((int)attrId))
                return m_DicAttr[(int)attrId];

            return 0;
        }

        /// <summary>
        /// 直接返回服务器发给客户端总战力
        /// (总战力服务器算的，不需要算了)
        /// </summary>
        public int GetServerTeamFight(GameData.MatrixType matrixType)
        {
            // The local player's team fight is read from dataPlayer. For other players it comes
            // from their cached common info. Any other matrix type, or a player with no cached
            // info, gives 0.
            if (matrixType == GameData.MatrixType.ATTACK)
            {
                if (m_nPlayerID == dataPlayer.m_nPlayerID)
                {
                    return dataPlayer.GetPlayerAttrInt(GameData.PlayerAttrID.TEAM_FIGHT);
                }
                else
                {
                    PlayerCommonInfo commonInfo = ModelLayer.Instance.playerOtherListData.GetPlayerCommonInfo(m_nPlayerID);
                    if (commonInfo != null)
                    {
                        return commonInfo.playerData.GetPlayerAttrInt(GameData.PlayerAttrID.TEAM_FIGHT);
                    }
                }
            }
            else if (matrixType == GameData.MatrixType.RUNE_STONE)
            {
                if (m_nPlayerID == dataPlayer.m_nPlayerID)
                {
                    return dataPlayer.GetPlayerAttrInt(GameData.PlayerAttrID.TEAM_RUMEFIGHT);
                }
                else
                {
                    PlayerCommonInfo commonInfo = ModelLayer.Instance.playerOtherListData.GetPlayerCommonInfo(m_nPlayerID);
                    if (commonInfo != null)
                    {
                        return commonInfo.playerData.GetPlayerAttrInt(GameData.PlayerAttrID.TEAM_RUMEFIGHT);
                    }
                }
            }


            return 0;
        }
        /// <summary>
        /// 返回计算的总战力
        /// </summary>
        /// <returns></returns>
        public int GetMasterFight()
        {
            // Returns the FIGHT value that CalucateTotalFight last wrote, cut to an int, or 0 if
            // it has never run.
            if (m_DicAttr.ContainsKey((int)AttrID.FIGHT))
                return (int)m_DicAttr[(int)AttrID.FIGHT];

            return 0;
        }

        /// <summary>
        /// 返回计算的单个战力
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public int GetBattleFight(int idx)
        {
            // Adds the master fight to the fight of the unit at matrix position idx. For example,
            // a master fight of 1200 plus a unit fight of 3400 gives 4600. For another player with
            // no cached common info, the result is 0 rather than the master fight alone.
            int hp = GetMasterFight();
            if (m_nPlayerID == dataPlayer.m_nPlayerID)
            {
                HeroModel model = ModelLayer.Instance.heroModel;
                hp += model.GetAttrValueInt(model.GetBuddyGuidByMatrixPos(GameData.MatrixType.ATTACK, idx), GameData.AttrID.FIGHT);
            }
            else
            {
                PlayerCommonInfo commonInfo = ModelLayer.Instance.playerOtherListData.GetPlayerCommonInfo(m_nPlayerID);
                if (commonInfo != null)
                {
                    int fight = commonInfo.MatrixData.GetAttrValue(idx, AttrID.FIGHT);
                    hp += fight;
                }
                else
                {
                    //战力计算数据不在时，暂时干脆返回0
                    hp = 0;
                }
            }
            return hp;
        }

        //根据部位和槽子索引，返回所装的符石
        public MasterStoneData GetStoneData(int equipPos, int slotIndex)
        {
            // The loop returns list[slotIndex] only when slotIndex is within 0 to Count - 1. Any
            // other index, or a position with no stones, gives null, and a padding slot also
            // returns null.
            if (m_DicMasterStones.ContainsKey(equipPos))
            {
                List<MasterStoneData> list = m_DicMasterStones[equipPos];
                for (int i = 0; i < list.Count; i++)
                {
                    if (i == slotIndex)
                        return list[i];

                }
            }
            return null;
        }

        /// <summary>
        /// 根据部位和symbolId返回所装的符石
        /// </summary>
        public MasterStoneData GetStoneDataByPos(int equipPos, int templateid)
        {
            // Only the entry for equipPos is examined. Within it, the first non-null stone whose
            // item id equals templateid is returned, so two identical stones at one position
            // always resolve to the lower slot.
            Dictionary<int, List<MasterStoneData>>.Enumerator it = m_DicMasterStones.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Key != equipPos)
                    continue;
                for (int i = 0; i < it.Current.Value.Count; i++)
                {
                    if (it.Current.Value[i] == null)
                        continue;
                    if (it.Current.Value[i].m_nItemID == templateid)
                        return it.Current.Value[i];
                }
            }

            return null;
        }

 

        /// <summary>
        /// Counts stones across all positions whose template level is at or above the given level,
        /// skipping null lists and padding slots.
        /// </summary>
        public int GetStoneCountByLevel(int level)
        {
            int count = 0;
            Dictionary<int, List<MasterStoneData>>.Enumerator it = m_DicMasterStones.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Value == null)
                    continue;
                for (int i = 0; i < it.Current.Value.Count; i++)
                {
                    MasterStoneData stone = it.Current.Value[i];
                    if (stone == null)
                        continue;
                    if (stone.m_Template.nLevel >= level)
                        count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Counts equipment at or above the given quality. Null entries are skipped here, unlike in
        /// GetEquipDataByTemplateId.
        /// </summary>
        public int GetEquipCountByQuality(int quality)
        {
            int count = 0;
            Dictionary<int, MasterEquipData>.Enumerator it = m_DicMasterEquips.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Value == null)
                    continue;
                if (it.Current.Value.m_nQuality >= quality)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// 通过guid获取装备之外的饰品
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public MasterJewelryData GetKarmaShelfDataByGuid(long guid)
        {
            // Scans shelf slots for a matching jewelry guid and skips empty slots.
            // UpdateKarmaShelf uses this to reuse an existing data object instead of creating a
            // new one.
            Dictionary<int, MasterJewelryData>.Enumerator it = m_DictKarmaShelf.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Value != null && it.Current.Value.guid == guid)
                    return it.Current.Value;
            }

            return null;
        }

        /// <summary>
        /// 通过TemplateId获取装备之外的饰品
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public MasterJewelryData GetJewelryDataByTemplateId(int id)
        {
            // Matches on the template item id over the worn slots. Because the match is by
            // template rather than guid, two worn pieces sharing a template would both resolve to
            // the first one found.
            Dictionary<int, MasterJewelryData>.Enumerator it = m_DictMasterJewelry.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Value != null && it.Current.Value.m_Template.nItemID == id)
                    return it.Current.Value;
            }

            return null;
        }
        //通过TemplateId获取装备
        public MasterEquipData GetEquipDataByTemplateId(int id)
        {
            // Matches on the template ID and returns the first equipment found. Values are
            // dereferenced without a null check.
            Dictionary<int, MasterEquipData>.Enumerator it = m_DicMasterEquips.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Value.m_Template.ID == id)
                    return it.Current.Value;
            }

            return null;
        }
        //通过equipPos装备
        public MasterEquipData GetEquipDataByEquipPos(int pos)
        {
            // Returns null when no equipment is stored at the position.
            if (m_DicMasterEquips.ContainsKey(pos))
                return m_DicMasterEquips[pos];
            return null;
        }

        //通过装备星级物品S获取淬星装备基础数据（自动添加需要）
        public MasterStarData GetAddStarDataByPos(int equipPos, int curStarLevel)
        {
            // Finds the star data whose EquipPos field matches, scanning values rather than using
            // the dictionary key. curStarLevel does not affect the result.
            Dictionary<int, MasterStarData>.Enumerator it = m_DicMasterEquipStar.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Value.EquipPos == equipPos)
                    return it.Current.Value;
            }
            return null;
        }

        #region 玩家属性变化通知
        /// <summary>
        /// 玩家数据更新，刷新当前玩家战斗属性
        /// 后面如果只加载部分玩家属性的话，可能会改动
        /// </summary>
        public void UpdatePlayerData(PlayerData data)
        {
            // Passes only the battle property list on. No FIGHT recompute or attribute message
            // follows.
            UpdateBattlePropFromServer(data.player_prop);
        }

        /// <summary>
        /// 服务器数据效验(从服务器获取)
        /// </summary>
        private void UpdateBattlePropFromServer(PlayerBattleProp player_prop)
        {
            // Each server property overwrites the stored total for its id with the converted
            // server value. Later subtract-and-add updates then work from that server-provided
            // base instead of a locally built sum. A null wrapper or list leaves everything
            // unchanged.
            if (player_prop == null || player_prop.prop_list == null)
                return;
            int count = player_prop.prop_list.Count;
            for (int i = 0; i < count; i++)
            {
                m_DicAttr[player_prop.prop_list[i].id] = attrData.GetRealValueByAttrID(player_prop.prop_list[i].id, (double)player_prop.prop_list[i].value);
            }
        }
        #endregion

        #region 匠人装备、符石变化通知
        /// <summary>
        /// If a stone with this template already sits at this position, only its bCompose flag
        /// changes and no attribute changes are made. Otherwise a new stone object is built, the
        /// previous stone in slot stoneIdx is subtracted, the new one is placed in both the stone
        /// cache and the equipment's m_DicStone, and its attributes are added. Changed ids are
        /// collected into _changedAttr.
        /// </summary>
        void UpdateOneStone(int pos, int stone, int stoneIdx, bool bCompose, ref List<int> _changedAttr)
        {
            MasterStoneData existdata = GetStoneDataByPos(pos, stone);
            if (existdata != null)
                existdata.bCompose = bCompose;
            if (existdata == null)
            {
                MasterStoneData.AddData(pos, stone, out existdata);
                if (existdata != null)
                {
                    existdata.bCompose = bCompose;
                    //更新缓存表数据，如果已经有了，把老的删除
                    if (m_DicMasterStones.ContainsKey(existdata.EquipPos) && m_DicMasterStones[existdata.EquipPos] != null
                        && m_DicMasterStones[existdata.EquipPos].Count > stoneIdx && m_DicMasterStones[existdata.EquipPos][stoneIdx] != null)
                    {
                        // Removes the old stone's share from both the stone subtotal and the grand
                        // total before the slot is overwritten. Without this step, replacing a
                        // stone would leave the old bonus in place.
                        Dictionary<int, int>.Enumerator itOldStone = m_DicMasterStones[existdata.EquipPos][stoneIdx].m_DicAttr.GetEnumerator();
                        while (itOldStone.MoveNext())
                        {
                            if (!_changedAttr.Contains(itOldStone.Current.Key))
                                _changedAttr.Add(itOldStone.Current.Key);
                            if (m_DicStoneAttr.ContainsKey(itOldStone.Current.Key))
                                m_DicStoneAttr[itOldStone.Current.Key] -= itOldStone.Current.Value;
                            if (m_DicAttr.ContainsKey(itOldStone.Current.Key))
                                m_DicAttr[itOldStone.Current.Key] -= itOldStone.Current.Value;
                        }
                    }

                    //添加子符石
                    if (!m_DicMasterStones.ContainsKey(existdata.EquipPos))
                        m_DicMasterStones[existdata.EquipPos] = new List<MasterStoneData>();
                    // Short lists are padded with null so the stone lands at its exact index. For
                    // example, with a Count of 1 and a stoneIdx of 3, nulls go into slots 1 and 2
                    // and the stone into slot 3.
                    if (m_DicMasterStones[existdata.EquipPos].Count > stoneIdx)
                        m_DicMasterStones[existdata.EquipPos][stoneIdx] = existdata;
                    else
                    {
                        for (int i = m_DicMasterStones[existdata.EquipPos].Count; i < stoneIdx; i++)
                            m_DicMasterStones[existdata.EquipPos].Add(null);
                        m_DicMasterStones[existdata.EquipPos].Add(existdata);
                    }

                    // Mirrors the same slot layout into the equipment's own stone list, with the
                    // same null padding. This happens only when equipment already occupies the
                    // position.
                    if (m_DicMasterEquips.ContainsKey(existdata.EquipPos))
                    {
                        if (m_DicMasterEquips[existdata.EquipPos].m_DicStone.Count > stoneIdx)
                            m_DicMasterEquips[existdata.EquipPos].m_DicStone[stoneIdx] = existdata;
                        else
                        {
                            for (int i = m_DicMasterEquips[existdata.EquipPos].m_DicStone.Count; i < stoneIdx; i++)
                                m_DicMasterEquips[existdata.EquipPos].m_DicStone.Add(null);
                            m_DicMasterEquips[existdata.EquipPos].m_DicStone.Add(existdata);
                        }
                    }

                    // Adds the new stone's attributes to both the stone subtotal and the grand
                    // total. Missing ids are created with the stone's value.
                    Dictionary<int, int>.Enumerator it = existdata.m_DicAttr.GetEnumerator();
                    while (it.MoveNext())
                    {
                        if (!_changedAttr.Contains(it.Current.Key))
                            _changedAttr.Add(it.Current.Key);
                        if (m_DicStoneAttr.ContainsKey(it.Current.Key))
                            m_DicStoneAttr[it.Current.Key] += it.Current.Value;
                        else
                            m_DicStoneAttr[it.Current.Key] = it.Current.Value;

                        if (m_DicAttr.ContainsKey(it.Current.Key))
                            m_DicAttr[it.Current.Key] += it.Current.Value;
                        else
                            m_DicAttr[it.Current.Key] = it.Current.Value;
                    }
                }
            }
        }
        #endregion

        #region 圣物通知

        /// <summary>
        /// Stores the caller's list reference as is, null included, so later changes the caller
        /// makes to that list show up here.
        /// </summary>
        public void UpdateHalidom(List<MasterHalidomInfo> list)
        {
            m_halidomList = list;
        }

        /// <summary>
        /// Replaces every entry whose template_id matches. An info whose template is not already
        /// listed is not added.
        /// </summary>
        public void SetHalidominfo(MasterHalidomInfo info)
        {
            if (m_halidomList == null)
                return;
            for (int i = 0; i < m_halidomList.Count; i++)
            {
                if (m_halidomList[i].template_id == info.template_id)
                    m_halidomList[i] = info;
            }
        }

        public List<MasterHalidomInfo> GetHalidomList()
        {
            return m_halidomList;
        }

        /// <summary>
        /// Returns the first entry with the given template_id, or null when none matches or the
        /// list is null.
        /// </summary>
        public MasterHalidomInfo GetHalidomInfo(int halidomID)
        {
            if (m_halidomList == null)
                return null;
            for (int i = 0; i < m_halidomList.Count; i++)
            {
                if (m_halidomList[i].template_id == halidomID)
                    return m_halidomList[i];
            }
            return null;
        }

        #endregion

        #region 符石信息变化通知
        /// <summary>
        /// 当用户界面上符石发生变化时，刷新属性(单个更新)
        /// </summary>
        public void UpdateStone(MasterStoneInfo masterStone)
        {
            // The packed pos splits into an equipment position and a zero-based slot. For example,
            // a pos of 23 gives equipment position 23 / 10 = 2 and slot 23 % 10 - 1 = 2.
            // can_upgrade becomes the stone's bCompose flag.
            m_changedAttr.Clear();
            UpdateOneStone(masterStone.pos / 10, masterStone.stone, masterStone.pos % 10 - 1, masterStone.can_upgrade, ref m_changedAttr);
            CalucateTotalFight();

            AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterAttriChange, m_changedAttr);
        }

        /// <summary>
        /// 当用户界面上符石发生变化时，刷新属性
        /// </summary>
        public void UpdateStone(List<MasterStoneInfo> masterStones)
        {
            // A null or empty list returns without recomputing fight or sending a message.
            // Otherwise every stone is applied first, then FIGHT is recomputed once and a single
            // message carries all changed ids.
            if (masterStones == null || masterStones.Count == 0)
                return;
            m_changedAttr.Clear();
            for (int i = 0; i < masterStones.Count; i++)
            {
                UpdateOneStone(masterStones[i].pos / 10, masterStones[i].stone, masterStones[i].pos % 10 - 1, masterStones[i].can_upgrade, ref m_changedAttr);
            }
            CalucateTotalFight();

            AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterAttriChange, m_changedAttr);
        }
        #endregion

        #region 更新锻造的内容
        public void UpdateForegeInfo(List<ForgeSlotInfo> infos)
        {
            // The map is cleared even when infos is null, which empties it. Entries sharing a pos
            // keep the last one in the list.
            m_ForgeSlotInfo.Clear();
            if (infos != null)
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    m_ForgeSlotInfo[infos[i].pos] = infos[i];
                }
            }
        }
        #endregion

        #region 提升战斗力到Control界面
        //刷新匠人分页、匠人铸魂、匠人战力、精准属性等战力显示
        public void RefreshEntityAttrComp()
        {
            // Reports every base property id as changed so listeners redraw all master attribute
            // displays. This happens once, then is skipped until Clear sets bRefreshAttrComp back
            // to true.
            if (!bRefreshAttrComp)
                return;

            m_changedAttr.Clear();
            for (int i = 0; i < AttributeProp.BaseProperties.Length; i++)
            {
                m_changedAttr.Add((int)AttributeProp.BaseProperties[i]);
            }

            AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterAttriChange, m_changedAttr);

            bRefreshAttrComp = false;
        }

        #endregion

        //检测是否有可用的炼化槽
        public bool IsKarmaShelf()
        {
            // Returns true only when two conditions hold. The bag must hold at least one jewelry
            // piece in Decompose status. At least one shelf slot must also be empty and open,
            // which needs both the karma-shelf system and the system id shifted by the slot key to
            // be open, so slot 3 checks MASTER_KARMASHELF_SYSTEM_ID + 3.
            bool isKarmaShelf = false;
            //获取背包中的饰品
            Dictionary<long, MasterJewelryData>.Enumerator it = bagModel.dictJewelry.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Value.nStatus == (int)MasterEquipStatus.cEquipStatus_Decompose)
                {
                    isKarmaShelf = true;
                    break;
                }
            }
            bool isEmptyShelf = false;
            Dictionary<int, MasterJewelryData>.Enumerator itt = m_DictKarmaShelf.GetEnumerator();
            while (itt.MoveNext())
            {
                if (systemData.IsSystemOpen((int)MsgIDDefine.MASTER_KARMASHELF_SYSTEM_ID) && itt.Current.Value == null && (systemData.IsSystemOpen((int)MsgIDDefine.MASTER_KARMASHELF_SYSTEM_ID + itt.Current.Key)))//验证位置是否开启
                {
                    isEmptyShelf = true;
                    break;
                }
            }
            return isEmptyShelf && isKarmaShelf;
        }

        #region 饰品（包括炼化槽，已装备，未炫耀）
        //只更新饰品一药分属性
        public void UpdateJewelryYFInfo(MasterJewelryData jewelryData)
        {
            // Recomputes which YF entries of one jewelry piece are active. It looks at the worn
            // jewelry list plus the non-empty karma-shelf slots, then asks the piece to refresh
            // its own attributes and fight. The totals in m_DicAttr are not touched here.
            if (jewelryData == null) return;
            //获取佩戴好的
            List<int> templateIdList = new List<int>();
            for (int i = 0; i < m_MasterJewelrylist.Count; i++)
            {
                templateIdList.Add(m_MasterJewelrylist[i].m_nItemID);
            }

            List<MasterJewelryData> karmaShelfList = new List<MasterJewelryData>();
            Dictionary<int, MasterJewelryData>.Enumerator it = m_DictKarmaShelf.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Value != null)
                {
                    templateIdList.Add(it.Current.Value.m_nItemID);
                    karmaShelfList.Add(it.Current.Value);
                }
            }

            #region 激活属性
            // count and activeYfFlag are reset for each YF entry. The entry at index i writes
            // bYfActiveList[i], so that list is expected to be at least as long as yfList.
            int count = 0;
            bool activeYfFlag = true;
            List<GameData.JewelryYF> yfList = jewelryData.m_JewelryYFData.jewelryList;
            for (int i = 0; i < yfList.Count; i++)
            {
                count = 0;
                activeYfFlag = true;
                switch (yfList[i].nTypeYF)
                {
                    // Counts worn and shelved pieces with the same quality as this piece,
                    // including the piece itself if it is in those collections. For example, if
                    // the rule needs 3 and two worn pieces plus one shelved piece share the
                    // quality, the entry becomes active.
                    case TypeYF.JewelryYFQuality:
                        for (int j = 0; j < m_MasterJewelrylist.Count; j++)
                        {
                            if (jewelryData.m_nQuality == m_MasterJewelrylist[j].m_nQuality)
                            {
                                count++;
                            }
                        }
                        for (int j = 0; j < karmaShelfList.Count; j++)
                        {
                            if (jewelryData.m_nQuality == karmaShelfList[j].m_nQuality)
                            {
                                count++;
                            }
                        }
                        jewelryData.bYfActiveList[i] = (count >= yfList[i].nCount);
                        break;
                    // Counts worn and shelved pieces that share this piece's suit id against the
                    // entry's required count.
                    case TypeYF.JewelryYFSuit:
                        for (int j = 0; j < m_MasterJewelrylist.Count; j++)
                        {
                            if (jewelryData.m_Template.nSuitID == m_MasterJewelrylist[j].m_Template.nSuitID)
                            {
                                count++;
                            }
                        }
                        for (int j = 0; j < karmaShelfList.Count; j++)
                        {
                            if (jewelryData.m_Template.nSuitID == karmaShelfList[j].m_Template.nSuitID)
                            {
                                count++;
                            }
                        }
                        jewelryData.bYfActiveList[i] = (count >= yfList[i].nCount);
                        break;
                    // Active only when every item id listed by the entry appears among the worn or
                    // shelved template ids. An empty id list therefore counts as active.
                    case TypeYF.JewelryYFList:
                        for (int j = 0; j < yfList[i].itemIDList.Count; j++)
                        {
                            if (!templateIdList.Contains(yfList[i].itemIDList[j]))
                            {
                                activeYfFlag = false;
                                break;
                            }
                        }
                        jewelryData.bYfActiveList[i] = activeYfFlag;
                        break;
                }
            }
            jewelryData.UpdateJewelryAttrAndFight();
            #endregion
        }

        //清除饰品一药分属性
        public void ClearJewelryYFInfo(MasterJewelryData jewelryData)
        {
            // Turns off every active YF entry and asks the piece to recompute only when at least
            // one entry actually changed.
            bool updateFlag = false;
            List<GameData.JewelryYF> yfList = jewelryData.m_JewelryYFData.jewelryList;
            for (int i = 0; i < yfList.Count; i++)
            {
                if (jewelryData.bYfActiveList[i])
                {
                    jewelryData.bYfActiveList[i] = false;
                    updateFlag = true;
                }
            }
            if (updateFlag)
            {
                jewelryData.UpdateJewelryAttrAndFight();
            }
        }

        /// <summary>
        /// Replaces the jewelry in the template's position. It subtracts the current occupant's
        /// attributes, creates or refreshes the cached data, stores it at its nJewelryPos and adds
        /// its attributes to the jewelry subtotal and the grand total, then recomputes fight and
        /// reports the changed ids.
        /// </summary>
        public void UpdateJewelry(JewelryInfo info)
        {
            if (info == null)
                return;
            m_changedAttr.Clear();
            MasterJewelryData cacheData = GetJewelryDataByTemplateId(info.template_id);
            EquipTemplateData equipTempData = GameData.DataLayer.Instance.equipTplData;
            GameData.MasterJewelryTemplate masterJewelryTemp = equipTempData.GetMasterJewelryTemplateByItemID(info.template_id);
            if (masterJewelryTemp != null)
            {
                // The old occupant is found through the template of the incoming id. If the
                // template lookup fails, nothing is subtracted, yet the new data may still be
                // stored and added below.
                if (m_DictMasterJewelry.ContainsKey(masterJewelryTemp.nJewelryPos) && m_DictMasterJewelry[masterJewelryTemp.nJewelryPos] != null)
                {
                    Dictionary<int, double>.Enumerator itOld = m_DictMasterJewelry[masterJewelryTemp.nJewelryPos].m_DicAttr.GetEnumerator();
                    while (itOld.MoveNext())
                    {
                        if (!m_changedAttr.Contains(itOld.Current.Key))
                            m_changedAttr.Add(itOld.Current.Key);
                        if (m_DicJewelryAttr.ContainsKey(itOld.Current.Key))
                            m_DicJewelryAttr[itOld.Current.Key] -= itOld.Current.Value;
                        if (m_DicAttr.ContainsKey(itOld.Current.Key))
                            m_DicAttr[itOld.Current.Key] -= itOld.Current.Value;
                    }
                }
            }

            // Refreshes an existing object in place when this template is already worn, otherwise
            // builds a new one. AddData may produce null, in which case the slot is left as it is.
            if (cacheData == null)
                MasterJewelryData.AddData(info, out cacheData); //自动添加需要的装备基础数据	
            else
                cacheData.UpdateJewelryData(info);

            if (cacheData != null)
            {
                m_DictMasterJewelry[cacheData.m_Template.nJewelryPos] = cacheData;
                Dictionary<int, double>.Enumerator it = m_DictMasterJewelry[cacheData.m_Template.nJewelryPos].m_DicAttr.GetEnumerator();
                while (it.MoveNext())
                {
                    if (!m_changedAttr.Contains(it.Current.Key))
                        m_changedAttr.Add(it.Current.Key);

                    if (m_DicJewelryAttr.ContainsKey(it.Current.Key))
                        m_DicJewelryAttr[it.Current.Key] += it.Current.Value;
                    else
                        m_DicJewelryAttr[it.Current.Key] = it.Current.Value;

                    if (m_DicAttr.ContainsKey(it.Current.Key))
                        m_DicAttr[it.Current.Key] += it.Current.Value;
                    else
                        m_DicAttr[it.Current.Key] = it.Current.Value;
                }
            }

            CalucateTotalFight();
            AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterAttriChange, m_changedAttr);
        }

        /// <summary>
        /// Places each piece into the slot given by status % 100, so a status of 104 goes to slot
        /// 4. An existing object with the same guid is refreshed and reused. No attribute totals,
        /// fight or messages change, and slots absent from the list keep their previous contents.
        /// </summary>
        public void UpdateKarmaShelf(List<JewelryInfo> list)
        {
            if (list == null || list.Count <= 0)
                return;
            for (int i = 0; i < list.Count; i++)
            {
                MasterJewelryData cacheData = GetKarmaShelfDataByGuid(list[i].jewelry_guid);
                if (cacheData == null)
                    MasterJewelryData.AddData(list[i], out cacheData); //自动添加需要的装备基础数据	
                else
                    cacheData.UpdateJewelryData(list[i]);

                m_DictKarmaShelf[list[i].status % 100] = cacheData;
            }
        }

        /// <summary>
        /// For every piece, the current occupant of its position is subtracted and the cached data
        /// is stored. New attributes are added back only when this model belongs to another player.
        /// For the local player the totals lose the jewelry share here, and UpdateMaterJewelryAttr
        /// is the method that adds worn jewelry back.
        /// </summary>
        public void UpdateJewelry(List<JewelryInfo> masterJewelryList)
        {
            if (masterJewelryList == null || masterJewelryList.Count == 0)
                return;
            m_changedAttr.Clear();
            MasterJewelryData cacheData;
            EquipTemplateData equipTempData = GameData.DataLayer.Instance.equipTplData;
            for (int i = 0; i < masterJewelryList.Count; i++)
            {
                cacheData = GetJewelryDataByTemplateId(masterJewelryList[i].template_id);
                GameData.MasterJewelryTemplate masterJewelryTemp = equipTempData.GetMasterJewelryTemplateByItemID(masterJewelryList[i].template_id);
                if (masterJewelryTemp != null)
                {
                    if (m_DictMasterJewelry.ContainsKey(masterJewelryTemp.nJewelryPos) && m_DictMasterJewelry[masterJewelryTemp.nJewelryPos] != null)
                    {
                        Dictionary<int, double>.Enumerator itOld = m_DictMasterJewelry[masterJewelryTemp.nJewelryPos].m_DicAttr.GetEnumerator();
                        while (itOld.MoveNext())
                        {
                            if (!m_changedAttr.Contains(itOld.Current.Key))
                                m_changedAttr.Add(itOld.Current.Key);
                            if (m_DicJewelryAttr.ContainsKey(itOld.Current.Key))
                                m_DicJewelryAttr[itOld.Current.Key] -= itOld.Current.Value;
                            if (m_DicAttr.ContainsKey(itOld.Current.Key))
                                m_DicAttr[itOld.Current.Key] -= itOld.Current.Value;
                        }
                    }
                }

                if (cacheData == null)
                    MasterJewelryData.AddData(masterJewelryList[i], out cacheData); //自动添加需要的装备基础数据	
                else
                    cacheData.UpdateJewelryData(masterJewelryList[i]);

                if (cacheData != null)
                {
                    m_DictMasterJewelry[cacheData.m_Template.nJewelryPos] = cacheData;
                    if (m_nPlayerID != dataPlayer.m_nPlayerID)
                    {
                        Dictionary<int, double>.Enumerator it = m_DictMasterJewelry[cacheData.m_Template.nJewelryPos].m_DicAttr.GetEnumerator();
                        while (it.MoveNext())
                        {
                            if (!m_changedAttr.Contains(it.Current.Key))
                                m_changedAttr.Add(it.Current.Key);

                            if (m_DicJewelryAttr.ContainsKey(it.Current.Key))
                                m_DicJewelryAttr[it.Current.Key] += it.Current.Value;
                            else
                                m_DicJewelryAttr[it.Current.Key] = it.Current.Value;

                            if (m_DicAttr.ContainsKey(it.Current.Key))
                                m_DicAttr[it.Current.Key] += it.Current.Value;
                            else
                                m_DicAttr[it.Current.Key] = it.Current.Value;//饰品目前基础属性没有加成
                        }
                    }
                }
            }
            // Each worn piece recomputes its own attributes and fight before the master fight is
            // recomputed and the changed ids are sent.
            UpdateAllJewelryInfo();
            CalucateTotalFight();
            AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterAttriChange, m_changedAttr);
        }

        //刷新饰品属性一药分 只刷新我装备上那三个饰品
        public void UpdateAllJewelryInfo()
        {
            // Only pieces in worn slots are refreshed; shelved pieces are not.
            Dictionary<int, MasterJewelryData>.Enumerator it = m_DictMasterJewelry.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Value != null)
                {
                    it.Current.Value.UpdateJewelryAttrAndFight();
                }
            }
        }

        //清空饰品一药分属性
        public void ClearJewelryAttr()
        {
            // Removes the whole jewelry subtotal from the grand total, then empties the subtotal.
            // It neither recomputes FIGHT nor sends a message.
            Dictionary<int, double>.Enumerator it = m_DicJewelryAttr.GetEnumerator();
            while (it.MoveNext())
            {
                if (m_DicAttr.ContainsKey(it.Current.Key))
                    m_DicAttr[it.Current.Key] -= it.Current.Value;
            }
            m_DicJewelryAttr.Clear();
        }

        //佩戴上饰品后更新其内容,在提示界面评分中确认用
        public void UpdateMaterJewelryAttr()
        {
            // Adds the attributes of every worn piece to the jewelry subtotal and the grand total
            // without subtracting anything first. Running it twice with no removal in between,
            // such as ClearJewelryAttr, adds the same amounts twice.
            m_changedAttr.Clear();
            MasterJewelryData cacheData;
            EquipTemplateData equipTempData = GameData.DataLayer.Instance.equipTplData;
            for (int i = 0; i < m_MasterJewelrylist.Count; i++)
            {
                cacheData = GetJewelryDataByTemplateId(m_MasterJewelrylist[i].m_Template.nItemID);
                if (cacheData != null)
                {
                    Dictionary<int, double>.Enumerator it = m_DictMasterJewelry[cacheData.m_Template.nJewelryPos].m_DicAttr.GetEnumerator();
                    while (it.MoveNext())
                    {
                        if (!m_changedAttr.Contains(it.Current.Key))
                            m_changedAttr.Add(it.Current.Key);

                        if (m_DicJewelryAttr.ContainsKey(it.Current.Key))
                            m_DicJewelryAttr[it.Current.Key] += it.Current.Value;
                        else
                            m_DicJewelryAttr[it.Current.Key] = it.Current.Value;

                        if (m_DicAttr.ContainsKey(it.Current.Key))
                            m_DicAttr[it.Current.Key] += it.Current.Value;
                        else
                            m_DicAttr[it.Current.Key] = it.Current.Value;//饰品目前基础属性没有加成
                    }
                }
            }
            CalucateTotalFight();
            AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterAttriChange, m_changedAttr);
        }
        #endregion

        #region 战魂
        public void UpdateEquipFightSoulData(List<protocol.Item> soulList)
        {

        }
        /// <summary>
        /// 全部去下战魂属性
        /// </summary>
        public void UpdateAllFightSoul()
        {
            // Subtracts the whole fight-soul subtotal from the grand total, empties it, then
            // recomputes fight and reports the affected ids. Ids already missing from m_DicAttr
            // are still reported as changed.
            m_changedAttr.Clear();
            //重装属性，以前的属性先清掉，缓存表
            Dictionary<int, double>.Enumerator it = m_DicFightSoulAttr.GetEnumerator();
            while (it.MoveNext())
            {
                if (!m_changedAttr.Contains(it.Current.Key))
                    m_changedAttr.Add(it.Current.Key);
                if (m_DicAttr.ContainsKey(it.Current.Key))
                    m_DicAttr[it.Current.Key] -= it.Current.Value;
            }
            m_DicFightSoulAttr.Clear();

            CalucateTotalFight();
            AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterAttriChange, m_changedAttr);
        }
        public void UpdateFightSoul(MasterFightSoulsInfo masterFightSoulInfo)
        {
            if (masterFightSoulInfo == null)
                return;

            // The old list object is emptied before the reference moves to the server's list, so
            // anyone still holding the old list from GetPlayerFightSoulData now sees it empty. The
            // scheme being edited is not reset.
            m_masterFightSoulList.Clear();
            m_masterFightSoulList = masterFightSoulInfo.fight_soul_schemes;
            curUsedSpellListIndex = masterFightSoulInfo.enable_scheme_index;
        }
        #endregion

        #region 玩家个性化装饰（头像框，称号、自己拍摄照片, 封面）
        public void UpdatePlayerShow(protocol.MasterShowInfo showInfo)
        {
            // Stores the server object itself, which the title and head-frame getters read.
            curMasterShowInfo = showInfo;
        }

        public protocol.MasterShowInfo GetMasterShowInfo()
        {
            return curMasterShowInfo;
        }

        public int GetMasterDesignationId()
        {
            // Returns 0 when no show info has been received yet.
            return curMasterShowInfo == null ? 0 : curMasterShowInfo.title_id;
        }

        public int GetMasterHeadFrameId()
        {
            return curMasterShowInfo == null ? 0 : curMasterShowInfo.head_frame;
        }

        /// <summary>
        /// An id of 0 returns false with both strings empty. Otherwise the item row's m_nConvertID
        /// selects the title row, whose atlas and icon names are returned. A missing title row
        /// returns false with empty strings.
        /// </summary>
        public bool GetMasterDesignation(int designationId, out string stlas, out string icon)
        {
            stlas = "";
            icon = "";
            if (designationId != 0)
            {
                StrucCTblItem designationItem = tablemgr.Instance.g_oTblItem.Get(designationId);
                StrucCTblTitle designationData = tablemgr.Instance.g_oTblTitle.Get(designationItem.m_nConvertID);
                if (designationData != null)
                {
                    stlas = designationData.m_strAtlas;
                    icon = designationData.m_strIcon;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public string GetMasterHeadFrame()
        {
            return "";
        }



        #endregion

        #region 战魂方案(操作方案set与获取方案信息)
        public void UpdateFightSoulSchemeIndex(int index)
        {
            curUsedSpellListIndex = index;
        }

        public void UpdateFightSoulScheme(FightSoulScheme fightSoulScheme)
        {
            // Overwrites the scheme at the editing index, which falls back to the in-use index. An
            // index at or beyond the list's Count raises ArgumentOutOfRangeException from the list
            // indexer.
            int curOperationIndex = GetCurOperationSpellListIndex();
            m_masterFightSoulList[curOperationIndex] = fightSoulScheme;
        }

        /// <summary>
        /// True when the scheme at index has at least one hole holding a non-zero guid. An index
        /// past the end, or a scheme with no hole list, gives false.
        /// </summary>
        public bool GetSpellSchemeAssembly(int index)
        {
            List<FightSoulScheme> schemelist = GetPlayerFightSoulData();
            if (schemelist.Count <= index)
            {
                return false;
            }
            else
            {
                FightSoulScheme schemeInfo = schemelist[index];
                if (schemeInfo.scheme_holes_info != null)
                {
                    foreach (var item in schemeInfo.scheme_holes_info)
                    {
                        if (item.guid != 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 获取当前操作的方案信息
        /// </summary>
        public FightSoulScheme GetCurOperationSpellScheme()
        {
            // Returns null instead of throwing when the editing index is past the end of the
            // scheme list.
            List<FightSoulScheme> schemelist = GetPlayerFightSoulData();
            int index = GetCurOperationSpellListIndex();
            if (schemelist.Count > index)
            {
                return schemelist[index];
            }
            else
            {
                return null;
            }
        }

        public List<FightSoulScheme> GetPlayerFightSoulData()
        {
            return m_masterFightSoulList;
        }

        public int GetCurUsedSpellListIndex()
        {
            return curUsedSpellListIndex;
        }

        public int GetCurOperationSpellListIndex()
        {
            // The first read after startup, or after SetCurOperationSpellListIndex(-1), locks in
            // whatever scheme is in use at that moment.
            if (curOperationSpellListIndex == -1)
            {
                curOperationSpellListIndex = GetCurUsedSpellListIndex();
            }
            return curOperationSpellListIndex;
        }

        public void SetCurOperationSpellListIndex(int index)
        {
            curOperationSpellListIndex = index;
        }
        #endregion

        #region 装备信息变化通知
        /// <summary>
        /// 当用户界面上装备发生变化时，刷新属性(装备全部更新)
        /// </summary>
        public void UpdateEquip(MasterEquipInfo info)
        {
            // Replaces the equipment at the template's position. The old occupant's attributes
            // come off, the data is refreshed or created, and the new attributes go on. Fight is
            // recomputed and the changes are reported, then UpdateEquipStarByEquipUpgrade
            // refreshes the position's star share and sends its own report.
            if (info == null)
                return;
            m_changedAttr.Clear();
            // The lookup is by template id, so re-sending the same equipment refreshes the stored
            // object. Different equipment at the same position gets a new object.
            MasterEquipData existdata = GetEquipDataByTemplateId(info.template_id);

            EquipTemplateData equipTempData = GameData.DataLayer.Instance.equipTplData;
            GameData.MasterEquipTemplate masterEquipTemp = equipTempData.GetMasterEquipTemplateByItemID(info.template_id);
            if (masterEquipTemp != null)
            {
                if (m_DicMasterEquips.ContainsKey(masterEquipTemp.EquipPos) && m_DicMasterEquips[masterEquipTemp.EquipPos] != null)
                {
                    Dictionary<int, int>.Enumerator itOld = m_DicMasterEquips[masterEquipTemp.EquipPos].m_DicAttr.GetEnumerator();
                    while (itOld.MoveNext())
                    {
                        if (!m_changedAttr.Contains(itOld.Current.Key))
                            m_changedAttr.Add(itOld.Current.Key);
                        if (m_DicEquipAttr.ContainsKey(itOld.Current.Key))
                            m_DicEquipAttr[itOld.Current.Key] -= itOld.Current.Value;
                        if (m_DicAttr.ContainsKey(itOld.Current.Key))
                            m_DicAttr[itOld.Current.Key] -= itOld.Current.Value;
                    }
                }
            }

            // Only newly built equipment copies the stones already cached for its position,
            // padding nulls included, so stones inlaid before the equipment arrived show on it.
            // Refreshed equipment keeps its own stone list.
            if (existdata == null)
            {
                MasterEquipData.AddData(info, out existdata); //自动添加需要的装备基础数据	
                if (existdata != null)
                {
                    if (m_DicMasterStones.ContainsKey(existdata.m_Template.EquipPos))
                    {
                        List<MasterStoneData> listStone = m_DicMasterStones[existdata.m_Template.EquipPos];
                        if (listStone != null)
                        {
                            for (int i = 0; i < listStone.Count; i++)
                            {
                                existdata.m_DicStone.Add(listStone[i]);
                            }
                        }
                    }
                }
            }
            else
                existdata.UpdateData(info);

            if (existdata != null)
            {
                // The attributes added next are read from the stored object, which for a refreshed
                // object reflects the UpdateData call above.
                m_DicMasterEquips[existdata.m_Template.EquipPos] = existdata; //添加装备
                Dictionary<int, int>.Enumerator it = m_DicMasterEquips[existdata.m_Template.EquipPos].m_DicAttr.GetEnumerator();
                while (it.MoveNext())
                {
                    if (!m_changedAttr.Contains(it.Current.Key))
                        m_changedAttr.Add(it.Current.Key);

                    if (m_DicEquipAttr.ContainsKey(it.Current.Key))
                        m_DicEquipAttr[it.Current.Key] += it.Current.Value;
                    else
                        m_DicEquipAttr[it.Current.Key] = it.Current.Value;

                    if (m_DicAttr.ContainsKey(it.Current.Key))
                        m_DicAttr[it.Current.Key] += it.Current.Value;
                    else
                        m_DicAttr[it.Current.Key] = it.Current.Value;
                }
            }

            // UpdateEquipStarByEquipUpgrade runs after this dispatch and clears m_changedAttr at
            // its start, so it reports only the star attributes it touched.
            CalucateTotalFight();
            AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterAttriChange, m_changedAttr);

            UpdateEquipStarByEquipUpgrade(info);

        }

        /// <summary>
        /// 当用户界面上装备发生变化时，刷新属性
        /// </summary>
        public void UpdateEquip(List<MasterEquipInfo> masterEquips)
        {
            // Like the single-item overload, but every entry is applied before one fight recompute
            // and one message. New equipment here does not copy cached stones, is marked unlocked,
            // and no star refresh follows.
            if (masterEquips == null || masterEquips.Count == 0)
                return;
            m_changedAttr.Clear();
            MasterEquipData existdata;
            EquipTemplateData equipTempData = GameData.DataLayer.Instance.equipTplData;
            for (int i = 0; i < masterEquips.Count; i++)
            {
                existdata = GetEquipDataByTemplateId(masterEquips[i].template_id);
                GameData.MasterEquipTemplate masterEquipTemp = equipTempData.GetMasterEquipTemplateByItemID(masterEquips[i].template_id);
                if (masterEquipTemp != null)
                {
                    if (m_DicMasterEquips.ContainsKey(masterEquipTemp.EquipPos) && m_DicMasterEquips[masterEquipTemp.EquipPos] != null)
                    {
                        Dictionary<int, int>.Enumerator itOld = m_DicMasterEquips[masterEquipTemp.EquipPos].m_DicAttr.GetEnumerator();
                        while (itOld.MoveNext())
                        {
                            if (!m_changedAttr.Contains(itOld.Current.Key))
                                m_changedAttr.Add(itOld.Current.Key);
                            if (m_DicEquipAttr.ContainsKey(itOld.Current.Key))
                                m_DicEquipAttr[itOld.Current.Key] -= itOld.Current.Value;
                            if (m_DicAttr.ContainsKey(itOld.Current.Key))
                                m_DicAttr[itOld.Current.Key] -= itOld.Current.Value;
                        }
                    }
                }

                if (existdata == null)
                    MasterEquipData.AddData(masterEquips[i], out existdata); //自动添加需要的装备基础数据	
                else
                    existdata.UpdateData(masterEquips[i]);

                if (existdata != null)
                {
                    m_DicMasterEquips[existdata.m_Template.EquipPos] = existdata; //添加装备
                    // Marking the equipment unlocked matches the fact that its attributes are
                    // added right away. CheckEquipLock would otherwise add them a second time on
                    // unlock.
                    existdata.IsLock = false;
                    Dictionary<int, int>.Enumerator it = m_DicMasterEquips[existdata.m_Template.EquipPos].m_DicAttr.GetEnumerator();
                    while (it.MoveNext())
                    {
                        if (!m_changedAttr.Contains(it.Current.Key))
                            m_changedAttr.Add(it.Current.Key);

                        if (m_DicEquipAttr.ContainsKey(it.Current.Key))
                            m_DicEquipAttr[it.Current.Key] += it.Current.Value;
                        else
                            m_DicEquipAttr[it.Current.Key] = it.Current.Value;

                        if (m_DicAttr.ContainsKey(it.Current.Key))
                            m_DicAttr[it.Current.Key] += it.Current.Value;
                        else
                            m_DicAttr[it.Current.Key] = it.Current.Value;
                    }
                }
            }

            CalucateTotalFight();

            AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterAttriChange, m_changedAttr);
        }

        #endregion

        #region 装备淬星变化通知
        /// <summary>
        /// 当用户界面上装备淬星信息发生变化时，刷新属性（全部重刷）
        /// </summary>
        public void UpdateEquipStar(List<MasterEquipStarInfo> masterEquipsStar)
        {
            // For each server entry, the stored star data for its position, if any, has its
            // attributes subtracted. The entry is then refreshed, or built from the current and
            // next level templates, stored and added. After fight is recomputed and the message is
            // sent, any equipment still without star data receives level-0 star data.
            m_changedAttr.Clear();
            MasterStarData existdata;
            int pos = 0;
            int level = 0;
            int exp = 0;
            EquipTemplateData equipTempData = GameData.DataLayer.Instance.equipTplData;
            for (int i = 0; i < masterEquipsStar.Count; i++)
            {
                pos = masterEquipsStar[i].pos;
                level = masterEquipsStar[i].level;
                exp = masterEquipsStar[i].exp;
                existdata = GetAddStarDataByPos(pos, level);
                GameData.MasterEquipStarTemplate curMasterEquipTemp = equipTempData.GetCurStarLevelEquipInfo(level);
                if (existdata != null)
                {
                    if (m_DicMasterEquipStar.ContainsKey(existdata.EquipPos) && m_DicMasterEquipStar[existdata.EquipPos] != null)
                    {
                        Dictionary<int, int>.Enumerator itOld = m_DicMasterEquipStar[existdata.EquipPos].m_DicAttr.GetEnumerator();
                        while (itOld.MoveNext())
                        {
                            if (!m_changedAttr.Contains(itOld.Current.Key))
                                m_changedAttr.Add(itOld.Current.Key);

                            if (m_DicAttr.ContainsKey(itOld.Current.Key))
                                m_DicAttr[itOld.Current.Key] -= itOld.Current.Value;
                        }
                    }
                }

                // A missing template for the incoming level logs an error and returns. Entries
                // after it are skipped, and so are the fight recompute and the message.
                if (existdata == null)
                {
                    GameData.EquipTemplateData etd = GameData.DataLayer.Instance.equipTplData;
                    GameData.MasterEquipStarTemplate curLevelData = etd.GetCurStarLevelEquipInfo(level);
                    GameData.MasterEquipStarTemplate nextLevelData = etd.GetCurStarLevelEquipInfo(level + 1);
                    if (curLevelData == null)
                    {
                        LSLog.LogError("not find stone data by itemid:" + level);
                        return;
                    }
                    existdata = new MasterStarData();
                    existdata.masterModel = this;
                    existdata.EquipPos = pos;
                    existdata.starLevel = level;
                    existdata.exp = exp;
                    existdata.m_Template = curLevelData;
                    existdata.m_NextLevelTemplate = nextLevelData;
                    // Both calculations run on the new object before its m_DicAttr is read below,
                    // so the added amounts are the ones for this level.
                    existdata.CaculateStarCurAttr();
                    existdata.CaculateStarNextAttr();
                }
                else
                {
                    existdata.UpdateOneStarAttr(pos, level, exp);
                }

                // The star data is stored under its position and linked to the equipment at that
                // position, if any, so the equipment screens and m_DicMasterEquipStar share one
                // object.
                if (existdata != null)
                {
                    m_DicMasterEquipStar[existdata.EquipPos] = existdata; //添加装备星级信息
                    //如果装备存在就更新装备上的星级信息
                    if (m_DicMasterEquips.ContainsKey(existdata.EquipPos))
                    {
                        m_DicMasterEquips[existdata.EquipPos].m_starData = existdata;
                    }
                    Dictionary<int, int>.Enumerator it = existdata.m_DicAttr.GetEnumerator();
                    while (it.MoveNext())
                    {
                        if (!m_changedAttr.Contains(it.Current.Key))
                            m_changedAttr.Add(it.Current.Key);

                        if (m_DicAttr.ContainsKey(it.Current.Key))
                            m_DicAttr[it.Current.Key] += it.Current.Value;
                        else
                            m_DicAttr[it.Current.Key] = it.Current.Value;
                    }
                }
            }

            CalucateTotalFight();
            AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterAttriChange, m_changedAttr);
            //update master equip data startInfo
            Dictionary<int, MasterEquipData>.Enumerator itt = m_DicMasterEquips.GetEnumerator();
            //每当装备初始化添加的时候在查询米有星级信息的时候要添加上初始值的星级数据
            while (itt.MoveNext())
            {
                int _equipPos = itt.Current.Key;
                // Equipment with no star data gets a level-0 object built the same way. It is
                // attached only to the equipment: it is not put into m_DicMasterEquipStar, and its
                // attributes are not added to m_DicAttr.
                if (itt.Current.Value.m_starData == null)
                {
                    level = 0;
                    GameData.EquipTemplateData etd = GameData.DataLayer.Instance.equipTplData;
                    GameData.MasterEquipStarTemplate curLevelData = etd.GetCurStarLevelEquipInfo(level);
                    GameData.MasterEquipStarTemplate nextLevelData = etd.GetCurStarLevelEquipInfo(level + 1);
                    if (curLevelData == null)
                    {
                        LSLog.LogError("not find stone data by itemid:" + level);
                        return;
                    }
                    MasterStarData tempStarData = new MasterStarData();
                    tempStarData.masterModel = this;
                    tempStarData.EquipPos = _equipPos;
                    tempStarData.starLevel = 0;
                    tempStarData.exp = 0;
                    tempStarData.m_Template = curLevelData;
                    tempStarData.m_NextLevelTemplate = nextLevelData;
                    tempStarData.CaculateStarCurAttr();
                    tempStarData.CaculateStarNextAttr();
                    itt.Current.Value.m_starData = tempStarData;
                }
            }
        }




        /// <summary>
        /// 装备升级后单独更新已装备的星级属性
        /// </summary>
        public void UpdateEquipStarByEquipUpgrade(MasterEquipInfo info)
        {
            // After an equipment change, the stored star data for that position is recalculated.
            // Its old attributes come off, CaculateStarCurAttr and CaculateStarNextAttr rebuild
            // them, and the new attributes go back on. Nothing happens to the star share unless
            // equipment is stored at that position.
            if (info == null)
                return;
            m_changedAttr.Clear();

            EquipTemplateData equipTempData = GameData.DataLayer.Instance.equipTplData;
            GameData.MasterEquipTemplate masterEquipTemp = equipTempData.GetMasterEquipTemplateByItemID(info.template_id);
            if (masterEquipTemp != null)
            {
                int _equipPos = masterEquipTemp.EquipPos;

                if (m_DicMasterEquips.ContainsKey(_equipPos) && m_DicMasterEquips[_equipPos] != null)
                {

                    //已装备的 星级属性
                    if (m_DicMasterEquipStar.ContainsKey(_equipPos) && m_DicMasterEquipStar[_equipPos] != null)
                    {
                        MasterStarData _masterStarData = (MasterStarData)m_DicMasterEquipStar[_equipPos];

                        Dictionary<int, int>.Enumerator itOld = _masterStarData.m_DicAttr.GetEnumerator();
                        while (itOld.MoveNext())
                        {
                            if (!m_changedAttr.Contains(itOld.Current.Key))
                            {
                                m_changedAttr.Add(itOld.Current.Key);
                            }
                            if (m_DicAttr.ContainsKey(itOld.Current.Key))
                                m_DicAttr[itOld.Current.Key] -= itOld.Current.Value;
                        }

                        //重置属性
                        _masterStarData.CaculateStarCurAttr();
                        _masterStarData.CaculateStarNextAttr();

                        MasterEquipData equipData = m_DicMasterEquips[_equipPos];
                        equipData.m_starData = _masterStarData;

                        Dictionary<int, int>.Enumerator newMasterStarDataDic = _masterStarData.m_DicAttr.GetEnumerator();
                        while (newMasterStarDataDic.MoveNext())
                        {
                            if (!m_changedAttr.Contains(newMasterStarDataDic.Current.Key))
                                m_changedAttr.Add(newMasterStarDataDic.Current.Key);

                            if (m_DicAttr.ContainsKey(newMasterStarDataDic.Current.Key))
                                m_DicAttr[newMasterStarDataDic.Current.Key] += newMasterStarDataDic.Current.Value;
                            else
                                m_DicAttr[newMasterStarDataDic.Current.Key] = newMasterStarDataDic.Current.Value;
                        }
                    }
                    else //已装备的 淬星零级属性
                    {

                        // With no stored star data, fresh level-0 data with zero exp is attached
                        // to the equipment only. No attributes are added and m_DicMasterEquipStar
                        // stays unchanged.
                        MasterStarData tempStarData;
                        MasterStarData.AddData(_equipPos, 0, 0, out tempStarData); // position starLevel exp

                        MasterEquipData equipData = m_DicMasterEquips[_equipPos];
                        equipData.m_starData = tempStarData;

                    }
                }
            }

            CalucateTotalFight();
            AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterAttriChange, m_changedAttr);
        }


        /// <summary>
        /// 已装备增加装备淬星品质 单独更新装备星级属性
        /// </summary>
        public void UpdateEquipStarByEquipAddStar(MasterEquipStarInfo info)
        {
            // Subtracts the attributes of the star data stored under this position's key. It then
            // refreshes the object found by scanning for the same EquipPos, or builds one through
            // AddData, stores and links it, and adds its attributes before recomputing fight and
            // reporting.
            if (info == null)
                return;
            m_changedAttr.Clear();

            int pos = info.pos;
            int level = info.level;
            int exp = info.exp;

            MasterStarData existdata = GetAddStarDataByPos(pos, level);
            if (m_DicMasterEquipStar.ContainsKey(pos) && m_DicMasterEquipStar[pos] != null)
            {
                MasterStarData existMasterStarData = m_DicMasterEquipStar[pos];
                Dictionary<int, int>.Enumerator itOld = existMasterStarData.m_DicAttr.GetEnumerator();
                while (itOld.MoveNext())
                {
                    if (!m_changedAttr.Contains(itOld.Current.Key))
                    {
                        m_changedAttr.Add(itOld.Current.Key);
                    }
                    if (m_DicAttr.ContainsKey(itOld.Current.Key))
                        m_DicAttr[itOld.Current.Key] -= itOld.Current.Value;
                }
            }

            if (existdata == null)
            {
                MasterStarData.AddData(pos, level, exp, out existdata);
            }
            else
            {
                existdata.UpdateOneStarAttr(pos, level, exp); //存在则更新个数据
            }

            if (existdata != null)
            {
                //更新值
                m_DicMasterEquipStar[existdata.EquipPos] = existdata; //添加装备星级信息
                if (m_DicMasterEquips.ContainsKey(existdata.EquipPos))
                {
                    m_DicMasterEquips[existdata.EquipPos].m_starData = existdata; //更新已装备上的装备淬星信息
                }
                //增加属性
                Dictionary<int, int>.Enumerator it = existdata.m_DicAttr.GetEnumerator();
                while (it.MoveNext())
                {
                    if (!m_changedAttr.Contains(it.Current.Key))
                        m_changedAttr.Add(it.Current.Key);

                    if (m_DicAttr.ContainsKey(it.Current.Key))
                        m_DicAttr[it.Current.Key] += it.Current.Value;
                    else
                        m_DicAttr[it.Current.Key] = it.Current.Value;
                }
            }

            CalucateTotalFight();
            AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterAttriChange, m_changedAttr);
        }
        #endregion

        #region 孔位解锁
        /// <summary>
        /// 检测未解开的装备符石
        /// </summary>
        public void CheckEquipLock()
        {
            // Each equipment piece still flagged IsLock whose IsOpen now returns true is unlocked,
            // and its attributes are added to the equipment subtotal and the grand total. Pieces
            // still closed stay locked and add nothing. Fight is always recomputed and a message
            // is sent, even when nothing unlocked.
            GameData.EquipTemplateData etd = GameData.DataLayer.Instance.equipTplData;
            m_changedAttr.Clear();
            Dictionary<int, MasterEquipData>.Enumerator it = m_DicMasterEquips.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Value.IsLock)
                {
                    if (!it.Current.Value.IsOpen())
                        continue;
                    it.Current.Value.IsLock = false;
                    Dictionary<int, int>.Enumerator itt = it.Current.Value.m_DicAttr.GetEnumerator();
                    while (itt.MoveNext())
                    {
                        if (!m_changedAttr.Contains(itt.Current.Key))
                            m_changedAttr.Add(itt.Current.Key);

                        if (m_DicEquipAttr.ContainsKey(itt.Current.Key))
                            m_DicEquipAttr[itt.Current.Key] += itt.Current.Value;
                        else
                            m_DicEquipAttr[itt.Current.Key] = itt.Current.Value;

                        if (m_DicAttr.ContainsKey(itt.Current.Key))
                            m_DicAttr[itt.Current.Key] += itt.Current.Value;
                        else
                            m_DicAttr[itt.Current.Key] = itt.Current.Value;
                    }
                }
            }

            CalucateTotalFight();
            AttrChangeNotify.DispatchMsgUp<object>((int)DgMsgID.MasterAttriChange, m_changedAttr);
        }
        #endregion

        /// <summary>
        /// Only ids from HP through CONTROL_RESISTANCE with a positive total and a positive fight
        /// ratio count. The converted misc base value is removed before weighting, then v is cut to
        /// an int, multiplied by the ratio and cut again. For example, attack 1500 with base 500
        /// and ratio 2.5 adds (int)(1000 * 2.5) = 2500. The base is removed after the positivity
        /// test, so a total below its base lowers the fight.
        /// </summary>
        void CalucateTotalFight()
        {
            double v;
            GameData.AttrID attrId;
            int totalFight = 0;
            Dictionary<int, double>.Enumerator it = m_DicAttr.GetEnumerator();
            while (it.MoveNext())
            {
                attrId = (GameData.AttrID)it.Current.Key;
                if (attrId < GameData.AttrID.HP || attrId > GameData.AttrID.CONTROL_RESISTANCE)
                    continue;
                v = it.Current.Value;
                if (v <= 0)
                {
                    continue;
                }

                double type = attrData.GetEquipFightRatio(attrId);
                if (type <= 0)
                {
                    continue;
                }
                //匠人战力不包括匠人11个基础属性 策划要求
                if(miscData != null && miscData.MasterInitProperty.ContainsKey(it.Current.Key))
                    v -= attrData.GetRealValueByAttrID( it.Current.Key,(double)miscData.MasterInitProperty[it.Current.Key]);

                totalFight += (int)((int)v * type);
            }
            m_DicAttr[(int)GameData.AttrID.FIGHT] = totalFight;
        }

        #region private method
        /// <summary>
        /// This and the other cached properties look up their model once and keep the reference in
        /// the backing fields at the end of the class. Clear never resets those fields.
        /// </summary>
        private BagModelData bagModel
        {
            get
            {
                if (m_dataBagModel != null)
                    return m_dataBagModel;
                else
                    return m_dataBagModel = ModelLayer.Instance.bagModel;
            }
        }

        private PlayerModel dataPlayer
        {
            get
            {
                if (m_dataPlayer != null)
                    return m_dataPlayer;
                else
                    return m_dataPlayer = ModelLayer.Instance.playerModel;
            }
        }

        /// <summary>
        /// Not cached: the attribute conversion table is read from DataLayer on every access.
        /// </summary>
        private GameData.AttrExchangeData attrData
        {
            get
            {
                return GameData.DataLayer.Instance.attrExchangeData;
            }
        }

       
        /// <summary>
        /// Returns null while WorldManager.Instance() is null, even after a value has been cached.
        /// InitProperty and CalucateTotalFight then skip their base-property handling.
        /// </summary>
        private GameData.MiscData miscData
        {
            get
            {
                if (WorldManager.Instance() == null) return null;
                if (m_MiscData != null)
                    return m_MiscData;
                else
                    return m_MiscData = GameData.DataLayer.Instance.miscData;
            }
        }
        private SystemOpenModel systemData
        {
            get
            {
                return ModelLayer.Instance.systemOpenModel;
            }
        }

        private GameData.EquipTemplateData equipTemplateData
        {
            get
            {
                return GameData.DataLayer.Instance.equipTplData;
            }
        }
        
        private GameData.EntityTempData entityTempData
        {
            get
            {
                return GameData.DataLayer.Instance.entityTempData;
            }
        }

        private GameData.BuddyStarData buddyStarData
        {
            get
            {
                return GameData.DataLayer.Instance.buddyStartData;
            }
        }

        /// <summary>
        /// Public, and null while WorldManager.Instance() is null. Otherwise the guild template
        /// table is cached on first use.
        /// </summary>
        public GameData.GuildTemplateData guildTpModel
        {
            get
            {
                if (WorldManager.Instance() == null) return null;
                if (m_guildTpModel == null)
                {
                    return m_guildTpModel = GameData.DataLayer.Instance.guildTplData;
                }
                return m_guildTpModel;
            }
        }

        /// <summary>
        /// Backing fields for the lazily cached properties above. They are filled on first access
        /// and keep those references for the life of the model.
        /// </summary>
        private BagModelData m_dataBagModel = null;
        private PlayerModel m_dataPlayer = null;
        private GameData.MiscData m_MiscData = null;
        private GameData.GuildTemplateData m_guildTpModel;

        #endregion
    }
}
