/*
 * Holds one tab of routine tasks with its display data and sub-task list, and picks sub-tasks out
 * of that list by their m_subTabId. GetRightTask matches RoutineTaskType.RTT_Lmw and GetLeftTask
 * matches RTT_Lsz. Each skips null entries and returns the first match, or null when the list is
 * null or has no match.
 */
using System.Collections.Generic;
using UnityEngine;
using GameData;

namespace JalreRia
{
    public class AdvanRoutineTaskInfo
    {
        public string m_de_moURl;       //跳转图片URL
        public string m_desc;           //描述文本，紧用于橱窗连接
        public int m_activityId;        //绘本活动任务ID
        public int m_seqId;             //类别顺序ID
        public string m_tabName;        //tab类别名
        public List<AdvanRoutineSubTaskInfo> m_subTaskInfoLst;   //子类别列表
        
        public AdvanRoutineTaskInfo()
        {
        }

        /// <summary>
        /// Linear scan, so if two sub-tasks share the RTT_Lmw id, the one earlier in the list wins.
        /// </summary>
        public AdvanRoutineSubTaskInfo GetRightTask()
        {
            if (null != m_subTaskInfoLst)
            {
                foreach (AdvanRoutineSubTaskInfo item in m_subTaskInfoLst)
                {
                    if(null != item)
                    {
                        if(item.m_subTabId == (int)RoutineTaskType.RTT_Lmw )
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }

        public AdvanRoutineSubTaskInfo GetLeftTask()
        {
            if (null != m_subTaskInfoLst)
            {
                foreach (AdvanRoutineSubTaskInfo item in m_subTaskInfoLst)
                {
                    if(null != item)
                    {
                        if(item.m_subTabId == (int)RoutineTaskType.RTT_Lsz )
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }
    }
}
