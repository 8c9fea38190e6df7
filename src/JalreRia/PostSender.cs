/*
 * Sends HTTP POST calls and maps their JSON replies onto a typed result with LitJson. A concrete
 * SendPost hands DefaultResponse to the HTTP manager as the completion handler. When a reply
 * arrives, DefaultResponse runs every begin callback, then OnResponseStr logs and parses the raw
 * text, and OnResponse passes a non-null result to every registered result callback. Callbacks
 * must be added before the reply arrives; a parse failure is logged and no result callback runs.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Post 发送的基类
    /// </summary>
    public class PostSenderBase<T> where T : IJsonInfo
    {
        #region 事件
        protected event System.Action m_resBeginCallback;
        protected event Action<T> m_callback;
        #endregion

        #region 设置回调
        /// <summary>
        /// 添加开始返回时的回调
        /// </summary>
        /// <param name="beginCallback">Begin callback.</param>
        public void AddBeginCallback(System.Action beginCallback)
        {
            // Handlers are combined with +=, so adding the same handler twice makes it run twice
            // per reply.
            m_resBeginCallback += beginCallback;
        }

        public void AddCallback(Action<T> callback)
        {
            m_callback += callback;
        }
        #endregion

        #region 接口
        
        /// <summary>
        /// Sends the post.
        /// </summary>
        /// <param name="method">The http method .</param>
        /// <param name="paramDict">Parameter dict.</param>
        public virtual void SendPost(string method, Dictionary<string, string> paramDict = null){
            
        }
        #endregion

        #region 处理返回
        protected void DefaultResponse(string jsonStr)
        {
            if (m_resBeginCallback != null)
            {
                m_resBeginCallback();
            }

            OnResponseStr(jsonStr);
        }

        protected virtual void OnResponseStr(string jsonStr)
        {
            LSLog.Log(LSLogTag.All, jsonStr);
            try
            {
                // Parsing and the result callbacks share this try, so an exception thrown inside a
                // callback is also caught and logged under this sender's type name.
                OnResponse(JsonMapper.ToObject<T>(jsonStr));
            }
            catch(Exception err)
            {
                Debug.LogError("Error : " + GetType().Name + " " + err);
            }
        }

        protected virtual void OnResponse(T info)
        {
            if (info == null)
            {
                Debug.LogError("OnResponse error : " + typeof(T) + " is null!");
            }
            else if (m_callback != null)
            {
                m_callback(info);
            }
        }
        #endregion
    }

    /// <summary>
    /// 防沉迷的Post发送
    /// </summary>
    public class AntiAddictionPostSender<T> : PostSenderBase<T> where T : JsonInfoBase
    {
        /// <summary>
        /// 发送防沉迷请求，会通过Post的方式发送自身账号服务器
        /// </summary>
        public override void SendPost(string method, Dictionary<string, string> paramDict = null)
        {
            // The base SendPost body is empty; the reply comes back through DefaultResponse.
            base.SendPost(method, paramDict);
            WorldManager.manHttp.AntiAddictionSendPost(GameConfig.platformUrlData.gapiURL, method, DefaultResponse, paramDict);
        }
    }

    public class GetNoticePostSender<T> : PostSenderBase<T> where T : JsonInfoBase
    {
        public override void SendPost(string method, Dictionary<string, string> paramDict = null)
        {
            base.SendPost(method, paramDict);
            WorldManager.manHttp.PlatformSendPost(GameConfig.platformUrlData.gapiURL, method, DefaultResponse, paramDict);
        }
    }

    
    public class IxvovelPassportPostSender<T> : PostSenderBase<T> where T : IJsonInfo
    {
        public override void SendPost(string method, Dictionary<string, string> paramDict = null)
        {
            base.SendPost(method, paramDict);

            var ixvovelParms = new Dictionary<string, object>();
            if(paramDict != null)
            {
                var it = paramDict.GetEnumerator();
                while(it.MoveNext()){
                    // Null values become empty strings in the object-valued copy.
                    if(it.Current.Value == null)
                    {
                        ixvovelParms.Add(it.Current.Key, "");
                    }
                    else
                    {
                        ixvovelParms.Add(it.Current.Key, it.Current.Value);
                    }
                }
                it.Dispose();
            }
        }

        protected virtual void OnIxvovelPassportResponse(object obj)
        {
            if (obj != null)
            {
                // The passport reply object is turned into text with ToString and goes through the
                // same parse path as the HTTP replies.
                OnResponseStr(obj.ToString());
            }
            else
            {
                Debug.LogError("OnIxvovelPassportResponse error : obj is null");
            }
        }
    }
}
