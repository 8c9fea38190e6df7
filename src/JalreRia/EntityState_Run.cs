/*
 * Run state for a character. On entry it scales the entry direction by the entity's velocity,
 * applies the result as the action's velocity and the facing, and plays m_eleAct. Each later
 * direction input keeps the character running, switches it to Walk, or sends it to Idle on zero
 * input. Outside normal game mode, zero input instead starts a delay counter, and OnUpdate
 * switches to Idle when that counter expires. On exit the velocity is zeroed, and animation events
 * trigger the acting's effects and sounds by key.
 */
using UnityEngine;
using GameData;
namespace JalreRia {
	//================================
	//Run:状态
	//================================
	internal class EntityState_Run : EntityState {
		Vector3 vecTemp = Vector3.zero;
		AnimatedEntity m_entity = null;//实体
		ExtActing m_eleAct = null;		//执行动作数据
		float m_fSyncGap = 0.5f;		//miao
		float m_fTakeTime = 0.0f;		//miao

		TimeCounter m_runChecktime = null;
		float m_fRunLastTime = 0.0f;

		TimeCounter m_couterRunDelay = null;

		bool m_bIsInDelayTime = false;

		//------------------
		public EntityState_Run(int stateid, State parent)
			: base(stateid, parent) {
		}
		//-----------------
		protected override void OnStateInit() {
			m_entity = (AnimatedEntity)GetEntity();
			m_attr = m_entity.GetComponent<AttributeComp>();

			// Interrupt messages are routed to OnKeyDown, which in this state reacts only to Jump.
			RegisterMsg((int)MsgEntityDefine.EEntity_BeInterrupt, this.OnKeyDown);

			m_couterRunDelay = new TimeCounter();
		}
		//---------------
		protected override void OnStateBegin(object[] parameter) {

			m_action = m_entity.GetComponent<Action>();
			// With ForcWalk set, entry is handed straight to Walk with the same parameters and
			// base.OnStateBegin is skipped, so NtfParameter stays unset for this state.
			if (m_action.ForcWalk) {
				GotoBrotherState((int)EntityStateType.EST_Walk, parameter);
			} else {

				// parameter[0] must be a Vector3 direction. For example, (1,0,0.5) with velocity
				// x=4 and z=2 gives a velocity of (4,0,1); y is kept from the input.
				vecTemp = (Vector3)parameter[0];
				vecTemp.x = vecTemp.x * m_entity.m_vecVelocity.x;
				vecTemp.z = vecTemp.z * m_entity.m_vecVelocity.z;
				m_action.SetVel(vecTemp);
				m_entity.SetFaceRight(vecTemp);

				if (!m_action.PlayAction(m_eleAct)) {
					LSLog.Log(LSLogTag.Default, "进入失败了！！！！！！！！！！！！！！！！！！！！！！！！");
				}

				base.OnStateBegin(parameter);

				if (m_runChecktime != null)
					m_runChecktime.Reset(m_fRunLastTime);

				m_bIsInDelayTime = false;
			}
		}
		protected override void OnUpdate() {
			base.OnUpdate();
			DoSyncKeepMove();

			if (m_bIsInDelayTime) {
				if (m_couterRunDelay.Update()) {
					GotoBrotherState((int)EntityStateType.EST_Idle);
					m_bIsInDelayTime = false;
				}
			}
		}
		protected override void OnStateEnd() {
			base.OnStateEnd();
			// Zeroing the velocity on exit stops the movement that Run applied.
			m_action.SetVel(Vector3.zero);
			m_bIsInDelayTime = false;

			// The stop message is sent only when the acting data has ghost parameters.
			if (m_eleAct?.paramGhost != null) {
				GetEntity().ProcessMsg((int)MsgEntityDefine.EEntity_StopGhostEffect, MsgDispatchDir.MDD_Down, this, 0);
			}
		}
		//---------------------
		public override void DirectInput(Vector3 dir, bool bIsRun) {
			if (!GameSetManager.Instance().IsCurModeInNormal()) {
				// Zero input does not stop at once: the counter is reset to the configured run
				// delay, and any non-zero input before it expires cancels the pending switch to
				// Idle.
				if (dir == Vector3.zero) {
					m_bIsInDelayTime = true;

					m_couterRunDelay.Reset(GameData.DataLayer.Instance.gameConfigData.m_fRunDelayTime);
				} else {
					m_bIsInDelayTime = false;

					if (dir != Vector3.zero) {
						if (bIsRun) {
							vecTemp.x = dir.x * m_entity.m_vecVelocity.x;
							vecTemp.z = dir.z * m_entity.m_vecVelocity.z;
							m_action.DoDirInput(vecTemp, true);
						} else
						{
							vecTemp.x = dir.x * m_entity.m_vecVelocity.x;
							vecTemp.z = dir.z * m_entity.m_vecVelocity.z;
							m_action.DoDirInput(vecTemp, true);
						}
					}

				}
				return;
			}

			if (dir == Vector3.zero) {
				//切换到角色状态
				if (m_entity != null && !m_entity._bInPushMap)
					GotoBrotherState((int)EntityStateType.EST_Idle);
			} else {
				if (bIsRun) {
					vecTemp.x = dir.x * m_entity.m_vecVelocity.x;
					vecTemp.z = dir.z * m_entity.m_vecVelocity.z;
					m_action.DoDirInput(vecTemp, true);
				} else
				  {
					// For example, dir.x = 0.5 gives isleft false, so Walk is chosen when
					// FaceRight() returns true. When dir.x is 0, the character keeps running.
					bool isleft = dir.x < 0;
					if (dir.x != 0 && GetEntity().FaceRight() != isleft) {
						GotoBrotherState((int)EntityStateType.EST_Walk, new object[] { dir });
					} else {
						vecTemp.x = dir.x * m_entity.m_vecVelocity.x;
						vecTemp.z = dir.z * m_entity.m_vecVelocity.z;
						m_action.DoDirInput(vecTemp, true);
					}
				}
			}
		}
		//同步行走
		void DoSyncKeepMove() {
			// Time is counted only for the current player, only when it is not remote and only
			// when the world needs sync. The counter goes back to zero once it reaches m_fSyncGap
			// (0.5 seconds).
			if (!m_entity.IsCurPlayerUse)
				return;
			if (!WorldManager.Instance().NeedSync())
				return;
			if (m_entity.IsRemote)
				return;

			//记录状态时间
			m_fTakeTime += Time.deltaTime;
			if (m_fTakeTime >= m_fSyncGap) {
				m_fTakeTime = 0.0f;
			}
		}
		//
		public override void OnKeyDown(object obj) {
			InputKeyDefine key = (InputKeyDefine)obj;
			if (InputKeyDefine.Jump == key) {
				GotoBrotherState((int)EntityStateType.EST_Jump, new object[] { true, true });
			}

		}

		public override void OnAnimationEvent(AniEventType type, object[] obj) {
			base.OnAnimationEvent(type, obj);
			switch (type) {
				case AniEventType.AET_SkillEffect: {
						if (m_eleAct.dictEffect != null) {
							SEffectPlay ele;
							// The key is the event's first argument cast to int. A missing key
							// leaves ele at its default value before ActiveEffect is called.
							m_eleAct.dictEffect.TryGetValue((int)obj[0], out ele);
							m_action.ActiveEffect(ref ele);
						}
					}
					break;
				case AniEventType.AET_ActMidSound: {
						if (this.m_eleAct.dictSound != null) {
							SActMidSound snd;
							// A missing sound key leaves snd null, and then no audio is played.
							m_eleAct.dictSound.TryGetValue((int)obj[0], out snd);
							if (snd != null)
								m_action.PlayAudio(snd.soundId, true);
						}
					}
					break;
			}
		}
	}
}
