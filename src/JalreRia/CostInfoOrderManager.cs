/*
 * Tracks in-app purchase orders until the server lists them as ready to finish. A pay-success
 * message opens a request to the commit endpoint and caches the message under its developerPayload
 * id. While anything is cached, Update runs a check every 30 seconds: it opens a request to the
 * check endpoint and fetches the list of orders to finish. Each listed order is finished by
 * broadcasting a finishTranscationById command, opening a finish request and dropping it from the
 * cache. The periodic check stops once the cache is empty. The Instance getter builds and
 * initializes the singleton on first use, which registers the listener and builds the endpoint
 * URLs.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using GameModel;

namespace JalreRia
{
    [Serializable]
    public class AllOrder
    {
        public int code;//0 有未处理订单   1 无未处理订单
        public List<Order> result;
    }

    [Serializable]
    public class Order
    {
        public string order_id;
        public string transaction_id;
    }

    /// <summary>
    /// 商品信息订单管理器
    /// </summary>
    public class CostInfoOrderManager : Manager
    {
        private static CostInfoOrderManager m_tSingleton;
        /// <summary>
        /// Cached pay messages keyed by developerPayload id. A non-empty cache is what keeps the
        /// periodic check running.
        /// </summary>
        private Dictionary<string, string> m_dictAllOrder;
        private string m_strTransactionUrlRoot = null;
        private string m_strCheckOrderUrlRoot = null;
        private string m_strFinishOrderUrlRoot = null;
        private string m_strCheckFinishOrderUrlRoot = null;
        private PlayerModel m_dataPlayer = null;
        private bool m_bCheckOrder = false;
        /// <summary>
        /// The interval between checks in seconds, and the seconds accumulated since the last check
        /// or since checking was switched on.
        /// </summary>
        private float m_fCheckDistance = 30f;
        private float m_fCheckStart = 0f;
        /// <summary>
        /// 获取实例
        /// </summary>
        public static CostInfoOrderManager Instance
        {
            get
            {

                if (null == m_tSingleton)
                {
                    m_tSingleton = new CostInfoOrderManager();
                    // Initialization happens once, when the getter first creates the instance.
                    m_tSingleton.Initialized();
                }
                return m_tSingleton;
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns>是否成功</returns>
        override public bool Initialized()
        {
            Global.Messenger.AddListener<string>(DgMsgID.GMSG_PAY_SUCESS, OnPaySucces);
            DoInit();
            return true;
        }
        /// <summary>
        /// 释放
        /// </summary>
        override public void Finalized()
        {
            // Only the listener is removed; the cached orders and the singleton stay.
            Global.Messenger.RemoveListener<string>(DgMsgID.GMSG_PAY_SUCESS, OnPaySucces);
        }
        /// <summary>
        /// 每帧检查
        /// </summary>
        override public void Update()
        {
            UpdateCheckLocalOrder();
        }
        /// <summary>
        /// 自行初始化
        /// </summary>
        private void DoInit()
        {
            string strRoot = String.Empty;
            // All four endpoints share this scheme and host, read from GameConfig once. Later
            // config changes are not picked up.
            if(GameConfig.bUseHttps)
            {
                strRoot = string.Format("https://{0}", GameConfig.platformUrlData.serviceURL);
            }
            else
            {
                strRoot = string.Format("http://{0}", GameConfig.platformUrlData.serviceURL);
            }
            
            m_strTransactionUrlRoot = strRoot + "/order.commit.php";
            m_strCheckOrderUrlRoot = strRoot + "/order.ck.php";
            m_strFinishOrderUrlRoot = strRoot + "/order.finishset.php";
            m_strCheckFinishOrderUrlRoot = strRoot + "/order.finishget.php";
            m_dictAllOrder = new Dictionary<string, string>();
        }
        /// <summary>
        /// 自行检查订单
        /// </summary>
        public void DoCheck()
        {
            SendCheckOrder();
            CheckNeedFinishOrder();
        }
        /// <summary>
        /// 获取playerid
        /// </summary>
        /// <returns></returns>
        private string GetUserID()
        {
            // The player model is cached once it is found. Until then every call looks it up
            // again, and "0" is sent while no player model exists.
            if (null == m_dataPlayer)
                m_dataPlayer = ModelLayer.Instance.playerModel;

            if (null != m_dataPlayer)
                return m_dataPlayer.m_nPlayerID.ToString();
            
            return "0";
        }
        /// <summary>
        /// 订单处理。
        /// IOS内购单独处理，客户端不用处理，因为不会有sdk返回CallBack。所以IOS下transactionId无效
        /// </summary>
        /// <param name="strPayMes">CallBack中返回的负载信息</param>
        private void OnPaySucces(string strPayMes)
        {
            // Every request this class makes carries cktype "ios".
            WWWForm form = new WWWForm();
            form.AddField("player_id", GetUserID());
            form.AddField("noticeParams", strPayMes);
            form.AddField("cktype", "ios");
            
            LSLog.Log(LSLogTag.User, string.Format("{0}?player_id={1}&noticeParams={2}&cktype={3}",
                m_strTransactionUrlRoot, GetUserID(), strPayMes, "ios"));

            //服务器处理
            AddOrderToLocal(strPayMes);
            
            // The local cache is filled first, so the periodic check is armed before the commit
            // request is opened.
            WWW www = new WWW(m_strTransactionUrlRoot, form);
            www.Dispose();
        }

        /// <summary>
        /// 订单缓存到本地
        /// </summary>
        /// <param name="strPayMes"></param>
        private void AddOrderToLocal(string strPayMes)
        {
            if (string.IsNullOrEmpty(strPayMes))
                return;

            //解析订单信息
            string[] arrSplitAll = strPayMes.Split(',');
            string[] arrSplitKeyValue = null;
            foreach (var val in arrSplitAll)
            {
                if (string.IsNullOrEmpty(val))
                {
                    continue;
                }

                // Quotes and backslashes are stripped but braces are not. A middle field such as
                // "developerPayload":"p9" becomes key "developerPayload" and value "p9", while the
                // first field keeps a leading "{" on its key.
                arrSplitKeyValue = val.Replace("\"", "").Replace("\\", "").Split(':');
                LSLog.Log(LSLogTag.User, arrSplitKeyValue[0]);
                if (arrSplitKeyValue[0].Equals("developerPayload"))
                {
                    // An id that is already cached is skipped. A repeated pay message for the same
                    // order neither replaces the stored text nor restarts the countdown.
                    if (m_dictAllOrder.ContainsKey(arrSplitKeyValue[1]))
                    {
                        continue;
                    }

                    m_dictAllOrder.Add(arrSplitKeyValue[1], strPayMes);
                    LSLog.Log(LSLogTag.User, string.Format("AddOrderToLocal: key:{0}", arrSplitKeyValue[1]));
                    // Enabling resets the countdown, so the next check comes 30 seconds after the
                    // latest new order.
                    SetCheckOrder(true);
                }
            }
        }
        /// <summary>
        /// 本地负载移除
        /// </summary>
        /// <param name="strPayloadID"></param>
        private void RemoveOrderFromLocal(string strPayloadID)
        {
            if (m_dictAllOrder.ContainsKey(strPayloadID))
            {
                m_dictAllOrder.Remove(strPayloadID);
                LSLog.Log(LSLogTag.User, string.Format("RemoveOrderFromLocal: key:{0}", strPayloadID));
            }

            // Checking stops whenever the cache ends up empty, even if the given id was never
            // cached.
            if (m_dictAllOrder.Count == 0)
                SetCheckOrder(false);
        }
        /// <summary>
        /// 每帧检查
        /// </summary>
        private void UpdateCheckLocalOrder()
        {
            if (m_bCheckOrder)
            {
                // Time accumulates per frame; at 60 fps a check comes after about 1800 frames. The
                // counter restarts at zero instead of carrying over the overshoot.
                m_fCheckStart += Time.deltaTime;
                if (m_fCheckStart >= m_fCheckDistance)
                {
                    LSLog.Log(LSLogTag.User, "UpdateCheckLocalOrder");
                    m_fCheckStart = 0f;
                    DoCheck();
                }
            }
        }
        /// <summary>
        /// 设置激活
        /// </summary>
        /// <param name="bActive"></param>
        private void SetCheckOrder(bool bActive)
        {
            m_bCheckOrder = bActive;
            m_fCheckStart = 0f;
        }
        /// <summary>
        /// 检查订单
        /// </summary>
        private void SendCheckOrder()
        {
            WWWForm form = new WWWForm();
            form.AddField("player_id", GetUserID());
            form.AddField("cktype", "ios");
            LSLog.Log(LSLogTag.User, string.Format("{0}?player_id={1}&cktype={2}", 
                m_strCheckOrderUrlRoot, GetUserID(), "ios"));

            WWW www = new WWW(m_strCheckOrderUrlRoot, form);
            www.Dispose();
        }
        /// <summary>
        /// 是否有正在处理订单
        /// </summary>
        private void CheckNeedFinishOrder()
        {
            // The finish list is fetched with a GET through the shared HTTP manager, and the reply
            // is handed to OnCheckNeedFinishOrder.
            ProtoParam oParam = new ProtoParam();
            oParam.callfunc = OnCheckNeedFinishOrder;
            oParam.strUrl = string.Format("{0}?player_id={1}&cktype={2}", 
                m_strCheckFinishOrderUrlRoot, GetUserID(), "ios");
            WorldManager.manHttp.Get(oParam, false, 6);
        }
        /// <summary>
        /// 返回有需要完成订单列表
        /// </summary>
        /// <param name="data"></param>
        public void OnCheckNeedFinishOrder(System.Object data)
        {
            string strInfo = (string)data;
            LSLog.Log(LSLogTag.User, strInfo);
            // The reply must be JSON in the AllOrder shape. Orders are finished only when code
            // equals OrderCode.COMMON.
            AllOrder pAllOrder = LitJson.JsonMapper.ToObject<AllOrder>(strInfo);
            if (null != pAllOrder)
            {
                if (pAllOrder.code == (int)OrderCode.COMMON)
                {
                    foreach (var info in pAllOrder.result)
                    {
                        // The server's order_id is passed as the developerPayload id, the same key
                        // that AddOrderToLocal cached.
                        FinishOrder(info.transaction_id, info.order_id);
                    }
                }
            }
        }
        /// <summary>
        /// 完成订单的单个操作
        /// 这个需要交互完成（例如网络通知到服务器）后再最后完成
        /// </summary>
        /// <param name="strTransactionID"></param>
        /// <param name="strDeveloperPayloadID"></param>
        public void FinishOrder(string strTransactionID, string strDeveloperPayloadID)
        {
            // The command broadcast goes first, then the finish request. The local entry is
            // removed last, which can switch off the periodic check.
            Global.Messenger.Broadcast<string, object>(GMsgID.commandinvoke, "finishTranscationById", strDeveloperPayloadID);
            //服务器操作
            WWWForm form = new WWWForm();
            form.AddField("player_id", GetUserID());
            form.AddField("developerPayload", strDeveloperPayloadID);
            form.AddField("cktype", "ios");
            WWW www = new WWW(m_strFinishOrderUrlRoot, form);
            www.Dispose();
            RemoveOrderFromLocal(strDeveloperPayloadID);
        }
    }
}
