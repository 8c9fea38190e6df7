using System.Collections.Generic;
using JalreRia;
using protocol;

namespace GameModel
{
    /// <summary>
    /// Common missions (tasks) keyed by mission id. The list is asked for on entering the lobby;
    /// the answer comes back through eBroadCast_UpdateTaskList (NetMsgRoute.OnGetTaskList) and
    /// status changes through the common mission push.
    /// </summary>
    public class MissionModel : ModelData
    {
        private Dictionary<int, MissionInfo> m_dictMission = new Dictionary<int, MissionInfo>();
        private C2SCommonMissionService m_missionService = new C2SCommonMissionService();

        public void sendGetTaskList()
        {
            C2SGetCommonMissionListRequest request = new C2SGetCommonMissionListRequest();
            m_missionService.GetCommonMissionList(RpcNet.Instance.SetCallBack(OnResGetTaskList, ServerType.Default), request, null);
        }

        private void OnResGetTaskList(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                LSLog.LogError(error.code + " OnResGetTaskList " + error.info);
                return;
            }
            C2SGetCommonMissionListResponse response = responseStub as C2SGetCommonMissionListResponse;
            if (response == null)
            {
                LSLog.LogError("OnResGetTaskList responseStub == null");
                return;
            }
            Global.Messenger.Broadcast<C2SGetCommonMissionListResponse>(DgMsgID.eBroadCast_UpdateTaskList, response);
        }

        /// <summary>
        /// The full list replaces what was held.
        /// </summary>
        public void onGetTaskList(C2SGetCommonMissionListResponse data)
        {
            m_dictMission.Clear();
            AddMissions(data.missions);
        }

        /// <summary>
        /// The push carries the missions whose status changed; they replace the held entries.
        /// </summary>
        public void OnCommonMissionUpdateNtf(S2CCommonMissionStatusNtf ntf)
        {
            AddMissions(ntf.missions);
        }

        public Dictionary<int, MissionInfo> getAllTaskList()
        {
            return m_dictMission;
        }

        private void AddMissions(List<MissionInfo> missions)
        {
            if (missions == null)
                return;
            for (int i = 0; i < missions.Count; i++)
            {
                m_dictMission[missions[i].mission_id] = missions[i];
            }
        }

        public override void Clear()
        {
            m_dictMission.Clear();
        }
    }
}
