/*
 * Copy state entered when the player dies. On entry it filters NPC and monster dialog and disables
 * the formation button and shortcut window. Outside team mode it also hides the joystick and skill
 * UI and briefly slows the camera. On exit it re-enables the two controls. A player-dead message
 * for the currently used entity moves to the change-scene sibling state.
 */
using DamageNumber;

namespace JalreRia
{
	internal class CopyState_PlayerDead : CopyState
	{
		private float m_fSlowCameraTotalTime = 0;
		
		public CopyState_PlayerDead(int stateid, State parent)
			: base(stateid, parent, null)
		{
		}

		public CopyState_PlayerDead(int stateid, State parent,
			CopyStateCtrl baseCtrl)
			: base(stateid, parent, baseCtrl)
		{
		}
		
		protected override void OnStateInit()
		{
			RegisterMsg<EntityBase>(MSG.MSG_PLAYERDEAD, PlayerDeadEnd);
		}
		
		protected override void OnStateBegin(object[] parameter)
		{
            //主角死亡时对白框消息过滤
            Global.Messenger.Broadcast(DgMsgID.m_msgID_FilterNpcMonDiaLog);

            // Time scale 0.1 for 0.2 seconds; the same 0.2 is the countdown that OnUpdate runs
            // down.
            float fTimeScale = 0.1f;
			m_fSlowCameraTotalTime = 0.2f;

            //猎龙界面时不隐藏摇杆和技能图标
			if (!WorldManager.Instance().IsTeam)
			{
				WorldManager.Instance().HideJoyAndKeySkillUI();
				WorldManager.Instance().GetGameTimer().SlowCameraForMoment(fTimeScale, m_fSlowCameraTotalTime);
			}

			Global.Messenger.Broadcast<bool>(DgMsgID.m_msgID_FormationBtnCtrl, false);
			Global.Messenger.Broadcast<bool>(DgMsgID.m_msgID_ShortcutWindow,false);
		}
		
		protected override void OnUpdate()
		{
			// The countdown runs even in team mode, where no slowdown was started. Once it reaches
			// zero, OnCameraAnimationEnd is called on every later frame.
			if (m_fSlowCameraTotalTime > 0f)
			{
				m_fSlowCameraTotalTime -= UnityEngine.Time.deltaTime;
			}
			else
			{
				m_fSlowCameraTotalTime = 0f;
				OnCameraAnimationEnd();
			}
		}
		
		// 表示死亡播放end，播放摄像机end
		private void OnCameraAnimationEnd()
		{
		}

		protected override void OnStateEnd()
		{
			Global.Messenger.Broadcast<bool>(DgMsgID.m_msgID_FormationBtnCtrl, true);
			Global.Messenger.Broadcast<bool>(DgMsgID.m_msgID_ShortcutWindow, true);
		}
		
		public void PlayerDeadEnd(EntityBase entity)
		{
			// The flag is cleared before the check, so it applies to ignored entities as well.
			SetDoEventReturnFlag(false);
			
			if(entity == null ||  entity.IsCurPlayerUse == false)
				return;

			GotoBrotherState((int)CopyStateType.CST_CHANGESCENE);
		}		
	}
}
