/*
 * An entity movement state for the quick-run mode. On begin it faces the entity right and enables
 * its collider. Directional input is scaled per axis by the current part's hero speeds, and the
 * space key switches to the attack state. Animation events play skill effects or mid-action
 * sounds. On end it zeroes velocity and sends END_GHOST when the action has ghost parameters.
 */
using UnityEngine;
using GameData;

namespace JalreRia
{
    class EntityState_QuickRunGame : EntityState
    {
        AnimatedEntity m_entity;
        ExtActing      m_eleAct;
        /// <summary>
        /// A scratch vector reused by DirectInput; its y is never written, so it stays 0.
        /// </summary>
        Vector3        vecTemp = Vector3.zero;

        public EntityState_QuickRunGame(int stateid, State parent)
            : base(stateid, parent)
        {
        }
        protected override void OnStateInit()
        {
            m_entity = (AnimatedEntity)GetEntity();
            m_attr = m_entity.GetComponent<AttributeComp>();
            // Key presses arrive as a boxed InputKeyDefine through INPUT_KEYDOWN.
            RegisterMsg<object>((int)MsgID.INPUT_KEYDOWN, OnKeyDown);
        }
        protected override void OnStateBegin(object[] parameter)
        {
            // m_action is fetched again on each begin, while m_entity and m_attr are set once in
            // init.
            m_action = m_entity.GetComponent<Action>();
            base.OnStateBegin(parameter);
            m_entity.SetFaceRight( true );
            m_entity.SetColliderEnable( true );
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
            DoSyncKeepMove();
        }
        protected override void OnStateEnd()
        {
            m_action.SetVel(Vector3.zero);
            if ( m_eleAct != null && m_eleAct.paramGhost != null )                  // 解决任务残影的问题
                GetEntity().ProcessMsg( (int)MsgID.END_GHOST , MsgDispatchDir.SELF, this );
        }
        public override void  OnAnimateEnd( string strName )
        {
            m_entity.ClearHurList();
        }
        public override void DirectInput(Vector3 dir, bool bIsRun)
        {
            // Zero input stops directional movement.
            if (dir == Vector3.zero)
            {
                m_action.DoDirInput(Vector3.zero);
            }
            else
            {
                PartInfo ptInfo = WorldManager.Instance().GetCurScene().GetCurPartInfo();

                // Negative x uses fHeroSpeedRight and non-negative x uses fHeroSpeedLeft; negative
                // z uses fHeroSpeedUp, otherwise fHeroSpeedDown. For example, dir (-1,0,0.5) with
                // a right speed of 4 and a down speed of 2 gives (-4,0,1).
                if (dir.x < 0)
                    vecTemp.x = dir.x * ptInfo.fHeroSpeedRight;
                else
                    vecTemp.x = dir.x * ptInfo.fHeroSpeedLeft;

                if (dir.z < 0)
                    vecTemp.z = dir.z * ptInfo.fHeroSpeedUp;
                else
                    vecTemp.z = dir.z * ptInfo.fHeroSpeedDown;

                m_action.DoDirInput(vecTemp);
            }
        }
        private void DoSyncKeepMove()
        {
        }
        public override void OnKeyDown( object obj )
        {
            InputKeyDefine inputKey = (InputKeyDefine)obj;

            if ( InputKeyDefine.KEY_BTN_SPACE == inputKey )
            {
                // The attack state receives two true flags as its parameters.
                GotoBrotherState( (int)EntityStateType.EST_Attack, new object[] { true, true } );
            }
        }
        public override void OnAnimationEvent(AniEventType type, params object[] obj)
        {
            base.OnAnimationEvent(type, obj);
            switch (type)
            {
                case AniEventType.AET_SkillEffect:
                    if (m_eleAct.dictEffect != null)
                    {
                        SEffectPlay effectplay;
                        // obj[0] is the event's integer key; a missing key leaves effectplay at
                        // its default, and that value is still passed to ActiveEffect.
                        m_eleAct.dictEffect.TryGetValue((int)obj[0], out effectplay);
                        m_action.ActiveEffect(ref effectplay);
                    }
                    break;
                	case AniEventType.AET_ActMidSound:
		                    if (m_eleAct.dictSound != null)
		                    {
			                    int sound_key = (int)obj[0];
			                    SActMidSound sActMidSound;
			                    // A missing sound key leaves sActMidSound null, so nothing plays.
			                    m_eleAct.dictSound.TryGetValue((int)obj[0], out sActMidSound);
			                    if (sActMidSound != null)
				                    m_action.PlayAudio(sActMidSound.soundId, true);
		                    }
		                    break;
                default:
                    break;
            }
        }
    }
}
