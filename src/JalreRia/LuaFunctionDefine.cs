/*
 * Spawn triggers decide when a monster batch fires. Each subclass first checks its prerequisite
 * batch against the given batch list, then its own condition: player x position, remaining monster
 * count, a killed player id, elapsed time or a stage's door. GetBatch gives the batch to spawn.
 * Subclass checks take their own arguments, so a call through a BatchTrigger reference reaches the
 * base check.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JalreRia
{
    public class BatchTrigger
    {
        //前置批次
        public int nPreBatIndex;

        //触发出怪批次
        public int nBatchIndex;

        //是否触发出怪
        public bool IsTrigger(List<int> listBatch, float fPosx)
        {
            // The base check always answers false.
            return false;
        }

        //返回出怪批次
        public int GetBatch()
        {
            return nBatchIndex;
        }
    }

    //普通出怪
    public class sNorTrigger : BatchTrigger
    {
        public bool IsTrigger(List<int> listBatch)
        {
            // A prerequisite of 0 means none; otherwise it must be in the list, e.g. prerequisite
            // 3 with list [1, 3] passes.
            if (nPreBatIndex == 0 || listBatch.Contains(nPreBatIndex))
            {
                return true;
            }
            return false;
        }
    }

    //角色位置出怪
    public class sPosTrigger : BatchTrigger
    {
        //出怪起始点 ~ 出怪终点
        public Vector2 vecGap;

        public bool IsTrigger(List<int> listBatch, float fPosx)
        {
            if(nPreBatIndex == 0 || listBatch.Contains(nPreBatIndex))
            {
                // Both bounds are exclusive: with vecGap (5, 10), x = 5 fails and x = 7 passes.
                if(fPosx > vecGap.x && fPosx < vecGap.y)
                {
                    return true;
                }
            }
            return false;
        }
    }

    //剩余怪出怪
    public class sRemainTrigger : BatchTrigger
    {
        //剩余怪数量
        public int nRemainCount;

        public bool IsTrigger(List<int> listBatch, int remain)
        {
            if (nPreBatIndex == 0 || listBatch.Contains(nPreBatIndex))
            {
                // Fires at or below the threshold, e.g. 2 remaining with nRemainCount 3.
                if (remain <= nRemainCount)
                {
                    return true;
                }
            }
            return false;
        }
    }

    //击杀本批次怪物全部死亡触发
    public class sKillTrigger : BatchTrigger
    {
        //怪物PayerId
        public int nKillPID;

        public bool IsTrigger(List<int>listBatch, int killPID)
        {
            if(nPreBatIndex == 0 || listBatch.Contains(nPreBatIndex))
            {
                if (killPID == nKillPID)
                {
                    return true;
                }
            }
            return false;
        }
    }

    //time
    public class sTimeTrigger : BatchTrigger
    {
        //间隔时间
        public float fTimeGap;
        //循环次数
        public int nCount;
        //当前已循环次数;
        public int nCurCount = 0;
        //已记录上一次时间
        public float fStartTime = 0.0f;
        
        public bool bFirst = true;
        public bool bRemove = false;

        public bool IsTrigger(List<int> listBatch)
        {
            // Once removed, this trigger never fires again.
            if (bRemove) return false;

            if (nPreBatIndex == 0 || listBatch.Contains(nPreBatIndex))
            {
                if (bFirst)
                {
                    // Timing starts on the first call that meets the prerequisite and uses
                    // unscaled time, so time scale does not stretch the gap.
                    fStartTime = Time.unscaledTime;
                    bFirst = false;
                }

                if (Time.unscaledTime - fStartTime >= fTimeGap)
                {
                    // With fTimeGap 2 and nCount 3, it fires about 2, 4 and 6 seconds after that
                    // start, then is removed.
                    fStartTime = Time.unscaledTime;
                    ++nCurCount;
                    if (nCurCount >= nCount)
                    {
                        bRemove = true;
                    }
                    return true;
                }
            }
            return false;
        }

        //是否可以移除
        public bool IsRemove()
        {
            return bRemove;
        }
    }

    //door trigger 开门触发
    public class sDoorTrigger : BatchTrigger
    {
        //stageId DoorId
        public int nStageId;
        public int nDoorId;

        public bool IsTrigger(List<int> listBatch, int stageId, int doorId)
        {
            if (nPreBatIndex == 0 || listBatch.Contains(nPreBatIndex))
            {
                // Both the stage id and the door id must match.
                if (nStageId == stageId && nDoorId == doorId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
