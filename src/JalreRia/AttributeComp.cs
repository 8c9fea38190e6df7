/*
 * Keeps one game entity's attribute table up to date. On Init it chooses a master entity whose
 * values are added into the totals, loads or creates the attribute dictionary, and fills it from
 * the hero or entity template. Level, buddy growth and fashion values are then layered on top.
 * OnUpdateAttr works out each total by summing the stored value with breakthrough, wing, buff and
 * master contributions, and stores it under its id plus 2000, followed by base and total fight.
 * Most writes go through SetAttrDouble, which picks the peak snapshot or the live dictionary,
 * broadcasts changes and fires per-attribute UI callbacks. Buff parse messages are routed to
 * per-attribute handlers before a full recompute, and Update counts down the protection timers.
 */
namespace JalreRia
{
    using System;
    using System.Collections.Generic;
    using GameData;
    using GameModel;
    using Global;
    using UnityEngine;
    using BattleLogic;

    /// <summary>
    /// The constructor wires the message handlers. Init must run before any refresh, because it
    /// creates the dictionaries the refreshers read. OnCreateLater, triggered by message 0x10030,
    /// then fetches sibling components and does the first full recompute.
    /// </summary>
    public class AttributeComp : AttrComp
    {
        /// <summary>
        /// Buff handlers keyed by attribute id, called by OnParseBuffAttr. A second registration
        /// for the same id is chained into a multicast delegate rather than replacing the first.
        /// </summary>
        private Dictionary<AttrID, AttributeBuffRefresh> m_dictAttrFunc;
        /// <summary>
        /// Recompute functions keyed by attribute id. OnUpdateAttrChange runs them for the listed
        /// ids and FreshEntityAttr runs all of them. Duplicate ids are chained the same way as the
        /// buff handlers.
        /// </summary>
        private Dictionary<AttrID, AttributeRefreshNoParam> m_dictAttrNoParamFunc;
        /// <summary>
        /// Fetched in OnCreateLater. Until then FreshSkillUseAttr leaves buff values out, because
        /// it checks this for null.
        /// </summary>
        private BuffComp m_comBuff;
        /// <summary>
        /// Also fetched in OnCreateLater. While null, InitCompAttr does nothing and
        /// FreshSkillUseAttr adds no breakthrough values.
        /// </summary>
        private BreakthroughComp m_comBreakthrough;
        private BagModelData m_rateDate;
        /// <summary>
        /// Entity whose attribute values are added into every total. It is forced to null for
        /// transfiguration heroes, so they get no master bonus.
        /// </summary>
        private MasterModel m_Master;
        /// <summary>
        /// Notify pipe taken from the master in Init and plugged in. Destroy pulls it out and
        /// removes it again, so the two steps stay paired.
        /// </summary>
        private MasterAttrChangeNotify m_AttrNotify;

        /// <summary>
        /// Wing worn by this entity, looked up by NetID in Init. FreshSkillUseAttr adds its
        /// per-attribute values only while m_bEntityFromServer is false.
        /// </summary>
        private BuddyWingData m_wingData;
        public BuddyWingData buddyWingData
        {
            get { return m_wingData;}
            // When a wing is removed, its attribute id list is captured before the field is
            // cleared, so the recompute below covers the totals that wing touched. When both old
            // and new are null, the previous list is reused and the refresh still runs.
            set { 
                if(value == null && m_wingData != null)
                {
                    wingAttrList = m_wingData.attrIDList;
                    m_wingData = value;
                }
                else if(value != null)
                {
                    m_wingData = value;
                    wingAttrList = m_wingData.attrIDList;
                }
                OnUpdateAttrChange(wingAttrList);
            }
        }

        /// <summary>
        /// Attribute ids of the most recently set wing. The list is kept after the wing is removed
        /// so the setter can recompute exactly those totals.
        /// </summary>
        List<int> wingAttrList = new List<int>();
        /// <summary>
        /// Seconds of protection left. Update lowers it each frame and sends message 0x10803 once
        /// it reaches zero or below.
        /// </summary>
        private float m_fProtectedTimeLeft = 0;
        /// <summary>
        /// Forced protection countdown. It is handled exactly like m_fProtectedTimeLeft and sends
        /// the same message when it expires.
        /// </summary>
        private float m_fForceProtectedTimeLeft = 0;
        /// <summary>
        /// While above zero, ButCanBeAttackByGroundAttacking returns true. Update only counts it
        /// down; nothing is sent when it expires.
        /// </summary>
        private float m_fCanBeAttackedByGroundAttackingTimeLeft = 0;
        public string m_strDeathSoundID;
        public string m_strHurtedSoundID;
        public string m_strJumpVoiceID;
        public string m_strSwopSoundID;
        public string Swop_EffectID = "";
        public string m_strHeroType;
        /// <summary>
        /// UI callbacks keyed by attribute id. AttributeRefreshEvent runs them after each
        /// SetAttrDouble, and only for the entity the current player uses.
        /// </summary>
        private Dictionary<AttrID, AttributeRefresh> m_dictAttributeRefresh;
        private GameData.BaseItem m_SjAttr = null;
        private GameData.HeroSjExtraAttr m_SjExtraAttr = null;
        /// <summary>
        /// The peak holders start null and are created by ParsePeakSjAttr the first time a peak
        /// parse reaches them.
        /// </summary>
        private GameData.BaseItem m_SjPeakAttr = null;
        private GameData.HeroSjExtraAttr m_SjPeakExtraAttr = null;
        /// <summary>
        /// Read by FreshSkillUseAttr: when true, breakthrough and wing values are left out of the
        /// totals.
        /// </summary>
        private bool m_bEntityFromServer = false;
        private bool m_IsTransfigurationHero = false;
        /// <summary>
        /// Raw, unconverted values that the current fashion added, keyed by attribute id.
        /// RefreshLocalFashion_Attr uses them to subtract exactly that contribution before applying
        /// a new fashion.
        /// </summary>
        private Dictionary<int, double> m_fashionValue;
        private sEntityConstructionParam parmEntity;

        /// <summary>
        /// Backing cache for the bagModel property, filled on first read.
        /// </summary>
        private BagModelData _bagModel=null;

        public AttributeComp()
        {
            // Messages 0x550, 0x551 and 0x554 all trigger a full recompute. Messages 0x555 and
            // 0x559 carry a List<int> of attribute ids for a partial one.
            this.RegisterMsg(0x10030, new MsgCallback(this.OnCreateLater));
            this.RegisterMsg(0x551, new MsgCallback(this.OnUpdateAttr));
            this.RegisterMsg(0x550, new MsgCallback(this.OnUpdateAttr));
            this.RegisterMsg(0x554, new MsgCallback(this.OnUpdateAttr));
            this.RegisterMsg(0x553, new MsgCallback(this.OnFreshAttrByEquip));
            this.RegisterMsg(0x821, new MsgCallback(this.OnUpdatePeakAttr));
            this.RegisterMsg<object>(0x555, new MsgCallback<object>(this.OnUpdateAttrChange));
            this.RegisterMsg(0x556, new MsgCallback(this.OnMasterLevelChange));
            this.RegisterMsg<object>(0x559, new MsgCallback<object>(this.OnUpdateAttrChange));
            // These tables must exist before Init calls Register, which fills them.
            this.m_dictAttrFunc = new Dictionary<AttrID, AttributeBuffRefresh>();
            this.m_dictAttrNoParamFunc = new Dictionary<AttrID, AttributeRefreshNoParam>();
            this.m_dictAttributeRefresh = new Dictionary<AttrID, AttributeRefresh>();
            // The non-peak holders are created here, while their peak counterparts are created
            // lazily in ParsePeakSjAttr.
            this.m_SjAttr = new GameData.BaseItem();
            this.m_SjExtraAttr = new GameData.HeroSjExtraAttr();
        }


        public override void Init(object obj)
        {
            this.m_rateDate = ModelLayer.Instance.bagModel;
            base.Init(obj);
            // InitMsg and Register come before ParseAttr, so attribute writes made during parsing
            // already find their UI callbacks.
            this.InitMsg();
            this.Register();
            // obj must be a non-null sEntityConstructionParam; any other type makes this cast
            // throw.
            sEntityConstructionParam param = (sEntityConstructionParam)obj;
            // The worn wing is looked up by this entity's NetID.
            m_wingData = wingModel.GetWearWingData(m_trunk.NetID);
            // The master must be settled before ParseAttr, because RefreshLocalLevel_Attr inside
            // it reads the master's level.
            this.m_Master = WorldManager.Instance().GetEntityMaster(this.m_trunk);
            m_IsTransfigurationHero = param.isTransfigurationHero;
            // If the world gives no master, a template with NPC type 4 falls back to the local
            // player's master model.
            if(this.m_Master == null)
            {
                EntityTempData mDataLayer = DataLayer.Instance.entityTempData;
                HeroTplData hero = mDataLayer.GetheroTempData(param.nTempID);
                if (hero != null)
                {
                    if (hero.nNPCtype == 4)
                    {
                        this.m_Master = ModelLayer.Instance.playerModel.m_MasterModel;
                    }
                }
            }
            if (param.isTransfigurationHero)//是否为幻化英雄，幻化英雄属性不需要主角加成
            {
                this.m_Master = null;
            }
            // Only entities that keep a master are hooked to its attribute change notifications.
            if (this.m_Master != null)
            {
                m_AttrNotify = this.m_Master.AttrChangeNotify.GetMsgNotify();
                PlugInMsgPipe(m_AttrNotify);
            }
            // A transfiguration hero never reuses the world's stored attributes. It starts from an
            // empty dictionary sized by AttrComp.MaxAttrPre.
            if (param.isTransfigurationHero)
            {
                this.m_dictAttrDouble = null;
            }
            else
            {
                this.m_dictAttrDouble = WorldManager.Instance().GetEntityAttr(this.m_trunk);
                
            }
            if (this.m_dictAttrDouble == null)
            {
                this.m_dictAttrDouble = new Dictionary<int, double>(AttrComp.MaxAttrPre);
            }
            // These dictionaries must exist before InitTeamMemFashionAttr and ParseAttr write into
            // them.
            m_fashionValue = new Dictionary<int, double>();
            this.m_dictAttrStr = new Dictionary<int, string>();
            this.m_dictAttrBool = new Dictionary<int, bool>();
            // Runs before ParseAttr so that any avatar id it sets is already there when
            // RefreshLocalFashion_Attr reads Attr_AvatarID.
            InitTeamMemFashionAttr();
            this.ParseAttr(ref param);
        }

        public override void Destroy()
        {
            base.Destroy();
            // Undoes the pipe hookup made in Init. A master that was null in Init skips this too.
            if (this.m_Master != null)
            {
                PullOutMsgPipe(m_AttrNotify);
                this.m_Master.AttrChangeNotify.RemoveNotify(m_AttrNotify);
            }
        }

        private void InitMsg()
        {
            // Buff attribute parse requests arrive as DgMsgID.AttrParse and are handled by
            // OnParseBuffAttr.
            base.RegisterMsg<object>((int)DgMsgID.AttrParse, new MsgCallback<object>(this.OnParseBuffAttr));
        }

        // 更新一下当前实体战力值
        private void FreshEntityFight()
        {
            // Stores the sum of base, GetSJFight and skill fight as Attr_Fight. The write goes
            // through SetAttrDouble, so the change broadcast and the Attr_Fight callback run.
            int nCount = GetEntityTotalFight();
            SetAttrDouble(AttrID.Attr_Fight, nCount);
        }

        #region 与Buddy 波比有关的属性

        /// <summary>
        /// Recomputes only the listed attribute ids that have a registered recompute function, then
        /// refreshes Attr_Fight. For a list holding Attr_NormalAttack and Attr_Crit, FreshGongji
        /// and FreshBaoJi run, and ids without an entry are skipped. A param that is not a
        /// List&lt;int&gt; is ignored.
        /// </summary>
        public void OnUpdateAttrChange(object param)
        {
            List<int> list = param as List<int>;
            if (list == null)
                return;

            for (int i = 0; i < list.Count; i++)
            {
                if (m_dictAttrNoParamFunc.ContainsKey((AttrID)list[i]))
                {
                    m_dictAttrNoParamFunc[(AttrID)list[i]].Invoke();
                }
            }
            FreshEntityFight();
            this.SetDoEventReturnFlag(false);
        }
        public void FreshEntityAttr()
        {
            // Unlike OnUpdateAttrChange, this runs every registered recompute function, in the
            // dictionary's enumeration order.
            var e = m_dictAttrNoParamFunc.GetEnumerator();
            while (e.MoveNext())
            {
                e.Current.Value.Invoke();
            }

            FreshEntityFight();
        }

        public void OnMasterLevelChange()
        {
            // A master level change reruns the level step, which ends in a full OnUpdateAttr
            // because bFirst defaults to false.
            RefreshLocalLevel_Attr();
        }

        #endregion

        public void OnUpdatePeakAttr()
        {
            PeakData data = ModelLayer.Instance.peakData;
            // Peak mode is on whenever peakData holds a current peak attribute. The live
            // dictionary is then copied, so writes made in peak mode change only the copy and
            // m_dictAttrDouble keeps its values.
            m_bIsUsePeak = data.m_curPeakAttr != null ? true : false;

            //对称竞技战斗中按战斗前的属性算
            //玩家进入冠军赛战斗只会进入一次只会进入一次，并且冠军赛战斗时会有一次更新属性
            m_dictPeakAttrDouble = new Dictionary<int, double>(m_dictAttrDouble);
            // ParsePeakSjAttr builds the peak extras. OnUpdateAttr then recomputes the totals, and
            // SetAttrDouble writes them to the peak copy when peak mode is on.
            ParsePeakSjAttr();
            OnUpdateAttr();
        }
        public void OnCreateLater()
        {
            // Sibling components are fetched here rather than in Init. FreshSkillUseAttr treats
            // both as optional.
            this.m_comBuff = this.GetComponent<BuffComp>();
            this.m_comBreakthrough = this.GetComponent<BreakthroughComp>();
            if (null != m_trunk)
            {
                // GetType() is compared exactly, so only a plain CharacterEntity takes the peak
                // path and any subclass takes the plain OnUpdateAttr path.
                if (m_trunk.GetType() == typeof(CharacterEntity))
                    OnUpdatePeakAttr();
                else OnUpdateAttr();
            }
            // Current life and tired are set to Attr_MaxLife and Attr_MaxRage after the recompute,
            // so these writes must follow it.
            this.SetAttrDouble(AttrID.Attr_Life, this.GetAttrDouble(AttrID.Attr_MaxLife));
            this.SetAttrDouble(AttrID.Attr_Tired, this.GetAttrDouble(AttrID.Attr_MaxRage));
            this.RefreshCopyDiff_Attr();
            this.SetDoEventReturnFlag(false);
        }
        
        //由副本组件根据不同的副本差异化更新属性，在此注册为虚函数
        protected virtual void RefreshCopyDiff_Attr()
        { }
        public void Register()
        {
            // First registers the UI callbacks for level, tired, life, max life, max rage and
            // fight. It then registers the recompute functions used by partial updates.
            this.SetAttributeRefresh(AttrID.Attr_Level, new AttributeRefresh(this.OnRefreshAttr_Level));
            this.SetAttributeRefresh(AttrID.Attr_Tired, new AttributeRefresh(this.OnRefreshAttr_Tired));
            this.SetAttributeRefresh(AttrID.Attr_Life, new AttributeRefresh(this.OnRefreshAttr_Life));
            this.SetAttributeRefresh(AttrID.Attr_MaxLife, new AttributeRefresh(this.OnRefreshAttr_MaxLife));
            this.SetAttributeRefresh(AttrID.Attr_MaxRage, new AttributeRefresh(this.OnRefreshAttr_MaxRage));
            this.SetAttributeRefresh(AttrID.Attr_Fight, new AttributeRefresh(this.OnRefreshAttr_Fight));
            // The totals an attribute change (a wing, message 0x555 or 0x559) works out again.
            this.SetAttrbuteFunc(AttrID.Attr_NormalAttack, new AttributeRefreshNoParam(this.FreshGongji));
            this.SetAttrbuteFunc(AttrID.Attr_NormalDefence, new AttributeRefreshNoParam(this.FreshFangyu));
            this.SetAttrbuteFunc(AttrID.Attr_MaxLife, new AttributeRefreshNoParam(this.FreshMaxLife));
            this.SetAttrbuteFunc(AttrID.Attr_Hit, new AttributeRefreshNoParam(this.FreshMingZhong));
            this.SetAttrbuteFunc(AttrID.Attr_Dodge, new AttributeRefreshNoParam(this.FreshHuiBi));
            this.SetAttrbuteFunc(AttrID.Attr_Crit, new AttributeRefreshNoParam(this.FreshBaoJi));
            this.SetAttrbuteFunc(AttrID.Attr_MoveSpeed, new AttributeRefreshNoParam(this.FreshMoveSpeed));
            this.SetAttrbuteFunc(AttrID.Attr_NormalAttackSpeed, new AttributeRefreshNoParam(this.FreshNomalAttackSpeed));
        }
        public void SetAttributeRefresh(AttrID nKey, AttributeRefresh handle)
        {
            // Ids above Attr_SkillCoolDown12 are ignored. Dictionary.Add throws ArgumentException
            // if an id is registered twice, so Register must run only once per component.
            if (nKey > AttrID.Attr_SkillCoolDown12) return;
            this.m_dictAttributeRefresh.Add(nKey, handle);
        }
        public void OnRefreshAttr_Level()
        {
            Global.Messenger.Broadcast(DgMsgID.StateUILevel);
        }
        public void OnRefreshAttr_Tired()
        {
            // Reads from the peak copy in peak mode. When run as a callback from SetAttrDouble,
            // the value has just been written to that dictionary, so the key exists.
            Dictionary<int, double> dic = m_bIsUsePeak ? m_dictPeakAttrDouble : m_dictAttrDouble;
            if (dic != null)
            {
                Global.Messenger.Broadcast<double>(DgMsgID.StateUITired, dic[(int)AttrID.Attr_Tired]);
                // The entity the current player uses also gets message 0x10008 with the tired
                // value.
                if (m_trunk.IsCurPlayerUse)
                {
                    m_trunk.ProcessMsg<object>(0x10008, dic[(int)AttrID.Attr_Tired]);
                }
            }
        }
        public void OnRefreshAttr_Life()
        {
            // Picks the dictionary the same way as OnRefreshAttr_Tired and broadcasts current life
            // to the UI.
            Dictionary<int, double> dic = m_bIsUsePeak ? m_dictPeakAttrDouble : m_dictAttrDouble;
            if (dic != null)
            {
                Global.Messenger.Broadcast<double>(DgMsgID.StateUILife, dic[(int)AttrID.Attr_Life]);
            }
        }
        public void OnRefreshAttr_MaxLife()
        {
        }
        public void OnRefreshAttr_MaxRage()
        {
        }
        public void OnRefreshAttr_Fight()
        {
        }

        private void SetAttrbuteFunc(AttrID attrID, AttributeBuffRefresh func)
        {
            // A second handler for an id is chained with Delegate.Combine, so both run in
            // registration order when the id is invoked.
            if (this.m_dictAttrFunc.ContainsKey(attrID))
            {
                Dictionary<AttrID, AttributeBuffRefresh> dictionary;
                AttrID nKey;
                (dictionary = this.m_dictAttrFunc)[nKey = attrID] = (AttributeBuffRefresh)Delegate.Combine(dictionary[nKey], func);
            }
            else
            {
                this.m_dictAttrFunc.Add(attrID, func);
            }
        }

        private void SetAttrbuteFunc(AttrID attrID, AttributeRefreshNoParam func)
        {
            // Chained the same way. When an AttributeRefreshNoParam chain is invoked, the caller
            // receives only the last function's return value.
            if (this.m_dictAttrNoParamFunc.ContainsKey(attrID))
            {
                Dictionary<AttrID, AttributeRefreshNoParam> dictionary;
                AttrID nKey;
                (dictionary = this.m_dictAttrNoParamFunc)[nKey = attrID] = (AttributeRefreshNoParam)Delegate.Combine(dictionary[nKey], func);
            }
            else
            {
                this.m_dictAttrNoParamFunc.Add(attrID, func);
            }
        }

        public override void Update()
        {
            // Each timer is lowered by the frame time. The message fires only on the frame the
            // value crosses to zero or below, because the outer check skips the timer after that.
            if (m_fProtectedTimeLeft > 0)
            {
                m_fProtectedTimeLeft -= Time.deltaTime;
                //玩家时间为0，广播
                if (m_fProtectedTimeLeft <= 0)
                {
                    m_trunk.ProcessMsg(0x10803);
                }
            }
            if (m_fForceProtectedTimeLeft > 0)
            {
                m_fForceProtectedTimeLeft -= Time.deltaTime;
                //玩家时间为0，广播
                if (m_fForceProtectedTimeLeft <= 0)
                {
                    m_trunk.ProcessMsg(0x10803);
                }
            }
            // The ground-attack window only counts down, with no message at expiry.
            if(m_fCanBeAttackedByGroundAttackingTimeLeft > 0)
            {
                m_fCanBeAttackedByGroundAttackingTimeLeft -= Time.deltaTime;
            }
        }

        protected virtual void ParsePeakSjAttr()
        {
            // The break level comes from Attr_PinJie. It replaces an sjLevel of zero and also
            // selects which template rows apply.
            int breakLevel = (int)GetAttrDouble(AttrID.Attr_PinJie);
            PeakData peakData = ModelLayer.Instance.peakData;
            if (peakData.m_curPeakAttr != null)
            {
                int sjLevel = peakData.m_curPeakAttr.heroSJ.level;
                float sjRatio = peakData.m_curPeakAttr.heroSJ.ratio;
                // A ratio of 0 is treated as 1, so the extra values are not zeroed out.
                if (sjRatio == 0)
                {
                    sjRatio = 1;
                }
                EntityTempData mEntityTempData = DataLayer.Instance.entityTempData;
                HeroTplData m_TplData = mEntityTempData.GetheroTempData((int)GetAttrDouble(AttrID.Attr_TempID));
                if (m_TplData != null && m_TplData.m_listSjData != null)
                {
                    if (sjLevel == 0)
                    {
                        sjLevel = breakLevel;
                    }
                    // sjLevel is clamped to Count - 1. With 5 rows, a level of 9 becomes 4 and the
                    // loop below checks rows 0 to 3.
                    sjLevel = sjLevel >= m_TplData.m_listSjData.Count - 1 ? m_TplData.m_listSjData.Count-1 : sjLevel;
                    if (m_SjPeakAttr == null)
                    {
                        m_SjPeakAttr = new GameData.BaseItem();
                    }
                    if (m_SjPeakExtraAttr == null)
                    {
                        m_SjPeakExtraAttr = new GameData.HeroSjExtraAttr();
                    }
                    // Both peak holders are cleared so values from an earlier peak parse do not
                    // remain when no row matches.
                    m_SjPeakAttr.Clear();
                    m_SjPeakExtraAttr.Clear();
                    BaseItem item = new BaseItem();
                    for (int i = 0; i < sjLevel; i++ )
                    {
                        // Each row whose m_nPinJie equals the break level overwrites the extras,
                        // so the last matching row wins. With ratio 1.5 and m_nAddLife 100,
                        // nAddLife becomes 150, truncated to int.
                        if (m_TplData.m_listSjData[i].m_nPinJie == breakLevel)
                        {
                            m_SjPeakExtraAttr.nAddLife = (int)(m_TplData.m_listSjData[i].m_nAddLife* sjRatio);
                            m_SjPeakExtraAttr.nAddFight = (int)(m_TplData.m_listSjData[i].m_nAddFight* sjRatio);
                            m_SjPeakExtraAttr.nAddDefence = (int)(m_TplData.m_listSjData[i].m_nAddDefence* sjRatio);
                        }
                    }
                    item = null;
                }
            }
        }

        private void ResetFightAttrMax()
        {
            // Zeroes every id from Attr_NormalAttack up to but not including Attr_FightAttrMax,
            // the same range the fight totals scan. Each write goes through SetAttrDouble, so
            // broadcasts and callbacks run for each id.
            int start = (int)AttrID.Attr_NormalAttack;
            int stop = (int)AttrID.Attr_FightAttrMax;
            for (int i = start; i < stop; i++)
            {
                SetAttrDouble((AttrID)i, 0);
            }
        }

        public void InitTeamMemFashionAttr()
        {
            // Attr_AvatarID is taken from lobby matchmaking data, and only while in the lobby with
            // a trunk present.
            if (!WorldManager.Instance().IsInLobby() || m_trunk==null)
            {
                return;
            }
            // Team match entries are checked first, and only for entities the team manager does
            // not hold. They are matched by NetID against MainHeroGuid. A match returns at once,
            // so the secret-area list is skipped.
            if (matchModule.m_TeamMatchMember != null && !WorldManager.ms_TeamMgr.IsMember(m_trunk))
            {
                for (int i = 0; i < matchModule.m_TeamMatchMember.Count; i++)
                {
                    if (m_trunk.NetID == matchModule.m_TeamMatchMember[i].MainHeroGuid)
                    {
                        SetAttrDouble(AttrID.Attr_AvatarID, matchModule.m_TeamMatchMember[i].fashionId);
                        return;
                    }
                }
            }
            // Secret-area entries match on template id instead of NetID.
            if (matchModule.m_SecretAreaGameMember != null)
            {
                for (int i = 0; i < matchModule.m_SecretAreaGameMember.Count; i++)
                {
                    if (m_trunk.TemplateID == matchModule.m_SecretAreaGameMember[i].buddyUpId)
                    {
                        SetAttrDouble(AttrID.Attr_AvatarID, matchModule.m_SecretAreaGameMember[i].buddyUpFashion);
                        return;
                    }
                }
            }
            
        }

        protected override void ParseAttr(ref sEntityConstructionParam param)
        {
            // A hero template fills the full attribute set. Otherwise only the trace range is
            // taken from param.tpltData.
            EntityTempData mDataLayer = DataLayer.Instance.entityTempData;
            HeroTplData hero = mDataLayer.GetheroTempData(param.nTempID);
            if (hero != null)
            {
                SetAttrDouble(AttrID.Attr_Job, hero.nJob);

                SetAttrDouble(AttrID.Attr_ObjId, param.nObjID);
                SetAttrDouble(AttrID.Attr_Level, hero.nLevel);
                SetAttrStr(AttrID.Attr_ClassDescription, hero.strDescription);
                SetAttrStr(AttrID.Attr_ShadowID, hero.strShadow);

                SetAttrStr(AttrID.Attr_SwopVoiceID, hero.strSwopAudioID);
                SetAttrStr(AttrID.Attr_SwopSoundID, hero.strSwopSoundID);
                SetAttrStr(AttrID.Attr_Effect_Shine, hero.strSwopEffectID);
                SetAttrStr(AttrID.Attr_BeHurtedSound, hero.strHurtedSoundID);
                SetAttrStr(AttrID.Attr_BeHurtedEffectID, hero.strHurtEffectID);
                SetAttrStr(AttrID.Attr_DeathSoundID, hero.strDeathSoundID);
                SetAttrStr(AttrID.Attr_DeathEffectID, hero.strDeathEffID);
                SetAttrDouble(AttrID.Attr_BehaviourID, hero.nbehaviorId);
                SetAttrDouble(AttrID.Attr_SwopSkillSort, hero.nSwopSkillSort);

                SetAttrDouble(AttrID.Attr_BaseWalkSpeedX, hero.nBaseWalkSpeedX.Divided);
                SetAttrDouble(AttrID.Attr_BaseWalkSpeedZ, hero.nBaseWalkSpeedZ.Divided);
                SetAttrDouble(AttrID.Attr_WalkSpeedX, hero.nWalkSpeedX.Divided);
                SetAttrDouble(AttrID.Attr_WalkSpeedZ, hero.nWalkSpeedZ.Divided);

                SetAttrDouble(AttrID.Attr_JumpStartingSpeed, hero.fJumpStartingSpeed.Divided);
                SetAttrDouble(AttrID.Attr_JumpDownSpeed, hero.fJumpDownSpeed.Divided);
                SetAttrDouble(AttrID.Attr_PreJumpSpeedValue, hero.fPreJumpSpeedValue);
                SetAttrDouble(AttrID.Attr_PreJumpRunSpeedValue, hero.fPreJumpRunSpeedValue);
                SetAttrDouble(AttrID.Attr_GravityScaleUp, hero.nGravityScaleUp);
                SetAttrDouble(AttrID.Attr_GravityScaleDown, hero.nGravityScaleDown);
                SetAttrDouble(AttrID.Attr_ForceLiedownTime, hero.nLiedownTime.Value);
                SetAttrDouble(AttrID.Attr_AddProtectTime, hero.nAddProtectTime.Value);
                SetAttrDouble(AttrID.Attr_MaxHitCount, hero.nMaxHitCount);
                // Air slide is on exactly when the template's max hit count is nonzero.
                SetAttrBool(AttrID.Attr_AirSlide, hero.nMaxHitCount == 0 ? false : true);
                SetAttrDouble(AttrID.Attr_KillScore, hero.nKillScore);

                // strSight must parse as a double. double.Parse uses the current culture and
                // throws FormatException for text it cannot read.
                SetAttrDouble(AttrID.Attr_Sight, double.Parse(hero.strSight));
                SetAttrDouble(AttrID.Attr_TraceFrom, 0);
                SetAttrDouble(AttrID.Attr_TraceTo, 0);
                SetAttrBool(AttrID.Attr_BeHitNeedChangeFace, hero.bBeHitNeedChangeFace);
                //npc类型
                SetAttrDouble(AttrID.Attr_NPCType, hero.nNPCtype);
                SetAttrDouble(AttrID.Attr_TempID, hero.nTemplateID);

                //头像
                SetAttrStr(AttrID.Attr_IconID, hero.stricon);
                SetAttrStr(AttrID.Attr_IconName, hero.strIconAtlas);
                // strCharactHead must contain at least one ';'. The first two parts become the
                // appellation name and color, and a missing second part throws
                // IndexOutOfRangeException.
                string[] keys = hero.strCharactHead.Split(';');
                SetAttrStr(AttrID.Attr_AppellationName, keys[0]);
                SetAttrStr(AttrID.Attr_AppellationColor, keys[1]);
                SetAttrStr(AttrID.Attr_NPCAI, hero.strPVEAI);

                //护体
                SetAttrBool(AttrID.Attr_LayProtectRes, hero.bLayProtect);
                SetAttrBool(AttrID.Attr_GroundProtectRes, hero.bGroundProtect);
                SetAttrBool(AttrID.Attr_StandUpProtectRes, hero.bStandUpProtect);

                //狂暴属性
                SetAttrDouble(AttrID.Attr_Berserk_SkillID, hero.nBerserkSkillID);
                SetAttrStr(AttrID.Attr_Berserk_EffID, hero.strBerserkEffID);
                SetAttrDouble(AttrID.Attr_Berserk_Height, hero.fBerserkHeight);
                SetAttrDouble(AttrID.Attr_Berserk_EffScale, hero.fBerserkEffScale);
                //坚定属性
                SetAttrBool(AttrID.Attr_IsSteady, hero.bIsSteady);

                //以下是魔盒定义，可以临时覆盖
                SetAttrDouble(AttrID.Attr_NormalAttack, hero.nNormalAttack);
                // The template's normal defence also seeds Attr_PhysicalDefence, and lMaxLife
                // seeds both Attr_MaxHP and Attr_MaxLife.
                SetAttrDouble(AttrID.Attr_NormalDefence, hero.nNormalDefence);
                SetAttrDouble(AttrID.Attr_MaxHP, hero.lMaxLife);
                SetAttrDouble(AttrID.Attr_MaxRage, hero.nMaxMana);
                SetAttrDouble(AttrID.Attr_PhysicalDefence, hero.nNormalDefence);
                SetAttrDouble(AttrID.Attr_MaxLife, hero.lMaxLife);

                // Level and fashion run with the first flag set, so neither triggers OnUpdateAttr
                // here. The full recompute waits for OnCreateLater, once the buff and breakthrough
                // components are known.
                RefreshLocalLevel_Attr(true);
                RefreshLocalFashion_Attr(true);
            }
            else
            {
                EntityTplData mDataSet = mDataLayer.GetEntityTempByID(param.nTempID);
                int traceFrom = 0;
                int traceTo = 0;
                // For a non-hero, GetArea supplies the trace range written into Attr_TraceFrom and
                // Attr_TraceTo.
                param.tpltData.GetArea(out traceFrom, out traceTo);
                SetAttrDouble(AttrID.Attr_TraceFrom, traceFrom);
                SetAttrDouble(AttrID.Attr_TraceTo, traceTo);
            }
        }
        public void RefreshLocalFashion_Attr(bool bFrist = false)
        {
            double v = 0;
            // First removes the previous fashion. Each stored raw value is converted again and
            // subtracted, but only for ids still present in the table.
            foreach (KeyValuePair<int, double> data in m_fashionValue)
            {
                if (m_dictAttrDouble.TryGetValue(data.Key, out v))
                {
                    // For example, if Attr_NormalAttack is 130 and the old fashion's raw value
                    // converts to 30, the entry returns to 100.
                    m_dictAttrDouble[data.Key] = v - attrData.GetRealValueByAttrID(data.Key,data.Value);
                }
            }
            m_fashionValue.Clear();

            int fashionID = (int)GetAttrDouble(AttrID.Attr_AvatarID);
            // An avatar id of 0 falls back to the template's default avatar. The template for
            // Attr_TempID must therefore exist here, since its field is read without a null check.
            if (fashionID == 0)
            {
                EntityTempData mDataLayer = DataLayer.Instance.entityTempData;
                HeroTplData hero = mDataLayer.GetheroTempData((int)GetAttrDouble(AttrID.Attr_TempID));
                fashionID = hero.m_DefaultAvatar;
            }
            AvatarTemplate defaultAvatar = DataLayer.Instance.avaterData.GetAvatarInfoById(fashionID);
            if (defaultAvatar != null)
            {
                foreach (KeyValuePair<AttrID, double> pair in defaultAvatar.dicAttr)
                {
                    // Converted values are added to existing entries, or inserted when the id is
                    // absent. They are written straight into m_dictAttrDouble, so neither the
                    // change broadcast nor the UI callbacks run. The raw value is kept in
                    // m_fashionValue for the next removal.
                    if (m_dictAttrDouble.TryGetValue((int)pair.Key, out v))
                    {
                        m_dictAttrDouble[(int)pair.Key] = v+attrData.GetRealValueByAttrID(pair.Key, pair.Value);
                        m_fashionValue[(int)pair.Key] = pair.Value;
                    }
                    else
                    {
                        m_dictAttrDouble[(int)pair.Key] = attrData.GetRealValueByAttrID(pair.Key, pair.Value);
                        m_fashionValue[(int)pair.Key] = pair.Value;
                    }
                }
            }

            // ParseAttr passes true to skip the recompute. Later callers get a full OnUpdateAttr.
            if (!bFrist)
                OnUpdateAttr();
        }

        public void SetCurHp(double fHp, bool bChange = false)
        {
            // A negative amount with bChange is subtracted and floored at 0, so -50 from 30 gives
            // 0. Without bChange, any negative amount sets life to 0.
            if(fHp < 0)
            {
                if(bChange)
                {
                    var fCurHP = GetAttrDouble(AttrID.Attr_Life);
                    fCurHP += fHp;
                    SetAttrDouble(AttrID.Attr_Life, fCurHP < 0 ? 0 : fCurHP);
                }
                else
                {
                    SetAttrDouble(AttrID.Attr_Life, 0);
                }
            }
            else
            {
                // A non-negative amount either replaces life or, with bChange, is added to it. The
                // result is capped at Attr_MaxLife, so adding 30 to 80 with a max of 100 gives
                // 100.
                double fSetHp = 0;
                //增加
                if (bChange)
                {
                    fSetHp = GetAttrDouble(AttrID.Attr_Life);
                    fSetHp += fHp;
                }
                else
                {
                    fSetHp = fHp;
                }
                //最大值
                double duMaxHp = GetAttrDouble(AttrID.Attr_MaxLife);
                if (fSetHp >= duMaxHp)
                {
                    SetAttrDouble(AttrID.Attr_Life, duMaxHp);
                }
                else
                {
                    SetAttrDouble(AttrID.Attr_Life, fSetHp);
                }
            }
        }
        private void ParseBuddyAttr(List<DoubleIntClass> list,Dictionary<int, double> attrDict)
        {
            // Values for the same key are summed into attrDict. A null list leaves the dictionary
            // unchanged.
            if (list == null)
                return;
            for (int i = 0; i < list.Count; i++)
            {
                if (attrDict.ContainsKey(list[i].nKey))
                {
                    attrDict[list[i].nKey] += list[i].nValue;
                }
                else
                {
                    attrDict[list[i].nKey] = list[i].nValue;
                }
            }
        }
        public void RefreshLocalLevel_Attr(bool bFirst = false)
        {
            // MasterLevel starts at 1, but TryGetValue on key 8 overwrites it, with 0 when the key
            // is missing. A master then replaces it with its own Attr_Level.
            double MasterLevel = 1;
            int MaxBuddyLevel = 999;
            m_dictAttrDouble.TryGetValue(8, out MasterLevel);
            // Attr_MaxBuddyLvl is always written as 999. Attr_Level copies MasterLevel only when
            // MasterLevel does not exceed that.
            SetAttrDouble(AttrID.Attr_MaxBuddyLvl, MaxBuddyLevel);
            EntityTempData mDataLayer = DataLayer.Instance.entityTempData;
            HeroTplData hero = mDataLayer.GetheroTempData((int)GetAttrDouble(AttrID.Attr_TempID));
            
            if (this.m_Master != null)
                MasterLevel = this.m_Master.GetAttrbuteValue(AttrID.Attr_Level);
            
            if (MaxBuddyLevel >= MasterLevel)
            {
                SetAttrDouble(AttrID.Attr_Level, MasterLevel);
            }

            if(hero != null)
            {
                // Type-4 templates add buddy growth: base values plus per-level additions, each
                // written through SetAttrDouble.
                if (hero.nNPCtype == 4)
                {
                    BuddyJH data = mDataLayer.GetBuddyJhByTplID(hero.nTemplateID);
                    if (data != null)
                    {
                        Dictionary<int, double> attrDict = new Dictionary<int,double>();
                        ParseBuddyAttr(data.baseAttrList, attrDict);
                        for (int i = 0; i < data.addAttrList.Count; i++)
                        {
                            if (attrDict.ContainsKey(data.addAttrList[i].nKey))
                            {
                                // Each addition is nValue × 0.01 × (MasterLevel − 1), converted by
                                // GetRealValueByAttrID and truncated to int. nValue 50 at level 11
                                // passes 5. Level 1 adds 0 but still creates the key.
                                attrDict[data.addAttrList[i].nKey] += (int)attrData.GetRealValueByAttrID(data.addAttrList[i].nKey,data.addAttrList[i].nValue * 0.01f * (MasterLevel - 1));
                            }
                            else
                            {
                                attrDict[data.addAttrList[i].nKey] = (int)attrData.GetRealValueByAttrID(data.addAttrList[i].nKey,data.addAttrList[i].nValue * 0.01f * (MasterLevel - 1));
                            }
                        }
                        var dEnum = attrDict.GetEnumerator();
                        while (dEnum.MoveNext())
                        {
                            SetAttrDouble((AttrID)dEnum.Current.Key, dEnum.Current.Value);
                        }
                    }
                }
            }
            // Callers after creation get a full recompute. ParseAttr passes true.
            if (!bFirst)
                OnUpdateAttr();
        }
        public void RefreshLocalBreakthroughAndRouse_Attr(bool bFrist = false)
        {
            PlayerModel data = ModelLayer.Instance.playerModel;
            // Breakthrough and star level are copied from the player model into this entity's
            // table. Pass true to skip the recompute.
            SetAttrDouble(AttrID.Attr_RoleBreakthrough, data.GetPlayerAttrInt(PlayerAttrID.Attr_RoleBreakthrough));
            SetAttrDouble(AttrID.Attr_RoleStarLev, data.GetPlayerAttrInt(PlayerAttrID.Attr_RoleStarLev));

            if (!bFrist)
                OnUpdateAttr();
        }

        public void OnFreshAttrByEquip()
        {
            // An equipment change triggers a full recompute, then sets the event return flag to
            // false like the other message handlers.
            OnUpdateAttr();
            this.SetDoEventReturnFlag(false);
        }

        public void OnUpdateAttr()
        {
            GameConfigData mDataSet = DataLayer.Instance.gameConfigData;
            double data;

            // Breakthrough attributes are initialised first, because FreshSkillUseAttr reads
            // m_comBreakthrough.GetAttrValue for every total that follows.
            InitCompAttr();

            // 更新攻击力统计
            FreshGongji();

            // 更新防御力统计
            FreshFangyu();

            // 更新生命总值
            FreshMaxLife();

            // 命中
            FreshMingZhong();

            // 会避
            FreshHuiBi();

            // 暴击
            FreshBaoJi();

            // 韧性
            FreshRenXing();

            // 体力总值
            FreshMaxTired();

            // 怒气增长值
            FreshMaxEnergyAdd();

            // 通过普攻回复怒气值
            FreshAddEnergyByNormalAttack();

            // 爆击伤害
            FreshBaoJiHurt();

            // 爆击免疫率
            FreshBaoJiIgnor();

            // 特殊伤害
            FreshDefinitelyHurt();

            // 移动速度
            FreshMoveSpeed();

            // 普通攻击速度
            FreshNomalAttackSpeed();

            // 技能速度
            FreshSkillSpeed();

            // 技能使用参数
            FreshSkillUseAttr();

            // 锯齿与吸血
            FreshJZAndYZ();

            // These four ids are summed the same way as the named totals above.
            FreshStandardAttr(AttrID.Attr_BaseRatio);

            FreshStandardAttr(AttrID.Attr_InRail);

            FreshStandardAttr(AttrID.Attr_SkillMoveSpeed);

            FreshStandardAttr(AttrID.Attr_SkillSelfDis);
            
            // Base fight is stored separately from total fight. Both read the raw table values in
            // the fight range, not the totals stored at id + 2000.
            SetAttrDouble(AttrID.Attr_BaseFight, GetEntityBaseFight());
            SetAttrDouble(AttrID.Attr_Fight, GetEntityTotalFight());
        }

        private void InitCompAttr()
        {
            if (m_comBreakthrough != null)
                m_comBreakthrough.InitAttr();
        }

        public bool IsBuddyTalentActived(int talentId)
        {
            return false;
        }

        private BagModelData bagModel
        {
            get
            {
                // Caches the bag model on first read. attrData and wingModel below are looked up
                // on every access instead.
                if (_bagModel != null) return _bagModel;
                else return _bagModel = ModelLayer.Instance.bagModel;
            }
        }
        private AttrExchangeData attrData
        {
            get
            {
                return DataLayer.Instance.attrExchangeData;
            }
        }

        private WingModel wingModel
        {
            get { return ModelLayer.Instance.wingModel; }
        }
        // 战力统计
        // 基础属性产生的战力
        public int GetEntityBaseFight()
        {
            double totalValue;
            float ratio = 0;
            float item_ratio = 0;
            int totalFight = 0;
            // For each id in the fight range with a positive value and a positive exchange ratio,
            // adds value × fight ratio, truncated to int. An exchange ratio below 1 multiplies the
            // fight ratio by 100. For value 200 and fight ratio 0.3, an exchange ratio of 0.5 adds
            // 6000, while an exchange ratio of 2 adds 60.
            for (AttrID idx = AttrID.Attr_NormalAttack; idx < AttrID.Attr_FightAttrMax; idx++)
            {
                totalValue = GetAttrDouble(idx);
                if (totalValue <= 0)
                {
                    continue;
                }
                item_ratio = attrData.GetItemExchangeRatio(idx);
                ratio = attrData.GetEquipFightRatio(idx);
                if (item_ratio <= 0)
                {
                    continue;
                }
                if (item_ratio < 1)
                {
                    ratio *= 100;
                }
                totalFight += (int)(totalValue * ratio);
            }
            return totalFight;
        }

        // 升阶产生的战力
        public int GetSJFight()
        {
            double totalValue;
            float ratio = 0;
            float item_ratio = 0;
            int totalFight = 0;
            // Same formula as GetEntityBaseFight, applied to GetSjAttr values instead of table
            // values.
            for (AttrID idx = AttrID.Attr_NormalAttack; idx < AttrID.Attr_FightAttrMax; idx++)
            {
                totalValue = GetSjAttr(idx);
                if (totalValue <= 0)
                {
                    continue;
                }
                item_ratio = attrData.GetItemExchangeRatio(idx);
                ratio = attrData.GetEquipFightRatio(idx);
                if (item_ratio <= 0)
                {
                    continue;
                }
                if (item_ratio < 1)
                {
                    ratio *= 100;
                }
                totalFight += (int)(totalValue * ratio);
            }
            return totalFight;
        }

        // 技能参数产生的战力
        public int GetSkillFight()
        {
            int totalFight = 0;
            return totalFight;
        }

        // 统计当前实体总的战力
        public int GetEntityTotalFight()
        {
            int nFast = 0;
            // 基础属性
            nFast += GetEntityBaseFight();

            // 升阶产生的战力值
            nFast += GetSJFight();

            // 技能产生的战力值
            nFast += GetSkillFight();

            return nFast;
        }

        // 更新一下物攻统计 精巧打击(冲刺,飞腿攻击) 轻击(快速移动攻击)　、重击(跳跃、浮空、起身攻击) 、1技能、2技能、3技能
        protected double FreshGongji()
        {
            return FreshSkillUseAttr(AttrID.Attr_NormalAttack);
        }

        //更新一下物防统计
        protected double FreshFangyu()
        {
            return FreshSkillUseAttr(AttrID.Attr_NormalDefence);
        }

        protected double FreshMaxLife()
        {
            return FreshSkillUseAttr(AttrID.Attr_MaxLife);
        }

        private double FreshMaxTired()
        {
            return 0;
        }

        private double FreshMaxEnergyAdd()
        {
            return 0;
        }

        private double FreshAddEnergyByNormalAttack()
        {
            return 0;
        }

        protected double FreshMingZhong()
        {
            return FreshSkillUseAttr(AttrID.Attr_Hit);
        }

        protected double FreshHuiBi()
        {
            return FreshSkillUseAttr(AttrID.Attr_Dodge);
        }

        protected double FreshBaoJi()
        {
            return FreshSkillUseAttr(AttrID.Attr_Crit);
        }

        protected double FreshBaoJiHurt()
        {
            return 0;
        }

        protected double FreshBaoJiIgnor()
        {
            return 0;
        }

        protected double FreshDefinitelyHurt()
        {
            return 0;
        }

        protected double FreshRenXing()
        {
            return 0;
        }

        private double FreshReboundLv()
        {
            return 0;
        }

        private double FreshMoveSpeed()
        {
            return FreshSkillUseAttr(AttrID.Attr_MoveSpeed);
        }

        // 普通攻击速度
        private double FreshNomalAttackSpeed()
        {
            return FreshSkillUseAttr(AttrID.Attr_NormalAttackSpeed);
        }

        // 技能速度
        private double FreshSkillSpeed()
        {
            return 0;
        }

        private double FreshSkillUseAttr()
        {
            // 使用物防
            for (int i = 0; i < 6; i++)
            {
                FreshSkillUseAttr(AttrID.Attr_SkillBongPhysicalDefence1 + i);

                // 使用魔防
                FreshSkillUseAttr(AttrID.Attr_SkillBongMagicDefence1 + i);

                // 使用冷却
                FreshSkillUseAttr(AttrID.Attr_SkillSpringCoefficient1 + i);

                // 使用提供属性
                FreshSkillUseAttr(AttrID.Attr_SkillAnimeSpeed1 + i);
            }

            return 0;
        }

        private double FreshSkillUseAttr(AttrID attrID)
        {
            // Sums the table value and GetSjAttr. Breakthrough and wing values are added only when
            // m_bEntityFromServer is false, then the buff and master values follow.
            double fShowAttr = (float)GetAttrDouble(attrID);
            fShowAttr += GetSjAttr(attrID);
            // 如果设置来自于服务器认为不需要进阶相关技能
            if (m_bEntityFromServer == false)
            {
                // 附加突破参数
                if (m_comBreakthrough != null)
                {
                    fShowAttr += m_comBreakthrough.GetAttrValue((int)attrID);
                }

                //附加翅膀属性
                if (m_wingData != null)
                {
                    fShowAttr += m_wingData.GetAttr((int)attrID);
                }
            }

            // 附加BUFF属性
            if (m_comBuff != null)
            {
                fShowAttr += m_comBuff.GetBuffAttr(attrID);
            }

            if (m_Master != null)
            {
                fShowAttr += m_Master.GetAttrbuteValue(attrID);
            }

            // The total goes under attrID + 2000, leaving the raw entry at attrID unchanged. With
            // 100 raw, 20 breakthrough, 10 wing, 5 buff and 15 master, attrID + 2000 becomes 150.
            SetAttrDouble(attrID + 2000, fShowAttr);
            return fShowAttr;
        }

        private double FreshJZAndYZ()
        {
            return 0;
        }

        private double FreshStandardAttr(AttrID attrID)
        {
            return FreshSkillUseAttr(attrID);
        }
        private double GetSjAttr(AttrID attrid)
        {
            double sjAttr = 0;
            return sjAttr;
        }

        public override void SetAttrDouble(AttrID id, double value)
        {
            // In peak mode, writes go only to the peak copy and RoleAttrChange is not broadcast. A
            // missing copy logs an error and the value is dropped.
            if (m_bIsUsePeak)
            {
                if (m_dictPeakAttrDouble != null)
                {
                    if (m_dictPeakAttrDouble.ContainsKey((int)id))
                    {
                        this.m_dictPeakAttrDouble[(int)id] = value;
                    }
                    else
                    {
                        this.m_dictPeakAttrDouble.Add((int)id, value);
                    }

                }
                else
                {
                    LSLog.LogError("peak attr is null");
                }
            }
            else
            {
                // bSame ends up true when the id is new or its value changed, so RoleAttrChange is
                // broadcast only for real changes.
                bool bSame = true;
                if (this.m_dictAttrDouble.ContainsKey((int)id))
                {
                    if (this.m_dictAttrDouble[(int)id] == value) bSame = false;
                    this.m_dictAttrDouble[(int)id] = value;
                }
                else
                {
                    this.m_dictAttrDouble.Add((int)id, value);
                }
                if (bSame)
                {
                    Global.Messenger.Broadcast<long, int>(DgMsgID.RoleAttrChange, this.m_trunk.NetID, (int)id);
                }                
            }
            // Both modes still run the UI callback and send message 0x11001 upward with the id and
            // value, even when the value did not change.
            AttributeRefreshEvent(id);
            this.DispatchMsg_Up<AttrID, double>(0x11001, id, value, MsgDispatchDir.Up);
        }

        public void AttributeRefreshEvent(AttrID id)
        {
            // Callbacks run only for the entity the current player uses, and only for ids
            // registered in Register.
            if (this.m_trunk.IsCurPlayerUse)
            {
                
                if (this.m_dictAttributeRefresh.ContainsKey(id))
                {
                    this.m_dictAttributeRefresh[id].Invoke();
                }
            }
        }

        public void SetProtectTime(float fTime)
        {
            // Zero or negative times are ignored, so protection cannot be cleared this way.
            // AppendProtectTime adds without that check.
            if(fTime <= 0)
                return;
            m_fProtectedTimeLeft = fTime;
        }

        public void AppendProtectTime(float fTime)
        {
            m_fProtectedTimeLeft += fTime;
        }
        public float GetProtectTime()
        {
            return m_fProtectedTimeLeft;
        }
        public void SetCanBeAttackByGroundAttackingTime(float fTime)
        {
            // Unlike the protect setters, this one accepts zero or negative times.
            m_fCanBeAttackedByGroundAttackingTimeLeft = fTime;
        }

        public void AppendCanBeAttackByGroundAttackingTime(float fTime)
        {
            m_fCanBeAttackedByGroundAttackingTimeLeft += fTime;
        }
        public bool ButCanBeAttackByGroundAttacking()
        {
            return m_fCanBeAttackedByGroundAttackingTimeLeft > 0;
        }

        public void SetForceProtectTime(float fTime)
        {
            // Same rule as SetProtectTime: a non-positive time leaves the current countdown
            // unchanged.
            if (fTime <= 0)
                return;
            m_fForceProtectedTimeLeft = fTime;
        }
        public void AppendForceProtectTime(float fTime)
        {
            m_fForceProtectedTimeLeft += fTime;
        }
        public float GetForceProtectTime()
        {
            return m_fForceProtectedTimeLeft;
        }

        public EHero GetHeroType()
        {
            // Maps Attr_TempIDName to an EHero value by exact, case-sensitive match. Any other
            // name, including null, gives EHero.none.
            EHero HeroType = EHero.none;
            string HeroName = GetAttrStr(AttrID.Attr_TempIDName);
            switch (HeroName)
            {
                case "huangyun":
                    HeroType = EHero.huangyun;
                    break;
                case "guanyu":
                    HeroType = EHero.guanyu;
                    break;
                case "zhugeliang":
                    HeroType = EHero.zhugeliang;
                    break;
                case "zhaoyun":
                    HeroType = EHero.zhaoyun;
                    break;
                case "zhangjiao":
                    HeroType = EHero.zhangjiao;
                    break;
                case "zhangfei":
                    HeroType = EHero.zhangfei;
                    break;
                default:
                    break;
            }
            return HeroType;
        }
        public float fMaxSwopCoolDownTime
        {
            // Read from the table through a float cast on each access.
            get { return (float)GetAttrDouble(AttrID.Attr_SwopCoolDown); }
        }

        /// <summary>
        /// A buff's attribute changes: each attribute's handler sees it (added on start, cleared on
        /// removal, changed otherwise), then the totals are refreshed with the buff's values.
        /// </summary>
        public void OnParseBuffAttr(object obj)
        {
            // obj must be an SAttrParseContext. A null listAttr skips the handlers, but the
            // recompute still runs.
            SAttrParseContext parse = (SAttrParseContext)obj;
            for (int i = 0; parse.listAttr != null && i < parse.listAttr.Count; ++i)
            {
                AttributeBuffRefresh func;
                if (m_dictAttrFunc.TryGetValue(parse.listAttr[i].nAttrID, out func))
                {
                    SAttrContext context;
                    // Start and Recover map to Add, Remove maps to Clear, and any other type maps
                    // to OnChange, so handlers only ever see these three.
                    context.type = parse.type == eAttrParType.Start || parse.type == eAttrParType.Recover ? eAttrParType.Add
                        : parse.type == eAttrParType.Remove ? eAttrParType.Clear : eAttrParType.OnChange;
                    context.attr = parse.listAttr[i];
                    context.nBuffID = parse.nBuffID;
                    // The context is rebuilt for each attribute and passed by ref, so a handler's
                    // changes do not carry over to the next attribute.
                    func(m_trunk, ref context);
                }
            }
            OnUpdateAttr();
        }
        private void OnBuffAddAbility(EntityBase entity, ref SAttrContext context)
        {
        }

        private void OnBuffTrappedForHelp(EntityBase entity, ref SAttrContext context)
        {
        }

        private void OnBuffFreezeMovement(EntityBase entity, ref SAttrContext context)
        {
        }

        private void OnBuffMakeHypnotism(EntityBase entity, ref SAttrContext context)
        {
        }

        private void OnBuffMakeSteady(EntityBase entity, ref SAttrContext context)
        {
            // 设置坚定
            switch (context.type)
            {
                // Add reads the steady config, sets the SteadyManager outline and sends 0x902 with
                // true and the config color. Clear sends false with a default Color. OnChange does
                // nothing.
                case eAttrParType.Add: // 添加
                    {
                        SteadyConfig sConfig = DataLayer.Instance.gameConfigData.GetSteadyConfig();
                        m_Parent.GetComponent<SteadyManager>().SetOutline(sConfig.fOutline);
                        m_Parent.ProcessMsg(0x902, true, sConfig.color);
                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        m_Parent.ProcessMsg(0x902, false, new Color());
                    }
                    break;
            }
        }

        private void OnBuffMakeInvisible(EntityBase entity, ref SAttrContext context)
        {
            // 设置隐身
            switch (context.type)
            {
                // Add and Clear send the same two messages, 0x904 and 0x10509, differing only in
                // the flag. OnChange does nothing.
                case eAttrParType.Add: // 添加
                    {
                        // 通知表现层
                        m_Parent.ProcessMsg(0x904, true, Color.black);

                        // notify minimap
                        m_Parent.ProcessMsg(0x10509, true);
                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 通知表现层
                        m_Parent.ProcessMsg(0x904, false, Color.black);

                        // notify minimap
                        m_Parent.ProcessMsg(0x10509, false);
                    }
                    break;
            }
        }

        private void OnBuffTaiQingDanJing(EntityBase entity, ref SAttrContext context)
        {
            switch (context.type)
            {
                // Add sends 0x1050A with true and Clear sends it with false. Other types are
                // ignored.
                case eAttrParType.Add: // 添加
                    {
                        m_Parent.ProcessMsg(0x1050A, true);
                        break;
                    }
                case eAttrParType.Clear: // 清除
                    {
                        m_Parent.ProcessMsg(0x1050A, false);
                        break;
                    }
            }
        }

        private void OnBuffMakeDizzy(EntityBase entity, ref SAttrContext context)
        {
            // 设置晕眩
            m_Parent.ProcessMsg<object>(0x10006, context);

        }

        private void OnBuffMakeSilence(EntityBase entity, ref SAttrContext context)
        {
            // 设置沉默
            m_Parent.ProcessMsg<SAttrContext>(0x10007, context);
        }

        private void OnBuffMakeConfuse(EntityBase entity, ref SAttrContext context)
        {
            // 设置混乱
            switch (context.type)
            {
                // The flag is 1 while confused and 0 after Clear. It is written through
                // SetAttrDouble, so its broadcast and callbacks run.
                case eAttrParType.Add: // 添加
                    {
                        // 设置朝向
                        SetAttrDouble(AttrID.Attr_TurnRightFlag, 1);
                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 还原状态
                        SetAttrDouble(AttrID.Attr_TurnRightFlag, 0);
                    }
                    break;
                default: // 其他
                    {

                    }
                    break;
            }
        }

        private void OnBuffMakeScale(EntityBase entity, ref SAttrContext context)
        {
            // 设置缩放
            switch (context.type)
            {
                // Passes the buff value to DoBufScale, with true on Add and false on Clear.
                case eAttrParType.Add:// 添加
                    {
                        // 修改大小
                        ((m_Parent as EntityBase)).DoBufScale(context.attr.nAttrValue, true);
                    }
                    break;
                case eAttrParType.Clear:
                    {
                        ((m_Parent as EntityBase)).DoBufScale(context.attr.nAttrValue, false);
                    }
                    break;
                default: // 其他
                    {

                    }
                    break;
            }
        }

        private void OnBuffChangSpeed(EntityBase entity, ref SAttrContext context)
        {
            //变速
            switch (context.type)
            {
                case eAttrParType.Add:// 添加
                    {
                        // Add scales velocity by (100 − value)/100 and Clear by the inverse. Value
                        // 30 gives 0.7, then 100/70 ≈ 1.43, which returns the old speed only if
                        // nothing else changed velocity in between.
                        float percentValue = (100f - context.attr.nAttrValue)/100f;
                        m_trunk.m_vecVelocity = m_trunk.m_vecVelocity * percentValue;
                    }
                    break;
                case eAttrParType.Clear:
                    {
                        float percentValue = 100/(100f - context.attr.nAttrValue);
                        m_trunk.m_vecVelocity = m_trunk.m_vecVelocity * percentValue;
                    }
                    break;
                default: // 其他
                    {

                    }
                    break;
            }
        }

        private void OnBuffForceWalk(EntityBase entity, ref SAttrContext context)
        {
            // The Action component is looked up once. Add and Clear toggle forced walking only
            // when it exists.
            Action action = m_Parent.GetComponent<Action>();
            switch (context.type)
            {
                case eAttrParType.Add:// 添加
                    {
                        if (action != null)
                            action.OnBuffForcWalk(true);
                    }
                    break;
                case eAttrParType.Clear:
                    {
                        if (action != null)
                            action.OnBuffForcWalk(false);
                    }
                    break;
                default: // 其他
                    {

                    }
                    break;
            }
        }

        private void OnBuffDamageCurHPPercentSec(EntityBase entity, ref SAttrContext context)
        {
            // 当前百分比
            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {

                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 取消
                    }
                    break;
            }
        }

        private void OnBuffDamageMaxHPPercentSec(EntityBase entity, ref SAttrContext context)
        {
            // 最大百分比
            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {

                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 取消
                    }
                    break;
            }
        }

        private void OnBuffDamagPerSecond(EntityBase entity, ref SAttrContext context)
        {
            // 持续掉血
            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {

                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 取消
                    }
                    break;
            }
        }

        private void SyncBuffRedoHP(double duAttrValue)
        {
        }

        private void OnBuffRedoHPPerSecond(EntityBase entity, ref SAttrContext context)
        {
            // 持续回血
            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                        // Adds the buff value to current life on Add and on each OnChange, capped
                        // at max life by SetCurHp. Clear does nothing.
                        SetCurHp(context.attr.nAttrValue, true);
                        SyncBuffRedoHP(context.attr.nAttrValue);
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {
                        SetCurHp(context.attr.nAttrValue, true);
                        SyncBuffRedoHP(context.attr.nAttrValue);
                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 取消
                    }
                    break;
            }
        }

        private void OnBuffRedoMPPerSecond(EntityBase entity, ref SAttrContext context)
        {
            // 持续回魔
            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                        // Assigns the negated buff value to the entity's TeamCurEnergy on Add and
                        // on each OnChange.
                        entity.TeamCurEnergy = -context.attr.nAttrValue;
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {
                        // 再加
                        entity.TeamCurEnergy = -context.attr.nAttrValue;
                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 取消
                    }
                    break;
            }
        }

        #region 变百分比

        private void OnBuffRedoCurHPPercentSecond(EntityBase entity, ref SAttrContext context)
        {
            // 以当前HP为百分比回血
            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                        double fMaxHP = GetAttrDouble(AttrID.Attr_MaxLife);
                        double fCurHP = GetAttrDouble(AttrID.Attr_Life);

                        // Heals by current life times the buff value, so 200 life with 0.05 adds
                        // 10. For a PvM boss, AddRoleBlood is broadcast with the new life
                        // truncated to long and the amount as int.
                        double fRedoResult = fCurHP * context.attr.nAttrValue;
                        SetCurHp(fRedoResult, true);
                        SyncBuffRedoHP(fRedoResult);
                        if (m_trunk.IsPvmBoss())
                            Global.Messenger.Broadcast<long, long, int>(DgMsgID.AddRoleBlood, m_trunk.NetID, (long)GetAttrDouble(AttrID.Attr_Life), (int)fRedoResult);
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {
                        double fMaxHP = GetAttrDouble(AttrID.Attr_MaxLife);
                        double fCurHP = GetAttrDouble(AttrID.Attr_Life);
                        double fRedoResult = fCurHP * context.attr.nAttrValue;

                        SetCurHp(fRedoResult, true);
                        SyncBuffRedoHP(fRedoResult);
                        if (m_trunk.IsPvmBoss())
                            Global.Messenger.Broadcast<long, long, int>(DgMsgID.AddRoleBlood, m_trunk.NetID, (long)GetAttrDouble(AttrID.Attr_Life), (int)fRedoResult);
                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 取消
                    }
                    break;
            }
        }

        private void OnBuffRedoMaxHPPercentSecond(EntityBase entity, ref SAttrContext context)
        {
            // 以最大HP为百分比回血
            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                        double fMaxHP = GetAttrDouble(AttrID.Attr_MaxLife);
                        double fCurHP = GetAttrDouble(AttrID.Attr_Life);

                        // Same as the current-HP version but based on Attr_MaxLife: 1000 max with
                        // 0.02 adds 20, still capped at max life.
                        double fRedoResult = fMaxHP * context.attr.nAttrValue;
                        SetCurHp(fRedoResult, true);
                        SyncBuffRedoHP(fRedoResult);
                        if (m_trunk.IsPvmBoss())
                            Global.Messenger.Broadcast<long, long, int>(DgMsgID.AddRoleBlood, m_trunk.NetID, (long)GetAttrDouble(AttrID.Attr_Life), (int)fRedoResult);
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {
                        double fMaxHP = GetAttrDouble(AttrID.Attr_MaxLife);
                        double fCurHP = GetAttrDouble(AttrID.Attr_Life);

                        double fRedoResult = fMaxHP * context.attr.nAttrValue;
                        SetCurHp(fRedoResult, true);
                        SyncBuffRedoHP(fRedoResult);
                        if (m_trunk.IsPvmBoss())
                            Global.Messenger.Broadcast<long, long, int>(DgMsgID.AddRoleBlood, m_trunk.NetID, (long)GetAttrDouble(AttrID.Attr_Life), (int)fRedoResult);
                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 取消
                    }
                    break;
            }
        }



        private void OnBuffRedoCurMPPercentSecond(EntityBase entity, ref SAttrContext context)
        {
            // 持续回魔
            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                        // Assigns −(int)(TeamCurEnergy × value), so energy 50 with 0.1 assigns −5.
                        // The product is truncated before it is negated.
                        entity.TeamCurEnergy = -1 * (int)(entity.TeamCurEnergy * context.attr.nAttrValue);
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {
                        entity.TeamCurEnergy = -1 * (int)(entity.TeamCurEnergy * context.attr.nAttrValue);
                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 取消
                    }
                    break;
            }
        }

        private void OnBuffRedoMaxMPPercentSecond(EntityBase entity, ref SAttrContext context)
        {
            // 持续回魔
            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                        // Based on TeamMaxEnergy, and without the int truncation used by the
                        // current-energy version.
                        entity.TeamCurEnergy = -1 * (entity.TeamMaxEnergy * context.attr.nAttrValue);
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {
                        entity.TeamCurEnergy = -1 * (entity.TeamMaxEnergy * context.attr.nAttrValue);
                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 取消
                    }
                    break;
            }
        }

        #endregion

        private void OnBuffRedoRagePerSecond(EntityBase entity, ref SAttrContext context)
        {
            // 持续回怒
            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                        // 设置持续回怒
                        entity.TeamCurRage = context.attr.nAttrValue;
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {
                        entity.TeamCurRage = context.attr.nAttrValue;
                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 取消
                    }
                    break;
            }
        }

        private void OnBuffRedoCurRagePercentSec(EntityBase entity, ref SAttrContext context)
        {
            // 回怒

            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                        // 设置
                        entity.TeamCurRage = (int)(entity.TeamCurRage * context.attr.nAttrValue);
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {
                        // 设置
                        entity.TeamCurRage = (int)(entity.TeamCurRage * context.attr.nAttrValue);
                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 取消
                    }
                    break;
            }

        }

        private void OnBuffRedoMaxRagePercentSec(EntityBase entity, ref SAttrContext context)
        {
            // 以最大值百分比回怒
            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                        // 设置
                        entity.TeamCurRage = GameData.DataLayer.Instance.gameConfigData.m_nMaxRage * context.attr.nAttrValue;
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {
                        // 设置
                        entity.TeamCurRage = GameData.DataLayer.Instance.gameConfigData.m_nMaxRage * context.attr.nAttrValue;
                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        // 取消
                    }
                    break;
            }
        }

        private void OnBuffMakeGod(EntityBase entity, ref SAttrContext context)
        {
            // 无敌
            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                        // Requires a GodManager on the entity. Add forces the god state on and
                        // Clear forces it off.
                        GodManager mGodManager = entity.GetComponent<GodManager>();
                        mGodManager.ForceSetGod(true);
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {

                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        GodManager mGodManager = entity.GetComponent<GodManager>();
                        mGodManager.ForceSetGod(false);
                    }
                    break;
            }

        }

        private void OnBufDontDie(EntityBase entity, ref SAttrContext context)
        {
            // 不能死
            switch (context.type)
            {
                case eAttrParType.Add: // 添加
                    {
                        // Writes Attr_DontDie straight into m_dictAttrDouble, bypassing
                        // SetAttrDouble. No broadcast or callback runs, and the peak copy is not
                        // updated.
                        m_dictAttrDouble[(int)AttrID.Attr_DontDie] = 1;
                    }
                    break;
                case eAttrParType.OnChange: // 重复
                    {

                    }
                    break;
                case eAttrParType.Clear: // 清除
                    {
                        m_dictAttrDouble[(int)AttrID.Attr_DontDie] = 0;
                    }
                    break;
            }
        }

        private MatchModuleModel matchModule
        {
            get
            {
                // Lobby match data read by InitTeamMemFashionAttr.
                return ModelLayer.Instance.matchModuleModel;
            }
        }

        private SceneDirInfoData sceneDirInfoData
        {
            get
            {
                return DataLayer.Instance.sceneDirInfo;
            }
        }

        /// <summary>
        /// Signature of the buff handlers stored in m_dictAttrFunc. Each receives the entity and
        /// the parse context by ref.
        /// </summary>
        private delegate void AttributeBuffRefresh(EntityBase entity, ref SAttrContext value);
        public delegate void AttributeRefresh();
        /// <summary>
        /// Signature of the recompute functions. OnUpdateAttrChange and FreshEntityAttr ignore the
        /// returned total.
        /// </summary>
        private delegate double AttributeRefreshNoParam();
    }
}
