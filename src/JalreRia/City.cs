/*
 * Holds the current CityScene and an entity manager for the town, forwards per-frame updates to
 * the entities, and switches scenes. A switch either builds a new CityScene or reuses the current
 * one, then starts resource loading and the progress bar on game.CityScenePreLoad. While
 * canReportPos is set, Update also sends the controlled entity's position to the world map model.
 * It does so when the entity has moved far, checked every 16 frames, or when it has moved more
 * than 100 units since the last report, checked on a 10-second timer. entityManager is not created
 * here and must be assigned before Update, LateUpdate or the show and hide methods run.
 */
using GameData;
using Global;
using protocol;
using UnityEngine;


using net;
using UIWidgets;
using GameModel;

namespace JalreRia
{
	public class City
	{
		public static readonly int POSRATIO = 100;

		public CityGame game;
		public CityEntityManager entityManager;

		public CityScene CurScene = null;

		private TimeCounter reportTime;

		private const float reportMoveInterval = 10.0f;
		/// <summary>
		/// Distance in position units (the same units as the 100-unit check below) that forces a
		/// report on the frame-counted check.
		/// </summary>
		private const long ReportDis = 30000L;

		public bool canReportPos = true;

		protected LSVector lastReportVector = LSVector.Zero;

		int checkReportDistance = 0;

		public bool bSceneEntityOK = false;

		public City(CityGame game) : base()
		{
			this.game = game;
			reportTime = new TimeCounter(reportMoveInterval);
		}

		public void GotoMap(int lastSceneId, int targetSceneId, int doorId, eSwitchType switchType = eSwitchType.ENTERTOWN)
		{
			// The same target id reuses the current scene object and only reloads it; any other id
			// builds a new CityScene.
			if (CurScene != null && CurScene.SceneID == targetSceneId)
				SwitchSameScene(targetSceneId, doorId, switchType);
			else
				SwitchOtherScene(lastSceneId, targetSceneId, doorId, switchType);
		}

		void SwitchOtherScene(int lastSceneId, int sceneId, int doorId, eSwitchType switchType)
		{
			CityScene scene = new CityScene(sceneId, doorId, this);
			CurScene = scene;

			CurScene.m_SwitchType = switchType;
			CurScene.lastSceneId = lastSceneId;

			//先加载
			//启动加载资源
			game.CityScenePreLoad.StartSceneLoad(sceneId);

			//启动加载进度条
			game.CityScenePreLoad.StartLoadProgress();
		}

		void SwitchSameScene(int sceneId, int doorId, eSwitchType switchType)
		{
			CurScene.EnterDoorID = doorId;
			CurScene.m_SwitchType = switchType;

			// Entities are cleared before the reload because the reused scene will spawn them
			// again.
			ClearEntity();

			//先加载
			//启动加载资源
			game.CityScenePreLoad.StartSceneLoad(sceneId);

			//启动加载进度条
			game.CityScenePreLoad.StartLoadProgress();
		}

		//同场景转弯
		public void SwitchSameScene_TurnStreet(int lastSceneId, int sceneId, int doorId)
		{
			// A street turn stays in the loaded scene: no resource load or entity clear, only
			// re-init, a camera reset and a new turn angle. CurScene must be non-null here.
			CurScene.Init(sceneId, doorId);
			CurScene.lastSceneId = lastSceneId;

			CurScene.ResetCityCameraSide();

			game.CulculateCurrentTurnAngle(sceneId);
		}


		public virtual void OnSceneLoadFinish()//场景加载完成
		{
		}
		public virtual void Update()
		{
			entityManager.Update();

			if (canReportPos)
				CheckReportPosition();
		}

		public virtual void LateUpdate()
		{
			entityManager.LateUpdate();
		}

		void CheckReportPosition()
		{
			if (entityManager.curEntity != null && !entityManager.curEntity.Destorying)
			{
				//0.25秒检查1次
				checkReportDistance++;
				// The counter reaches 16 before the distance test runs, so the far-move check
				// costs one distance computation per 16 frames.
				if (checkReportDistance > 15)
				{
					checkReportDistance = 0;
					long dis = LSVector.Distance(entityManager.curEntity.Transform.Pos, lastReportVector);
					if (dis >= ReportDis)
						ReportPosition();
				}

				if (reportTime.Update())
				{
					if (LSVector.Distance(entityManager.curEntity.Transform.Pos, lastReportVector) > 100)//1米
					{
						ReportPosition();
					}
					else
					{
						// When the entity has barely moved, the timer restarts without a report.
						reportTime.Reset(reportMoveInterval);
					}
				}
			}
		}

		protected virtual void ReportPosition()
		{
			checkReportDistance = 0;
			reportTime.Reset(reportMoveInterval);
			// The world map model receives the entity's real position. After that,
			// CheckChangeReportPostion may move lastReportVector to a door spawn point, so later
			// distance checks measure from there.
			lastReportVector = entityManager.curEntity.Transform.Pos;
			ModelLayer.Instance.worldMapModel.UpdateDataByReport(lastReportVector);
			//检测玩家是否在传送门，立即传送玩家到传送门目标地点
			CheckChangeReportPostion();
		}

		/// <summary>
		/// 检验并转移玩家报告坐标的位置
		/// </summary>
		private void CheckChangeReportPostion()
		{
			CityAttribute playerAttr = entityManager.curEntity.GetComponent<CityAttribute>();
			// A JumpPointId of 0 or less means the player is not on a transfer point and the
			// reported position stays.
			if (playerAttr.JumpPointId > 0)
			{
				//更改玩家坐标，取到了传送门出生点
				LSVector pos = WorldManager.Instance().m_CityGame.city.CurScene.GetDoorMidBornPos(playerAttr.JumpPointId);
				lastReportVector = pos;
			}
		}

		//显示城镇相关内容
		public void ShowCityCamera()
		{
			if (CurScene != null)
			{
				CurScene.ShowCityCamera();
				CurScene.ObjScene?.SetActive(true);
			}

			if (entityManager.curEntity != null)
			{
				entityManager.curEntity.SetEnable(true);
				if (entityManager.curEntity.Behavior.StateMain != null)
				{
					Global.Global.Messenger.Broadcast(DgMsgID.DgMsgID_StopPlayerMove);
					entityManager.curEntity.Behavior.StateMain.GotoSubState(2); //进入城镇
				}
			}

			entityManager.ShowNpc();
		}

		//隐藏城镇相关内容
		public void HideCityCamera()
		{
			if (CurScene != null)
			{
				CurScene.HideCityCamera();
				CurScene.ObjScene?.SetActive(false);
			}

			if (entityManager.curEntity != null)
			{
				if (entityManager.curEntity.Behavior.StateMain != null)
				{
					Global.Global.Messenger.Broadcast(DgMsgID.DgMsgID_StopPlayerMove);
					// The sub-state is switched before the entity is disabled, the reverse of
					// ShowCityCamera, which enables the entity first.
					entityManager.curEntity.Behavior.StateMain.GotoSubState(2); //进入城镇
				}

				entityManager.curEntity.SetEnable(false);
			}

			entityManager.HideNpc();
		}

		public void ClearEntity()
		{
			entityManager.ClearAllEntity();
		}

		public void UnloadCurScene()
		{
			// Both this and Destroy require a non-null CurScene, since neither checks it.
			CurScene.Destroy();
			CurScene = null;

			ClearEntity();

		}

		public virtual void Destroy()
		{
			CurScene.Destroy();
			CurScene = null;

			entityManager.Destory();
		}
	}
}
