/*
 * Watches the server calendar day and drives a set of retried requests, and both run from Update,
 * which must be called every frame. Nothing happens until TimeUtil.OpenServerTimeStamp is nonzero.
 * Once it is, the day string is compared with the stored nowDay every cdTime seconds. When they
 * differ, DgMsgID.DayRefesh is broadcast about ntfTime seconds later. Requests are registered with
 * AddTryRequest and marked finished with RemoveTryRequest. Each frame, Update first prunes the
 * finished requests and then ticks the ones that remain.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using BattleLogic;
using Global;
using GameData;
using DG;
using Data;

namespace JalreRia
{
    public class DayTimeManager
    {
        /// <summary>
        /// 游戏内日期
        /// </summary>
        private string nowDay = "";

        /// <summary>
        /// Seconds between day-string checks. refeshTime counts down from this value and is reset
        /// to it after each check.
        /// </summary>
        private float cdTime = 1.0f;
        private float refeshTime;
        // 调用主界面日期
        private bool startCountDown = false;
        /// <summary>
        /// Delay in seconds between spotting a new day and broadcasting DayRefesh. It is re-armed
        /// to 1 on every day change.
        /// </summary>
        private float ntfTime = 1.0f;
        #region TryRequest
        /// <summary>
        /// Holds at most one request per key. A key stays occupied until Update prunes its request,
        /// so a new AddTryRequest for that key is ignored until then.
        /// </summary>
        Dictionary<TryRequeatType, OneTryRequest> tryRequestDic = new Dictionary<TryRequeatType, OneTryRequest>();
        #endregion


        // 获取单例
        private static DayTimeManager m_tSingleton = null;
        /// <summary>
        /// Always replaces any existing instance with a fresh one, so the old instance's pending
        /// requests and timers are dropped.
        /// </summary>
        public static DayTimeManager CreateInstance()
        {
            if (m_tSingleton != null)
            {
                m_tSingleton = null;
            }

            m_tSingleton = new DayTimeManager();

            return m_tSingleton;
        }

        // 获取私有成员
        public static DayTimeManager Instance()
        {
            return m_tSingleton;
        }

        // 删除DayTimeManager
        public static void ReleaseInstance()
        {
            if (m_tSingleton != null)
            {
                m_tSingleton = null;
            }
        }

        /// <summary>
        /// Restarts the day-check countdown. Before this is called, refeshTime is 0, so the first
        /// check happens on the first active frame.
        /// </summary>
        public bool Initialized()
        {
            refeshTime = cdTime;
            return true;
        }

        /// <summary>
        /// The new request is built before the key check. If the key is already present, the new
        /// request is discarded and the earlier one keeps running.
        /// </summary>
        public void AddTryRequest(TryRequeatType key, Action<object> tryEvent, object param, int tryNum = 3)
        {
            OneTryRequest newTryRequest = new OneTryRequest(tryEvent, param, tryNum);
            if (!tryRequestDic.ContainsKey(key))
            {
                tryRequestDic.Add(key, newTryRequest);
            }
        }

        /// <summary>
        /// Does not remove the entry. It marks the request successful so that the next Update
        /// prunes it before ticking. An unknown key has no effect.
        /// </summary>
        public void RemoveTryRequest(TryRequeatType key)
        {
            if (tryRequestDic.ContainsKey(key))
            {
                tryRequestDic[key].SetTryRequestSuccess();
            }
        }

        public void Update()
        {
            // A zero open-server timestamp means server time is not yet known. The day check and
            // all retries are paused until it is set.
            if (TimeUtil.OpenServerTimeStamp == 0)
                return;

            // Seeds nowDay on the first active frame, so the starting day never triggers a
            // broadcast.
            if (string.IsNullOrEmpty(nowDay))
            {
                nowDay = GameData.TimeUtil.GetServerNowDayString();
            }

            refeshTime -= UnityEngine.Time.deltaTime;
            if (refeshTime <= 0)
            {
                refeshTime = cdTime;
                if (TimeUtil.GetServerNowDayString() != nowDay)
                {
                    nowDay = GameData.TimeUtil.GetServerNowDayString();
                    // A second day change within the one-second delay re-arms it, so only one
                    // DayRefesh goes out.
                    ntfTime = 1.0f;
                    startCountDown = true;
                }
            }

            if (startCountDown)
            {
                ntfTime -= UnityEngine.Time.deltaTime;
                if (ntfTime < 0)
                {
                    startCountDown = false;
                    Global.Messenger.Broadcast(DgMsgID.DayRefesh);
                }
            }

            // The keys are copied into a list because entries are removed inside the loop, and a
            // Dictionary cannot be modified while its keys are being enumerated.
            if (tryRequestDic.Count > 0)
            {
                List<TryRequeatType> tempList = tryRequestDic.Keys.ToList();
                for (int i = 0; i < tempList.Count; i++)
                {
                    if (tryRequestDic.ContainsKey(tempList[i]))
                    {
                        if (tryRequestDic[tempList[i]].bEndTryRequest())
                        {
                            tryRequestDic.Remove(tempList[i]);
                        }
                    }
                }
                // Only requests that survived the first pass are ticked. A request that finishes
                // during this tick is removed on the next frame.
                for (int i = 0; i < tempList.Count; i++)
                {
                    if (tryRequestDic.ContainsKey(tempList[i]))
                    {
                        tryRequestDic[tempList[i]].Update();
                    }
                }
            }
        }
    }
}
