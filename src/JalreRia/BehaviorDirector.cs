/*
 * Selects a behavior set for the owning entity by its Species attribute, or by its tableID when no
 * set matches, and switches to the behavior named "default". The selected BehaviorData drives
 * timed skills. UpdateTimeSkill, which outside code has to call because Update is empty,
 * alternates between two phases. In the skill phase it walks TimeSkilActions by their time points
 * and sends a randomly picked skill to the AI locomotion. In the cycle phase it waits
 * fTimeActionCycle and then restarts the list. The same behavior supplies weighted random prime
 * and opportunity attacks, combo matches and parry rolls.
 */
using GameData;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalreRia
{
    public class BehaviorDirector : GameComponent
    {
        /// <summary>
        /// The Species value is cast to int and tried first. The tableID is looked up only when
        /// that returns null. With no set, no behavior is selected and the timed-skill flags stay
        /// false.
        /// </summary>
        public override void Init(object obj)
        {
            entity = (EntityBase)m_Parent;
            BehaviorConfigData behaviorConfigData = DataLayer.Instance.behaviorConfigData;
            _behaviorSet = behaviorConfigData.GetBehaviorSet((int)entity.GetAttrDouble(AttrID.Species), 0);
            if (_behaviorSet == null)
            {
                _behaviorSet = behaviorConfigData.GetBehaviorSet((int)entity.GetAttrDouble(AttrID.tableID), 0);
            }
            if (_behaviorSet != null)
            {
                SetBehavior("default");
            }
        }

        public override void Update()
        {
        }

        /// <summary>
        /// Restarts the wait between rounds with the current behavior's cycle length. It does
        /// nothing when no behavior is selected.
        /// </summary>
        private void ResetCycleCounter()
        {
            if (_currentBehavior == null)
            {
                return;
            }
            cycleCounter.Reset(_currentBehavior.fTimeActionCycle.Value);
        }

        public void UpdateTimeSkill()
        {
            if (_currentBehavior == null)
            {
                return;
            }
            if (_currentBehavior.TimeSkilActions.Count == 0)
            {
                return;
            }
            // Skill phase: m_fCurrTime grows by the frame time. When skillCounter.Update returns
            // true, the current entry's skill is sent and the index advances. When no entry is
            // left, control switches to the cycle phase.
            if (_bTimeSkillActive)
            {
                m_fCurrTime += Time.deltaTime;
                bool flag = skillCounter.Update();
                if (flag)
                {
                    lastTime = m_fCurrTime;
                    // This has to run before ResetSkillCounter(false), because it reads the skill
                    // of the entry at nTimeSkillIndex before that index moves on.
                    AddTimeSkillEvent();
                    bool flag2 = !ResetSkillCounter(false);
                    if (flag2)
                    {
                        _bTimeSkillActive = false;
                        _bTimeSkillCycleActive = true;
                        ResetCycleCounter();
                        // Returning here stops the freshly reset cycle counter from also being
                        // ticked in this frame.
                        return;
                    }
                }
            }
            // Cycle phase: once cycleCounter.Update returns true, the skill phase restarts from
            // the first entry.
            if (_bTimeSkillCycleActive)
            {
                bool flag3 = cycleCounter.Update();
                if (flag3)
                {
                    _bTimeSkillCycleActive = false;
                    _bTimeSkillActive = true;
                    ResetSkillCounter(true);
                }
            }
        }

        /// <summary>
        /// Moves nTimeSkillIndex to 0 or one step on, then loads skillCounter with the gap to that
        /// entry's time point. For example, points 2, 5 and 9 give waits of 2, 3 and 4. It returns
        /// false, leaving the counter untouched, when there is no behavior or the index has reached
        /// Count. UpdateTimeSkill takes that false as the end of a round.
        /// </summary>
        public bool ResetSkillCounter(bool fromBegin)
        {
            if (_currentBehavior == null)
            {
                return false;
            }
            if (fromBegin)
            {
                nTimeSkillIndex = 0;
            }
            else
            {
                nTimeSkillIndex++;
            }
            if (nTimeSkillIndex >= _currentBehavior.TimeSkilActions.Count)
            {
                return false;
            }
            float time;
            if (nTimeSkillIndex == 0)
            {
                time = _currentBehavior.TimeSkilActions[nTimeSkillIndex].fTimePoint.Value;
                skillCounter.Reset(time);
            }
            else
            {
                time = _currentBehavior.TimeSkilActions[nTimeSkillIndex].fTimePoint.Value - _currentBehavior.TimeSkilActions[nTimeSkillIndex - 1].fTimePoint.Value;
                skillCounter.Reset(time);
            }
            return true;
        }

        /// <summary>
        /// Caches the AI_System, resets both counters with the index back at 0, and turns the skill
        /// phase on.
        /// </summary>
        private void InitTimeSkill()
        {
            m_AISystem = entity.GetComponent<AI_System>();
            ResetCycleCounter();
            ResetSkillCounter(true);
            AutoRunTimeSkill();
        }

        public void BeginRunTimeSkill(bool flag)
        {
            _bTimeSkillActive = flag;
        }

        /// <summary>
        /// Leaves the skill phase active. UpdateTimeSkill itself returns early when there is no
        /// behavior or the list of timed entries is empty.
        /// </summary>
        public void AutoRunTimeSkill()
        {
            _bTimeSkillActive = false;
            if (_currentBehavior == null)
            {
                _bTimeSkillActive = false;
            }
            if (_currentBehavior.TimeSkilActions.Count <= 0)
            {
                _bTimeSkillActive = false;
            }
            BeginRunTimeSkill(true);
        }

        /// <summary>
        /// Fetches the AI_System again if none is cached, and returns quietly if the entity still
        /// has none. It then queues the chosen skill on the locomotion under a fixed event code and
        /// processes the events at once.
        /// </summary>
        private void AddTimeSkillEvent()
        {
            if (_currentBehavior == null)
            {
                return;
            }
            if (m_AISystem == null)
            {
                m_AISystem = entity.GetComponent<AI_System>();
            }
            if (m_AISystem == null)
            {
                return;
            }
            if (nTimeSkillIndex < _currentBehavior.TimeSkilActions.Count)
            {
                int randTimeSkillID = GetRandTimeSkillID(_currentBehavior.TimeSkilActions[nTimeSkillIndex]);
                m_AISystem._locomotion.AddSkillEvent(268435482, randTimeSkillID);
                m_AISystem._locomotion.UpdateEvent();
            }
        }

        /// <summary>
        /// Random.Range with int bounds excludes the maximum, so the index runs from 0 to count-1.
        /// With three skills, each is picked with a chance of 1/3. An empty list yields
        /// SKL_INVALID.
        /// </summary>
        public int GetRandTimeSkillID(BehaviorTimeSkillData timeSkillData)
        {
            int result = GlobleDefine.SKL_INVALID;
            int count = timeSkillData.probSkillList.Count;
            if (count > 0)
            {
                int index = UnityEngine.Random.Range(0, count);
                if (index < count)
                {
                    result = timeSkillData.probSkillList[index];
                }
            }
            return result;
        }

        /// <summary>
        /// Random.value lies in [0,1], inclusive at both ends. With fParryProp 0.25 the roll
        /// succeeds about a quarter of the time, and with 1 or more it always succeeds.
        /// </summary>
        public bool IsRandomParry()
        {
            if (_currentBehavior == null)
            {
                return false;
            }
            float value = UnityEngine.Random.value;
            return value <= _currentBehavior.ParryParam.fParryProp;
        }

        /// <summary>
        /// This is the same roll as IsRandomParry, made against fCounterProp.
        /// </summary>
        public bool IsRandomParryCounter()
        {
            if (_currentBehavior == null)
            {
                return false;
            }
            float value = UnityEngine.Random.value;
            return value <= _currentBehavior.ParryParam.fCounterProp;
        }

        /// <summary>
        /// When a behavior is found, its action lists are cached and the timed-skill state restarts
        /// from the first entry.
        /// </summary>
        public void SetBehavior(string behaviorName)
        {
            if (_behaviorSet == null)
            {
                return;
            }
            _behaviorSet.TryGetValue(behaviorName, out _currentBehavior);
            if (_currentBehavior != null)
            {
                GetPrimeActionData(_currentBehavior);
            }
            if (_currentBehavior != null)
            {
                InitTimeSkill();
            }
        }

        public string GetBehavior()
        {
            return _currentBehavior.behavior;
        }

        /// <summary>
        /// Any type other than e_Oppo or e_Prime returns the list of all action skills.
        /// </summary>
        public List<int> GetActionsSkillListByType(BehaviorActionType type)
        {
            if (_currentBehavior == null)
            {
                return null;
            }
            if (type == BehaviorActionType.e_Oppo)
            {
                return GetOpportunityActionsSkillList();
            }
            if (type == BehaviorActionType.e_Prime)
            {
                return GetPrimeActionsSkillList();
            }
            return GetAllActionsSkillList();
        }

        public List<int> GetAllActionsSkillList()
        {
            if (_currentBehavior == null)
            {
                return null;
            }
            return _currentBehavior.allActionsSkillID;
        }

        public List<int> GetPrimeActionsSkillList()
        {
            if (_currentBehavior == null)
            {
                return null;
            }
            return _currentBehavior.PrimeActionsSkillID;
        }

        public List<int> GetOpportunityActionsSkillList()
        {
            if (_currentBehavior == null)
            {
                return null;
            }
            return _currentBehavior.OpportunityActionsSkillID;
        }

        public int GetSpecialAttack(EntityBase trunk, EntityBase target)
        {
            return GlobleDefine.SKL_INVALID;
        }

        /// <summary>
        /// Only combos with at least two entries whose first skill equals nSkillID are considered.
        /// Each one, in list order, gets its own roll, and the first that passes is returned;
        /// otherwise the result is null. With two matching combos at 0.5 each, the first is chosen
        /// half the time, the second a quarter, and neither a quarter.
        /// </summary>
        public BehaviorComboData CheckComboAction(int nSkillID)
        {
            BehaviorComboData result = null;
            if (_currentBehavior == null)
            {
                return result;
            }
            bool flag = false;
            float num = 0f;
            for (int i = 0; i < _currentBehavior.ComboActions.Count; i++)
            {
                BehaviorComboData behaviorComboData = _currentBehavior.ComboActions[i];
                if (behaviorComboData.comboList.Count > 1 && behaviorComboData.comboList[0] == nSkillID)
                {
                    num = UnityEngine.Random.value;
                    if (behaviorComboData.Probability >= num)
                    {
                        flag = true;
                        if (flag)
                        {
                            result = behaviorComboData;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// One roll is compared against a running sum of the action probabilities. For weights 0.2,
        /// 0.5 and 0.3, a roll of 0.6 passes 0.2 but not 0.7, so the second skill is returned. If
        /// the roll exceeds the total, or the type is neither prime nor opportunity, the result is
        /// SKL_INVALID.
        /// </summary>
        public int GetRandomAttack(BehaviorActionType actionType)
        {
            if (_currentBehavior == null)
            {
                return GlobleDefine.SKL_INVALID;
            }
            float value = UnityEngine.Random.value;
            if (actionType == BehaviorActionType.e_Prime)
            {
                float num = 0f;
                int i = 0;
                while (i < _currentBehavior.PrimeActions.Count)
                {
                    bool flag = i == 0;
                    if (flag)
                    {
                        num = _currentBehavior.PrimeActions[i].Probability;
                    }
                    else
                    {
                        num += _currentBehavior.PrimeActions[i].Probability;
                    }
                    bool flag2 = value > num;
                    if (!flag2)
                    {
                        return _currentBehavior.PrimeActions[i].skillid;
                    }
                    i++;
                }
            }
            else if (actionType == BehaviorActionType.e_Oppo)
            {
                float num2 = 0f;
                int j = 0;
                while (j < _currentBehavior.OpportunityActions.Count)
                {
                    bool flag3 = j == 0;
                    if (flag3)
                    {
                        num2 = _currentBehavior.OpportunityActions[j].Probability;
                    }
                    else
                    {
                        num2 += _currentBehavior.OpportunityActions[j].Probability;
                    }
                    bool flag4 = value > num2;
                    if (!flag4)
                    {
                        return _currentBehavior.OpportunityActions[j].skillid;
                    }
                    j++;
                }
            }
            return GlobleDefine.SKL_INVALID;
        }

        /// <summary>
        /// SetBehavior passes _currentBehavior, so both sources here are the same object.
        /// </summary>
        private void GetPrimeActionData(BehaviorData curBehavior)
        {
            _primeActionData = curBehavior.PrimeActions;
            _oppoActionData = curBehavior.OpportunityActions;
            _comboActions = _currentBehavior.ComboActions;
            _specialActions = _currentBehavior.SpecialActions;
        }

        public bool _bTimeSkillCycleActive
        {
            get
            {
                return m_bTimeSkillCycleActive;
            }
            set
            {
                m_bTimeSkillCycleActive = value;
            }
        }

        public bool _bTimeSkillActive
        {
            get
            {
                return m_bTimeSkillActive;
            }
            set
            {
                m_bTimeSkillActive = value;
            }
        }

        /// <summary>
        /// The owning entity, cast from m_Parent in Init.
        /// </summary>
        private EntityBase entity;

        private BehaviorData _currentBehavior = null;

        private List<BehaviorActionData> _primeActionData = null;

        private List<BehaviorActionData> _oppoActionData = null;

        public List<BehaviorComboData> _comboActions = null;

        public List<SpecialBehaviorData> _specialActions = null;

        private BehaviorSet _behaviorSet = null;

        private AI_System m_AISystem;

        private bool m_bTimeSkillCycleActive;

        private bool m_bTimeSkillActive;

        /// <summary>
        /// Set to m_fCurrTime each time a timed skill fires.
        /// </summary>
        private float lastTime = 0f;

        /// <summary>
        /// Grows only while the skill phase is active.
        /// </summary>
        private float m_fCurrTime = 0f;

        /// <summary>
        /// Index into TimeSkilActions of the entry that skillCounter is waiting for. It reaches
        /// Count once the last entry has fired.
        /// </summary>
        public int nTimeSkillIndex = 0;

        /// <summary>
        /// Times the pause between rounds of timed skills.
        /// </summary>
        private TimeCounter cycleCounter = new TimeCounter();

        /// <summary>
        /// Times the gap until the next timed skill's point.
        /// </summary>
        private TimeCounter skillCounter = new TimeCounter();
    }
}
