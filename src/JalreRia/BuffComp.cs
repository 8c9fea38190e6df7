/*
 * Keeps the buffs and auras on one battle entity: message handlers registered in Init feed add and
 * remove requests into OnAddBuffByServer and a pending-removal list, and Update times each live
 * buff against Time.time and fires timeline triggers. Each added buff's attribute values are
 * summed into two tables, one per attribute across all buffs and one per buff, and every start or
 * removal sends an AttrParse message down the entity with the amounts that remain. Removals queued
 * in m_listRemove are carried out at the start of the next Update, even when the entity is dead.
 * Looping visual effects are shared between buffs through a per-effect-ID use count.
 */
using System;
using System.Collections.Generic;
using BattleLogic;
using GameData;
using protocol;
using SDK.Lib;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Component attached to an entity; m_Parent must be an EntityBase, since Init casts it without
    /// a check.
    /// </summary>
    internal class BuffComp : GameComponent
    {
        /// <summary>
        /// Registers handlers before creating the collections they use; this works only if no
        /// registered message is dispatched before Init returns. Both trigger arrays get one list
        /// per eBuffTriggerType value below LimitCount, so any trigger type can index them
        /// directly.
        /// </summary>
        public override void Init(object obj)
        {
            RegisterMsg(DgMsgID.AddBuff, OnAddBuff);
            RegisterMsg(DgMsgID.RemoveBuff, OnRemoveBuff);
            RegisterMsg(DgMsgID.RemoveAllBuff, OnRemoveAllBuff);
            RegisterMsg<int>(DgMsgID.RemoveBuffByBuffID, OnRemoveBuffByBuffID);
            RegisterMsg(DgMsgID.ChangeRage, OnRageChange);
            RegisterMsg(DgMsgID.ResetBuffUI, OnResetBuffUI);
            RegisterMsg(DgMsgID.PVM_END, OnPvmEnd);
            RegisterMsg<List<int>>(DgMsgID.UseSKillAddBuffToEntity, OnUseSkillAddBuffToEntity);
            RegisterMsg<List<int>, List<ItemEffInfo>>(DgMsgID.UseSKillAddBuffToEntityByCopyItem, OnUseSkillAddBuffToEntityByCopyItem);
            RegisterMsg<eBuffTriggerType>(DgMsgID.CheckBuffByType, OnCheckBuffByType);
            RegisterMsg<int>(DgMsgID.AddTemporaryBuffTri, OnAddTemporaryBuffTri);
            RegisterMsg<List<int>>(DgMsgID.AddTemporaryBuffTriList, OnAddTemporaryBuffTriList);
            RegisterMsg<EntityBase>(DgMsgID.AttackHitAddBuffToEntity, OnAttackHitAddBuffToEntity);
            RegisterMsg<int>(DgMsgID.NotifyBuffReduceAddCount, OnBuffReduceAddCount);
            m_entity = (EntityBase)m_Parent;
            m_dataBuff = DataLayer.Instance.buffData;
            m_dictInstanceBuff = new Dictionary<int, BuffInstance>();
            m_listReduceAddCountList = new List<BuffInstance>();
            m_listRemove = new List<BuffInstance>();
            m_dictEff = new Dictionary<string, BuffUseEff>();
            m_dictBuffAllAttr = new Dictionary<AttrID, double>();
            m_dictAllBuffAttr = new Dictionary<int, Dictionary<AttrID, double>>();
            m_arrBuffTri = new List<BuffTrigger>[(int)eBuffTriggerType.LimitCount];
            for (int i = 0; i < (int)eBuffTriggerType.LimitCount; ++i)
                m_arrBuffTri[i] = new List<BuffTrigger>();
            m_arrTemporaryBuffTri = new List<BuffTrigger>[(int)eBuffTriggerType.LimitCount];
            for (int i = 0; i < (int)eBuffTriggerType.LimitCount; ++i)
                m_arrTemporaryBuffTri[i] = new List<BuffTrigger>();
            InitBuffTriggerList();
        }

        private void InitBuffTriggerList()
        {
            return;
        }

        /// <summary>
        /// Birth triggers fire once, straight away, and are not stored. Every other trigger is
        /// started at the current logic frame index and kept in the passive array for its type, so
        /// it stays until the component is rebuilt.
        /// </summary>
        private void AddBuffTri(int buffID)
        {
            BuffTemp buffData = m_dataBuff.GetBuffTemp(buffID);
            if (buffData != null)
            {
                var buffTriList = buffData.AddBuffTriggerList();
                if (buffTriList != null)
                {
                    int count = buffTriList.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        if (buffTriList[i].buffTriType == eBuffTriggerType.Birth)
                        {
                            // 一次性生效的Tri
                            ProcessBuffTri(m_entity.NetID, buffTriList[i].buffId, (int)buffTriList[i].buffTriType);
                        }
                        else
                        {
                            buffTriList[i].Start(WorldManager.Instance().CurLSGame.GameModel.CurFrameIndex);
                            m_arrBuffTri[(int)buffTriList[i].buffTriType].Add(buffTriList[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks the UI to refresh each tracked buff whose reduce-add type matches the given value.
        /// A null entry, a null template or a null reduce-add parameter ends the scan at that
        /// entry, so buffs listed after it are not looked at.
        /// </summary>
        public void OnBuffReduceAddCount(int reduceAddCountType)
        {
            for (int i=0; i<m_listReduceAddCountList.Count; ++i)
            {
                BuffInstance instance = m_listReduceAddCountList[i];
                if (instance == null) return;
                if (instance.buffTempData == null) return;
                if (instance.buffTempData.buffReduceAddParam == null) return;
                if ((int)instance.buffTempData.buffReduceAddParam.buffReduceAddType == reduceAddCountType)
                {
                    NfyUIToUpdateBuff(instance);
                }
            }
        }

        public void OnAttackHitAddBuffToEntity(EntityBase targetEntity)
        {
            return;
        }

        /// <summary>
        /// Works like AddBuffTri, but non-Birth triggers go into the temporary array, which
        /// ClearAllTemporaryBuffTri empties at the end of a PVM match.
        /// </summary>
        public void OnAddTemporaryBuffTri(int buffID)
        {
            BuffTemp buffData = m_dataBuff.GetBuffTemp(buffID);
            if (buffData != null)
            {
                var buffTriList = buffData.AddBuffTriggerList();
                if (buffTriList != null)
                {
                    int count = buffTriList.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        if (buffTriList[i].buffTriType == eBuffTriggerType.Birth)
                        {
                            // 一次性生效的Tri
                            ProcessBuffTri(m_entity.NetID, buffTriList[i].buffId, (int)buffTriList[i].buffTriType);
                        }
                        else
                        {
                            buffTriList[i].Start(WorldManager.Instance().CurLSGame.GameModel.CurFrameIndex);
                            m_arrTemporaryBuffTri[(int)buffTriList[i].buffTriType].Add(buffTriList[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null list is ignored. IDs with no template are skipped inside OnAddTemporaryBuffTri.
        /// </summary>
        public void OnAddTemporaryBuffTriList(List<int> buffList)
        {
            if (buffList == null) return;
            for (int i = 0; i < buffList.Count; ++i)
            {
                OnAddTemporaryBuffTri(buffList[i]);
            }
        }

        /// <summary>
        /// Clears all attached effects before it drops the entity reference. Later Update calls
        /// then return at the m_entity null check.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            RemoveAllAttachEffect();
            this.m_entity = null;
        }

        /// <summary>
        /// Queued removals run before the fight-started, alive and enabled checks, so a dead or
        /// disabled entity still sheds its queued buffs. The alive flag decides whether end effects
        /// and end-trigger buffs happen.
        /// </summary>
        public override void Update()
        {
            if (WorldManager.Instance().GetCurCopy() == null) return;
            if (m_entity == null) return;
            CheckRemoveBuff(m_entity.IsAlive());
            if (!WorldManager.Instance().GetCurCopy().Fight_start) return;
            if (!m_entity.IsAlive()) return;
            if (!m_entity.GetEnable()) return;
            for (var it = m_dictInstanceBuff.GetEnumerator(); it.MoveNext();)
            {
                BuffInstance bufInstance = it.Current.Value;
                // Buffs whose template duration is zero or less never expire and never tick.
                if (bufInstance.bNotTime)
                {
                    continue;
                }
                // nStartFrame holds a Time.time value, so the elapsed time and nMaxFrame are both
                // in seconds. For example, a buff with nMaxFrame 10 that started at 100 has 2.5
                // seconds left at 107.5. That is within LeaveWaring (3), so the warning flag is
                // set.
                fLastTimeTemp = Time.time - bufInstance.nStartFrame;
                if (!bufInstance.bNoticeWaring)
                {
                    // Expiry is checked only once the warning flag is already set, so a buff is
                    // queued for removal at the earliest on the Update after its warning. It then
                    // leaves on the Update after that, through CheckRemoveBuff.
                    if (bufInstance.nMaxFrame - fLastTimeTemp <= LeaveWaring)
                    {
                        bufInstance.bNoticeWaring = true;
                    }
                }
                else
                {
                    if (fLastTimeTemp >= bufInstance.nMaxFrame)
                    {
                        // The buff is only queued here because the dictionary is being enumerated,
                        // and changing it would break the enumerator.
                        m_listRemove.Add(bufInstance);
                    }
                }
                // Interval ticks are measured against nIntervalStartFrame, which is moved forward
                // on each tick. ParseBuffAttr adds no attributes for Timer, so this mainly
                // refreshes the UI.
                if (Time.time - bufInstance.nIntervalStartFrame >= bufInstance.nIntervalFrame)
                {
                    bufInstance.nIntervalStartFrame = Time.time;
                    ParseBuffAttr(bufInstance, it.Current.Key, bufInstance.nLevel_Attr, bufInstance.buffTempData.listAttr, bufInstance.buffTempData.listAttrAdd, eAttrParType.Timer);
                    NfyUIToUpdateBuff(bufInstance);
                }
            }
            // Trigger checks run after the buff loop, so they are skipped on the same early
            // returns as the timing loop.
            UpdateBuffTimelineTrigger();
            CheckBuffRemoveTrigger();
        }

        public override void LateUpdate()
        {
            return;
        }

        public bool CheckSkill(int skillId)
        {
            return true;
        }

        public void OnBufActive(eBufActiveType _activeType)
        {
            return;
        }

        /// <summary>
        /// Adds dValue both to the total for the attribute across all buffs and to this buff's own
        /// table, creating entries as needed. For example, buff 7 adding 5 to an attribute whose
        /// total was 3 leaves the total at 8 and buff 7's entry at 5.
        /// </summary>
        private void AddBuffAttr(int nBuffID, AttrID nAttrID, double dValue)
        {
            double val = 0f;
            if (m_dictBuffAllAttr.TryGetValue(nAttrID, out val))
            {
                m_dictBuffAllAttr[nAttrID] = val + dValue;
            }
            else
            {
                m_dictBuffAllAttr.Add(nAttrID, dValue);
            }

            Dictionary<AttrID, double> pKeyAttr = null;
            if (m_dictAllBuffAttr.TryGetValue(nBuffID, out pKeyAttr))
            {
                if (pKeyAttr.TryGetValue(nAttrID, out val))
                {
                    pKeyAttr[nAttrID] = val + dValue;
                }
                else
                {
                    pKeyAttr.Add(nAttrID, dValue);
                }
            }
            else
            {
                pKeyAttr = new Dictionary<AttrID, double>();
                pKeyAttr.Add(nAttrID, dValue);
                m_dictAllBuffAttr.Add(nBuffID, pKeyAttr);
            }
        }

        /// <summary>
        /// Subtracts every amount this buff recorded from the cross-buff totals, dropping any total
        /// that falls to zero or below. It leaves the buff's own table in m_dictAllBuffAttr
        /// untouched.
        /// </summary>
        private void RemoveAttrByBuff(int nBuffID)
        {
            Dictionary<AttrID, double> pKeyAttr = null;
            if (m_dictAllBuffAttr.TryGetValue(nBuffID, out pKeyAttr))
            {
                foreach (var keypair in pKeyAttr)
                {
                    double val = 0f;
                    if (m_dictBuffAllAttr.TryGetValue(keypair.Key, out val))
                    {
                        val -= keypair.Value;
                        if (val <= 0)
                        {
                            m_dictBuffAllAttr.Remove(keypair.Key);
                        }
                        else
                        {
                            m_dictBuffAllAttr[keypair.Key] = val;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Subtracts from both tables, and deletes entries that fall to zero or below instead of
        /// storing them. For example, a total of 8 minus 8 removes the entry, and GetBuffAttr then
        /// reports 0.
        /// </summary>
        private void RemoveBuffAttr(int nBuffID, AttrID nAttrID, double dValue)
        {
            double val = 0f;
            if (m_dictBuffAllAttr.TryGetValue(nAttrID, out val))
            {
                val -= dValue;
                if (val <= 0)
                {
                    m_dictBuffAllAttr.Remove(nAttrID);
                }
                else
                {
                    m_dictBuffAllAttr[nAttrID] = val;
                }
            }

            Dictionary<AttrID, double> pKeyAttr = null;
            if (m_dictAllBuffAttr.TryGetValue(nBuffID, out pKeyAttr))
            {
                if (pKeyAttr.TryGetValue(nAttrID, out val))
                {
                    val -= dValue;
                    if (val <= 0)
                    {
                        pKeyAttr.Remove(nAttrID);
                    }
                    else
                    {
                        pKeyAttr[nAttrID] = val;
                    }
                }
            }
        }

        /// <summary>
        /// Sum of this attribute over all active buffs, or 0 when no buff holds it.
        /// </summary>
        public double GetBuffAttr(AttrID nAttrID)
        {
            double dVal = 0f;
            if (m_dictBuffAllAttr.TryGetValue(nAttrID, out dVal))
            {
                return dVal;
            }

            return 0;
        }

        /// <summary>
        /// One buff's share of one attribute, or 0 when that buff or attribute has no entry.
        /// </summary>
        public double GetBuffAttrByID(int nBuffID, AttrID nAttrID)
        {
            double val = 0f;
            Dictionary<AttrID, double> pKeyAttr = null;
            if (m_dictAllBuffAttr.TryGetValue(nBuffID, out pKeyAttr))
            {
                if (pKeyAttr.TryGetValue(nAttrID, out val))
                {
                    return val;
                }
            }

            return 0;
        }

        /// <summary>
        /// An aura is added only if the template's random test passes. There is no cap, existence
        /// or priority check as there is for buffs.
        /// </summary>
        private bool JudgeNewAuraToAdd(int nBuffID, BuffTemp buffTemp)
        {
            if (!buffTemp.TestRand(RandomAction)) return false;
            return true;
        }

        /// <summary>
        /// Rolls from the game's shared random source, so each test advances that one stream for
        /// every user of it.
        /// </summary>
        private int RandomAction()
        {
            return WorldManager.Instance().CurLSGame.GlobalRandom.Range(0, 100);
        }

        /// <summary>
        /// Checks run in a fixed order: the MaxBuff cap (100), the random roll, debuff immunity,
        /// then whether the buff exists. A failed roll therefore refreshes nothing.
        /// </summary>
        private bool JudgeNewBuffToAdd(int nBuffID, BuffTemp buffTemp)
        {
            if (m_dictInstanceBuff.Count >= MaxBuff) return false;
            if (!buffTemp.TestRand(RandomAction)) return false; //命中
            if (buffTemp.ebuffKind == eBuffKind.DeBuff && HasImmuneBuff()) return false;//免疫

            BuffInstance buff;
            if (m_dictInstanceBuff.TryGetValue(nBuffID, out buff))
            {
                // Re-adding a buff that is already active never adds another instance or overlay.
                // Outside its cooldown it resets the start time and warning, so the full duration
                // runs again, and Time.time is truncated to a whole second for the cooldown test.
                if (buff.InCD((int)Time.time)) return false;
                buff.nStartFrame = (int)Time.time;
                buff.bNoticeWaring = false;
                return false; //Buff已经存在，不需要再添加            
            }
            else
            {
                BuffInstance sameTypeBuff;
                // A new buff of the same type as an active one needs a strictly higher priority.
                // Priority 3 against an active 3 is rejected. The lower-priority buff is not
                // removed here, so both stay active after a successful add.
                if (TryGetSameTypeBuff(buffTemp.nBuffType, out sameTypeBuff))
                {
                    if (buffTemp.nPriority <= sameTypeBuff.buffTempData.nPriority) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when any active buff's template has the Immune type. JudgeNewBuffToAdd uses it to
        /// refuse debuffs.
        /// </summary>
        private bool HasImmuneBuff()
        {
            foreach (var kv in m_dictInstanceBuff)
            {
                if (kv.Value.buffTempData != null && kv.Value.buffTempData.nBuffType == (int)BuffType.Immune)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first match in dictionary enumeration order when several active buffs share
        /// the type.
        /// </summary>
        private bool TryGetSameTypeBuff(int buffType, out BuffInstance buffInstance)
        {
            buffInstance = null;
            foreach (var kv in m_dictInstanceBuff)
            {
                if (kv.Value.buffTempData != null && kv.Value.buffTempData.nBuffType == buffType)
                {
                    buffInstance = kv.Value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A new instance of the template: its attributes, (base + ratio×level + add×level)×overlay
        /// each, are added to the totals before they are parsed, and its time starts now.
        /// </summary>
        private void DoAddBuff(BuffTemp buffTemp, ref SBuffAddContext context)
        {
            // The ref context is only read, so callers see no changes to it.
            BuffInstance instance = new BuffInstance();
            instance.buffTempData = buffTemp;
            instance.triggerNetID = context.triggerNetID;
            instance.overlayCount = context.defaultOverlayCount;
            instance.nStartFrame = Time.time;
            instance.nMaxFrame = buffTemp.nMaxFrame;
            instance.nIntervalFrame = buffTemp.nIntervalFrame;
            instance.nIntervalStartFrame = Time.time;
            instance.nBuffDamage = context.nBufferDamage;
            instance.nOrgAllDamage = context.nOrgAllDamage;
            instance.bNotTime = buffTemp.nMaxFrame <= 0;
            // AddToInsDict ignores an ID that is already present. The attribute sums below are
            // still added under that ID, so callers must have ruled out an existing instance, as
            // JudgeNewBuffToAdd does.
            AddToInsDict(buffTemp.nBuffID, ref instance);
            int nLevel = instance.nLevel_Attr;
            // listAttrAdd is indexed in step with listAttr, so it needs at least as many entries.
            // For example, value 10, ratio 2, add 1, level 3 and overlay 2 give (10 + 6 + 3) × 2 =
            // 38. An overlay count of 0, which the trigger paths pass, adds 0.
            for (int i = 0; i < buffTemp.listAttr.Count; ++i)
            {
                AttrCube attr = buffTemp.listAttr[i];
                AddBuffAttr(buffTemp.nBuffID, attr.nAttrID, (attr.nAttrValue + attr.nRatio * nLevel + buffTemp.listAttrAdd[i].nAttrValue * nLevel) * instance.overlayCount);
            }
            // Parsing comes after the sums are recorded, because the Start parse reads each
            // attribute back from the per-buff table.
            ParseBuffAttr(instance, buffTemp.nBuffID, nLevel, buffTemp.listAttr, buffTemp.listAttrAdd, eAttrParType.Start);
            // The start effect plays only while the component is enabled, but the looping attached
            // effect is always set up, so it can still be seen after a disabled start.
            if (GetEnable())
            {
                DoStarteEffect(buffTemp);
            }
            DoAttachEffect(buffTemp);
            NfyUIToAddBuff(instance);
        }

        /// <summary>
        /// Plays each one-shot start effect of the template. A null list plays nothing.
        /// </summary>
        private void DoStarteEffect(BuffTemp buffTemp)
        {
            if (buffTemp.listStartEff != null)
            {
                for (int i = 0; i < buffTemp.listStartEff.Count; ++i) DoStarteEffect(buffTemp.listStartEff[i]);
            }
        }
        /// <summary>
        /// Attaches each looping effect of the template. Shared effect IDs are reference counted by
        /// the BuffUseEff overload.
        /// </summary>
        private void DoAttachEffect(BuffTemp buffTemp)
        {
            if (buffTemp.listAttachEff != null)
            {
                for (int i = 0; i < buffTemp.listAttachEff.Count; ++i) DoAttachEffect(buffTemp.listAttachEff[i]);
            }
            return;
        }

        private void DoEndEffect(BuffTemp buffTemp)
        {
            if (buffTemp.listEndEff != null)
            {
                for (int i = 0; i < buffTemp.listEndEff.Count; ++i) DoEndEffect(buffTemp.listEndEff[i]);
            }
            return;
        }

        /// <summary>
        /// Replays the start effect (when enabled) and refreshes the UI entry. It does not
        /// recompute attributes, even if the level changed.
        /// </summary>
        private void DoUpdateBuffLevel(BuffInstance buff)
        {
            if (GetEnable())
            {
                DoStarteEffect(buff.buffTempData);
            }
            NfyUIToUpdateBuff(buff);
        }

        private void DoUpdateBuffTier(BuffInstance buff)
        {
            if (GetEnable())
            {
                DoStarteEffect(buff.buffTempData);
            }
            NfyUIToUpdateBuff(buff);
        }

        /// <summary>
        /// Turns the aura template into an SAuraParam and sends it down through the entity manager,
        /// so the aura does not appear among this entity's buff instances. Buff-kind auras target
        /// friendly units and every other kind targets enemies.
        /// </summary>
        private void DoAddAura(BuffTemp buffTemp, ref SBuffAddContext context)
        {
            if (m_entity == null) return;
            SAuraParam auraParam = new SAuraParam();
            auraParam.auraId = buffTemp.nAuraID;
            // The entity's Unity position is converted to the logic-side vector type.
            auraParam.vecPos = LSDataHelper.U3DVector2LSVector(m_entity.GetPos().ToLVector3());;
            var auraData = new AuraDataDisc();
            auraData.auraId = buffTemp.nAuraID;
            auraData.followTarget = buffTemp.bAuraFollow;
            // Follow offsets are cast to long for the logic vector, so any fractional part of the
            // template values is dropped.
            auraData.followOffset = new LSVector((long)buffTemp.nFollowOffsetX, (long)buffTemp.nFollowOffsetY, (long)buffTemp.nFollowOffsetZ);
            auraData.kind = buffTemp.ebuffKind;
            auraData.nAddBuffId = buffTemp.nAuraBuffID;
            auraData.nRadius = buffTemp.nAuraRadius;
            auraData.affectMode = (buffTemp.ebuffKind == eBuffKind.Buff) ? eTargetType.FriendUnit : eTargetType.EnemyUnit;
            auraParam.auraDataDisc = auraData;
            WorldManager.Instance().GetCurEntityMgr().ProcessMsg<SAuraParam>((int)DgMsgID.LSCreateAura, auraParam, MsgDispatchDir.Down);;
        }

        /// <summary>
        /// Type 0 always returns false. It reads buffTempData without a null check, unlike
        /// HasImmuneBuff.
        /// </summary>
        public bool HasBuffWithType(int buffType)
        {
            if (buffType == 0) return false;
            foreach (var varIt in m_dictInstanceBuff)
            {
                if (varIt.Value.buffTempData.nBuffType == buffType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only buffs whose template has a reduce-add parameter are tracked. A second add of the
        /// same instance is ignored, so each instance appears at most once.
        /// </summary>
        private void AddToReduceAddCountDict(ref BuffInstance instance)
        {
            if (instance.buffTempData == null || instance.buffTempData.buffReduceAddParam == null) return;
            if (m_listReduceAddCountList.Contains(instance))
            {
                return;
            }
            m_listReduceAddCountList.Add(instance);
        }

        private void RemoveToReduceAddCountList(BuffInstance instance)
        {
            if (m_listReduceAddCountList.Contains(instance))
            {
                m_listReduceAddCountList.Remove(instance);
            }
        }
        public Dictionary<int, BuffInstance> GetBuffInsDict()
        {
            return m_dictInstanceBuff;
        }
        private BuffInstance GetBuffIns(int nBuffID)
        {
            if (m_dictInstanceBuff.ContainsKey(nBuffID))
            {
                return m_dictInstanceBuff[nBuffID];
            }
            return null;
        }

        private BuffInstance GetBuffInsByType(int buffType)
        {
            foreach (var varIt in m_dictInstanceBuff)
            {
                if (varIt.Value.buffTempData.nBuffType == buffType)
                {
                    return varIt.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps the reduce-add list in step with the dictionary. An instance is tracked there only
        /// when it actually enters the dictionary.
        /// </summary>
        private void AddToInsDict(int nBuffID, ref BuffInstance instance)
        {
            if (m_dictInstanceBuff.ContainsKey(nBuffID))
            {
            }
            else
            {
                AddToReduceAddCountDict(ref instance);
                m_dictInstanceBuff.Add(nBuffID, instance);
            }
        }

        /// <summary>
        /// Removes from the reduce-add list first, while the instance can still be looked up by ID.
        /// </summary>
        private void RemoveToInsDict(int nBuffID)
        {
            if (m_dictInstanceBuff.ContainsKey(nBuffID))
            {
                RemoveToReduceAddCountList(m_dictInstanceBuff[nBuffID]);
                m_dictInstanceBuff.Remove(nBuffID);
            }
        }
        private bool HasInInsDict(int nBuffID)
        {
            if (m_dictInstanceBuff.ContainsKey(nBuffID))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Empties both the instance dictionary and its reduce-add list together. It touches
        /// neither the attribute tables nor the effects.
        /// </summary>
        private void ClearInsDict()
        {
            m_dictInstanceBuff.Clear();
            m_listReduceAddCountList.Clear();
        }

        private bool CanRemoveBuff(ref SBuffRemoveContext context)
        {
            return true;
        }

        /// <summary>The buffs queued for removal take back their attributes and leave.</summary>
        private void CheckRemoveBuff(bool alive = true)
        {
            // One instance queued twice is handled safely, because the second pass finds no
            // instance and OnRemoveBuffByServer returns at once.
            for (int i = 0; i < m_listRemove.Count; ++i)
            {
                BuffInstance buff = m_listRemove[i];
                if (buff == null || buff.buffTempData == null) continue;
                SBuffRemoveContext context;
                context.nBuffID = buff.buffTempData.nBuffID;
                context.triggerNetID = buff.triggerNetID;
                if (!CanRemoveBuff(ref context)) continue;
                // The alive flag comes from Update or CheckTired. When false, the removal skips
                // end effects and end-trigger buffs.
                OnRemoveBuffByServer(ref context, alive);
                // OnRemoveBuffByServer has already taken the instance out, so this second call
                // usually finds nothing. It also leaves the map clean if that call returned early.
                RemoveToInsDict(context.nBuffID);
                // Drops the per-buff table after the Remove parse has read what remains in it.
                m_dictAllBuffAttr.Remove(context.nBuffID);
            }
            // The list is cleared only after the loop. Buffs queued during the loop are still
            // reached, because the loop re-reads Count on every pass.
            m_listRemove.Clear();
        }

        /// <summary>
        /// A value of zero or less adds the configured tired buff through the normal add checks. A
        /// positive value removes that buff straight away, not on the next Update.
        /// </summary>
        private void CheckTired(double value)
        {
            if (value<=0)
            {
                SBuffAddContext context = SBuffAddContext.New();
                context.triggerNetID = ((EntityBase)m_Parent).NetID;
                context.nBuffID = DataLayer.Instance.gameConfigData.m_nTriedBuffID;
                context.addPath = new List<eSrcPath>();
                context.addPath.Add(eSrcPath.Tried);
                context.nBufferDamage = 0;
                context.nOrgAllDamage = 0;
                // Overlay count 0 makes the tired buff's attribute contributions zero under the
                // DoAddBuff formula.
                context.defaultOverlayCount = 0;
                OnAddBuffByServer(ref context);
            }
            else
            {
                if (HasInInsDict(DataLayer.Instance.gameConfigData.m_nTriedBuffID))
                {
                    m_listRemove.Add(GetBuffIns(DataLayer.Instance.gameConfigData.m_nTriedBuffID));
                    CheckRemoveBuff(true);
                }
            }
        }
        public void OnRageChange(object obj)
        {
            return;
        }

        /// <summary>
        /// Re-sends an add notification for each active buff, so a rebuilt UI can show them all
        /// again.
        /// </summary>
        public void OnResetBuffUI()
        {
            foreach (var pKeyBuff in m_dictInstanceBuff)
            {
                NfyUIToAddBuff(pKeyBuff.Value);
            }
        }
        /// <summary>
        /// The temporary triggers are cleared before the buffs are queued for removal. Passive
        /// triggers survive the end of the match.
        /// </summary>
        public void OnPvmEnd()
        {
            SetDoEventReturnFlag(false);
            ClearAllTemporaryBuffTri();
            OnRemoveAllBuff();
        }

        void ClearAllTemporaryBuffTri()
        {
            for (int i = 0; i < (int)eBuffTriggerType.LimitCount; ++i)
                m_arrTemporaryBuffTri[i].Clear();
        }

        /// <summary>
        /// Fires each passive trigger of the given type once. The triggers stay in the list.
        /// </summary>
        void CheckPassiveBuffByType(eBuffTriggerType type)
        {
            var tempBuffTriggerList = m_arrBuffTri[(int)type];
            if (tempBuffTriggerList == null) return;
            for (int i = 0; i < tempBuffTriggerList.Count; ++i)
            {
                ProcessBuffTri(m_entity.NetID, tempBuffTriggerList[i].buffId, (int)tempBuffTriggerList[i].buffTriType);
            }
        }

        void CheckTemporaryBuffByType(eBuffTriggerType type)
        {
            var tempBuffTriggerList = m_arrTemporaryBuffTri[(int)type];
            if (tempBuffTriggerList == null) return;
            for (int i = 0; i < tempBuffTriggerList.Count; ++i)
            {
                ProcessBuffTri(m_entity.NetID, tempBuffTriggerList[i].buffId, (int)tempBuffTriggerList[i].buffTriType);
            }
        }

        /// <summary>
        /// Types outside Birth up to LimitCount are ignored, so the array index stays in range.
        /// Passive triggers fire before temporary ones.
        /// </summary>
        public void OnCheckBuffByType(eBuffTriggerType type)
        {
            if (type < eBuffTriggerType.Birth || type >= eBuffTriggerType.LimitCount) return;
            CheckPassiveBuffByType(type);
            CheckTemporaryBuffByType(type);
        }

        /// <summary>
        /// Every trigger-made add goes through the same checks as any other add, with the entity
        /// given as trigger source and overlay count 0.
        /// </summary>
        void ProcessBuffTri(long triggerNetID, int buffID, int buffTriType)
        {
            SBuffAddContext context = SBuffAddContext.New();
            context.triggerNetID = triggerNetID;
            context.nBuffID = buffID;
            context.addPath = new List<eSrcPath>();
            context.addPath.Add(eSrcPath.Tri);
            context.nBufferDamage = 0;
            context.nOrgAllDamage = 0;
            context.defaultOverlayCount = 0;
            OnAddBuffByServer(ref context);
        }

        /// <summary>
        /// An ID with no template logs an error and stops the whole list, so later IDs are not
        /// processed. Each UseSkill trigger entry makes a separate add attempt. With two such
        /// entries, the second attempt finds the buff active and only refreshes its timer.
        /// </summary>
        public void OnUseSkillAddBuffToEntity(List<int> buffIdList)
        {
            if (m_dataBuff == null) return;
            if (buffIdList == null) return;
            int buffListCount = buffIdList.Count;
            int buffID = 0;
            BuffTemp buffData = null;
            for (int i = 0; i < buffListCount; ++i)
            {
                buffID = buffIdList[i];
                buffData = m_dataBuff.GetBuffTemp(buffID);
                if (buffData == null)
                {
                    Debug.LogError(string.Format("not exsit this buffid : {0}", buffID));
                    return;
                }
                // A buff with no triggers is skipped, and the remaining IDs are still processed.
                if (buffData.listBuffTri == null) continue;
                int triCount = buffData.listBuffTri.Count;
                for (int j = 0; j < triCount; ++j)
                {
                    if (buffData.listBuffTri[j].buffTriType == eBuffTriggerType.UseSkill)
                    {
                        SBuffAddContext context = SBuffAddContext.New();
                        context.triggerNetID = m_entity.NetID;
                        context.nBuffID = buffData.nBuffID;
                        // Use type LimitCollection marks the buff as one OnRemoveAllBuff will
                        // clear.
                        context.eTypeUse = eUseType.LimitCollection;
                        context.addPath = new List<eSrcPath>();
                        context.addPath.Add(eSrcPath.Tri);
                        context.nBufferDamage = 0;
                        context.nOrgAllDamage = 0;
                        context.defaultOverlayCount = 0;
                        OnAddBuffByServer(ref context);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same flow and stopping rules as OnUseSkillAddBuffToEntity.
        /// </summary>
        public void OnUseSkillAddBuffToEntityByCopyItem(List<int> buffIdList, List<ItemEffInfo> copyItemTalent)
        {
            if (m_dataBuff == null) return;
            if (buffIdList == null) return;
            int buffListCount = buffIdList.Count;
            int buffID = 0;
            BuffTemp buffData = null;
            for (int i = 0; i < buffListCount; ++i)
            {
                buffID = buffIdList[i];
                buffData = m_dataBuff.GetBuffTemp(buffID);
                if (buffData == null)
                {
                    Debug.LogError(string.Format("not exsit this buffid : {0}", buffID));
                    return;
                }
                if (buffData.listBuffTri == null) continue;
                int triCount = buffData.listBuffTri.Count;
                for (int j = 0; j < triCount; ++j)
                {
                    if (buffData.listBuffTri[j].buffTriType == eBuffTriggerType.UseSkill)
                    {
                        SBuffAddContext context = SBuffAddContext.New();
                        context.triggerNetID = m_entity.NetID;
                        context.nBuffID = buffData.nBuffID;
                        if (copyItemTalent != null)
                        {
                            CopyItemDevData copyItemData = DataLayer.Instance.copyItemDevData;
                            for (int talentIndex = 0; talentIndex < copyItemTalent.Count; ++talentIndex)
                            {
                                copyItemData.GetTalentInfoByTalentID(copyItemTalent[talentIndex].item_eff_id);
                            }
                        }
                        context.eTypeUse = eUseType.LimitCollection;
                        context.addPath = new List<eSrcPath>();
                        context.addPath.Add(eSrcPath.Tri);
                        context.nBufferDamage = 0;
                        context.nOrgAllDamage = 0;
                        context.defaultOverlayCount = 0;
                        OnAddBuffByServer(ref context);
                    }
                }
            }
        }

        /// <summary>
        /// The boxed context is unboxed into a local, so changes made by the add path do not reach
        /// the sender's copy.
        /// </summary>
        public void OnAddBuff(object obj)
        {
            SBuffAddContext context = (SBuffAddContext)obj;
            OnAddBuffByServer(ref context);
        }

        /// <summary>
        /// Removes at once, not through the queue. With alive left false, no end effect plays and
        /// no end-trigger buffs are added.
        /// </summary>
        public void OnRemoveBuff(object obj)
        {
            SBuffRemoveContext buffRemoveContext = (SBuffRemoveContext)obj;
            OnRemoveBuffByServer(ref buffRemoveContext);
        }

        /// <summary>
        /// Only queues the instance; it leaves on the next Update's CheckRemoveBuff. Unknown IDs
        /// are ignored.
        /// </summary>
        public void OnRemoveBuffByBuffID(int nBuffID)
        {
            BuffInstance buffIns = null;
            m_dictInstanceBuff.TryGetValue(nBuffID, out buffIns);
            if (buffIns != null)
            {
                m_listRemove.Add(buffIns);
            }
        }

        /// <summary>
        /// Only buffs whose template use type is LimitCollection are queued, and bForceRemove stops
        /// their end-trigger buffs. The attribute tables are emptied at once for every buff,
        /// including ones that stay. The later Remove parse then finds nothing to subtract and
        /// reports zero for each attribute.
        /// </summary>
        public void OnRemoveAllBuff()
        {
            foreach (var keypair in m_dictInstanceBuff)
            {
                if (keypair.Value.buffTempData.eTypeUse == eUseType.LimitCollection)
                {
                    keypair.Value.bForceRemove = true;
                    m_listRemove.Add(keypair.Value);
                }
            }
            m_dictAllBuffAttr.Clear();
            m_dictBuffAllAttr.Clear();
            // Every attached effect is destroyed whatever its use count, so buffs that stay lose
            // their visuals too.
            RemoveAllAttachEffect();
        }

        /// <summary>
        /// A missing or dead entity ignores every add. Templates that are neither Aura nor Buff are
        /// also ignored.
        /// </summary>
        private void OnAddBuffByServer(ref SBuffAddContext context)
        {
            if (m_entity == null || !m_entity.IsAlive()) return;
            BuffTemp buffTemp = m_dataBuff.GetBuffTemp(context.nBuffID);
            if (buffTemp == null)
            {
                return;
            }
            if (buffTemp.buffBigType == eBuffBigType.Aura)
            {
                if (JudgeNewAuraToAdd(context.nBuffID, buffTemp))
                {
                    DoAddAura(buffTemp, ref context);
                }
            }
            else if (buffTemp.buffBigType == eBuffBigType.Buff)
            {
                if (JudgeNewBuffToAdd(context.nBuffID, buffTemp))
                {
                    DoAddBuff(buffTemp, ref context);
                }
            }
        }

        /// <summary>
        /// The Remove parse must run while the instance and its template are still at hand, because
        /// it rebuilds the amount to subtract from level and overlay count.
        /// </summary>
        private void OnRemoveBuffByServer(ref SBuffRemoveContext context, bool alive = false)
        {
            BuffInstance buff = null;
            m_dictInstanceBuff.TryGetValue(context.nBuffID, out buff);
            if (buff == null)
            {
                return;
            }
            ParseBuffAttr(buff, context.nBuffID, buff.nLevel_Attr, buff.buffTempData.listAttr, buff.buffTempData.listAttrAdd, eAttrParType.Remove);

            // The attached effect loses one use, and it disappears only when no other buff still
            // uses the same effect ID.
            RemoveAttachEffect(buff.buffTempData);
            if (GetEnable() &&alive)
            {
                DoEndEffect(buff.buffTempData);
            }
            NfyUIToRemoveBuff(context.nBuffID);
            RemoveToInsDict(context.nBuffID);

            // End-trigger buffs are added after this buff has left the dictionary, so an end buff
            // with the same ID can be added again.
            if(!buff.bForceRemove&&alive)AddBuffEndTriggerBuffID(buff);

        }
        // 添加结束Buff
        private void AddBuffEndTriggerBuffID(BuffInstance instan)
        {
            // A null end-trigger array is not allowed, since its Length is read. IDs of zero or
            // less are skipped, and the others are added to this same entity as Birth-type
            // triggers.
            if (instan == null) return;
            if (instan.buffTempData ==null) return;
            if (instan.buffTempData.buffEndTriggerBuffIDArr.Length == 0) return;
            if (m_entity == null) return;
            for (int i=0;i< instan.buffTempData.buffEndTriggerBuffIDArr.Length;i++)
            {
                var buffid= instan.buffTempData.buffEndTriggerBuffIDArr[i];
                if (buffid > 0)
                {
                    ProcessBuffTri(m_entity.NetID, buffid, (int)eBuffTriggerType.Birth);
                }
            }
            return;
        }

        private string GetBuffDes(BuffInstance instance)
        {
            return null;
        }

        private void NfyUIToAddBuff(BuffInstance instance)
        {
            return;
        }

        private void NfyUIToUpdateBuff(BuffInstance instance)
        {
            return;
        }

        private void NfyUIToRemoveBuff(int nBuffID)
        {
            return;
        }

        /// <summary>
        /// Broadcasts only for the locally controlled entity or a PVM boss, and the boss message
        /// also carries the entity's NetID. Every other entity gets no broadcast.
        /// </summary>
        private void NfyUIDoWaring(int nBuffID)
        {
            if (((EntityBase)m_Parent).IsCurPlayerUse)
            {
                Global.Messenger.Broadcast(DgMsgID.Ing_OptBuff, nBuffID, true);
            }
            else if(((EntityBase)m_Parent).IsPvmBoss())
            {
                Global.Messenger.Broadcast(DgMsgID.PVM_OptBuff, ((EntityBase)m_Parent).NetID, nBuffID, true);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Plays a one-shot effect that does not follow the entity, through the AnimAction cast of
        /// the entity's Action component. Without that component nothing plays.
        /// </summary>
        private void DoStarteEffect(BuffEffect effect)
        {
            if (effect == null) return;
            var animAction = (AnimAction)this.GetComponent<Action>();
            if (animAction != null)
            {
                SEffectPlay user = SEffectPlay.Clear;
                user.bFollow = false;
                user.strEffectID = effect.strEffectID;
                user.strFollowObj = effect.strFollowName;
                user.RelatePos.y = effect.nDeltaY;
                animAction.ActiveEffect(ref user);
            }
        }
        /// <summary>
        /// The same effect ID is spawned once and then reference counted. A second buff using it
        /// bumps the count to 2 and restarts its time, and one later removal leaves the effect
        /// running with count 1.
        /// </summary>
        private void DoAttachEffect(BuffEffect effect)
        {
            if (effect == null) return;
            var animAction = (AnimAction)this.GetComponent<Action>();
            if (animAction != null)
            {
                BuffUseEff eff;
                if (m_dictEff.TryGetValue(effect.strEffectID, out eff))
                {
                    eff.InCreaseEffCount();
                    ((LSEffect)eff.effPlayer).ResetTime();
                }
                else
                {
                    SEffectPlay user = SEffectPlay.Clear;
                    user.bFollow = true;
                    user.strEffectID = effect.strEffectID;
                    user.strFollowObj = effect.strFollowName;
                    user.RelatePos.y = effect.nDeltaY;
                    var abEffect = animAction.ActiveEffect(ref user);
                    abEffect.SetSelf(true);
                    eff = new BuffUseEff();
                    eff.effPlayer = abEffect;
                    eff.InCreaseEffCount();
                    m_dictEff.Add(effect.strEffectID, eff);
                }
            }
        }
        private void DoEndEffect(BuffEffect effect)
        {
            if (effect == null) return;
            var animAction = (AnimAction)this.GetComponent<Action>();
            if (animAction != null)
            {
                SEffectPlay user = SEffectPlay.Clear;
                user.bFollow = false;
                user.strEffectID = effect.strEffectID;
                user.strFollowObj = effect.strFollowName;
                user.RelatePos.y = effect.nDeltaY;
                animAction.ActiveEffect(ref user);
            }
        }

        /// <summary>
        /// Clears and forgets the effect only when its use count reaches zero or below. An effect
        /// ID that was never attached is ignored.
        /// </summary>
        private void RemoveAttachEffect(BuffEffect effect)
        {
            if (effect == null) return;
            BuffUseEff eff;
            if (m_dictEff.TryGetValue(effect.strEffectID, out eff))
            {
                eff.ReduceEffCount();
                if (eff.CanRemove())
                {
                    eff.Clear();
                    eff=null ;
                    m_dictEff.Remove(effect.strEffectID);
                }
            }
        }

        private void RemoveAttachEffect(BuffTemp buffTemp)
        {
            if (buffTemp.listAttachEff != null)
            {
                for (int i = 0; i < buffTemp.listAttachEff.Count; ++i) RemoveAttachEffect(buffTemp.listAttachEff[i]);
            }
        }

        /// <summary>
        /// Clears every tracked effect whatever its use count, then forgets them all.
        /// </summary>
        private void RemoveAllAttachEffect()
        {
            foreach (var keypair in m_dictEff)
            {
                keypair.Value.Clear();
            }
            m_dictEff.Clear();
        }

        /// <summary>
        /// Only queues every DeBuff-kind instance, so they leave on the next CheckRemoveBuff.
        /// </summary>
        private void ClearDebuff()
        {
            foreach (var varIt in m_dictInstanceBuff)
            {
                if (varIt.Value.buffTempData.ebuffKind == eBuffKind.DeBuff)
                {
                    m_listRemove.Add(varIt.Value);
                }
            }
        }

        /// <summary>
        /// Builds the attribute list for one parse step and sends it down the entity as an
        /// AttrParse message. Start and Recover report the buff's current sums, Remove subtracts
        /// first and reports what is left, and OverLayIn and Timer send an empty list. Any other
        /// type returns without sending.
        /// </summary>
        private void ParseBuffAttr(BuffInstance bufInstance, int nBuffID, int nLevel, List<AttrCube> listAttr, List<AttrCube> listAttrAdd, eAttrParType eType)
        {
            int iAttrCount = listAttr.Count;
            double fOldVal = 0;
            List<AttrCube> afterParseListAttr = new List<AttrCube>();
            if (eType == eAttrParType.Start || eType == eAttrParType.Recover)
            {
                for (int i = 0; i < iAttrCount; ++i)
                {
                    AttrCube attr = listAttr[i];
                    // The per-buff sum is truncated to int when reported, so 38.7 becomes 38.
                    attr.nAttrValue = (int)GetBuffAttrByID(nBuffID, attr.nAttrID);

                    afterParseListAttr.Add(attr);
                }
                // Starting an Immune or Charm buff queues every active debuff for removal.
                if (bufInstance.buffTempData != null && (bufInstance.buffTempData.nBuffType == (int)BuffType.Immune || bufInstance.buffTempData.nBuffType == (int)BuffType.Charm))
                    ClearDebuff();
                // A missile template with a SelfBirth trigger queues exactly one missile for
                // creation, because the break stops at the first such trigger.
                if (bufInstance.buffTempData != null && bufInstance.buffTempData.nMissileID > 0)
                {
                    if (bufInstance.buffTempData.listBuffTri != null)
                    {
                        int triCount = bufInstance.buffTempData.listBuffTri.Count;
                        for (int i = 0; i < triCount; ++i)
                        {
                            if (bufInstance.buffTempData.listBuffTri[i].buffTriType == eBuffTriggerType.SelfBirth)
                            {
                                CreatedMissile cm;
                                cm.entity = m_entity;
                                cm.missileID = bufInstance.buffTempData.nMissileID;
                                WorldManager.Instance().GetCurEntityMgr().AddCreateMissileList(cm);
                                break;
                            }
                        }
                    }
                }
            }
            else if (eType == eAttrParType.Remove)
            {
                for (int i = 0; i < iAttrCount; ++i)
                {
                    AttrCube attr = listAttr[i];
                    // Rebuilds the amount with the same formula DoAddBuff used. The subtraction
                    // matches only if level and overlay count have not changed since the add.
                    fOldVal = (attr.nAttrValue + attr.nRatio * nLevel + listAttrAdd[i].nAttrValue * nLevel) * bufInstance.overlayCount;

                    RemoveBuffAttr(nBuffID, attr.nAttrID, fOldVal);

                    attr.nAttrValue = (int)GetBuffAttrByID(nBuffID, attr.nAttrID);

                    afterParseListAttr.Add(attr);
                }
            }
            else if (eType == eAttrParType.OverLayIn || eType == eAttrParType.Timer)
            {
                //不再加属性
            }
            else return;

            SAttrParseContext context;
            context.nBuffID = nBuffID;
            context.useEntity = null;
            context.nLevel = nLevel;
            context.listAttr = afterParseListAttr;
            context.type = eType;
            context.triggerNetID = bufInstance.triggerNetID;
            context.nBuffDamageFromSkill = bufInstance.nBuffDamage;
            context.allAttr = null;
            // nBuffCount is the number of interval ticks over the duration. For example, nMaxFrame
            // 10 with interval 2 gives 5, and a zero interval gives 1 so there is no division by
            // zero.
            if (bufInstance.nIntervalFrame != 0)
            {
                context.nBuffCount = bufInstance.nMaxFrame / bufInstance.nIntervalFrame;
            }
            else
            {
                context.nBuffCount = 1;
            }
            context.nOrgAllDamage = bufInstance.nOrgAllDamage;
            m_entity.ProcessMsg<object>((int)DgMsgID.AttrParse, context, MsgDispatchDir.Down);
        }

        private void CheckReleaseCountEndBuff(BuffInstance buffIns)
        {
            if (buffIns == null) return;
            if ((buffIns.overlayCount <= 0) && buffIns.buffTempData != null && buffIns.buffTempData.bAutoEndWhileNoCount)
            {
            }
        }

        /// <summary>
        /// Runs the BeatIntervalTime triggers, passive ones first, against the current logic frame
        /// index. They stay in their lists and can fire again.
        /// </summary>
        private void UpdateBuffTimelineTrigger()
        {
            if (m_entity == null) return;
            UpdatePassiveBuffTimelineTri();
            UpdateTemporaryBuffTimelineTri();
        }

        private void UpdateTemporaryBuffTimelineTri()
        {
            List<BuffTrigger> tempBuffTriggerList = m_arrTemporaryBuffTri[(int)eBuffTriggerType.BeatIntervalTime];
            if (tempBuffTriggerList == null) return;

            for (int i = 0; i < tempBuffTriggerList.Count; ++i)
            {
                if (tempBuffTriggerList[i].CheckBuffTrigger(WorldManager.Instance().CurLSGame.GameModel.CurFrameIndex))
                    ProcessBuffTri(m_entity.NetID, tempBuffTriggerList[i].buffId, (int)tempBuffTriggerList[i].buffTriType);
            }
        }
        private void UpdatePassiveBuffTimelineTri()
        {
            List<BuffTrigger> tempBuffTriggerList = m_arrBuffTri[(int)eBuffTriggerType.BeatIntervalTime];
            if (tempBuffTriggerList == null) return;

            for (int i = 0; i < tempBuffTriggerList.Count; ++i)
            {
                if (tempBuffTriggerList[i].CheckBuffTrigger(WorldManager.Instance().CurLSGame.GameModel.CurFrameIndex))
                    ProcessBuffTri(m_entity.NetID, tempBuffTriggerList[i].buffId, (int)tempBuffTriggerList[i].buffTriType);
            }
        }

        /// <summary>
        /// Fired life-change triggers are removed, so each fires at most once. The reverse loop
        /// keeps the remaining indices valid while entries are taken out.
        /// </summary>
        private void CheckPassiveBuffOnLifeChange(int lifePrecent)
        {
            List<BuffTrigger> tempBuffTriggerList = m_arrBuffTri[(int)eBuffTriggerType.LifeChange];
            if (tempBuffTriggerList == null) return;
            int len = tempBuffTriggerList.Count;
            for (int i = len - 1; i >= 0; --i)
            {
                if (tempBuffTriggerList[i].CheckBuffTrigger(lifePrecent))
                {
                    ProcessBuffTri(m_entity.NetID, tempBuffTriggerList[i].buffId, (int)tempBuffTriggerList[i].buffTriType);
                    tempBuffTriggerList.Remove(tempBuffTriggerList[i]);
                }
            }
        }
        private void CheckTemporaryBuffOnLifeChange(int lifePrecent)
        {
            List<BuffTrigger> tempBuffTriggerList = m_arrTemporaryBuffTri[(int)eBuffTriggerType.LifeChange];
            if (tempBuffTriggerList == null) return;
            int len = tempBuffTriggerList.Count;
            for (int i = len - 1; i >= 0; --i)
            {
                if (tempBuffTriggerList[i].CheckBuffTrigger(lifePrecent))
                {
                    ProcessBuffTri(m_entity.NetID, tempBuffTriggerList[i].buffId, (int)tempBuffTriggerList[i].buffTriType);
                    tempBuffTriggerList.Remove(tempBuffTriggerList[i]);
                }
            }
        }
        private void CheckBuffRemoveTrigger()
        {
            Dictionary<int, BuffInstance>.Enumerator buffIt = m_dictInstanceBuff.GetEnumerator();
            BuffInstance buff;
            EntityBase enti = (EntityBase)m_Parent;
            while (buffIt.MoveNext())
            {
                buff = buffIt.Current.Value;
                eBuffRemoveTrigger buffRmvTri = buff.buffTempData.eRemoveBuffTrigger;
                if (buffRmvTri == eBuffRemoveTrigger.Move)
                {
                    Action acti = enti.action;
                    if (acti != null && acti.GetVel() != Vector3.zero)
                    {
                        
                    }
                }
                else if (buffRmvTri == eBuffRemoveTrigger.Idle)
                {
                    Action acti = enti.action;
                    if (acti != null && acti.GetVel() != Vector3.zero)
                    {
                        
                    }
                }
            }
        }
        /// <summary>
        /// The percentage is truncated before the trigger test, so 49.9 is checked as 49.
        /// </summary>
        public void OnLifeChange(float lifePrecent)
        {
            CheckPassiveBuffOnLifeChange((int)lifePrecent);
            CheckTemporaryBuffOnLifeChange((int)lifePrecent);
        }
        /// <summary>
        /// Cached parent entity. Destroy sets it to null, which turns Update off.
        /// </summary>
        private EntityBase m_entity = null;
        private BuffData m_dataBuff = null;
        /// <summary>
        /// Active buff instances keyed by buff ID, at most one per ID.
        /// </summary>
        private Dictionary<int, BuffInstance> m_dictInstanceBuff;
        private List<BuffInstance> m_listReduceAddCountList;
        /// <summary>
        /// Sum of each attribute over all active buffs.
        /// </summary>
        private Dictionary<AttrID, double> m_dictBuffAllAttr;
        /// <summary>
        /// Per-buff attribute sums keyed by buff ID. CheckRemoveBuff drops an entry after its
        /// removal.
        /// </summary>
        private Dictionary<int, Dictionary<AttrID, double>> m_dictAllBuffAttr;
        /// <summary>
        /// Maximum number of active instances, checked before any other add test.
        /// </summary>
        private int MaxBuff = 100;
        /// <summary>
        /// Seconds before expiry at which a buff's warning flag is set.
        /// </summary>
        private float LeaveWaring = 3f;
        /// <summary>
        /// Scratch value for the elapsed seconds of the buff being checked in Update.
        /// </summary>
        private float fLastTimeTemp = 0f;
        private List<BuffInstance> m_listRemove;//待移除
        private const int REBOUND_BUFFID = 1;//反噬的BuffId
        /// <summary>
        /// Attached looping effects keyed by effect ID, each shared by every active buff that uses
        /// that ID.
        /// </summary>
        private Dictionary<string, BuffUseEff> m_dictEff;

        private List<BuffTrigger>[] m_arrBuffTri;
        private List<BuffTrigger>[] m_arrTemporaryBuffTri;

        /// <summary>
        /// Wraps one attached effect player with the number of active buffs that use it.
        /// </summary>
        public class BuffUseEff
        {
            /// <summary>
            /// Hides and unregisters the effect, then resets the wrapper. Calling it a second time
            /// would dereference a null player.
            /// </summary>
            public void Clear()
            {
                effPlayer.SetSelf(false);
                AbstractVisual.EffectManager.Instance().RemoveEffect(effPlayer);
                effPlayer = null;
                nUseCount = 0;
            }

            public void InCreaseEffCount()
            {
                nUseCount++;
            }

            public void ReduceEffCount()
            {
                nUseCount--;
            }

            /// <summary>
            /// True at zero or below, so an extra decrement still counts as removable.
            /// </summary>
            public bool CanRemove()
            {
                return nUseCount <= 0;
            }

            public AbstractVisual.EffectPlayer effPlayer = null;
            public int nUseCount = 0;
        }
    }
}
