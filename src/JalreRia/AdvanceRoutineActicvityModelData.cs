/*
 * Client-side model for a long-running staged activity. A request goes to the activity service,
 * and the reply replaces two stored server lists; a messenger event carrying the same response
 * type does the same. The lists are then rebuilt into per-activity tab configs
 * (AdvanRoutineTaskInfo holding AdvanRoutineSubTaskInfo sub-tabs) and per-activity progress
 * holders (AdvanRoutineActivityInfo), and a bool message is broadcast so views can refresh. After
 * a requested reply, the number of activities whose task 0 is rewarded sets typeId, which is
 * broadcast to close the gain menu. A sub-tab orders its task configs by looking up each task's
 * MissionInfo in the matching progress holder.
 */
using GameModel;
using System;
using System.Collections.Generic;
using Global;
using net;
using protocol;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// A简化版活动子任务;
    /// </summary>
    public class AdvanRoutineSubTaskInfo
    {
        /// <summary>
        /// 背景图片资源名;
        /// </summary>
        public string m_atlas;
        /// <summary>
        /// 任务分页id;
        /// </summary>
        public int m_subTabId;
        /// <summary>
        /// 任务分页名称;
        /// </summary>
        public string m_subTabName;
        /// <summary>
        /// 任务类型分页;
        /// </summary>
        public int m_subTabType;
        /// <summary>
        /// Task configs of this sub-tab as the server sent them. InitAdvanceRoutineData replaces
        /// the constructor's empty list with the server's list object rather than filling it.
        /// </summary>
        public List<AdvanceRoutineActivityTaskConfig> configs;
        /// <summary>
        /// Display order produced by SortLeftLst; it stays empty until that method runs with
        /// progress data.
        /// </summary>
        public List<AdvanceRoutineActivityTaskConfig> newConfigs;
        public AdvanRoutineSubTaskInfo()
        {
            configs = new List<AdvanceRoutineActivityTaskConfig>();
            newConfigs = new List<AdvanceRoutineActivityTaskConfig>();
        }
        /// <summary>
        /// 根据任务类型获取任务对应要达成的条件的数量
        /// </summary>
        /// <param name="config"></param>
        /// <param name="taskType"></param>
        /// <returns></returns>
        private int GetConditionCountByTaskType(string config,int taskType)
        {
            // Reads a target count from a task_condition string. A plain integer is used as is.
            // Otherwise the string is split on ';': with exactly two parts, the types listed first
            // take part one and all other types take part two, and any other shape gives 1. For
            // example "7" gives 7 for any type, "3;10" gives 3 for type 18 and 10 for type 54 or
            // 99, and "1;2;3" gives 1. A non-numeric chosen part makes int.Parse throw, and a null
            // config throws at Split.
            int conditionCount = 0;
            switch (taskType)
            {//通过任务类型区分具体的判断逻辑
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                case 28:
                case 29:
                case 30:
                case 31:
                case 32:
                case 33:
                case 52:
                case 1900:
                case 1901:
                case 1910:
                case 2200:
                case 2201:
                case 2300:
                case 2400:
                case 2500:
                case 2501:
                case 2600:
                case 2601:
                case 2700:
                case 2800:
                    if (!int.TryParse(config, out conditionCount))
                    {
                        string[] paramArr = config.Split(';');
                        if (paramArr != null && paramArr.Length == 2)
                        {
                            conditionCount = int.Parse(paramArr[0]);
                        }
                        else
                        {
                            conditionCount = 1;
                        }
                    }
                    break;
                // This branch and the default branch take the same steps, both reading the second
                // part.
                case 54:
                case 1400:
                case 1920:
                    if (!int.TryParse(config, out conditionCount))
                    {
                        string[] paramArr2 = config.Split(';');
                        if (paramArr2 != null && paramArr2.Length == 2)
                        {
                            conditionCount = int.Parse(paramArr2[1]);
                        }
                        else
                        {
                            conditionCount = 1;
                        }
                    }
                    break;
                default:
                    if (!int.TryParse(config, out conditionCount))
                    {
                        string[] paramArr3 = config.Split(';');
                        if (paramArr3 != null && paramArr3.Length == 2)
                        {
                            conditionCount = int.Parse(paramArr3[1]);
                        }
                        else
                        {
                            conditionCount = 1;
                        }
                    }
                    break;
            }
            return conditionCount;
        }
        /// <summary>
        /// 对子任务进行排序,可领取的置于前,已领取的任务置于末尾;
        /// </summary>
        public void SortLeftLst(AdvanRoutineActivityInfo activityInfo)
        {
            // Sorts configs into three buckets by the task's MissionInfo status, keeping config
            // order inside each bucket. E_FININSHED (ready to claim) goes first. Next come tasks
            // with no MissionInfo or with any status other than E_FININSHED and E_GET_REWARD.
            // E_GET_REWARD goes last. Null configs are dropped.
            List<AdvanceRoutineActivityTaskConfig> unFinishedTaskList = new List<AdvanceRoutineActivityTaskConfig>();
            List<AdvanceRoutineActivityTaskConfig> finishedNotAwardList = new List<AdvanceRoutineActivityTaskConfig>();
            List<AdvanceRoutineActivityTaskConfig> finishedAndAwardList = new List<AdvanceRoutineActivityTaskConfig>();
            if (activityInfo != null)
            {
                foreach (var vConfig in configs)
                {
                    if (vConfig != null)
                    {
                        int conditionCount = GetConditionCountByTaskType(vConfig.task_condition, vConfig.task_type);
                        // Progress is looked up by task_id; a task with no entry has not been
                        // triggered yet and lands in the unfinished bucket.
                        MissionInfo infoByTaskId = activityInfo.GetInfoByTaskId(vConfig.task_id);
                        if (infoByTaskId != null)
                        {//已经被触发的任务
                            if (infoByTaskId.status == (int)TaskStatus.E_FININSHED)
                            {//已完成未领取;
                                finishedNotAwardList.Add(vConfig);
                            }
                            else
                            {
                                if (infoByTaskId.status == (int)TaskStatus.E_GET_REWARD)
                                {
                                    finishedAndAwardList.Add(vConfig);
                                }
                                else
                                {
                                    unFinishedTaskList.Add(vConfig);
                                }
                            }
                        }
                        else
                        {
                            unFinishedTaskList.Add(vConfig);
                        }
                    }
                }
                if (newConfigs != null &&
                    newConfigs.Count > 0)
                {
                    // Emptied before refilling so that repeated sorts do not append the same
                    // configs again.
                    newConfigs.Clear();
                }
                // The append order fixes the display order: claimable, then in progress, then
                // already rewarded.
                newConfigs.AddRange(finishedNotAwardList);
                newConfigs.AddRange(unFinishedTaskList);
                newConfigs.AddRange(finishedAndAwardList);
            }
            else
            {
                // Without progress data no sorting happens, and newConfigs becomes the very same
                // list object as configs.
                newConfigs = configs;
            }
        }
    }

    /// <summary>
    /// 活动任务配置信息;
    /// </summary>
    public class AdvanRoutineSubTaskConfig
    {
        /// <summary>
        /// 背景图片资源名;
        /// </summary>
        public string atlas;
        /// <summary>
        /// 任务达成条件一般为整型;
        /// </summary>
        public string task_condition;
        public int task_count;
        public string task_desc;
        /// <summary>
        /// 任务id;
        /// </summary>
        public int task_id;
        /// <summary>
        /// 任务奖励;
        /// </summary>
        public string task_reward;
        /// <summary>
        /// 任务类型;
        /// </summary>
        public int task_type;
    }
    /// <summary>
    /// 每一种任务状态玩家数据
    /// </summary>
    public class AdvanRoutineActivityInfo
    {
        /// <summary>
        /// Holds the activity id, copied from advance_routine_activity_id and matched by
        /// GetActivityInfoById.
        /// </summary>
        public int m_activityInfo;
        /// <summary>
        /// 任务进度信息;
        /// </summary>
        public List<MissionInfo> m_taskProgressInfoLst;

        /// <summary>
        /// 透过任务id获取任务信息;
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public MissionInfo GetInfoByTaskId(int taskId)
        {
            // Linear scan that returns the first entry whose mission_id matches. It returns null
            // when the list is null or has no match, and with duplicate ids the earliest entry
            // wins.
            if (m_taskProgressInfoLst != null)
            {
                foreach (var vInfo in m_taskProgressInfoLst)
                {
                    if (vInfo != null)
                    {
                        if (vInfo.mission_id == taskId)
                        {
                            return vInfo;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 检查该类型的任务是否都已经结束且完成了，则显示可领取状态;
        /// </summary>
        /// <returns></returns>
        public Enum_Toggle_State CheckAllTaskState()
        {
            bool haveUnFinishdTask = true;
            if (m_taskProgressInfoLst != null)
            {
                bool finishedAllTask = false;
                foreach (var vTaskInfo in m_taskProgressInfoLst)
                {
                    if (vTaskInfo !=null)
                    {
                        //当前任务是观察类可完成任务;
                        if (vTaskInfo.status == (int)TaskStatus.E_PROGRESS ||
                            vTaskInfo.status == (int)TaskStatus.E_FININSHED)
                        {
                            finishedAllTask = finishedAllTask || haveUnFinishdTask;
                        }
                        else
                        {
                            finishedAllTask = finishedAllTask;
                        }
                    }
                }
                if (finishedAllTask)
                {
                    // 全部完成且未领取;
                    return Enum_Toggle_State.Unlock;
                    
                }
                else
                {
                    //全部完成同时已经领取的任务;
                    return Enum_Toggle_State.Finished;
                }
            }
            else
            {
                // Without a progress list the state defaults to Unlock.
                return Enum_Toggle_State.Unlock;
            }
            
        }
    }
    #region 长期活动
    public class AdvanceRoutineActivityData:ModelData
    {
        /// <summary>
        /// Per-activity progress from the last response; InitAdvanceRoutineActivityInfo builds
        /// m_activityInfoLst from it.
        /// </summary>
        private List<NewAdvanceRoutineActivityInfo> m_serverActivityInfoLst;
        //活动页面配置信息,服务器下发的
        private List<NewAdvanceRoutineActivityConfig> m_serverConfigInfoLst;
        /// <summary>
        /// Built from m_serverConfigInfoLst by InitAdvanceRoutineData, one entry per non-null
        /// config, in server order.
        /// </summary>
        private List<AdvanRoutineTaskInfo> m_taskInfoLst;
        /// <summary>
        /// Built from m_serverActivityInfoLst by InitAdvanceRoutineActivityInfo, one entry per
        /// non-null activity info.
        /// </summary>
        private List<AdvanRoutineActivityInfo> m_activityInfoLst;

        /// <summary>
        /// Set from GetCurMaxOpenState after each requested reply and broadcast with the close-menu
        /// message; Clear resets it to 0.
        /// </summary>
        public int typeId = 0;//免费 赠送锁配置ID
        /// <summary>
        /// Set only by GetCurMaxOpenState when every activity's task 0 is rewarded; it stays true
        /// until Clear.
        /// </summary>
        private bool isFinished;

        /// <summary>
        /// 获取每种类型的玩家进度数据列表;
        /// </summary>
        /// <returns></returns>
        public List<AdvanRoutineActivityInfo> GetActivityInfoLst()
        {
            // Returns the live list itself, so callers see later rebuilds. It is null until a
            // response with a non-null activity list has been applied.
            if (m_activityInfoLst != null)
            {
                return m_activityInfoLst;
            }
            return null;
        }
        /// <summary>
        /// 获取活动任务配置信息;
        /// </summary>
        /// <returns></returns>
        public List<AdvanRoutineTaskInfo> GetTaskInfoLst()
        {
            // Returns the live list; null until a response with a non-null config list has been
            // applied.
            if (m_taskInfoLst != null)
            {
                return m_taskInfoLst;
            }
            return null;
        }

        public AdvanRoutineTaskInfo GetTaskInfoById(int activityId)
        {
            // Returns the first entry whose m_activityId matches, or null.
            if (m_taskInfoLst != null)
            {
                foreach(var vTaskInfo in m_taskInfoLst)
                {
                    if (vTaskInfo !=null)
                    {
                        if (vTaskInfo.m_activityId == activityId)
                        {
                            return vTaskInfo;
                        }
                    }
                }
                
            }
            return null;
        }

        /// <summary>
        /// 获取对应活动类型的任务信息;
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        public AdvanRoutineActivityInfo GetActivityInfoById(int activityId)
        {
            // Matches on m_activityInfo, which holds the activity id; returns null when nothing
            // matches or the list is null.
            if (m_activityInfoLst != null)
            {
                foreach(var vActInfo in m_activityInfoLst)
                {
                    if (vActInfo != null)
                    {
                        if (vActInfo.m_activityInfo == activityId)
                        {
                            return vActInfo;
                        }
                    }
                }
            }
            return null;
        }
        public override bool Initialize()
        {
            // The first listener applies a response delivered on the messenger; the second lets
            // that same bus trigger a fresh server request.
            Global.Global.Messenger.AddListener<C2SNewAdvanceRoutineActivityInfoResponse>(DgMsgID.DgMsgID_ResponseAdvanGetUserNewActivityTaskInfoReq, UpdateAdvanceRoutineInfo);
            Global.Global.Messenger.AddListener(DgMsgID.DgMsgID_ResponseGetAdvanceActivityRoutineInfo,GetActivityInfo);
            return base.Initialize();
        }

        public override void Finalized()
        {
            // Must mirror Initialize with the same delegates, or the handlers stay subscribed
            // after the model is finalized.
            Global.Global.Messenger.RemoveListener<C2SNewAdvanceRoutineActivityInfoResponse>(DgMsgID.DgMsgID_ResponseAdvanGetUserNewActivityTaskInfoReq, UpdateAdvanceRoutineInfo);
            Global.Global.Messenger.RemoveListener(DgMsgID.DgMsgID_ResponseGetAdvanceActivityRoutineInfo, GetActivityInfo);
            base.Finalized();
        }
        #region 服务器的推送消息.奖励领取消息
        /// <summary>
        /// 更新活动规则和活动状态;
        /// </summary>
        /// <param name="response"></param>
        public  void UpdateAdvanceRoutineInfo(C2SNewAdvanceRoutineActivityInfoResponse response)
        {
            // A null response is ignored: the previous data stays and no refresh message is sent.
            if (response != null)
            {
                //取得服务器的消息通知
                m_serverActivityInfoLst = response.advance_routine_activity_infos;
                m_serverConfigInfoLst = response.config;
                InitAdvanceRoutineData();
                InitAdvanceRoutineActivityInfo();
                Global.Global.Messenger.Broadcast<bool>(DgMsgID.DgMsgID_ResponseAdvanGetUserNewActivityTaskInfoRsp, true);
            }
        }
        #endregion
        public void InitAdvanceRoutineData()
        {
            // A null config list leaves m_taskInfoLst unchanged; otherwise it is cleared and
            // rebuilt, so activities missing from the new config disappear.
            if (m_serverConfigInfoLst != null)
            {
                //取得服务器的配置信息
                if (m_taskInfoLst == null)
                {
                    m_taskInfoLst = new List<AdvanRoutineTaskInfo>();
                }
                m_taskInfoLst.Clear();
                foreach (var vTaskInfo in m_serverConfigInfoLst)
                {
                    if (vTaskInfo != null)
                    {
                        AdvanRoutineTaskInfo advanRoutineTaskInfo = new AdvanRoutineTaskInfo();
                        advanRoutineTaskInfo.m_de_moURl = vTaskInfo.de_mo_url;
                        advanRoutineTaskInfo.m_desc = vTaskInfo.desc;
                        advanRoutineTaskInfo.m_activityId = vTaskInfo.id;
                        advanRoutineTaskInfo.m_seqId = vTaskInfo.seq_id;
                        advanRoutineTaskInfo.m_tabName = vTaskInfo.tab_name;
                        //任务细分类页面配置信息;
                        List<AdvanRoutineSubTaskInfo> subTaskInfo = new List<AdvanRoutineSubTaskInfo>();
                        if (vTaskInfo.sub_tabs != null)
                        {
                            foreach (var vSubTaskInfo in vTaskInfo.sub_tabs)
                            {
                                if (vSubTaskInfo != null)
                                {
                                    AdvanRoutineSubTaskInfo tempSubTaskInfo = new AdvanRoutineSubTaskInfo();
                                    tempSubTaskInfo.m_atlas = vSubTaskInfo.atlas;
                                    tempSubTaskInfo.m_subTabId = vSubTaskInfo.sub_tab_id;
                                    tempSubTaskInfo.m_subTabName = vSubTaskInfo.sub_tab_name;
                                    tempSubTaskInfo.m_subTabType = vSubTaskInfo.sub_tab_type;
                                    // Keeps the server's task list object; ordering happens later
                                    // in SortLeftLst into newConfigs.
                                    tempSubTaskInfo.configs = vSubTaskInfo.tasks;
                                    subTaskInfo.Add(tempSubTaskInfo);
                                }
                            }
                        }

                        // An activity whose sub_tabs is null still gets an empty sub-tab list
                        // rather than null.
                        advanRoutineTaskInfo.m_subTaskInfoLst = subTaskInfo;
                        m_taskInfoLst.Add(advanRoutineTaskInfo);
                    }
                }

            }
            
        } 
        /// <summary>
        /// 初始化每种类型的玩家数据信息;
        /// </summary>
        public void InitAdvanceRoutineActivityInfo()
        {
            // A null progress list leaves m_activityInfoLst unchanged; otherwise it is cleared and
            // rebuilt from scratch.
            if (m_serverActivityInfoLst != null)
            {
                if (m_activityInfoLst == null)
                {
                    m_activityInfoLst = new List<AdvanRoutineActivityInfo>();
                }
                m_activityInfoLst.Clear();
                foreach(var vInfo in m_serverActivityInfoLst)
                {
                    if (vInfo != null)
                    {
                        AdvanRoutineActivityInfo tempInfo = new AdvanRoutineActivityInfo();
                        tempInfo.m_activityInfo = vInfo.advance_routine_activity_id;
                        // The progress holder keeps the server's task list object; GetInfoByTaskId
                        // searches it directly.
                        tempInfo.m_taskProgressInfoLst = vInfo.tasks;
                        m_activityInfoLst.Add(tempInfo);
                    }
                }
            }
        }
        /// <summary>
        /// 请求服务器
        /// </summary>
        /// <returns></returns>
	    public void GetActivityInfo()
	    {
            // The request carries no fields, and the reply arrives later in OnGetActivityInfo
            // through the callback registered with RpcNet.
            C2SNewAdvanceRoutineActivityInfoRequest request = new C2SNewAdvanceRoutineActivityInfoRequest();

            ((C2SActivityService)RpcNet.stubActivityS).NewAdvanceRoutineActivityInfo(RpcNet.Instance.SetCallBack(OnGetActivityInfo), request);

        }
        private void OnGetActivityInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            C2SNewAdvanceRoutineActivityInfoResponse response;
            // On a server error the code is shown through the prompt UI and logged, and the stored
            // data stays as it was.
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                Global.Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_ShowPromptMessage, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " C2SOpenServerActivityInfoResponse " + error.info);
            }
            else
            {
                if (responseStub == null)
                {
                    LSLog.LogError(" responseStub == null");
                    return;
                }
                try
                {
                    // The cast and the update sit inside the try, so a wrong response type or an
                    // exception while rebuilding is logged by its message instead of propagating.
                    response = (C2SNewAdvanceRoutineActivityInfoResponse)responseStub;
                    UpdateAdvanceRoutineInfo(response);
                    //发送消息去告诉大厅隐藏掉红点
                    typeId = GetCurMaxOpenState();
                    Global.Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_CloseAdvanceGainMenu, "UGUI_AdvanceRoutineActivityCtrl", typeId);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }

            }
        }
        /// <summary>
        /// 获取当前状态最大开放类型 ,服务器的活动任务ID 也就是玩家数据的信息;
        /// </summary>
        /// <returns></returns>
        private int GetCurMaxOpenState()
        {
            //指引类型为全部领取
            int maxState = 0;
            // Checks activity ids 1 through N, where N is the number of task infos. For each one,
            // the MissionInfo with task id 0 counts when its status is E_GET_REWARD, whether or
            // not the rewarded ids are consecutive.
            for (int i = 0; i < GetTaskInfoLst().Count; i++)
            {
                AdvanRoutineActivityInfo info = GetActivityInfoById(i + 1);
                if (info != null)
                {
                    //指引类型
                    MissionInfo missionInfo = info.GetInfoByTaskId(0);
                    if (missionInfo != null)
                    {
                        if (missionInfo.status == (int)TaskStatus.E_GET_REWARD)
                        {
                            maxState++;
                        }
                    }

                }
            }
            // With N = 3 and two activities rewarded, the result is 3 (count + 1). With all three
            // rewarded, it is 3 and isFinished is set. With none rewarded, it is 1.
            if (maxState > 0 && maxState == GetTaskInfoLst().Count)
            {
                isFinished = true;
                return maxState;
            }
            else
            {
                return maxState + 1;
            }

        }
        //客户端本地活动的数据
        /// <summary>
        /// 获取当前开放的任务类型
        /// </summary>
        /// <returns></returns>
        public int GetCurTypeTaskId(C2SAdvanceRoutineActivityInfoResponse response)
        {
            // Works from a response of another type than the one this model stores. It returns 1
            // when the local task list is null, the response is null, or the response has no
            // activity infos.
            int maxState = 1;
           List<AdvanRoutineTaskInfo> openType = GetTaskInfoLst();
            if (openType != null)
            {
                //服务器传来的消息和长度
                if (response != null)
                {
                    if (response.advance_routine_activity_infos != null &&response.advance_routine_activity_infos.Count > 0)
                    {//不为空 接着处理
                        List<AdvanceRoutineActivityInfo> infos = response.advance_routine_activity_infos;
                        // Only the tasks of the last activity info in the response are examined.
                        List<AdvanceRoutineActivityTaskInfo> listInfo = infos[infos.Count - 1].tasks;
                        if (listInfo != null)
                        {
                            foreach (AdvanceRoutineActivityTaskInfo taskInfo in listInfo)
                            {
                                if (taskInfo != null)
                                {
                                    // With 5 local tabs and 2 server infos whose last one has task
                                    // 1 with finish_count 3, the result is 3. With finish_count 0
                                    // it would be 2, and with 5 server infos it would be 5.
                                    if (taskInfo.task_id == 1 && taskInfo.finish_count > 0 && infos.Count < openType.Count)
                                    {//首任务已完成，且当前存储的关卡数< 本地关卡数的数量
                                        return maxState = infos.Count + 1;
                                    }
                                }
                            }
                        }
                        // When no task advances to the next tab, the number of server infos itself
                        // is the open tab.
                        return maxState = infos.Count;
                    }
                    else return maxState;
                }
            }
            return maxState;
        }

        public bool GetIsFinsihedAll()
        {
            if (isFinished)
                return true;
            else
                return false;
        }
        public override void Clear()
        {
            // Resets typeId and isFinished and empties the two stored server lists; m_taskInfoLst
            // and m_activityInfoLst keep their contents.
            base.Clear();
            typeId = 0;
            isFinished = false;
            if (m_serverActivityInfoLst != null)
                m_serverActivityInfoLst.Clear();
            if (m_serverConfigInfoLst != null)
                m_serverConfigInfoLst.Clear();
        }
    }
    #endregion
}
