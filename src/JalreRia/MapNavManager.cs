/*
 * Plans and drives the local player's navigation across towns to a map, a town, a town position, a
 * jump point or an NPC. ParseMapData builds lookup tables from the map table and the town scene
 * data. TryStartPath pushes path nodes onto a stack in reverse order, so the town switch is popped
 * before the in-town destination. CheckNav pops one node at a time: a transmit node pauses and
 * switches scene, and a walking node starts path finding until the player's path-end event calls
 * CheckNavigation again. Navigation stops through EndNavigation (success callback),
 * CancelNavigation (failure callback) or InterruptNavigation (failure callback plus idle state),
 * and each of these removes the three listeners added in TryStartPath.
 */
using Framework;
using GameData;
using GameModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Tableload;
using UnityEngine;
namespace JalreRia
{
    public class MapNavManager:IMsgPipe
    {
        public void InitData()
        {
            ParseMapData();
        }
        /// <summary>
        /// Map entries with no scene id are skipped. For each remaining map, every jump point and
        /// NPC listed for its scene is stored with its world position. An id listed under several
        /// scenes keeps the position written last.
        /// </summary>
        private void ParseMapData()
        {
            var values = tablemgr.Instance.g_oTblMap.m_hTblMap.Values;
            foreach (StrucCTblMap item in values)
            {
                if (item.m_nSceneID <= 0)
                {
                    continue;
                }
                MapPointNavData nav = new MapPointNavData();
                nav.mapId = item.m_nID;
                nav.scendId = item.m_nSceneID;
                nav.mapType = item.m_nType;
                nav.jumpPointId = item.m_nJumpPoint;
                CitySceneInfo cityInfo = DataLayer.Instance.citySceneData.GetSceneInfo(item.m_nSceneID);
                if(cityInfo.CityJumpPointId != null)
                {
                    foreach (var jumpId in cityInfo.CityJumpPointId)
                    {
                        LSVector pos = GameUtility.GetJumpPointPos(jumpId);
                        MapPosNavData mNavData = new MapPosNavData(jumpId,item.m_nSceneID,pos);
                        m_JumpPointDict[jumpId] = mNavData;
                    }
                }
                if (cityInfo.CityFunIDList!=null)
                {
                    foreach (var npcId in cityInfo.CityFunIDList)
                    {
                        LSVector pos = GameUtility.GetNpcPos(npcId);
                        MapPosNavData mNavData = new MapPosNavData(npcId, item.m_nSceneID, pos);
                        m_NpcDict[npcId] = mNavData;
                    }
                }

                nav.isTransmit = true;
                mapPointNavDict[item.m_nID] = nav;
            }
        }
        /// <summary>
        /// Returns LSVector.Zero when the id is unknown or the type is neither JumpPoint nor NPC.
        /// </summary>
        LSVector GetPosNodePosition(eNavType navType,int key)
        {
            MapPosNavData nav;
            if (navType == eNavType.JumpPoint)
            {
                if (m_JumpPointDict.TryGetValue(key, out nav))
                {
                    return nav.m_position;
                }
            }
            else if (navType == eNavType.NPC)
            {
                if (m_NpcDict.TryGetValue(key, out nav))
                {
                    return nav.m_position;
                }
            }
            return LSVector.Zero;
        }
        /// <summary>
        /// Scans all town scenes linearly; the first town whose list contains the id wins, and 0 is
        /// returned when no town lists it.
        /// </summary>
        int GetPosNodeAtTownId(eNavType navType,int key)
        {
            if (navType == eNavType.JumpPoint)
            {
                foreach (var item in DataLayer.Instance.citySceneData.DictCityScenes)
                {
                    if (item.Value.CityJumpPointId == null)
                        continue;
                    foreach (var jumpid in item.Value.CityJumpPointId)
                    {
                        if (jumpid == key)
                        {
                            return item.Key;
                        }
                    }
                }
            }
            else if (navType == eNavType.NPC)
            {
                foreach (var item in DataLayer.Instance.citySceneData.DictCityScenes)
                {
                    if (item.Value.CityFunIDList == null)
                        continue;
                    foreach (var npcId in item.Value.CityFunIDList)
                    {
                        if (npcId == key)
                        {
                            return item.Key;
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Navigation already in progress is cancelled first, which fires its failure callback
        /// before the new data replaces it.
        /// </summary>
        public void TryStartPath(MapNavData mapNavData)
        {
            if(m_MapNavData != null)
            {
                CancelNavigation();
            }
            m_MapNavData = mapNavData;
            m_nodeList.Clear();
            navState = eNavState.None;
            // These three listeners stay registered until EndNavigation, CancelNavigation or
            // InterruptNavigation removes them.
            Global.Messenger.AddListener<Int64, object, object>(DgMsgID.ENTITY_PATH_NAV_END, OnEventPathNavEnd);
            Global.Messenger.AddListener(DgMsgID.PLAYER_STOP_PATHE, OnEventInterruptNav);
            Global.Messenger.AddListener(DgMsgID.PLAYER_CANCEL_PATH, OnEventInterruptNav);
            CollectPathNode(m_MapNavData.navType, m_MapNavData.value, m_MapNavData.destPos);
            CheckNav();
        }
        /// <summary>
        /// Nodes are pushed destination first, so the town transmit node, pushed last, is popped
        /// first. Example: for an NPC in town 5 seen from town 3, the stack holds the transmit node
        /// for town 5 above the NPC walk node, so CheckNav switches to town 5 before walking.
        /// </summary>
        void CollectPathNode(eNavType navType,int value, LSVector destPos)
        {
            if(navType == eNavType.MapId)
            {
                StrucCTblMap mapConf = GetMapData(value);
                if (mapConf.m_nSceneID > 0)
                {
                    CollectTownPathNode(mapConf.m_nSceneID);
                }
                else
                {
                    // A map without its own scene is reached through its jump point, so the
                    // request is re-entered as a JumpPoint request with the map's jump point id.
                    CollectPathNode(eNavType.JumpPoint, mapConf.m_nJumpPoint, destPos);
                }
            }
            else if(navType == eNavType.City)
            {
                CollectTownPathNode(value);
            }
            else if(navType == eNavType.CityPos)
            {
                // The CityPos walk node carries the caller's position as it is, and it is pushed
                // before the town node so it is handled after the switch.
                PathNode destNode = new PathNode();
                destNode.sceneId = 0;
                destNode.isTransmit = false;
                destNode.destPos = destPos;
                destNode.navType = navType;
                m_nodeList.Push(destNode);
                CollectTownPathNode(value);

            }
            else
            {
                PathNode destNode = new PathNode();
                destNode.sceneId = 0;
                destNode.isTransmit = false;
                destNode.navType = navType;
                // For jump points and NPCs, the target comes from the tables built in
                // ParseMapData, and the id is kept in intValue for door checks and door sizes.
                destNode.destPos = GetPosNodePosition(navType, value);
                destNode.intValue = value;
                m_nodeList.Push(destNode);

                int townId = GetPosNodeAtTownId(navType, value);
                CollectTownPathNode(townId);
            }
        }
        /// <summary>
        /// No transmit node is pushed when the player is already in the target town, so navigation
        /// goes straight to the walking node.
        /// </summary>
        void CollectTownPathNode(int townId)
        {
            int curTownId = WorldManager.Instance().m_CityGame.city.CurScene.SceneID;
            if(curTownId == townId)
            {
                return ;
            }
            PathNode node = new PathNode();
            node.sceneId = townId;
            node.isTransmit = true;
            node.intValue = 0;
            node.destPos = LSVector.Zero;
            m_nodeList.Push(node);
        }

        /// <summary>
        /// Returns the first map point whose scene id matches, in dictionary enumeration order, or
        /// null.
        /// </summary>
        MapPointNavData GetMapPoint(int townId)
        {
            foreach (MapPointNavData node in mapPointNavDict.Values)
            {
                if (node.scendId == townId)
                {
                    return node;
                }
            }
            return null;
        }
        /// <summary>
        /// Keeps the walk target inside the walk bounds, pulled in by half the door's trigger area
        /// on each axis. Without a ground pick manager, the raw position is used.
        /// </summary>
        LSVector GetJumpPointPathPos(PathNode node)
        {
            CityGroundPickManager pickMan = WorldManager.Instance().m_CityGame.GroundPickManager;
            if(pickMan == null)
                return node.destPos;
            CitySceneDoorInfo doorData = DataLayer.Instance.citySceneData.GetDoorInfo(node.intValue);
            int xwidth = (int)(doorData.nTriggerAreaX * LSPickDataHolder.PickX * 0.5f);
            int yHeight = (int)(doorData.nTriggerAreaY * LSPickDataHolder.PickY * 0.5f);
            LSVector pos = node.destPos;
            // x is capped from above by WalkBoundL minus the margin and from below by WalkBoundR
            // plus the margin; z is handled the same way with WalkBoundU and WalkBoundD.
            pos.x = Math.Min(pickMan.WalkBoundL - xwidth, pos.x);
            pos.x = Math.Max(pickMan.WalkBoundR + xwidth, pos.x);
            pos.z = Math.Min(pickMan.WalkBoundU - yHeight, pos.z);
            pos.z = Math.Max(pickMan.WalkBoundD + yHeight, pos.z);
            return pos;
        }
        /// <summary>
        /// Same clamping as for jump points, but with a fixed margin of 10000 per axis. Example:
        /// with WalkBoundL 50000, WalkBoundR -50000 and an NPC at x 45000, Min(40000, 45000) gives
        /// 40000, and Max(-40000, 40000) keeps 40000.
        /// </summary>
        LSVector GetNpcPathPos(PathNode node)
        {
            CityGroundPickManager pickMan = WorldManager.Instance().m_CityGame.GroundPickManager;
            if (pickMan == null)
                return node.destPos;
            int xwidth = 10000;
            int yHeight = 10000;
            LSVector pos = node.destPos;
            pos.x = Math.Min(pickMan.WalkBoundL - xwidth, pos.x);
            pos.x = Math.Max(pickMan.WalkBoundR + xwidth, pos.x);
            pos.z = Math.Min(pickMan.WalkBoundU - yHeight, pos.z);
            pos.z = Math.Max(pickMan.WalkBoundD + yHeight, pos.z);
            return pos;
        }
        LSVector GetNavPathPos(PathNode node)
        {
            if(node.navType == eNavType.JumpPoint)
            {
                return GetJumpPointPathPos(node);
            }
            else if(node.navType == eNavType.NPC)
            {
                return GetNpcPathPos(node);
            }
            // CityPos nodes walk to their stored position unchanged.
            return node.destPos;
        }

        /// <summary>
        /// Takes no step during a scene switch or while the state is Run, Pause or Done. Only a
        /// state of None lets it pop, which is why callers go through CheckNavigation.
        /// </summary>
        void CheckNav()
        {
            if (WorldManager.Instance().m_CityGame.IsSwitchingScene)
                return;
            if(navState == eNavState.Done || navState == eNavState.Pause)
            {
                return;
            }
            if (navState == eNavState.Run)
            {
                return ;
            }
            if(m_nodeList.Count == 0)
            {
                // An empty stack means every node has been handled, so navigation finishes with
                // the success callback.
                EndNavigation();
            }
            else
            {
                curNode = m_nodeList.Pop();
                if(curNode.isTransmit)
                {
                    // Pause keeps CheckNav idle until CheckNavigation is called once the new scene
                    // is in place.
                    navState = eNavState.Pause;
                    WorldManager.Instance().m_CityGame.SwitchScene(curNode.sceneId, 0, m_MapNavData.switchType);
                }
                else
                {
                    navState = eNavState.Run;
                    LSVector destPos = GetNavPathPos(curNode);
                    WorldManager.Instance().m_CityGame.city.entityManager.curEntity.Behavior.TryFindPath(destPos);
                }
            }
        }
        /// <summary>
        /// Advances to the next node by clearing the Run or Pause state before calling CheckNav.
        /// The path-end handler also uses it after each walking node.
        /// </summary>
        public void CheckNavigation()
        {
            navState = eNavState.None;
            CheckNav();
        }
        /// <summary>
        /// Used when a new navigation replaces this one: listeners are removed, the failure
        /// callback runs, and the player's state is left alone.
        /// </summary>
        void CancelNavigation()
        {
            Global.Messenger.RemoveListener<Int64, object, object>(DgMsgID.ENTITY_PATH_NAV_END, OnEventPathNavEnd);
            Global.Messenger.RemoveListener(DgMsgID.PLAYER_STOP_PATHE, OnEventInterruptNav);
            Global.Messenger.RemoveListener(DgMsgID.PLAYER_CANCEL_PATH, OnEventInterruptNav);
            navState = eNavState.Done;
            m_nodeList.Clear();
            ResetPathNode();
            if (m_MapNavData != null)
            {
                m_MapNavData.ExecuteFailureCallBack();
                m_MapNavData = null;
            }
        }
        /// <summary>
        /// Used when the player stops or cancels the path: it is the same as cancelling, and it
        /// also returns the player to the idle state.
        /// </summary>
        void InterruptNavigation()
        {
            Global.Messenger.RemoveListener<Int64, object, object>(DgMsgID.ENTITY_PATH_NAV_END, OnEventPathNavEnd);
            Global.Messenger.RemoveListener(DgMsgID.PLAYER_STOP_PATHE, OnEventInterruptNav);
            Global.Messenger.RemoveListener(DgMsgID.PLAYER_CANCEL_PATH, OnEventInterruptNav);
            navState = eNavState.Done;
            m_nodeList.Clear();
            ResetPathNode();
            if (m_MapNavData != null)
            {
                m_MapNavData.ExecuteFailureCallBack();
                m_MapNavData = null;
            }
            CityEntity playerEntity = WorldManager.Instance().m_CityGame.city.entityManager.curEntity;
            playerEntity.Behavior.StateMain.GotoSubState(EntityStateType.EST_Idle);
        }
        void EndNavigation()
        {
            Global.Messenger.RemoveListener<Int64, object, object>(DgMsgID.ENTITY_PATH_NAV_END, OnEventPathNavEnd);
            Global.Messenger.RemoveListener(DgMsgID.PLAYER_STOP_PATHE, OnEventInterruptNav);
            Global.Messenger.RemoveListener(DgMsgID.PLAYER_CANCEL_PATH, OnEventInterruptNav);
            navState = eNavState.Done;
            m_nodeList.Clear();
            ResetPathNode();
            if (m_MapNavData != null)
            {
                m_MapNavData.ExecuteSuccessCallBack();
                m_MapNavData = null;
            }
        }
        /// <summary>
        /// curNode is a struct field, so its fields are cleared in place; navType keeps its old
        /// value.
        /// </summary>
        void ResetPathNode()
        {
            curNode.sceneId = 0;
            curNode.intValue = 0;
            curNode.isTransmit = false;
            curNode.destPos = LSVector.Zero;
        }
        void OnEventInterruptNav()
        {
            InterruptNavigation();
        }
        /// <summary>
        /// Only a path end reported for the player's own BuddyID with arg2 true advances
        /// navigation; any other event leaves the state at Run.
        /// </summary>
        void OnEventPathNavEnd(Int64 arg, object arg1, object arg2)
        {
            if (WorldManager.Instance().m_CityGame.city.entityManager.curEntity!=null)
            {
                if (arg == WorldManager.Instance().m_CityGame.city.entityManager.curEntity.BuddyID)
                {
                    if ((bool)arg2)
                    {
                        CheckNavigation();
                    }
                }
            }           
        }
        /// <summary>
        /// True only while the current node is a walk toward this door id. After any ending,
        /// intValue is 0.
        /// </summary>
        public bool CheckDoorCanJump(int doorId)
        {
            if (curNode.navType == eNavType.JumpPoint)
            {
                if (curNode.intValue == doorId)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsPathRunning()
        {
           if(navState == eNavState.Run)
                return true;
           return false;
        }
        #region 外部
        StrucCTblTown GetTownData(int sceneId)
        {
            return tablemgr.Instance.g_oTblTown.Get(sceneId);
        }
        StrucCTblMap GetMapData(int mapId)
        {
            return tablemgr.Instance.g_oTblMap.Get(mapId);
        }
        /// <summary>
        /// Returns without effect when the town is not in the table. The dialog receives
        /// OnClickTransmit as its action and the town id as its data object.
        /// </summary>
        public void TryNpcTransmit(int id)
        {
            StrucCTblTown oCfg = tablemgr.Instance.g_oTblTown.Get(id);
            if (null == oCfg)
                return;

            Global.Messenger.Broadcast<string, object>(DgMsgID.SHOW_UI, "UE_Common_tipsDialogCtrl", new object[] {
                        TipsDialogType.TipsDialogType_TipsWords, new TipsDialogUIData(
                    GameData.PromptData.GetPrompt(oCfg.m_strTransmitTip),
                    this.OnClickTransmit, id, null, null)
                });


        }
        void OnClickTransmit(object data)
        {
            // The data is the boxed town id passed in by TryNpcTransmit; ids of 0 or less do
            // nothing.
            int id = (int)data;
            if (id > 0)
            {
                // A locked town shows its unlock condition as a tip instead of switching scene.
                if (!GameUtility.IsUnlockTown(id))
                {
                    var cond = GameUtility.GetConditionTipByTownId(id);
                    var tips = string.Format(DataExtension.GetLanguageStr("key_MapPointUnlock"), DataExtension.GetLanguageStr(cond));
                    Global.Messenger.Broadcast<string, object>(DgMsgID.SHOW_UI, "UGUI_Prompt_TipsCtrl", tips);
                    return;
                }
                WorldManager.Instance().m_CityGame.SwitchScene(id, 0, eSwitchType.NPCTRANSMIT);
            }
        }
        #endregion
        MapNavData m_MapNavData;
        eNavState navState;
        /// <summary>
        /// Copy of the node popped last; because PathNode is a struct, changing it does not affect
        /// the stack.
        /// </summary>
        PathNode curNode;
        /// <summary>
        /// Map points keyed by map id, filled once by ParseMapData.
        /// </summary>
        Dictionary<int,MapPointNavData> mapPointNavDict = new Dictionary<int, MapPointNavData>();
        /// <summary>
        /// Jump point and NPC positions keyed by their ids, read by GetPosNodePosition.
        /// </summary>
        Dictionary<int, MapPosNavData> m_JumpPointDict = new Dictionary<int, MapPosNavData>();
        Dictionary<int, MapPosNavData> m_NpcDict = new Dictionary<int, MapPosNavData>();


        /// <summary>
        /// Value type, so a node is copied each time it is pushed, popped or assigned.
        /// </summary>
        internal struct PathNode
        {
            public int sceneId;
            public bool isTransmit;
            public LSVector destPos;
            public eNavType navType;
            public int intValue;
        }
        /// <summary>
        /// Remaining nodes, with the next one to handle on top.
        /// </summary>
        Stack<PathNode> m_nodeList = new Stack<PathNode>();
    }

}
