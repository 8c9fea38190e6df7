/*
 * Runs scripted tutorial steps during a battle by listening for message IDs named in the guide
 * step data and acting when they arrive. Active copies the guide serials from the guide manager
 * and registers HandleGuideEvent for each step's start, finish and disappear IDs, plus energy,
 * item-pick and generic guide messages. Deactive unregisters these and removes any effects the
 * steps spawned. OnResetData reloads the step data when a battle is prepared. HandleGuideEvent
 * filters serials by guide mode and by trigger and exception conditions, then dispatches on each
 * matching step's handle type; a delayed AI pause is counted down in UpdateLockstep.
 */
using System;
using System.Collections.Generic;
using GFramework;
using GameData;
using JalreRia;
using AbstractVisual;

namespace BattleLogic
{
    internal class CLSSceneGuideCtrlComp : LSSceneGuideCtrlComp
    {		
		/// <summary>
		/// Guide serials copied from the guide manager; null before Active and after Deactive.
		/// </summary>
		public List<GuideSerialData> m_StepDatas = null;
		/// <summary>
		/// One effect list per serial, built in the same order as m_StepDatas in Active;
		/// HandleGuideEvent indexes it by the serial's position.
		/// </summary>
		public List<List<EffectPlayer>> m_StepEffects = null;

		/// <summary>
		/// Lockstep frames left before curStep's delayed action runs; zero means nothing is
		/// pending.
		/// </summary>
		private int countDownTime = 0; 
		/// <summary>
		/// Step whose delayed action runs when countDownTime reaches zero; only one can be pending,
		/// and a later one replaces it.
		/// </summary>
		private GuideOneStepData curStep = null;
		
		public CLSSceneGuideCtrlComp(LSGame game)
			:base(game)
		{
			
		}
		
        public override void Active()
        {
			m_StepDatas = new List<GuideSerialData>();
			m_StepEffects =new List<List<EffectPlayer>>();
			List<GuideSerialData> datas = WorldManager.Instance().GuideManager.GetGuideSerialStepData();
			var it = datas.GetEnumerator();
			while (it.MoveNext())
			{
				m_StepDatas.Add(it.Current);
				m_StepEffects.Add(new List<EffectPlayer>());
				
				for(int i=0;i < it.Current.stepList.Count;i++)
				{
					// Each ID is removed and then added, so the handler ends up registered under
					// the ID whether or not an earlier registration exists.
					Global.Messenger.RemoveListener<int>((DgMsgID)it.Current.stepList[i].EventId, HandleGuideEvent);
					Global.Messenger.AddListener<int>((DgMsgID)it.Current.stepList[i].EventId, HandleGuideEvent);

					Global.Messenger.RemoveListener<int>((DgMsgID)it.Current.stepList[i].FinishEvent, HandleGuideEvent);
					Global.Messenger.AddListener<int>((DgMsgID)it.Current.stepList[i].FinishEvent, HandleGuideEvent);
					
					if(it.Current.stepList[i].disAppearList != null && it.Current.stepList[i].disAppearList.Count > 0)
					{
						int len = it.Current.stepList[i].disAppearList.Count;
						for (int j = 0; j < len; j++)
						{
							Global.Messenger.RemoveListener<int>((DgMsgID)it.Current.stepList[i].disAppearList[j], HandleGuideEvent);
							Global.Messenger.AddListener<int>((DgMsgID)it.Current.stepList[i].disAppearList[j], HandleGuideEvent);							
						}
					}					
				}
			}	
			
			// This reset listener is removed only in Deactive, and only when m_StepDatas is
			// non-null.
			Global.Messenger.AddListener((DgMsgID)DgMsgID.SS_BATTLE_PREPARE_SOCCER_DATA,OnResetData);
			
			// Energy changes and item pickups are turned into guide event IDs and broadcast back
			// through the messenger; GUIDE_EVENT_HANDLE lets other code raise a guide event ID
			// directly.
			Global.Messenger.AddListener<LSEntity, int, long, long>((DgMsgID)DgMsgID.GAMEVENT_ENERGY_CHANGE, OnCurEnergyChange);
			Global.Messenger.AddListener<GameData.BattleCopyItem>((DgMsgID)DgMsgID.SS_PICK_COPYITEM, OnPickCopyItem);
			Global.Messenger.AddListener<int>((DgMsgID)DgMsgID.GUIDE_EVENT_HANDLE, HandleGuideEvent);

		}
        public override void Deactive()
        {
			if(m_StepDatas != null)
			{
				var it = m_StepDatas.GetEnumerator();
				while (it.MoveNext())
				{
					for(int i=0;i < it.Current.stepList.Count;i++)
					{
						Global.Messenger.RemoveListener<int>((DgMsgID)it.Current.stepList[i].EventId, HandleGuideEvent);

						Global.Messenger.RemoveListener<int>((DgMsgID)it.Current.stepList[i].FinishEvent, HandleGuideEvent);
						
						if(it.Current.stepList[i].disAppearList != null && it.Current.stepList[i].disAppearList.Count > 0)
						{
							int len = it.Current.stepList[i].disAppearList.Count;
							for (int j = 0; j < len; j++)
							{
								Global.Messenger.RemoveListener<int>((DgMsgID)it.Current.stepList[i].disAppearList[j], HandleGuideEvent);						
							}
						}					
					}
				}
				
				Global.Messenger.RemoveListener((DgMsgID)DgMsgID.SS_BATTLE_PREPARE_SOCCER_DATA,OnResetData);
				
				m_StepDatas.Clear();
				m_StepDatas = null;
			}	
			
			// Effects are removed from the effect manager before the lists are dropped, so none
			// outlive the component.
			if(m_StepEffects != null)
			{
				int len = m_StepEffects.Count;
				for(int i = 0;i<len;++i)
				{
					if(m_StepEffects[i]== null)continue;
					int clen = m_StepEffects[i].Count;
					for(int j = 0;j<clen;++j)
					{
						EffectManager.Instance().RemoveEffect(m_StepEffects[i][j]);
					}
				}
				m_StepEffects.Clear();
				m_StepEffects = null;				
			}

			// These three listeners are removed even when m_StepDatas was already null.
			Global.Messenger.RemoveListener<LSEntity, int, long, long>((DgMsgID)DgMsgID.GAMEVENT_ENERGY_CHANGE, OnCurEnergyChange);
			Global.Messenger.RemoveListener<GameData.BattleCopyItem>((DgMsgID)DgMsgID.SS_PICK_COPYITEM, OnPickCopyItem);
			Global.Messenger.RemoveListener<int>((DgMsgID)DgMsgID.GUIDE_EVENT_HANDLE, HandleGuideEvent);
        }
		
		/// <summary>
		/// Ignores its arguments and broadcasts GUIDE_ENERGY_CHANGE with its own ID as the payload,
		/// so steps whose EventId equals that ID can react to any energy change.
		/// </summary>
		public void OnCurEnergyChange(LSEntity entity,int energy,long entityUID, long id)
		{
			Global.Messenger.Broadcast<int>(DgMsgID.GUIDE_ENERGY_CHANGE, (int)DgMsgID.GUIDE_ENERGY_CHANGE);
		}
		
		public void OnPickCopyItem(GameData.BattleCopyItem itemdata)
		{
			// Gives each item its own event ID as an offset from a base; for example, item 3 gives
			// GUIDE_PICK_COPYITEM_TYPE + 3, which a step can name as its EventId.
			int eventId = (int)DgMsgID.GUIDE_PICK_COPYITEM_TYPE + itemdata.m_nItemID;
			Global.Messenger.Broadcast<int>((DgMsgID)eventId, eventId);
		}			

		/// <summary>
		/// Unregisters every step ID of the current serials, then rereads and re-registers them;
		/// m_StepEffects is left as it is.
		/// </summary>
		public void OnResetData()
		{			
			if(m_StepDatas != null)
			{
				var it = m_StepDatas.GetEnumerator();
				while (it.MoveNext())
				{
					for(int i=0;i < it.Current.stepList.Count;i++)
					{
						Global.Messenger.RemoveListener<int>((DgMsgID)it.Current.stepList[i].EventId, HandleGuideEvent);

						Global.Messenger.RemoveListener<int>((DgMsgID)it.Current.stepList[i].FinishEvent, HandleGuideEvent);
						
						if(it.Current.stepList[i].disAppearList != null && it.Current.stepList[i].disAppearList.Count > 0)
						{
							int len = it.Current.stepList[i].disAppearList.Count;
							for (int j = 0; j < len; j++)
							{
								Global.Messenger.RemoveListener<int>((DgMsgID)it.Current.stepList[i].disAppearList[j], HandleGuideEvent);
							}
						}					
					}
				}
				
				m_StepDatas.Clear();
				m_StepDatas = null;
			
				m_StepDatas = new List<GuideSerialData>();
				List<GuideSerialData> datas = WorldManager.Instance().GuideManager.GetGuideSerialStepData();
				var it1 = datas.GetEnumerator();
				while (it1.MoveNext())
				{
					m_StepDatas.Add(it1.Current);
					
					for(int i=0;i < it1.Current.stepList.Count;i++)
					{
						Global.Messenger.RemoveListener<int>((DgMsgID)it1.Current.stepList[i].EventId, HandleGuideEvent);
						Global.Messenger.AddListener<int>((DgMsgID)it1.Current.stepList[i].EventId, HandleGuideEvent);

						Global.Messenger.RemoveListener<int>((DgMsgID)it1.Current.stepList[i].FinishEvent, HandleGuideEvent);
						Global.Messenger.AddListener<int>((DgMsgID)it1.Current.stepList[i].FinishEvent, HandleGuideEvent);
						
						if(it1.Current.stepList[i].disAppearList != null && it1.Current.stepList[i].disAppearList.Count > 0)
						{
							int len = it1.Current.stepList[i].disAppearList.Count;
							for (int j = 0; j < len; j++)
							{
								Global.Messenger.RemoveListener<int>((DgMsgID)it1.Current.stepList[i].disAppearList[j], HandleGuideEvent);
								Global.Messenger.AddListener<int>((DgMsgID)it1.Current.stepList[i].disAppearList[j], HandleGuideEvent);							
							}
						}					
					}
				}
			}			
		}		

		/// <summary>
		/// Clears the usable-key limit on every member of the local team, not only the local
		/// entity.
		/// </summary>
		private void ResetPlayerOperationLimitComUseKey()
		{
			List<LSEntity> players = this.game.Main_EntityWorld.PlayerTeamManager.GetMyTeamMembers();
			for (int i=0; i < players.Count; ++i)
			{
				LSPlayerOperationLimitComp comp = players[i].OperationLimitComp;
				if (comp != null)
					comp.SetUseKey(null);
			}
		}
		
		/// <summary>
		/// Counts down once per lockstep frame. On reaching zero it runs the stored step's delayed
		/// action, which exists only for NpcAiPauseTrueBack, and then clears curStep.
		/// </summary>
		public override void UpdateLockstep()
        {			
			if(countDownTime > 0 && curStep != null)
			{
				countDownTime--;
				if(countDownTime == 0)
				{
					switch(curStep.HandleType)
					{
						case (int)eGuideHandleType.NpcAiPauseTrueBack:
							WorldManager.Instance().GuideManager.FinishGuideStep(curStep);
							game.Main_EntityWorld.EntityCollection.SetAllEntityAIPause(true);
							game.Main_EntityWorld.EntitySelf.AISystem.Pause = true;
							break;
					}
					
					curStep = null;
				}
			}
		}
		
		/// <summary>
		/// Ignores every event unless the newbie guide is showing.
		/// </summary>
		private void HandleGuideEvent(int eventid)
		{
			if (!WorldManager.Instance().GuideManager.IsShowNewBie)
			{
				return;
			}
			
			if(m_StepDatas == null)return;
			var it = m_StepDatas.GetEnumerator();
			// Position of the current serial in m_StepDatas, used to pick its list in
			// m_StepEffects.
			int idx = -1;
			while (it.MoveNext())
			{
				idx++;
				if(it.Current.Guide_Mode != (int)GameSetManager.Instance().curGuide_Mode)continue;
				
				// Conditions are re-fetched on every event; each non-null trigger condition must
				// pass, or the serial is skipped.
				it.Current.triggerCondition = GuideSerialEx.GetTriggerConditions(it.Current);
				
				if (it.Current.triggerCondition != null)    //触发前置条件检查
				{
					bool isSatisfy = true;
					var tit = it.Current.triggerCondition.GetEnumerator();
					while (tit.MoveNext())
					{
						if(tit.Current != null && !tit.Current.CheckGuideCanTrigger(it.Current))
						{
							isSatisfy = false;
							break;
						}
					}
					if(!isSatisfy)
					{
						continue;
					}
				}
				
				//检查触发排斥条件检查
				it.Current.exceptCondition = GuideSerialEx.GetExceptionConditions(it.Current);
				// Null entries are skipped; if any exception condition passes, the whole serial is
				// skipped.
				if (it.Current.exceptCondition != null)
				{
					bool isNoSatisfy = true;
					var tit = it.Current.exceptCondition.GetEnumerator();
					while (tit.MoveNext())
					{
						if(tit.Current != null && tit.Current.CheckGuideCanTrigger(it.Current))
						{
							isNoSatisfy = false;
							break;
						}
					}
					if(!isNoSatisfy)
					{
						continue;
					}
				}
				
				int len = it.Current.stepList.Count;
				for(int i=0;i<len;++i)
				{
					GuideOneStepData stepData = it.Current.stepList[i];
					// A step is considered only if this event is its start, finish or disappear
					// ID.
					if(stepData.EventId != eventid && stepData.FinishEvent != eventid && !stepData.disAppearList.Contains(eventid))continue;
					// The step acts when the event is its start ID, or when it has already begun
					// so that finish and disappear IDs reach it. It also needs no prerequisite
					// (PreStepSerialIdx 0) or the serial's nowStepIdx equal to the prerequisite;
					// for example, PreStepSerialIdx 2 acts only while nowStepIdx is 2.
					if((stepData.EventId == eventid || stepData.isBegin == true) && (stepData.PreStepSerialIdx == 0 || stepData.mySerialData.nowStepIdx == stepData.PreStepSerialIdx))
					{				
						switch(stepData.HandleType)
						{
						// On the start ID it spawns an effect and marks the step begun; on the
						// finish or disappear ID it removes all effects stored for this serial and
						// clears the begun flag. FinishGuideStep runs for every matching event,
						// and again on finish.
						case (int)eGuideHandleType.StepEffect:
							WorldManager.Instance().GuideManager.FinishGuideStep(stepData);
							
							if(stepData.EventId == eventid)
							{

								// HandleParam[0] names the effect and [1]..[3] are x, y and z
								// parsed as floats; a value that fails to parse throws out of the
								// handler.
								LVector3 pos = new LVector3(float.Parse(stepData.HandleParam[1]),float.Parse(stepData.HandleParam[2]),float.Parse(stepData.HandleParam[3]));
								EffectPlayer cwp=EffectManager.Instance().ActiveEffect(stepData.HandleParam[0], null, ref pos);
								m_StepEffects[idx].Add(cwp);
								stepData.isBegin = true;
							}
							if(stepData.FinishEvent == eventid)
							{
								WorldManager.Instance().GuideManager.FinishGuideStep(stepData);
								int clen = m_StepEffects[idx].Count;
								for(int j = 0;j<clen;++j)
								{
									EffectManager.Instance().RemoveEffect(m_StepEffects[idx][j]);
								}
								m_StepEffects[idx].Clear();
								
								stepData.isBegin = false;
							}
							
							if(stepData.disAppearList.Contains(eventid))
							{
								int clen = m_StepEffects[idx].Count;
								for(int j = 0;j<clen;++j)
								{
									EffectManager.Instance().RemoveEffect(m_StepEffects[idx][j]);
								}
								m_StepEffects[idx].Clear();
								
								stepData.isBegin = false;
							}
							break;
						// Starts scenario trigger number HandleParam[1], with FinishGuideStep
						// called before and after it.
						case (int)eGuideHandleType.NewStep:
							WorldManager.Instance().GuideManager.FinishGuideStep(stepData);
							game.scenarioManager.OnStartScenarioTrigger(0, int.Parse(stepData.HandleParam[1]));
							WorldManager.Instance().GuideManager.FinishGuideStep(stepData);
							break;
						// On the start ID this marks the step begun and limits the local entity to
						// the keys from GetCanUseList. Any later matching event clears that limit
						// and ends the step.
						case (int)eGuideHandleType.OperacaoLimitadaActiveEvent:
							WorldManager.Instance().GuideManager.FinishGuideStep(stepData);	
							if(stepData.EventId == eventid)
							{							
								stepData.isBegin = true;
								LSPlayerOperationLimitComp comp = game.Main_EntityWorld.EntitySelf.OperationLimitComp;
								// With no parameters, the start ID clears the key limit for the
								// whole team and returns, so the remaining steps and serials get
								// no chance to handle this event.
								if(stepData.HandleParam.Count == 0)
								{
									ResetPlayerOperationLimitComUseKey();
									return;
								}
								if (comp != null)
								{
									comp.SetUseKey(stepData.GetCanUseList());
								}															
							}
							else
							{
								stepData.isBegin = false;
								LSPlayerOperationLimitComp comp = game.Main_EntityWorld.EntitySelf.OperationLimitComp;
								if (comp != null)
									comp.SetUseKey(null);
								
								if(eventid == stepData.FinishEvent)
								{
									WorldManager.Instance().GuideManager.FinishGuideStep(stepData);
								}
							}
							break;
						// A positive waitTime delays the pause. For example, waitTime 15 with
						// LS_FRAME_RATE 20 gives 15 * 20 / 10 = 30 lockstep frames before
						// UpdateLockstep pauses all entity AI and the local entity's AI.
						case (int)eGuideHandleType.NpcAiPauseTrueBack:
							if(stepData.waitTime > 0)
							{
								countDownTime =stepData.waitTime * LSDefine.LS_FRAME_RATE / 10;
								curStep = stepData;
							}
							else
							{
								WorldManager.Instance().GuideManager.FinishGuideStep(stepData);
								game.Main_EntityWorld.EntityCollection.SetAllEntityAIPause(true);
								game.Main_EntityWorld.EntitySelf.AISystem.Pause = true;
							}
							break;
						// Resumes all entity AI and the local entity's AI at once, with no delay.
						case (int)eGuideHandleType.NpcAiPauseFalseBack:
							WorldManager.Instance().GuideManager.FinishGuideStep(stepData);
							game.Main_EntityWorld.EntityCollection.SetAllEntityAIPause(false);
							game.Main_EntityWorld.EntitySelf.AISystem.Pause = false;
							break;
						case (int)eGuideHandleType.CruiseToSpaceChange:
							WorldManager.Instance().GuideManager.FinishGuideStep(stepData);
							// HandleParam[0]..[2] give the target x, y and z, which are converted
							// to a lockstep vector for a cruise path limited by enemies.
							LSVector cpos = LSDataHelper.U3DVector2LSVector(new UnityEngine.Vector3(float.Parse(stepData.HandleParam[0]),float.Parse(stepData.HandleParam[1]),float.Parse(stepData.HandleParam[2])).ToLVector3());
							game.Main_EntityWorld.EntitySelf.Behavior.TryFindPath(cpos, PathWay.Cruise, true, PathType.LimitEnemy);
							break;
						case (int)eGuideHandleType.PauseGame:
							WorldManager.Instance().GuideManager.FinishGuideStep(stepData);		
							WorldManager.Instance().PauseGame();
							break;
						case (int)eGuideHandleType.ResumeGame:
							WorldManager.Instance().GuideManager.FinishGuideStep(stepData);		
							WorldManager.Instance().ResumeGame();
							break;
						// This case and the two input-command cases below do not call
						// FinishGuideStep; this one reaches the local entity through
						// WorldManager's current game rather than this.game.
						case (int)eGuideHandleType.FullEnergy:
							WorldManager.Instance().CurLSGame.Main_EntityWorld.EntitySelf.CollectEnergyComp.SetFullEnergy();
							break;						
						case (int)eGuideHandleType.EnableInputCommandFalse:
							this.game.EnableInputCommand = false;
							break;
						case (int)eGuideHandleType.EnableInputCommandTrue:
							this.game.EnableInputCommand = true;
							break;
						}
					}
				}
			}
		}
    }
}
