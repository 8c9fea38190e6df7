/*
 * Makes its owning entity die once a configured kill condition is met. Init reads DeadTriParam
 * from the construction parameter and, for the kill condition, builds a DeadKillTri from a copy of
 * DeadTriList. Three global messages (monster killed, pit destroyed, broken destroyed) pass their
 * first argument to CheckKillTri as the killed ID. When the trigger reports satisfied, the
 * entity's action plays a kill death and the trigger is dropped, so it fires at most once. Destroy
 * removes the same listeners.
 */
using System;
using System.Collections.Generic;
using GameData;
using SceneBridge;
using BattleLogic;

namespace JalreRia
{
	class DeadTri : GameComponent
	{

		DeadKillTri killTri = null;
		EntityBase m_trunk;
		DeadTriParam m_DeadTriParam;

		public override void Init(object obj)
		{
			m_trunk = (EntityBase) this.m_Parent;
			sEntityConstructionParam param = (sEntityConstructionParam)obj;
            m_DeadTriParam =  param.deadParam;
			CreatTri(m_DeadTriParam);

			RegisterTriMsg();
		}

		public override void Update()
		{

		}

		public override void Destroy()
		{
			base.Destroy();
			RemoveTriMsg();
			m_DeadTriParam = null;
		}

		public void RegisterTriMsg()
		{
			Global.Messenger.AddListener<object, object, DgMsgID>(DgMsgID.m_msgID_MonsterKilled, OnMonsterKilled);
			Global.Messenger.AddListener<object>(DgMsgID.m_msgID_MonsterPitDestoryed, OnPitKilled);
			Global.Messenger.AddListener<object>(DgMsgID.m_msgID_MonsterBrokenDestoryed, OnBrokenKilled);
		}

		public void RemoveTriMsg()
		{
			Global.Messenger.RemoveListener<object, object, DgMsgID>(DgMsgID.m_msgID_MonsterKilled, OnMonsterKilled);
			Global.Messenger.RemoveListener<object>(DgMsgID.m_msgID_MonsterPitDestoryed, OnPitKilled);
			Global.Messenger.RemoveListener<object>(DgMsgID.m_msgID_MonsterBrokenDestoryed, OnBrokenKilled);
		}

		public void OnMonsterKilled(object arg1, object arg2, DgMsgID id)
		{
			try
			{
				// The argument must be a boxed long, otherwise unboxing throws
				// InvalidCastException, which is logged and swallowed. The long is then narrowed
				// to int.
				long nKillID = (long)arg1;
				CheckKillTri((int)nKillID);

			}
			catch (System.Exception e)
			{
				LSLog.LogException(e);
			}
			finally
			{
				// In finally, so the flag is cleared even when the cast fails.
				SetDoEventReturnFlag(false);
			}
		}

		public void OnPitKilled(object arg1)
		{
			try
			{
				long nKillID = (long)arg1;
				CheckKillTri((int)nKillID);
			}
			catch (System.Exception e)
			{
				LSLog.LogException(e);
			}
			finally
			{
				SetDoEventReturnFlag(false);
			}
		}

		public void OnBrokenKilled(object arg1)
		{
			try
			{

				long nKillID = (long)arg1;
				CheckKillTri((int)nKillID);
			}
			catch (System.Exception e)
			{
				LSLog.LogException(e);
			}
			finally
			{
				SetDoEventReturnFlag(false);
			}
		}

		private void CheckKillTri(int nKillID)
		{
			if (killTri != null)
			{
				if (killTri.IsTrigger(nKillID))
				{
                    if (m_trunk.action != null)
                        m_trunk.action.DoDead(DeadType.DT_KILL);
					// Dropped even when there is no action, so later kill messages are ignored.
					killTri = null;
				}
			}
		}

		private void CreatTri(DeadTriParam param)
		{
			// A missing parameter, DeadCondNone, or any type other than DeadCondKill leaves
			// killTri null, and every kill message then does nothing.
			if (param == null || param.type == DeadCondType.DeadCondNone)
			{
				return;
			}

			if (param.type == DeadCondType.DeadCondKill)
			{
				killTri = new DeadKillTri();
				// The list is copied, so later changes to the parameter's list don't reach the
				// trigger.
				killTri.KillPIDList = new List<int>(param.DeadTriList);
			}
		}
    }
}
