using System.Collections.Generic;
using AbstractVisual;
using BattleLogic;
using GameData;
using GameData.XplCommon;
using LSCommon;
using UnityEngine;

namespace JalreRia
{
    /// <summary>Town entity states by name (the ids are the EntityStateType values).</summary>
    public enum CityEntityStateName
    {
        STATE_IDLE = EntityStateType.EST_Idle,
        STATE_WALK = EntityStateType.EST_Walk,
        STATE_RUN = EntityStateType.EST_Run,
        STATE_PATH = EntityStateType.EST_Path,
        STATE_SKILL = EntityStateType.EST_Attack,
        /// <summary>Dodge roll; towns have no roll state, so switching to it is refused.</summary>
        STATE_ROLL_DOWN = 1000,
    }

    /// <summary>Kinds of town entities (CityEntity.Kind).</summary>
    public enum EntityKind
    {
        NONE = 0,
        CHARACTER = 1,
        NPC = 2,
        JUMPPOINT = 3,
        MONSTER = 4,
        PET = 5,
        ITEM = 6,
    }

    /// <summary>The same kinds under the names the town transform uses.</summary>
    public enum eEntityKind
    {
        EK_None = EntityKind.NONE,
        EK_Hero = EntityKind.CHARACTER,
        EK_Npc = EntityKind.NPC,
        EK_JumpPoint = EntityKind.JUMPPOINT,
        EK_Monster = EntityKind.MONSTER,
        /// <summary>The town's NPCs: a model with an animator on the ground, as the transform treats them.</summary>
        EK_Pet = EntityKind.NPC,
        EK_Item = EntityKind.ITEM,
    }

    /// <summary>Sub-states of the town entity's main state that other code enters.</summary>
    public enum FsmStateMainSubStateId
    {
        IdleMain = EntityStateType.EST_Idle,
    }

    /// <summary>One step of a town path: where it goes and which way the entity faces.</summary>
    public class DirMove
    {
        public LSVector vecPos;
        public LSVector vecDir;
    }

    /// <summary>
    /// Behaviour of a town entity: its state machine (idle, walk, run, path, NPC and pose
    /// states), the animation it plays, its scripted actings and their effects, and path moves.
    /// </summary>
    public class CityBehavior : CityEntityComponent
    {
        /// <summary>Pipe message: a key was pressed (InputKeyDefine).</summary>
        public const int KeyDown_Msg = (int)InnerMsgID.IMI_InputKeyDown;
        /// <summary>Pipe message: stop and stand.</summary>
        public const int Idle_Msg = 0x20240002;

        private CityMainState m_stateMain;
        private string m_strCurAni = string.Empty;
        private CityEntityActing m_curActing;
        private readonly Dictionary<string, CityEntityActing> m_dictActing = new Dictionary<string, CityEntityActing>();

        /// <summary>Animation speed, 1000 = normal.</summary>
        public int AnimSpeed = 1000;

        public CityEntityState StateMain
        {
            get { return m_stateMain; }
        }

        public override void Init(object obj)
        {
            m_stateMain = new CityMainState(0, null, this);
            PlugInMsgPipe(m_stateMain);
            m_stateMain.Init();
            m_stateMain.Begin(null);
        }

        public override void Update()
        {
            if (m_curActing != null)
                m_curActing.OnUpdate();
            if (m_stateMain != null)
                m_stateMain.Update();
        }

        public override void LateUpdate()
        {
            if (m_stateMain != null)
                m_stateMain.LateUpdate();
        }

        public override void Destroy()
        {
            if (m_stateMain != null)
            {
                PullOutMsgPipe(m_stateMain);
                m_stateMain.Destroy();
                m_stateMain = null;
            }
            m_curActing = null;
            m_dictActing.Clear();
            base.Destroy();
        }

        public CityEntityState GetMainState()
        {
            return m_stateMain;
        }

        #region 动画与动作
        public string GetCurAniName()
        {
            return m_strCurAni;
        }

        /// <summary>Plays an animation of the model at nSpeed (1000 = normal).</summary>
        public void PlayAnimate(string strAniName, int nSpeed)
        {
            if (string.IsNullOrEmpty(strAniName))
                return;
            m_strCurAni = strAniName;
            AnimSpeed = nSpeed;
            CityTransform trans = Parent != null ? Parent.Transform : null;
            Animator animator = trans != null ? trans.Animator : null;
            if (animator == null)
                return;
            animator.speed = nSpeed / 1000f;
            animator.Play(strAniName);
        }

        /// <summary>Adds the acting of a template (kept by its id).</summary>
        public CityEntityActing AddActing(XplActTemplate.StructActTemplate template)
        {
            if (template == null || string.IsNullOrEmpty(template.m_strActID))
                return null;
            CityEntityActing acting = new CityEntityActing();
            acting.Init(template, Parent);
            m_dictActing[template.m_strActID] = acting;
            return acting;
        }

        /// <summary>The entity's acting of that name, or null when it has none.</summary>
        public CityEntityActing GetActiveActing(string strActing)
        {
            CityEntityActing acting;
            if (string.IsNullOrEmpty(strActing) || !m_dictActing.TryGetValue(strActing, out acting))
                return null;
            return acting;
        }

        /// <summary>Starts an acting from its first frame (null: none).</summary>
        public void PlayAct(CityEntityActing acting)
        {
            if (acting == null)
                return;
            m_curActing = acting;
            acting.PlayActing();
        }

        /// <summary>Jumps the running acting to one of its animations.</summary>
        public void PlayActingAnim(string strAnim)
        {
            if (m_curActing != null)
                m_curActing.PlayActingAnim(strAnim);
        }

        /// <summary>The running acting has finished: the state learns its last animation ended.</summary>
        public void OnActingEnd(string strActing)
        {
            string strAni = m_strCurAni;
            if (m_stateMain != null)
                m_stateMain.OnAnimateEnd(strAni);
        }

        /// <summary>Plays an effect of an acting frame on the entity (kept until its acting or animation ends).</summary>
        public void ActiveSkillEffect(ActEffect effect, string strAnim, string strActing)
        {
            if (effect == null || string.IsNullOrEmpty(effect.m_strEffectID) || Parent == null || Parent.EffectVisual == null)
                return;
            EffectPlayParam param = new EffectPlayParam();
            param.strEffectID = effect.m_strEffectID;
            param.bFollow = !string.IsNullOrEmpty(effect.m_strBindPoint);
            param.strFollowObj = effect.m_strBindPoint;
            param.strAniName = strAnim;
            param.bNeedClearWhileAniEnd = true;
            param.bNeedFaceRight = true;
            LSEffect lsEffect = Parent.EffectVisual.PlayEffect(param);
            if (lsEffect != null && Parent.Model != null)
                Parent.Model.AddActingEffect(lsEffect, strAnim);
        }
        #endregion

        /// <summary>
        /// Walks (runs) the entity to a town position along the path the path manager makes.
        /// </summary>
        public void TryFindPath(LSVector destPos)
        {
            CityGame game = WorldManager.Instance().m_CityGame;
            if (game == null || game.EntityPathManager == null || Parent == null || Parent.Transform == null)
                return;
            game.EntityPathManager.SetEntityPath(Parent.BuddyID, Parent.Transform.Pos, destPos);
            m_stateMain.GotoSubState((int)EntityStateType.EST_Path, new object[] { PathWay.Running, true, PathType.PathTypeNormal, true });
        }
    }

    /// <summary>Root of a town entity's state machine: NPCs start in the NPC idle, others idle.</summary>
    public class CityMainState : CityEntityState
    {
        private static readonly EntityStateType[] s_arrStates =
        {
            EntityStateType.EST_Idle,
            EntityStateType.EST_Walk,
            EntityStateType.EST_Run,
            EntityStateType.EST_Path,
            EntityStateType.EST_ChapterWalk,
            EntityStateType.EST_ChapterRun,
            EntityStateType.EST_PoseIdle,
            EntityStateType.EST_PoseActing,
            EntityStateType.EST_NPCIdle,
            EntityStateType.EST_NPCTalk,
        };

        public CityMainState(int stateid, State parent, CityBehavior baseAction) : base(stateid, parent, baseAction)
        {
        }

        protected override void OnStateInit()
        {
            for (int i = 0; i < s_arrStates.Length; ++i)
                AddSubState(CityEntityStateFactory.CreateState(s_arrStates[i], this));
            base.OnStateInit();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            bool bNpc = Parent != null && Parent.IsNpc;
            GotoSubState(bNpc ? (int)EntityStateType.EST_NPCIdle : (int)EntityStateType.EST_Idle);
        }
    }

    #region 城镇状态
    /// <summary>NPC standing: plays its idle acting; a click (talk) turns to the talk state.</summary>
    class CityEntityState_NPCIdle : CityEntityState
    {
        public CityEntityState_NPCIdle(int stateid, State parent) : base(stateid, parent, null)
        {
        }

        protected override void OnStateInit()
        {
            RegisterMsg((int)EntityMsgId.OnClick, OnClick);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            CityEntityActing acting = Behavior.GetActiveActing("City_Idle");
            if (acting != null)
                Behavior.PlayAct(acting);
        }

        /// <summary>The tap goes on to the NPC's function too, which sends the hero to it.</summary>
        private void OnClick()
        {
            GotoBrotherState((int)EntityStateType.EST_NPCTalk);
            SetDoEventReturnFlag(false);
        }
    }

    /// <summary>NPC talking: plays its talk animation and goes back to idle when it ends.</summary>
    class CityEntityState_NPCTalk : CityEntityState
    {
        public CityEntityState_NPCTalk(int stateid, State parent) : base(stateid, parent, null)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            CityEntityActing acting = Behavior.GetActiveActing("City_Talk");
            if (acting != null)
                Behavior.PlayAct(acting);
            else
                GotoBrotherState((int)EntityStateType.EST_NPCIdle);
        }

        public override void OnAnimateEnd(string strName)
        {
            GotoBrotherState((int)EntityStateType.EST_NPCIdle);
        }
    }

    /// <summary>
    /// Story walk (chapter scenes): moves at the walk speed in the given direction (parameter
    /// 0, an LSVector) until told to stop.
    /// </summary>
    class CityEntityState_ChapterWalk : CityEntityState
    {
        protected string m_strActing = "City_Walk";

        public CityEntityState_ChapterWalk(int stateid, State parent) : base(stateid, parent, null)
        {
        }

        protected override void OnStateInit()
        {
            RegisterMsg(CityBehavior.Idle_Msg, OnIdle);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            CityEntityActing acting = Behavior.GetActiveActing(m_strActing);
            if (acting != null)
                Behavior.PlayAct(acting);
            LSVector dir = parameter != null && parameter.Length > 0 && parameter[0] is LSVector ? (LSVector)parameter[0] : LSVector.Zero;
            Move(dir);
        }

        protected virtual LSVector GetSpeed()
        {
            return Parent.Attribute.WalkSpeed;
        }

        private void Move(LSVector dir)
        {
            LSVector speed = GetSpeed();
            LSVector vel = LSVector.Zero;
            vel.x = dir.x * speed.x / 10000;
            vel.z = dir.z * speed.z / 10000;
            Parent.Transform.SetVelAndDir(vel, true);
        }

        private void OnIdle()
        {
            GotoBrotherState((int)EntityStateType.EST_Idle);
        }

        protected override void OnStateEnd()
        {
            Parent.Transform.Vel = LSVector.Zero;
            base.OnStateEnd();
        }
    }

    /// <summary>Story run: like the story walk at the run speed.</summary>
    class CityEntityState_ChapterRun : CityEntityState_ChapterWalk
    {
        public CityEntityState_ChapterRun(int stateid, State parent) : base(stateid, parent)
        {
            m_strActing = "Run";
        }

        protected override LSVector GetSpeed()
        {
            return Parent.Attribute.RunSpeed;
        }
    }

    /// <summary>Posing (models shown in the UI): the pose idle acting, no input.</summary>
    class CityEntityState_PoseIdle : CityEntityState
    {
        public CityEntityState_PoseIdle(int stateid, State parent) : base(stateid, parent, null)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            if (Parent.Transform != null)
                Parent.Transform.StopPhysicalTranslate();
            CityEntityActing acting = Behavior.GetActiveActing("PoseIdle");
            if (acting == null)
                acting = Behavior.GetActiveActing("City_Idle");
            Behavior.PlayAct(acting);
        }

        public override void DirectInput(LSVector dir, bool bIsRun)
        {
        }
    }

    /// <summary>Posing with an acting (parameter 0: its name); the pose idle follows its end.</summary>
    class CityEntityState_PoseActing : CityEntityState
    {
        public CityEntityState_PoseActing(int stateid, State parent) : base(stateid, parent, null)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            string strActing = parameter != null && parameter.Length > 0 ? parameter[0] as string : null;
            CityEntityActing acting = Behavior.GetActiveActing(strActing);
            if (acting == null)
            {
                GotoBrotherState((int)EntityStateType.EST_PoseIdle);
                return;
            }
            Behavior.PlayAct(acting);
        }

        public override void OnAnimateEnd(string strName)
        {
            GotoBrotherState((int)EntityStateType.EST_PoseIdle);
        }

        public override void DirectInput(LSVector dir, bool bIsRun)
        {
        }
    }
    #endregion
}
