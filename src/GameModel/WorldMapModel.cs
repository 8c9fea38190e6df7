/*
 * Tracks the player's world-map scene id, position, facing and visited towns. A town-info response
 * replaces the visited list wholesale, and new-town notifications add to it one at a time.
 * Position comes from an enter-town request or town-info response (server x and y scaled by 100
 * into x and z) or from a directly reported vector. Listeners added in Initialize are removed in
 * Destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework;
using GameData;
using JalreRia;

namespace GameModel
{
    public class WorldMapModel : ModelData
    {
		public int m_iSceneId = 2;
		public LSVector position;	//世界地图站位	
		public int direction;		//1:向右  0:向左
		public bool IsLogin;		//用来判断是否是登录
		//到达点的列表
		private List<int> arrivedPoints;

		public override bool Initialize()
		{
			direction = 1;
			// The list must exist before notifications arrive; a response can later replace it.
			arrivedPoints = new List<int>();

			Global.Messenger.AddListener<protocol.S2CNewVisitedTownNtf>(DgMsgID.UGUI_LobbyData_S2CTownInfoNtf, OnS2CTownInfoNtf);
			Global.Messenger.AddListener(DgMsgID.UGUI_LobbyData_LobbyToBattle, OnEventEnterBattle);
			return base.Initialize();
		}

		public override void Destroy()
		{
			base.Destroy();
			Global.Messenger.RemoveListener<protocol.S2CNewVisitedTownNtf>(DgMsgID.UGUI_LobbyData_S2CTownInfoNtf, OnS2CTownInfoNtf);
			Global.Messenger.RemoveListener(DgMsgID.UGUI_LobbyData_LobbyToBattle, OnEventEnterBattle);
		}

		//进入对战时将IsLogin设置为否，保证下次进入世界地图时不会走登录逻辑
		void OnEventEnterBattle()
		{
			IsLogin = false;
		}

		void OnS2CTownInfoNtf(protocol.S2CNewVisitedTownNtf townInfoNtf)
		{
			if(townInfoNtf == null)
			{
				return;
			}
			// A town already in the list is not added again.
			if (!arrivedPoints.Contains(townInfoNtf.town_id))
			{
				arrivedPoints.Add(townInfoNtf.town_id);
			}
		}

		//主动获取世界地图信息
		public void UpdateDataByEnterTown(protocol.C2SEnterTownRequest request)
		{
			m_iSceneId = request.stageId;
			// Server x and y are multiplied by 100 into position x and z, and position y is left
			// untouched; for example, x 3, y 5 gives x 300, z 500.
			position.x = request.x * 100;
			position.z = request.y * 100;

			CityEntity playerEntity = WorldManager.Instance().m_CityGame.city.entityManager.curEntity;
			if (null != playerEntity && playerEntity.Transform.MainTrans != null)
			{
				// Facing comes from the sign of the entity's x scale: above 0.01 counts as right
				// (1), anything else as left (0).
				direction = playerEntity.Transform.MainTrans.localScale.x > 0.01f ? 1 : 0;
			}

			Global.Messenger.Broadcast(DgMsgID.UGUI_LobbyData_UpdateMapEntity);
		}

		//实时汇报世界地图信息
		public void UpdateDataByReport(LSVector targetPos)
		{
			position = targetPos;
			CityEntity playerEntity = WorldManager.Instance().m_CityGame.city.entityManager.curEntity;
			if (null != playerEntity && playerEntity.Transform.MainTrans != null)
			{
				direction = playerEntity.Transform.MainTrans.localScale.x > 0.01f ? 1 : 0;
			}
		}

		public void UpdateWorldMapInfo(protocol.C2SGetTownInfoResponse response)
		{
			m_iSceneId = response.stageId;
			position.x = response.x * 100;
			position.z = response.y * 100;
			// Keeps the response's own list, so later notifications add to that same list object;
			// a null list makes IsArrivedMapCity return false.
			arrivedPoints = response.visited_towns;
		}

		public bool IsArrivedMapCity(int cityId)
		{
			if(arrivedPoints == null)
				return false;
			return arrivedPoints.Contains(cityId);
		}	
	}
}
