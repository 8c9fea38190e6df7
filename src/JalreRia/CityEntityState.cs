/*
 * Base state for city entity state machines, built on the State hierarchy. The root state is given
 * the CityBehavior, and every nested state reaches that behavior and the owning CityEntity by
 * walking up its parent states to the root, caching the answer on first use. On entry it keeps the
 * notification parameters and on exit it clears its per-state flags. It turns AckFree and RunFree
 * animation events into flags and forwards a buffered directional key once attacking is freed.
 * Helpers switch to child or sibling states through the base State's sub-state mechanism.
 */
using System;
using BattleLogic;
using GameData;
using LitJson;

namespace JalreRia
{
    public class CityEntityState : State
    {
        public object[] NtfParameter => m_ntfParameter;

        /// <summary>
        /// Returns the behavior passed to this state's constructor if there is one; otherwise it is
        /// resolved from the root state once and cached.
        /// </summary>
        protected CityBehavior Behavior
        {
            get
            {
                if (baseBehavior is null)
                {
                    baseBehavior = GetBehavior();
                }
                return baseBehavior;
            }
        }

        /// <summary>
        /// Resolved once from the root behavior's owner and cached; the cache is never refreshed.
        /// </summary>
        protected CityEntity Parent
        {
            get
            {
                if (parent is null) parent = GetEntity();
                return parent;
            }
        }

        protected string strCurStep = null;
        protected CityBehavior m_action = null;
        protected AttributeComp m_attr = null;
        /// <summary>
        /// (InputKeyDefine)(-1) marks that no key is buffered; the constructors and OnStateEnd set
        /// it back to that value.
        /// </summary>
        protected InputKeyDefine m_preInputKey;
        protected BeHitActing m_beHitActing = null;
        protected bool bIsInSkillState = false;  // 是否在技能状态
        protected bool m_bRunFree = false;
        protected bool m_bAckFree = false;
        protected bool m_bParryFree = false;  // AET_ParryFree
        protected object[] m_ntfParameter;
        protected bool m_bIsHitBack = false;     // 受击回退
        protected bool m_bJumpAckFree = false;
        protected bool m_bIsPre_Jump = false;


        private CityBehavior baseBehavior;
        private CityEntity parent;

        public bool _m_bAckFree => m_bAckFree;
        public bool _m_bJumpAckFree => m_bJumpAckFree;
        public bool _bIsPre_Jump => m_bIsPre_Jump;
        /// <summary>
        /// Constructor for a root state, with ID -1 and no parent; the behavior given here is the
        /// one every descendant resolves through GetBehavior.
        /// </summary>
        public CityEntityState(CityBehavior baseAction)
            : base(-1, null)
        {
            baseBehavior = baseAction;
            m_preInputKey = (InputKeyDefine)(-1);
        }
        public CityEntityState(int stateid = -1, State parent = null, CityBehavior baseAction = null)
            : base(stateid, parent)
        {
            baseBehavior = baseAction;
            m_preInputKey = (InputKeyDefine)(-1);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // Stored before base.OnStateBegin runs, so NtfParameter is already set for anything
            // the base triggers; OnStateEnd clears it again.
            m_ntfParameter = parameter;

            base.OnStateBegin(parameter);
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();

            // Reset after the base cleanup so a re-entered state does not inherit the buffered key
            // or the freed flags; strCurStep and bIsInSkillState are left unchanged.
            m_preInputKey = (InputKeyDefine)(-1);
            m_bRunFree = false;
            m_bAckFree = false;
            m_bParryFree = false;
            m_bIsHitBack = false;
            m_bJumpAckFree = false;
            m_bIsPre_Jump = false;
            m_ntfParameter = null;
        }

        protected CityBehavior GetBehavior()
        {
            if (GetParent() is null)
                return baseBehavior;
            return GetParent().GetBehavior();
        }

        public virtual void OnKeyDown(InputKeyDefine input)
        {
            base.OnKeyDown(input);
        }

        public override void OnAnimationEvent(AniEventType type, object[] obj)
        {
            base.OnAnimationEvent(type, obj);

            // Events are ignored unless the game mode is normal, and the state with ID 0 never
            // handles them.
            if (!GameSetManager.Instance().IsCurModeInNormal())
                return;

            if (StateID == 0)
                return;

            switch (type)
            {
                case AniEventType.AET_AckFree:
                    {
                        // obj[0] must be a string. Null or empty frees attacking for any
                        // animation; otherwise it only does so when it names the animation now
                        // playing.
                        string strAniName = (string)obj[0];
                        if (string.IsNullOrEmpty(strAniName))
                        {
                            m_bAckFree = true;
                        }
                        else
                        {
                            if (strAniName.Equals(GetAction().GetCurAniName()))
                            {
                                m_bAckFree = true;
                            }
                        }
                        // Tests the flag rather than this event's result, so a buffered key whose
                        // value lies from IKD_Up to IKD_Left is forwarded to the team manager
                        // whenever attacking is free, including when an earlier event freed it.
                        if (m_bAckFree)
                        {
                            // 尝试把预输入传出去
                            if (m_preInputKey >= InputKeyDefine.IKD_Up && m_preInputKey <= InputKeyDefine.IKD_Left)
                            {
                                WorldManager.ms_TeamMgr.OnKeyDown(m_preInputKey);
                            }
                        }
                        break;
                    }
                case AniEventType.AET_RunFree:
                    {
                        // Uses the same animation-name rule as AckFree but only sets the run flag.
                        string strAniName = (string)obj[0];

                        if (string.IsNullOrEmpty(strAniName))
                        {
                            m_bRunFree = true;
                        }
                        else
                        {
                            if (strAniName.Equals(GetAction().GetCurAniName()))
                            {
                                m_bRunFree = true;

                            }
                        }
                        break;
                    }
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

        }
        public void SetNextSubState(int stateid)
        {
            NextSubStateID = stateid;
        }

        public bool GotoSubState(int stateid)
        {
            return SetSubState(stateid, null);
        }

        public bool GotoSubState(int stateid, params object[] command)
        {
            return SetSubState(stateid, command);
        }

        /// <summary>
        /// Asks the parent state to switch its active child, so this works only on a state that has
        /// a parent.
        /// </summary>
        public bool GotoBrotherState(int stateid)
        {
            return GetParent().GotoSubState(stateid, null);
        }

        public bool GotoBrotherState(int stateid, params object[] command)
        {
            return GetParent().GotoSubState(stateid, command);
        }

        /// <summary>
        /// Casts the base's current child ID to EntityStateType without checking that it names a
        /// member.
        /// </summary>
        public EntityStateType GetCurrentChildStateID()
        {
            return (EntityStateType)GetCurSubStateID();
        }

        public EntityStateType GetLastChildStateID()
        {
            return (EntityStateType)LastSubStateID;
        }

        public CityEntityState GetCurrentChildState()
        {
            return (CityEntityState)GetSubState();
        }

        /// <summary>
        /// Walks up to the root state and casts the root behavior's m_Parent to CityEntity; unlike
        /// the Parent property, the result is not cached.
        /// </summary>
        protected CityEntity GetEntity()
        {
            if (GetParent() is null)
                return (CityEntity)baseBehavior.m_Parent;

            return GetParent().GetEntity();
        }

        /// <summary>
        /// Same lookup as GetBehavior; the animation events use it to read the current animation
        /// name.
        /// </summary>
        protected CityBehavior GetAction()
        {
            if (GetParent() is null)
                return baseBehavior;

            return GetParent().GetBehavior();
        }

        protected CityEntityState GetParent()
        {
            return (CityEntityState)GetParentState();
        }

        /// <summary>
        /// Returns -1 when no child state is active.
        /// </summary>
        protected int GetSubStateID()
        {
            if (GetSubState() is null)
                return -1;
            return GetSubState().StateID;
        }

        /// <summary>
        /// The default does nothing and reports success; derived states override it.
        /// </summary>
        protected virtual bool PlayActing(string strActing, bool bIgnorSames = false)
        {
            return true;
        }
    }
}
