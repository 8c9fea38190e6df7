/*
 * Sets up an entity's animation and action component and keeps it in step each frame. Init
 * registers its message handlers only on the first call. It then binds the Animator components of
 * the model and attack-box objects, resets the animator controller from the entity's template
 * data, and creates the main entity state machine once, plugging it into the message pipe. Update
 * checks the ground under local, enabled, grounded, unpaused entities. OnAvatarChange binds the
 * Animators again from the current objects. StopExplode sets the speed and jump multipliers back
 * to 1.
 */
using Heroes.ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using GameData;

namespace JalreRia
{
	public class ActionComp : AnimAction
	{

        private void RigisterMsg()
        {
     
            RegisterMsg<object>((int)EComponentEvent.EComponentEvent_SetTrappedForHelp, OnSetTrappedForHelp);
            RegisterMsg<object>((int)EComponentEvent.EComponentEvent_FreezMove, OnFreezMov);
            RegisterMsg<object>((int)EComponentEvent.EComponentEvent_DoDizzy, OnDoDizzyAction);
            RegisterMsg<object>((int)EComponentEvent.EComponentEvent_DoHypnotism, OnDoHypnotism);
            RegisterMsg((int)EComponentEvent.EComponentEvent_CtrlMissileEnd, OnCtrlMissileEnd);
        }

        public override void Init(object obj)//动作组件初始化
        {
            base.Init(obj);
            // m_bCreated makes handler registration happen only on the first Init, so calling Init
            // again on the same component does not register the handlers twice.
            if (!m_bCreated)
            {
                RigisterMsg();
                m_bCreated = true;
            }
            m_aniModle = m_trunk.m_objModle.GetComponent<Animator>();
            m_aniBox = m_trunk.m_objAckBox.GetComponent<Animator>();
            // AlwaysAnimate makes Unity keep updating this Animator even when the model is not
            // visible.
            m_aniModle.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            
            // obj must be an sEntityConstructionParam, or this cast throws.
            sEntityConstructionParam entityParam = (sEntityConstructionParam)obj;
            EntityTplData data = entityParam.tpltData;
            ResetAniCtrl(data.GetAniName(false));

            // The state machine is built and plugged into the message pipe only once, and later
            // Init calls reuse it.
            if (m_stateMain == null)
            {
                m_stateMain = new HeroEntityState((int)GameConsts.GAME_STATE_ENTITY, null, this);
                m_stateMain.Init();
                PlugInMsgPipe(m_stateMain);
            }
        }

		public override void StartExplode()
		{

        }


		public override void StopExplode()
		{
            //重置移动系数
            speedRadio = 1.0f;
            jumpRadio = 1.0f;
        }

        public override void TryStopExplodeWhileSkillEnd()
        {

        }

        public override void Update()
		{
            // Update is skipped entirely while no trunk is attached.
            if (m_trunk == null)
                return;

			base.Update();
            // The ground check runs only for locally controlled entities that are enabled, not
            // airborne and not AI-paused.
            if (!m_trunk.IsRemote && GetEnable() && !InTheAir() && !m_trunk._bIsAIPause)
            {
                WorldManager.Instance().pickManager.CheckGroundEntity(m_trunk);
            }
		}

        public void OnCtrlMissileEnd()
        {

        }

         public override void OnAvatarChange()
         {
             base.OnAvatarChange();
             m_aniModle = m_trunk.m_objModle.GetComponent<Animator>();
             m_aniBox = m_trunk.m_objAckBox.GetComponent<Animator>();
             m_aniModle.cullingMode = AnimatorCullingMode.AlwaysAnimate;
         }

    }
}
