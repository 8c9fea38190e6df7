/*
 * Tracks a combo streak and a set of distinct boxing hit indices for the parent entity, driven by
 * the four messages registered in Init. A check message makes an index for each skill through
 * MakeBoxingData and writes it to the entity. An add message feeds indices back into
 * AddBoxingData, which counts distinct ones until the count equals the maximum; the next check
 * then flags the entity for a boxing throw. Update lets a combo lapse after the configured time
 * and then calls Reset, which reloads the counters from config and clears the entity's boxing
 * flags.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using GameData;

namespace JalreRia
{
    public class Boxing : GameComponent
    {
        int nMaxBoxingNum;
        int nAddBoxingNum;
        int nItemUse;
        int nTempAttack;

        int m_nComboCount = 0;
        bool m_bInCombo = false;
        float m_fComboOverTime = 0;

        /// <summary>
        /// Indices already counted, so a repeated index never raises nAddBoxingNum twice.
        /// </summary>
        List<int> listCheck;
        EntityBase m_trunk;
        bool m_bHasUseItemAdd;
        float m_bDeltaTimeClear;
        /// <summary>
        /// Reset seeds nItemUse with 3 and nTempAttack with 4 from these values, so generated IDs
        /// start at 5 and stay clear of 1 to 4.
        /// </summary>
        private enum BoxKind
        {
            BK_NormalAtt = 1,
            BK_JumpAtt,
            BK_ItemAtt,
            nTempAtt,
        }

        public override void Init(object obj)
        {
            listCheck = new List<int>();
            m_trunk = (EntityBase)m_Parent;
            Reset();
            base.RegisterMsg((int)eMsgOperate.MSG_INPUT_BOXING_RESET, OnResetBoxingData);
            base.RegisterMsg<eSkillKind, bool>((int)eMsgOperate.MSG_INPUT_BOXING_CHECK,
        OnMakeBoxingData);
            base.RegisterMsg<int>((int)eMsgOperate.MSG_INPUT_BOXING_ADD, OnAddBoxingData);
            base.RegisterMsg((int)eMsgOperate.MSG_INPUT_BOXING_HITCOMBO, OnHitCombo);
        }

        public void OnHitCombo()
        {
            IncresCombo();
        }

        public void IncresCombo()
        {
            m_fComboOverTime = GameData.DataLayer.Instance.gameConfigData.m_nComboOverTime.Value;
            m_bInCombo = true;
            m_nComboCount++;
        }

        public override void Update()
        {
            if (!bEnable)
                return;

            // The combo timer only runs once at least one index has been counted; with
            // nAddBoxingNum at 0 an open combo never expires here.
            if (0 == nAddBoxingNum)
                return;

            if (m_bInCombo)
            {
                m_fComboOverTime -= Time.deltaTime;
                if (m_fComboOverTime <= 0)
                {
                    m_bInCombo = false;
                    m_nComboCount = 0;

                    Reset();
                }
            }

        }

        public void OnResetBoxingData()
        {
            Reset();
        }

        public void OnMakeBoxingData(eSkillKind SKind, bool bIsAddBoxingMaxTimes)
        {
            // These skill kinds get index 0, which AddBoxingData ignores, so they never count
            // toward the throw.
            if (eSkillKind.Right == SKind || eSkillKind.Italy == SKind ||
                eSkillKind.RightAttribute == SKind)
            {
                m_trunk.SetBoxingIndex(0);
                return;
            }

            m_trunk.SetBoxingIndex(MakeBoxingData(SKind, bIsAddBoxingMaxTimes));

            // Special kinds still receive an index but skip the throw check.
            if (eSkillKind.SpecialAttack == SKind || eSkillKind.SpecialHit == SKind)
                return;

            if (IsReach() && null != m_trunk)
            {
                m_trunk.SetBoxingThrow(true);
                return;
            }
        }

        public void OnAddBoxingData(int nIndex)
        {
            AddBoxingData(nIndex);
        }



        public int GetTempID()
        {
            // Pre-increment: after Reset the first call returns 5, then 6, 7 and so on.
            return ++nTempAttack;
        }

        public bool IsReach()
        {
            return nAddBoxingNum == nMaxBoxingNum ? true : false;
        }

        public void AddBoxingData(int nIndex)
        {
            if (0 == nIndex)
                return;

            // Index 3 is the item index from MakeBoxingData: it raises the target instead of
            // counting and blocks further item indices until Reset. Example: max 3, adds 5, 3, 6,
            // 7 leave max 4 and count 3, so IsReach stays false until a fourth distinct index
            // arrives.
            if (3 == nIndex)
            {
                nMaxBoxingNum++;
                m_bHasUseItemAdd = true;

                return;
            }
            if (listCheck.Contains(nIndex))
                return;
            listCheck.Add(nIndex);

            nAddBoxingNum++;
        }

        public void Reset()
        {
            nMaxBoxingNum = GameData.DataLayer.Instance.gameConfigData.m_nMaxBoxingTimes;
            m_bDeltaTimeClear = GameData.DataLayer.Instance.gameConfigData.m_fBoxingDeltaClearTime;

            nAddBoxingNum = 0;
            m_bHasUseItemAdd = false;
            nItemUse = (int)BoxKind.BK_ItemAtt;
            nTempAttack = (int)BoxKind.nTempAtt;
            listCheck.Clear();

            if (null != m_trunk)
            {
                m_trunk.SetBoxingThrow(false);
                m_trunk.SetBoxingThrowNeedClear(false);
                m_trunk.SetBoxingIndex(0);
            }
        }

        public int MakeBoxingData(eSkillKind SKind, bool bIsAddBoxingMaxTimes)
        {
            if (eSkillKind.Item == SKind)
            {
                // Only the first item use per cycle, and only when the caller asks to raise the
                // maximum, gets the fixed index 3; every other call gets a fresh ID.
                if (!m_bHasUseItemAdd && bIsAddBoxingMaxTimes)
                {
                    return nItemUse;
                }
                else
                    return GetTempID();
            }
            else
                return GetTempID();
        }

        public override void Destroy()
        {
            m_trunk = null;
            base.Destroy();
        }
    }
}
