using System.Collections.Generic;
using GameData;
using LSCommon;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Root of a battle entity's state machine (made by its action component): holds the entity
    /// states and starts idle; input and animation events go to the running state.
    /// </summary>
    public class HeroEntityState : EntityState
    {
        private static readonly EntityStateType[] s_arrStates =
        {
            EntityStateType.EST_Idle,
            EntityStateType.EST_Walk,
            EntityStateType.EST_Run,
            EntityStateType.EST_Jump,
            EntityStateType.EST_Attack,
            EntityStateType.EST_RunToTarget,
            EntityStateType.EST_ActShow,
            EntityStateType.EST_QuickRunGame,
            EntityStateType.EST_PoseIdle,
            EntityStateType.EST_PoseActing,
            EntityStateType.EST_Dead,
        };

        public HeroEntityState(int stateid, State parent, Action baseAction) : base(stateid, parent, baseAction)
        {
        }

        protected override void OnStateInit()
        {
            for (int i = 0; i < s_arrStates.Length; ++i)
                AddSubState(EntityStateFactory.CreateState(s_arrStates[i], this));
            base.OnStateInit();
            GotoSubState((int)EntityStateType.EST_Idle);
        }
    }

    /// <summary>Standing: direction input starts walking or running, jump jumps.</summary>
    class EntityState_Idle : EntityState
    {
        private AnimatedEntity m_entity;

        public EntityState_Idle(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateInit()
        {
            m_entity = GetEntity() as AnimatedEntity;
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_action = GetEntity().GetComponent<Action>();
            base.OnStateBegin(parameter);
            if (m_action != null)
            {
                m_action.SetVel(Vector3.zero);
                m_action.DoAct("Idle");
            }
        }

        public override void DirectInput(Vector3 dir, bool bIsRun)
        {
            if (dir == Vector3.zero)
                return;
            GotoBrotherState(bIsRun ? (int)EntityStateType.EST_Run : (int)EntityStateType.EST_Walk, new object[] { dir });
        }

        public override void OnKeyDown(object obj)
        {
            base.OnKeyDown(obj);
            if ((InputKeyDefine)obj == InputKeyDefine.Jump)
                GotoBrotherState((int)EntityStateType.EST_Jump, new object[] { true, true });
        }
    }

    /// <summary>Walking at the walk speed in the input direction; no input goes back to idle.</summary>
    class EntityState_Walk : EntityState
    {
        private AnimatedEntity m_entity;
        private Vector3 m_vecDir = Vector3.zero;

        public EntityState_Walk(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateInit()
        {
            m_entity = GetEntity() as AnimatedEntity;
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_action = GetEntity().GetComponent<Action>();
            base.OnStateBegin(parameter);
            m_vecDir = parameter != null && parameter.Length > 0 && parameter[0] is Vector3 ? (Vector3)parameter[0] : Vector3.zero;
            if (m_action != null)
                m_action.DoAct("Walk");
            Move(m_vecDir);
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
            if (m_action != null)
                m_action.SetVel(Vector3.zero);
        }

        public override void DirectInput(Vector3 dir, bool bIsRun)
        {
            if (dir == Vector3.zero)
            {
                GotoBrotherState((int)EntityStateType.EST_Idle);
                return;
            }
            if (bIsRun)
            {
                GotoBrotherState((int)EntityStateType.EST_Run, new object[] { dir });
                return;
            }
            Move(dir);
        }

        private void Move(Vector3 dir)
        {
            if (m_action == null || m_entity == null)
                return;
            Vector3 vel = new Vector3(dir.x * m_entity.m_vecWalkVelocity.x, 0f, dir.z * m_entity.m_vecWalkVelocity.z);
            m_action.DoDirInput(vel, true);
        }

        public override void OnKeyDown(object obj)
        {
            base.OnKeyDown(obj);
            if ((InputKeyDefine)obj == InputKeyDefine.Jump)
                GotoBrotherState((int)EntityStateType.EST_Jump, new object[] { true, true });
        }
    }

    /// <summary>Jumping: the action jumps; landing (the jump animation's end) goes back to idle.</summary>
    class EntityState_Jump : EntityState
    {
        public const float DEFAULT_JUMP_SPEED = 10f;

        public EntityState_Jump(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_action = GetEntity().GetComponent<Action>();
            base.OnStateBegin(parameter);
            if (m_action != null)
            {
                m_action.DoAct("Jump");
                m_action.StartJump(DEFAULT_JUMP_SPEED);
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (m_action != null && !m_action.InTheAir())
                GotoBrotherState((int)EntityStateType.EST_Idle);
        }
    }

    /// <summary>
    /// Striking with a skill (parameter 0: its id; the run mini-game's key gives none, then the
    /// entity's first skill): the skill hits every enemy its range (SkillTpl, level 1: x and z
    /// distance) reaches for the attacker's attack total less the target's defence total, at
    /// least 1. After ATTACK_TIME the entity idles and its AI hears the skill's end.
    /// </summary>
    class EntityState_Attack : EntityState
    {
        public const float ATTACK_TIME = 0.5f;
        private float m_fTime;

        public EntityState_Attack(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_action = GetEntity().GetComponent<Action>();
            base.OnStateBegin(parameter);
            m_fTime = 0f;
            m_action.SetVel(Vector3.zero);
            m_action.DoAct("Attack");
            AnimatedEntity attacker = (AnimatedEntity)GetEntity();
            int nSkillID = parameter != null && parameter.Length > 0 && parameter[0] is int ? (int)parameter[0] : attacker.GetAttrComp().GetSkillIDByIndex(0);
            XplSkillTemplateNew.StructSkillTemplateNew skill = null;
            EntityManager mgr = WorldManager.Instance().GetCurEntityMgr();
            if (mgr == null || !DataLayer.Instance.skillTplata.GetSkillData(nSkillID, 1, ref skill))
                return;
            List<EntityBase> targets = new List<EntityBase>(mgr.GetCharacterList());
            targets.Add(mgr.GetCurHero());
            foreach (EntityBase target in targets)
            {
                if (target == null || target == attacker || !mgr.IsEnemy(target, attacker))
                    continue;
                float fX = Mathf.Abs(target.GetPos().x - attacker.GetPos().x);
                float fZ = Mathf.Abs(target.GetPos().z - attacker.GetPos().z);
                if (fX < skill.m_nRangeMinX || fX > skill.m_nRangeMaxX || fZ < skill.m_nRangeMinY || fZ > skill.m_nRangeMaxY)
                    continue;
                int nDamage = Mathf.Max(1, (int)(attacker.GetAttrDouble(AttrID.Attr_NormalAttack + 2000) - target.GetAttrDouble(AttrID.Attr_NormalDefence + 2000)));
                LSLog.Log("skill " + nSkillID + " of " + attacker.TemplateID + " hits " + target.TemplateID + " for " + nDamage);
                target.DoAttackHurt(nDamage, attacker);
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            m_fTime += Time.deltaTime;
            if (m_fTime >= ATTACK_TIME)
            {
                GotoBrotherState((int)EntityStateType.EST_Idle);
                GetEntity().ProcessMsg((int)MsgID.MSG_SKILLEND, MsgDispatchDir.MSGDD_DOWN);
            }
        }
    }

    /// <summary>
    /// Running to a target point (parameter 0, a Vector3): the entity runs toward it and idles
    /// on arrival.
    /// </summary>
    class EnityState_RunToTarget : EntityState
    {
        private AnimatedEntity m_entity;
        private Vector3 m_vecTarget;

        public EnityState_RunToTarget(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateInit()
        {
            m_entity = GetEntity() as AnimatedEntity;
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_action = GetEntity().GetComponent<Action>();
            base.OnStateBegin(parameter);
            m_vecTarget = parameter != null && parameter.Length > 0 && parameter[0] is Vector3 ? (Vector3)parameter[0] : GetEntity().GetPos();
            if (m_action != null)
                m_action.DoAct("Run");
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (m_action == null || m_entity == null)
                return;
            Vector3 dir = m_vecTarget - m_entity.GetPos();
            dir.y = 0f;
            if (dir.sqrMagnitude < 0.01f)
            {
                GotoBrotherState((int)EntityStateType.EST_Idle);
                return;
            }
            dir.Normalize();
            m_action.DoDirInput(new Vector3(dir.x * m_entity.m_vecVelocity.x, 0f, dir.z * m_entity.m_vecVelocity.z), true);
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
            if (m_action != null)
                m_action.SetVel(Vector3.zero);
        }
    }

    /// <summary>Posing (showing a model): the entity plays its pose idle and takes no input.</summary>
    class EntityState_PoseIdle : EntityState
    {
        public EntityState_PoseIdle(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_action = GetEntity().GetComponent<Action>();
            base.OnStateBegin(parameter);
            if (m_action != null)
            {
                m_action.SetVel(Vector3.zero);
                m_action.DoAct("PoseIdle");
            }
        }

        public override void DirectInput(Vector3 dir, bool bIsRun)
        {
        }

        public override void OnKeyDown(object obj)
        {
        }
    }

    /// <summary>
    /// Posing with an action (parameter 0: the action name); the pose idle follows when the
    /// action's animation ends.
    /// </summary>
    class EntityState_PoseActing : EntityState
    {
        public EntityState_PoseActing(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_action = GetEntity().GetComponent<Action>();
            base.OnStateBegin(parameter);
            string strAct = parameter != null && parameter.Length > 0 ? parameter[0] as string : null;
            if (m_action != null && !string.IsNullOrEmpty(strAct))
                m_action.DoAct(strAct);
            else
                GotoBrotherState((int)EntityStateType.EST_PoseIdle);
        }

        public override void OnAnimateEnd(string strName)
        {
            GotoBrotherState((int)EntityStateType.EST_PoseIdle);
        }

        public override void DirectInput(Vector3 dir, bool bIsRun)
        {
        }

        public override void OnKeyDown(object obj)
        {
        }
    }

    /// <summary>Dead: the entity stops, plays its death and takes no input; it is dead from then on.</summary>
    class EntityState_Dead : EntityState
    {
        public EntityState_Dead(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_action = GetEntity().GetComponent<Action>();
            base.OnStateBegin(parameter);
            GetEntity().SetAliveFlag(eDeathORAlive.Dead);
            if (m_action != null)
            {
                m_action.SetVel(Vector3.zero);
                m_action.DoAct("Dead");
            }
        }

        public override void DirectInput(Vector3 dir, bool bIsRun)
        {
        }

        public override void OnKeyDown(object obj)
        {
        }
    }

    /// <summary>One animation segment of an acting: where it starts and whether the next follows on its own.</summary>
    public class ActingAnimation
    {
        public string animationId;
        public string symbolName;
        public int startFrame;
        public bool autoNext = true;
    }

    /// <summary>
    /// A scripted action (acting) played frame by frame from its template: the animation
    /// segments of the frames, the current frame and animation, the play speed, and whether it
    /// has finished. Town and battle entities derive their acting from it.
    /// </summary>
    public class EntityActing
    {
        protected XplActTemplate.StructActTemplate m_ActingData;
        protected List<ActingAnimation> animationArray = new List<ActingAnimation>();
        protected int curFrameIndex;
        protected int lastActFrameIndex = -1;
        protected int nextTargetFrameIndex = -1;
        protected int curAnimIndex;
        protected string curAnimationName = string.Empty;
        /// <summary>Play speed, 1000 = normal.</summary>
        protected int finalAnimSpeed = 1000;
        protected bool isFinish = true;

        public string ActingName
        {
            get { return m_ActingData != null ? m_ActingData.m_strActID : string.Empty; }
        }

        public bool IsFinish
        {
            get { return isFinish; }
        }

        /// <summary>Takes the acting's frames and splits them into animation segments.</summary>
        protected void InitFrameData(XplActTemplate.StructActTemplate actingData)
        {
            m_ActingData = actingData;
            animationArray.Clear();
            curFrameIndex = 0;
            lastActFrameIndex = -1;
            curAnimIndex = 0;
            isFinish = true;
            if (actingData == null)
                return;
            for (int i = 0; i < actingData.m_oFrameDatas.Count; ++i)
            {
                XplActTemplate.StructActTemplate.FrameData frame = actingData.m_oFrameDatas[i];
                if (frame.m_oAnimationData == null)
                    continue;
                ActingAnimation anim = new ActingAnimation();
                anim.animationId = frame.m_oAnimationData.m_strAnimationId;
                anim.symbolName = frame.m_oAnimationData.m_strAnimationId;
                anim.startFrame = frame.m_nFrameIndex;
                animationArray.Add(anim);
            }
        }

        /// <summary>Index of the animation segment that frame nFrame belongs to.</summary>
        protected int GetFrameAnimationIndex(int nFrame)
        {
            int index = 0;
            for (int i = 0; i < animationArray.Count; ++i)
            {
                if (animationArray[i].startFrame <= nFrame)
                    index = i;
                else
                    break;
            }
            return index;
        }

        public virtual void OnUpdate()
        {
        }

        /// <summary>Shakes the camera for an acting frame.</summary>
        protected virtual void PlayCameraShake(GameData.XplCommon.ActCameraShake shake)
        {
            if (shake != null)
                LSSingleton<CameraManager>.Instance.ShakeCamera(shake);
        }
    }

    /// <summary>An acting of a battle entity (its skills' and moves' scripted actions).</summary>
    public class BattleEntityActing : EntityActing
    {
    }
}
