/*
 * Holds the client's owned heroes and line-up state. Server messages flow through the Update and
 * Parse methods into m_dictAllOwnHero (guid to HeroAttr) and m_dictHeroGuid (template id to guid).
 * Queries then resolve a hero by guid, or by template id through that index. Battle slots keep
 * three BattlePosInfo entries each for matrix type 0 and for the other type. Initialize fills
 * those slots and must run before Clear or UpdateData(MatrixInfo, int), which call into them.
 * Assistance entries, new-hero marks and breakthrough task ids are kept in separate collections.
 * Clear does not reset these separate collections.
 */
using System;
using System.Collections.Generic;
using Lockstep.Math;
using GameData;
using libLockstep;
using protocol;
using Tableload;
using GFunc = Global.GlobalFunctionNew;



namespace GameModel
{
    public class HeroModel : ModelData
    {
        /// <summary>
        /// Owned heroes keyed by guid. Fight or prop updates can add placeholder entries whose
        /// templateId has not yet been read from attribute 2.
        /// </summary>
        private Dictionary<long, HeroAttr> m_dictAllOwnHero = new Dictionary<long, HeroAttr>();
        private Dictionary<long, bool> m_dictOwnMark = new Dictionary<long, bool>();
        /// <summary>
        /// Reverse index from template id to guid. It is written by both parse methods, so a later
        /// hero with the same template id replaces the earlier guid.
        /// </summary>
        private Dictionary<int, long> m_dictHeroGuid = new Dictionary<int, long>();

        private AttrExchangeData attrData { get { return DataLayer.Instance.attrExchangeData; } }
        private EntityTempData heroTempData { get { return DataLayer.Instance.entityTempData; } }

        public bool bFirst = true;
        /// <summary>
        /// Slot 0 is filled from the main matrix, 1 from the left and 2 from the right (see
        /// UpdateData(MatrixInfo, int)).
        /// </summary>
        private BattlePosInfo[] m_BattlePos_pve = new BattlePosInfo[3];
        private BattlePosInfo[] m_BattlePos_pvp = new BattlePosInfo[3];

        private List<AssistanceInfo> m_assists = new List<AssistanceInfo>();

        //buddy BreakTack
        private Dictionary<int, List<int>> m_BuddyBreakTaskDic = new Dictionary<int, List<int>>();
        
        /// <summary>
        /// The slot entries must exist before Clear calls Reset or UpdateData calls ParseData on
        /// them.
        /// </summary>
        public override bool Initialize()
        {
            m_BattlePos_pve[0] = new BattlePosInfo();
            m_BattlePos_pve[1] = new BattlePosInfo();
            m_BattlePos_pve[2] = new BattlePosInfo();

            m_BattlePos_pvp[0] = new BattlePosInfo();
            m_BattlePos_pvp[1] = new BattlePosInfo();
            m_BattlePos_pvp[2] = new BattlePosInfo();
            return base.Initialize();
        }

        /// <summary>
        /// Clears owned heroes, the template index and both slot sets, and sets bFirst back to
        /// true. New marks, the assistance list and break task data are left as they are.
        /// </summary>
        public override void Clear()
        {
            m_dictAllOwnHero.Clear();
            m_dictHeroGuid.Clear();

            for (int i = 0; i < m_BattlePos_pve.Length; i++)
            {
                m_BattlePos_pve[i].Reset();
            }

            for (int i = 0; i < m_BattlePos_pvp.Length; i++)
            {
                m_BattlePos_pvp[i].Reset();
            }
            bFirst = true;
            base.Clear();
        }

        /// <summary>
        /// Returns the pos of the assistance entry whose id matches the guid. It returns 6 when
        /// there is no match.
        /// </summary>
        public int GetSupportPos(long guid)
        {
            if (m_assists == null) return 6;
            for (int i = 0; i < m_assists.Count; i++)
            {
                if (m_assists[i].id == guid)
                    return m_assists[i].pos;
            }
            return 6;
        }

        
        /// <summary>
        /// Builds one item per owned hero, skipping heroes with no BuddyJH template row. The power
        /// lookup cannot miss, because the guid comes from the dictionary's own keys.
        /// </summary>
        public List<SupportHeroItem> GetAllSupportHero()
        {
            List<SupportHeroItem> supList = new List<SupportHeroItem>();
            if (m_dictAllOwnHero == null) return null;
            Dictionary<long, HeroAttr>.Enumerator em = m_dictAllOwnHero.GetEnumerator();
            while (em.MoveNext())
            {
                SupportHeroItem info = new SupportHeroItem();
                info.guid = em.Current.Key;
                info.templateid = em.Current.Value.templateId;
                BuddyJH temp = DataLayer.Instance.entityTempData.GetBuddyJhByTplID(info.templateid);
                if (temp == null)
                    continue;
                info.grade = (int)temp.grade;
                info.stars = GetAttrValueInt(info.templateid, GameData.AttrID.Star);
                info.pos = GetSupportPos(em.Current.Key);
                info.power = FindHeroByGuid(info.guid).fight;
                supList.Add(info);
            }

            em.Dispose();
            return supList;
        }

        public List<long> GetSupportHeroList()
        {
            // Sort order is grade ascending, then stars descending. Only the first five sorted
            // guids are kept. Fewer heroes leave trailing zeros: two heroes give [g1, g2, 0, 0,
            // 0].
            List<SupportHeroItem> list = GetAllSupportHero();
            List<long> defualtArr = new List<long>() {0, 0, 0, 0, 0 };//默认数组必须为5，大于5索引越界
            if (list == null) return defualtArr;
            list.Sort((a, b) => {
                int re = a.grade.CompareTo(b.grade);
                if (re == 0)
                    re = b.stars.CompareTo(a.stars);
                return re;
            });
            for (int i = 0; i < defualtArr.Count ; i++)
            {
                if(i< list.Count)
                    defualtArr[i] = list[i].guid;
            }
            return defualtArr;
        }

        /// <summary>
        /// Walks every displayable attribute in attrData.m_dictAttrAllShow and keeps those whose
        /// table type equals the requested type. The value comes from the hero's dictProp, not
        /// dictAttrDouble. An unknown hero or missing prop gives 0, because TryGetValue leaves the
        /// out value at 0.
        /// </summary>
        public List<AttrStructTemp> GetOneHeroAttrAll(long guid, AttrType type)
        {
            HeroAttr hero = FindHeroByGuid(guid);

            List<AttrStructTemp> listAttr = new List<AttrStructTemp>();

            foreach (KeyValuePair<int, AttrChange> pair in attrData.m_dictAttrAllShow)
            {
                long attrValue = 0;
                if (hero != null)
                    hero.dictProp.TryGetValue(pair.Key, out attrValue);
                AttrStructTemp attr = new AttrStructTemp();
                AttrChange change = pair.Value;

                if (change != null)
                {
                    attr.type = change.type;
                    attr.sort = change.sort;
                    attr.attrId = pair.Key;
                    attr.attrValue = attrValue;

                    if (attr.type == (int)type)
                    {
                        listAttr.Add(attr);
                    }
                }
                else
                {
                    LSLog.LogError(pair.Key.ToString() + ":该属性不在表中");
                }
            }
            // Ascending by the table's sort field (see AttrSort). List.Sort is not stable, so
            // equal sort values can come out in any order.
            listAttr.Sort(AttrSort);
            return listAttr;
        }

        public int AttrSort(AttrStructTemp a, AttrStructTemp b)
        {
            if (a.sort > b.sort)
            {
                return 1;
            }
            else if (a.sort < b.sort)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Returns false for unknown guids as well as for heroes marked not new.
        /// </summary>
        public bool IsNew(long guid)
        {
            if (m_dictOwnMark == null)
                return false;
            if (m_dictOwnMark.ContainsKey(guid))
                return m_dictOwnMark[guid];
            return false;
        }

        public void SetHeroIsNew(long guid, bool isNew = true)
        {
            if (m_dictOwnMark == null)
                m_dictOwnMark = new Dictionary<long, bool>();
            m_dictOwnMark[guid] = isNew;
        }


        /// <summary>
        /// 更新已拥有英雄属性
        /// </summary>
        /// <param name="data"></param>
        public void UpdateAllHeroBuddyInfo(List<BuddyInfo> data)
        {
            List<SkillDetailInfo> skillDetailList = new List<SkillDetailInfo>();
            for (int i = 0; i < data.Count; i++)
            {
                SetHeroIsNew(data[i].guid, data[i].is_new);
                UpdateData(data[i].buddy_attrs);
                UpdatePropData(data[i].buddy_props);
                UpdateOneFight(data[i].buddy_attrs.guid, data[i].buddy_fight);
                skillDetailList.Add(data[i].buddy_skills);
                SetBuddyBreakTask((int)data[i].template_id, data[i].breakthrough);
            }
            Global.Messenger.Broadcast<List<SkillDetailInfo>>(DgMsgID.BUDDY_SKILLLIST_MODIFY, skillDetailList);
        }

        /// <summary>
        /// A null breakthrough leaves any earlier task list for that template in place. The stored
        /// list is the message's own list object.
        /// </summary>
        public void SetBuddyBreakTask(int templateid, Breakthrough bh)
        {
            if (bh == null)
                return;
            m_BuddyBreakTaskDic[templateid] = bh.task_ids;
        }

        /// <summary>
        /// Returns null, not an empty list, for a template with no recorded breakthrough.
        /// </summary>
        public List<int> GetBuddyBreakTaskList(int templateid)
        {
            if(m_BuddyBreakTaskDic.ContainsKey(templateid))
                return m_BuddyBreakTaskDic[templateid];
            return null;
        }

        /// <summary>
        /// Creates a placeholder HeroAttr for unknown guids. Such entries are not added to
        /// m_dictHeroGuid until an attribute or prop update arrives.
        /// </summary>
        public void UpdateHeroFight(List<BuddyFight> buddy)
        {
            for (int i = 0; i < buddy.Count; i++)
            {
                HeroAttr p = FindHeroByGuid(buddy[i].guid);
                if (p == null)
                {
                    p = new HeroAttr();
                    p.guid = buddy[i].guid;
                    m_dictAllOwnHero[buddy[i].guid] = p;
                }
                p.fight = buddy[i].fight;
            }
        }

        public void UpdateListPropData(List<BuddyProp> data)
        {
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    UpdatePropData(data[i]);
                }
            }
        }

        public void UpdateData(List<BuddyAttribute> data)
        {
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    UpdateData(data[i]);
                }
            }
        }

        public void UpdateData(BuddyAttribute data)
        {
            if (data != null)
            {
                ParseHeroProfileItem(data);
            }
        }

        public void UpdatePropData(BuddyProp data)
        {
            if (data != null)
            {
                ParseHeroProp(data);
            }
        }

        /// <summary>
        /// Same create-if-missing rule as UpdateHeroFight, for a single hero.
        /// </summary>
        public void UpdateOneFight(long guid, int fight)
        {
            HeroAttr p = FindHeroByGuid(guid);
            if (p == null)
            {
                p = new HeroAttr();
                p.guid = guid;
                m_dictAllOwnHero[guid] = p;
            }
            p.fight = fight;
        }

        /// <summary>
        /// Replaces the hero's entire prop set, since dictProp is cleared first. The template id is
        /// taken from the existing HeroAttr, so it stays 0 for a hero seen here first.
        /// </summary>
        private void ParseHeroProp(BuddyProp buddy)
        {
            HeroAttr p = FindHeroByGuid(buddy.guid);
            if (p == null)
            {
                p = new HeroAttr();
                p.guid = buddy.guid;
                m_dictAllOwnHero[buddy.guid] = p;
            }
            int templateId = p.templateId;
            p.dictProp.Clear();
            for (int i = 0; i < buddy.props.Count; i++)
            {
                BuddyPropItem item = buddy.props[i];
                p.dictProp[item.id] = item.value;
            }
            p.templateId = templateId;
            m_dictHeroGuid[templateId] = buddy.guid;
        }

        /// <summary>
        /// Unlike ParseHeroProp, this merges attributes into dictAttrDouble without clearing it.
        /// The template id changes only when an id-2 item is present; the last such item wins.
        /// </summary>
        private void ParseHeroProfileItem(BuddyAttribute buddy)
        {
            HeroAttr p = FindHeroByGuid(buddy.guid);
            if (p == null)
            {
                p = new HeroAttr();
                p.guid = buddy.guid;
                m_dictAllOwnHero[buddy.guid] = p;
            }
            int templateId = p.templateId;
            int count = buddy.attrs.Count;
            for (int i = 0; i < count; i++)
            {
                BuddyAttrItem item = buddy.attrs[i];
                if (item == null)
                    continue;
                p.dictAttrDouble[item.id] = (double)item.value;
                //属性2为模板ID
                if (item.id == 2)
                {
                    templateId = (int)p.dictAttrDouble[item.id];
                }
            }
            p.templateId = templateId;
            m_dictHeroGuid[templateId] = buddy.guid;
        }

        /// <summary>
        /// Type 0 fills the PvE slots and type 1 the PvP slots. Any other type writes nothing but
        /// still sets bFirst to false.
        /// </summary>
        public void UpdateData(MatrixInfo data, int matrixType)
        {
            if (data == null)
                return;
            bFirst = false;
            if (matrixType == 0)
            {
                m_BattlePos_pve[0].ParseData(data.matrix_main);
                m_BattlePos_pve[1].ParseData(data.matrix_left);
                m_BattlePos_pve[2].ParseData(data.matrix_right);
            }
            else if (matrixType == 1)
            {
                m_BattlePos_pvp[0].ParseData(data.matrix_main);
                m_BattlePos_pvp[1].ParseData(data.matrix_left);
                m_BattlePos_pvp[2].ParseData(data.matrix_right);
            }
        }

        /// <summary>
        /// Keeps the caller's list object. Null is ignored, so the previous assistance list stays.
        /// </summary>
        public void UpdateAssistanceInfo(List<AssistanceInfo> infoList)
        {
            if (infoList != null)
            {
                m_assists = infoList;
            }            
        }

        public List<AssistanceInfo> GetAssist()
        {
            return m_assists;
        }

        /// <summary>
        /// Always returns false, so the State_Assistance branches in the state builders are never
        /// taken.
        /// </summary>
        public bool CheckIsAssistanceHero(MatrixType matrixType, long guid)
        {
            return false;
        }
        public bool IsOwnHero(int templateID)
        {
            if (m_dictHeroGuid == null)
                return false;
            return m_dictHeroGuid.ContainsKey(templateID);
        }

        /// <summary>
        /// Loops over displayable templates and gives each owned one a state. A hero on the field
        /// gets State_OnFight and its index in the current ATK line-up as pos. Unowned templates
        /// become State_NoRecruit with guid 0 and are added only when includeNoRecruit is true.
        /// selectID 0 keeps all templates; any other value keeps only that template.
        /// </summary>
        public List<HeroPosState> GetAllHeroStateList(MatrixType matrixType, bool needSort, bool includeNoRecruit,int selectID = 0)
        {
            List<HeroPosState> listState = new List<HeroPosState>();
            List<long> listGuidInPos = GetFightGuidListByType((int)matrixType);
            Dictionary<int, BuddyJH> dicDispalyTemplate = heroTempData.GetBuddyDisplayIdList(); //获取可上阵英雄的tempID才入阵型

            foreach (var item in dicDispalyTemplate)
            {

                int templateid = item.Value.templateid;
                if (m_dictHeroGuid.ContainsKey(templateid))//判断已拥有的英雄里是否有 该tempID（如 1501）
                {
                    HeroPosState state = new HeroPosState();
                    state.templateId = templateid;
                    state.guid = m_dictHeroGuid[templateid]; //tlempID拿到Guid

                    if (listGuidInPos.Contains(state.guid))
                    {
                        state.state = EHeroPosState.State_OnFight;
                        state.pos = listGuidInPos.IndexOf(state.guid);
                    }
                    else if (CheckIsAssistanceHero(matrixType, state.guid))
                    {
                        state.state = EHeroPosState.State_Assistance;
                    }
                    else
                    {
                        state.state = EHeroPosState.State_NoFight;
                    }
                    if (selectID == 0)
                        listState.Add(state);
                    else
                    {
                        if (selectID == state.templateId)
                            listState.Add(state);
                    }
                }
                else
                {
                    HeroPosState utate = new HeroPosState();
                    utate.templateId = templateid;
                    utate.guid = 0;
                    utate.state = EHeroPosState.State_NoRecruit;
                    if (includeNoRecruit)
                    {
                        if (selectID == 0)
                            listState.Add(utate);
                        else
                        {
                            if (selectID == utate.templateId)
                                listState.Add(utate);
                        }
                    }
                }

            }
            if (needSort)
            {
                listState.Sort(HeroStateSort);
            }


            return listState;
        }

        public string GetOwnerHeroCount()
        {
            // Produces "owned/displayable", for example "12/40" with 12 indexed templates out of
            // 40 display entries.
            string resultStr = m_dictHeroGuid.Count.ToString() + "/" + heroTempData.GetBuddyDisplayIdList().Count; //挂像的总数

            return resultStr;
        }


        public string GetCollectionHeroCount()
        {
            // The numerator is the number of collected buddies and the denominator is the number
            // of owned templates.
            string resultStr = ModelLayer.Instance.collectionModel.GetCollectionBuddy().buddies.Count + "/" + m_dictHeroGuid.Count;

            return resultStr;
        }

        /// <summary>
        /// Orders by state enum value ascending, then by fight descending, then by template grade
        /// descending. For example, two State_NoFight heroes with fights 1200 and 900 put 1200
        /// first. A guid with no HeroAttr counts as fight 0.
        /// </summary>
        private int HeroStateSort(HeroPosState a, HeroPosState b)
        {
            if (a.state < b.state)
            {
                return -1;
            }
            else if (a.state > b.state)
            {
                return 1;
            }
            else
            {

                HeroAttr hero1 = FindHeroByGuid(a.guid);
                HeroAttr hero2 = FindHeroByGuid(b.guid);
                int heroFight1 = 0;
                int heroFight2 = 0;

                if (hero1 != null)
                {
                    heroFight1 = hero1.fight;
                }

                if (hero2 != null)
                {
                    heroFight2 = hero2.fight;
                }

                if (heroFight1 < heroFight2)
                {
                    return 1;
                }
                else if (heroFight1 > heroFight2)
                {
                    return -1;
                }
                else
                {
                    BuddyJH heroInfoA = DataLayer.Instance.entityTempData.GetBuddyJhByTplID(a.templateId);
                    BuddyJH heroInfoB = DataLayer.Instance.entityTempData.GetBuddyJhByTplID(b.templateId);
                    if ((int)heroInfoA.grade < (int)heroInfoB.grade)
                    {
                        return 1;
                    }
                    else if ((int)heroInfoA.grade > (int)heroInfoB.grade)
                    {
                        return -1;
                    }
                    else
                        return 0;


                }
            }
        }

        /// <summary>
        /// Keyed by template id. Owned heroes that share a template id, for example two
        /// placeholders still at 0, keep the last one's state.
        /// </summary>
        public Dictionary<int, HeroPosState> GetAllOwnHeroState(MatrixType matrixType)
        {
            Dictionary<int, HeroPosState> heroDic = new Dictionary<int, HeroPosState>();
            // Positions come from the current ATK line-up, as in GetAllHeroStateList.
            List<long> listGuidInPos = GetFightGuidListByType((int)matrixType);
            foreach (KeyValuePair<long, HeroAttr> item in m_dictAllOwnHero)
            {
                HeroPosState state = new HeroPosState();
                state.guid = item.Value.guid;
                state.templateId = item.Value.templateId;
                if (listGuidInPos.Contains(item.Value.guid))
                {
                    state.state = EHeroPosState.State_OnFight;
                    state.pos = listGuidInPos.IndexOf(item.Value.guid);
                }
                else if (CheckIsAssistanceHero(matrixType, item.Value.guid))
                {
                    state.state = EHeroPosState.State_Assistance;
                }
                else
                {
                    state.state = EHeroPosState.State_NoFight;
                }
                heroDic[state.templateId] = state;
            }

            return heroDic;
        }

        /// <summary>
        /// Returns the live internal array, so changes made by callers affect the model. Type 0
        /// gives the PvE slots and any other value the PvP slots.
        /// </summary>
        public BattlePosInfo[] GetBattleAllInfoByMatrixType(int matrixType = 0)
        {
            if (matrixType == 0)
            {
                return m_BattlePos_pve;
            }
            else
            {
                return m_BattlePos_pvp;
            }
        }

        /// <summary>
        /// Net IDs of the ATK-group entities in the hero layout, in layout order. The states built
        /// above use this order as the pos value.
        /// </summary>
        public List<long> GetFightGuidListByType(int matrixtype)
        {
            List<long> list = new List<long>();
            List<LiteEntity> temp = ModelLayer.Instance.heroLayOut.GetLiteEntities(eGroupType.ATK);

            for (int i = 0; i < temp.Count; i++)
            {
                list.Add(temp[i].lNetID);
            }
            return list;
        }

        /// <summary>
        /// Always three entries, one magicItemID per slot, in slot order.
        /// </summary>
        public List<long> GetSelectMagicListByType(int matrixtype)
        {
            List<long> list = new List<long>(3);
            if (matrixtype == 0)
            {
                for (int i = 0; i < m_BattlePos_pve.Length; i++)
                {
                    list.Add(m_BattlePos_pve[i].magicItemID);
                }
            }
            else
            {
                for (int i = 0; i < m_BattlePos_pvp.Length; i++)
                {
                    list.Add(m_BattlePos_pvp[i].magicItemID);
                }
            }

            return list;
        }

        /// <summary>
        /// EBMT_SINGLE reads the PvE slots and every other type the PvP slots. An index outside
        /// 0..2 gives 0.
        /// </summary>
        public long GetBuddyGuidByMatrixPos(MatrixType type, int nMatrixPos)
        {
            if (type == MatrixType.EBMT_SINGLE)
            {
                if (nMatrixPos >= 0 && nMatrixPos < m_BattlePos_pve.Length)
                {
                    return m_BattlePos_pve[nMatrixPos].guid;
                }
            }
            else
            {
                if (nMatrixPos >= 0 && nMatrixPos < m_BattlePos_pvp.Length)
                {
                    return m_BattlePos_pvp[nMatrixPos].guid;
                }
            }
            return 0;

        }

        /// <summary>
        /// Same slot selection as GetBuddyGuidByMatrixPos, but returns the slot's magic item id.
        /// Out-of-range indexes give 0.
        /// </summary>
        public long GetCurMagicSuitItemGuid(MatrixType matrixT, int posIndex)
        {
            if (matrixT == MatrixType.EBMT_SINGLE)
            {
                if (posIndex >= 0 && posIndex < m_BattlePos_pve.Length)
                {
                    return m_BattlePos_pve[posIndex].magicItemID;
                }
            }
            else
            {
                if (posIndex >= 0 && posIndex < m_BattlePos_pvp.Length)
                {
                    return m_BattlePos_pvp[posIndex].magicItemID;
                }
            }

            return 0;

        }

        /// <summary>
        /// Writes the same value into every owned hero's attribute table, placeholders included.
        /// </summary>
        public void RefreshAllEntity(int attrID, double attrValue)
        {
            HeroAttr p = null;
            Dictionary<long, HeroAttr>.Enumerator enm = m_dictAllOwnHero.GetEnumerator();
            while (enm.MoveNext())
            {
                p = enm.Current.Value;
                p.dictAttrDouble[attrID] = attrValue;
            }
        }

        /// <summary>
        /// Looks up by guid. The int overload goes through the template index instead.
        /// </summary>
        public bool IsMyMember(long NetID)
        {
            return m_dictAllOwnHero.ContainsKey(NetID);
        }
        public bool IsMyMember(int templateId)
        {
            return FindHeroByTemplateId(templateId) != null;
        }

        public HeroAttr FindHeroByGuid(long guid)
        {
            HeroAttr attr = null;
            m_dictAllOwnHero.TryGetValue(guid, out attr);
            return attr;
        }

        /// <summary>
        /// Returns 0 when the template is not owned.
        /// </summary>
        public long GetHeroGuidByTemplateId(int templateId)
        {
            long guid = 0;
            if (m_dictHeroGuid.TryGetValue(templateId, out guid))
            {
                return guid;
            }
            return guid;
        }

        public HeroAttr FindHeroByTemplateId(int templateId)
        {
            long guid = 0;
            if (m_dictHeroGuid.TryGetValue(templateId, out guid))
            {
                return FindHeroByGuid(guid);
            }
            return null;
        }

        /// <summary>
        /// Uses Dictionary.Add, so a guid already in the caller's dictionary throws
        /// ArgumentException. The caller should pass an empty or non-overlapping dictionary.
        /// </summary>
        public void GetCreateDict(ref Dictionary<long, int> dictCreate)
        {
            foreach (KeyValuePair<long, HeroAttr> it in m_dictAllOwnHero)
            {
                dictCreate.Add(it.Value.guid, it.Value.templateId);
            }
        }

        /// <summary>
        /// 根据guid找已拥有伙伴属性
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="attrId"></param>
        /// <returns></returns>
        public int GetAttrValueInt(long guid, GameData.AttrID attrId)
        {
            // The double is cast to int, which truncates toward zero: 3.9 gives 3. A missing hero
            // or attribute gives 0.
            return (int)GetAttrValueDoubleByGuid(guid, (int)attrId);
        }

        private double GetAttrValueDoubleByGuid(long guid, int attrId)
        {
            HeroAttr attr = FindHeroByGuid(guid);

            if (attr != null)
            {
                if (attr.dictAttrDouble.ContainsKey(attrId))
                {
                    return attr.dictAttrDouble[attrId];
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// 根据templateid找已拥有伙伴属性(循环查找用的多)
        /// </summary>
        /// <param name="templateId"></param>
        /// <param name="attrId"></param>
        /// <returns></returns>
        public int GetAttrValueInt(int templateId, GameData.AttrID attrId)
        {
            return (int)GetAttrValueDoubleByTemp(templateId, (int)attrId);
        }

        /// <summary>
        /// 根据templateid找已拥有伙伴属性(排除了anyToInt步骤)
        /// </summary>
        /// <param name="templateId"></param>
        /// <param name="attrId"></param>
        /// <returns></returns>
        public int GetAttrValueInt(int templateId, int attrId)
        {
            return (int)GetAttrValueDoubleByTemp(templateId, attrId);
        }

        public double GetAttrValueDouble(int templateId, GameData.AttrID attrId)
        {
            return GetAttrValueDoubleByTemp(templateId, (int)attrId);
        }


        /// <summary>
        /// 根据templateid找已拥有伙伴属性
        /// </summary>
        /// <param name="templateId"></param>
        /// <param name="attrId"></param>
        /// <returns></returns>
        private double GetAttrValueDoubleByTemp(int templateId, int attrId)
        {
            HeroAttr attr = FindHeroByTemplateId(templateId);

            if (attr != null)
            {
                if (attr.dictAttrDouble.ContainsKey(attrId))
                {
                    return attr.dictAttrDouble[attrId];
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// 获取助阵英雄属性加成
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public Dictionary<GameData.AttrID, int> GetStarAttrDic(List<AssistanceInfo> list)
        {
            // Only Front and CFront grades add stars. Their converted star counts, from
            // GetCurIndexStar(topStar, 1), are summed separately. Each sum then selects an
            // assistance row: type 1 for front, type 2 for flank. For example, front heroes
            // converting to 2 and 3 look up row (1, 5).
            Dictionary<GameData.AttrID, int> resultDic = new Dictionary<GameData.AttrID, int>();
            int prefrontRankStar = 0;
            int preflankingRankStar = 0;
            for (int i = 0; i < list.Count; i++)
            {
                // An id of 0 marks an empty assistance slot.
                if (list[i].id == 0)
                {                    
                    continue;
                }
               
                    // Reads through the global heroModel instance rather than this object
                    // directly.
                    HeroAttr temp = ModelLayer.Instance.heroModel.FindHeroByGuid(list[i].id);
                    if (temp == null)
                        continue;
                    BuddyJH buddy = DataLayer.Instance.entityTempData.GetBuddyJhByTplID(temp.templateId);
                    if (buddy == null)
                        continue;
                    int topStar = ModelLayer.Instance.heroModel.GetAttrValueInt(temp.templateId, GameData.AttrID.Star);
                    int star = GameData.DataLayer.Instance.roleData.GetCurIndexStar(topStar, 1);                    
                    if (buddy.grade == EntityGrade.Front)
                        prefrontRankStar += star;
                    else if(buddy.grade == EntityGrade.CFront)
                        preflankingRankStar += star;
            }
            Tableload.StrucCTblBuddyAssistance frontRank = GameData.DataLayer.Instance.buddyStartData.GetBuddyAssistance(1, prefrontRankStar);
            Tableload.StrucCTblBuddyAssistance flankingRank = GameData.DataLayer.Instance.buddyStartData.GetBuddyAssistance(2, preflankingRankStar);
            if (frontRank != null)
            {
                // Both rows use the "id;value|id;value" format. Entries from both rows that share
                // an attribute id are added together.
                string[] kStrs = frontRank.m_strAttr.Split('|');
                for (int i = 0; i < kStrs.Length; i++)
                {
                    string[] single = kStrs[i].Split(';');
                    if (single.Length > 1)
                    {
                        GameData.AttrID attrId = (GameData.AttrID)int.Parse(single[0]);
                        int attrValue = int.Parse(single[1]);
                        if (resultDic.ContainsKey(attrId))
                            resultDic[attrId] += attrValue;
                        else
                            resultDic[attrId] = attrValue;
                    }
                }
            }

            if (flankingRank != null)
            {
                string[] kStrs = flankingRank.m_strAttr.Split('|');
                for (int i = 0; i < kStrs.Length; i++)
                {
                    string[] single = kStrs[i].Split(';');
                    if (single.Length > 1)
                    {
                        GameData.AttrID attrId = (GameData.AttrID)int.Parse(single[0]);
                        int attrValue = int.Parse(single[1]);
                        if (resultDic.ContainsKey(attrId))
                            resultDic[attrId] += attrValue;
                        else
                            resultDic[attrId] = attrValue;
                    }
                }
            }

            return resultDic;
        }

        /// <summary>
        /// 助阵阵容每个格子星级总和
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public int GetTotalstars(List<AssistanceInfo> list)
        {
            // Same filtering and star conversion as GetStarAttrDic, but Front and CFront stars go
            // into a single total. Other grades add nothing.
            int resultStar = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].id == 0)
                {
                    continue;
                }
                HeroAttr temp = ModelLayer.Instance.heroModel.FindHeroByGuid(list[i].id);
                if (temp == null)
                    continue;
                BuddyJH buddy = DataLayer.Instance.entityTempData.GetBuddyJhByTplID(temp.templateId);
                if (buddy == null)
                    continue;
                int topStar = ModelLayer.Instance.heroModel.GetAttrValueInt(temp.templateId, GameData.AttrID.Star);
                int star = GameData.DataLayer.Instance.roleData.GetCurIndexStar(topStar, 1);
                if (buddy.grade == EntityGrade.Front)
                    resultStar += star;
                else if (buddy.grade == EntityGrade.CFront)
                    resultStar += star;
            }
            return resultStar;
        }

    }
}
