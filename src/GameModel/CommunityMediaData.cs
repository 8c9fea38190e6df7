/********************************************************************
	created:	2022/01/14
	
	purpose:	社区媒体任务数据
*********************************************************************/
using System.Collections.Generic;
using UEGUI;

using GameData;
using protocol;
    
namespace GameModel
{
    /// <summary>
    /// Data for one community-media tab: task rows rebuilt from the follow config, with a per-row
    /// status filled in separately.
    /// </summary>
    public class CommunityMediaData : ModelData
    {
        /// <summary>
        /// 存储数据
        /// </summary>
        public List<CommunityElementData> elementData = new List<CommunityElementData>();

        /// <summary>
        /// 活动ID
        /// </summary>
        public int activityId = 0;
        
        /// <summary>
        /// 页签排序
        /// </summary>
        public int sortId = 0;
        
        /// <summary>
        /// 分页签名字
        /// </summary>
        public string tabName = "";
        
        /// <summary>
        /// 刷新数据
        /// </summary>
        public void UpdateData(C2SActivityCommunityFollowConfigResponse data)
        {
            // Rows are replaced, not appended. An empty config list leaves activityId, sortId and
            // tabName at their earlier values.
            elementData.Clear();
            var info = data.config_list;
            if (info.Count > 0)
            {
                for (int i = 0; i < info.Count; i++)
                {
                    CommunityElementData sub = new CommunityElementData();
                    var current = info[i];
                    sub.subId = current.id;
                    // Status starts at 0 until UpdateAllStatus or UpdateStatus sets it.
                    sub.status = 0;
                    sub.iconName = current.icon;
                    sub.taskDes = current.desc;
                    sub.appName = current.app_name;
                    sub.gotoUrl = current.url;
                    sub.rewards = GameData.ItemDataStruct.ParseReward(current.reward);
                    elementData.Add(sub);
                }
                
                // 由于同一批数据，活动ID等不会变化，所以只用读取一次就行
                activityId = info[0].act_id;
                sortId = info[0].sort_id;
                tabName = info[0].tab_name;
            }
        }

        /// <summary>
        /// 全取状态（初始化时使用）
        /// ps: 由于初始化和状态接口无法保证谁先谁后，所以要延迟执行
        /// </summary>
        /// <param name="data"></param>
        public void UpdateAllStatus(List<ActivityCommunityItem> data)
        {
            // Ids that match no loaded row are ignored. If statuses arrive before the config, they
            // are lost.
            for (int i = 0; i < data.Count; i++)
            {
                UpdateStatus(data[i].id,data[i].status);
            }
        }

        /// <summary>
        /// 局部刷新状态
        /// </summary>
        /// <param name="status"></param>
        public void UpdateStatus(int id, int status)
        {
            if (elementData.Count > 0)
            {
                // Every row whose subId matches is updated, not just the first.
                for (int i = 0; i < elementData.Count; i++)
                {
                    if (elementData[i].subId == id)
                    {
                        elementData[i].status = status;
                    }
                }
            }
        }

        /// <summary>
        /// True as soon as any row has status 1; an empty list gives false.
        /// </summary>
        public bool HasNotice()
        {
            if (elementData != null && elementData.Count > 0)
            {
                for (int i = 0; i < elementData.Count; i++)
                {
                    if (elementData[i].status == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// 检测当前页签是否开启
        /// </summary>
        /// <returns></returns>
        public bool CheckOpen()
        {
            // A tab counts as open only after at least one row has been loaded.
            if (elementData.Count > 0)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// 获取充值活动页签信息
        /// </summary>
        /// <returns></returns>
        public List<RechargeEventTabInfo> GetRechargeEventTabInfos()
        {
            // Always a single entry, built from the values of the last non-empty UpdateData, or
            // from 0, "" and 0 before any.
            List<RechargeEventTabInfo> tabList = new List<RechargeEventTabInfo>();
            tabList.Add(new RechargeEventTabInfo(RechargeEventType.CommunityMedia, tabName, activityId, sortId));
            return tabList;
        }
    }

    public class CommunityElementData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int subId;
        
        /// <summary>
        /// 状态
        /// </summary>
        public int status;
        
        /// <summary>
        /// 图标指向
        /// </summary>
        public string iconName;
        
        /// <summary>
        /// 说明
        /// </summary>
        public string taskDes;
        
        /// <summary>
        /// 跳转app
        /// </summary>
        public string appName;
        
        /// <summary>
        /// 跳转链接
        /// </summary>
        public string gotoUrl;
        
        /// <summary>
        /// 奖励
        /// </summary>
        public List<GameData.ItemDataStruct> rewards;
    }
}
