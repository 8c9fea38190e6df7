/*
 * Routes each protobuf RPC reply through one completion path. Sending registers OnCallback with
 * RpcNet, which returns the controller handed to the send delegate. On completion, OnCallback
 * fires the begin callback and then checks the stubs in order: an Error stub shows a tip, logs,
 * calls the error callback and stops; a null response is logged and stops; anything else goes to
 * OnResponse. RpcSenderBase supplies the typed request, gets the generated send method from
 * GetSendAction and runs its typed OnResponse hook before the untyped custom callback. Each
 * callback slot holds one handler, and setting it again replaces the old one.
 */
using System;
using ProtoBuf;
using UnityEngine;

using protocol;
using net;

namespace JalreRia
{
    public abstract class RpcSenderSimple
    {
        #region 事件回调
        protected Callback<IExtensible, IExtensible> m_OnResponseCallback;
        protected Callback m_OnResponseBegineCallback;
        protected Callback<Error> m_OnErrorCallback;
        #endregion

        #region 接口
        public virtual void Send()
        {
        }
        #endregion

        #region 处理返回
        protected virtual void OnResponseBegin()
        {
            if(m_OnResponseBegineCallback != null)
            {
                m_OnResponseBegineCallback();
            }
        }

        protected virtual bool OnError(Error error)
        { 
            // The raw error code is broadcast on the UI message channel for the tip view.
            ShowTip(error.code);
            LogErro(GetTypeName() + ": OnError code:" + error.code.ToString());
            
            if( m_OnErrorCallback != null)
            {
                m_OnErrorCallback(error);
            }
            // Returning true tells OnCallback the reply was an error, which stops further
            // handling.
            return true;
        }

        protected virtual void OnResponse(IExtensible requestParam, IExtensible responseParam)
        {
            if(m_OnResponseCallback != null)
            {
                m_OnResponseCallback(requestParam, responseParam);
            }
        }
        #endregion

        #region 设置回调
        /// <summary>
        /// 设置处理req返回的回调,开始回调
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void SetCustomBegineCallback(Callback callback)
        {
            m_OnResponseBegineCallback = callback;
        }

        /// <summary>
        /// 设置处理req返回的回调,req,resp将作为参数返回
        /// </summary>
        /// <param name="callback">Callback</param>
        public void SetCustomCallback(Callback<IExtensible, IExtensible> callback)
        {
            m_OnResponseCallback = callback;
        }

        /// <summary>
        /// 设置处理req返回的回调
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void SetCustomCallback(Callback callback)
        {
            if (callback != null)
            {
                // A null callback is ignored rather than clearing the slot. The wrapper discards
                // the request and response it receives.
                m_OnResponseCallback = (req, res) => callback();
            }
        }

        /// <summary>
        /// 设置错误回调
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void SetErrorCallback(Callback<Error> callback )
        {
            m_OnErrorCallback = callback;
        }

        #endregion

        #region 私有函数 

        protected net.Controller.Controller SetCallback()
        {
            return RpcNet.Instance.SetCallBack(OnCallback);
        }

        protected virtual void OnCallback(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            OnResponseBegin();

            // An error stub takes priority: when it is an Error, the response stub is never
            // examined.
            if (_OnErrorCallback(errorStub))
                return;

            if (_OnResponseCallback(requestStub, responseStub))
                return;
        }

        private bool _OnErrorCallback(IExtensible errorStub)
        {
            var error = errorStub as Error;
            if (error != null)
            {
                return OnError(error);
            }

            return false;
        }

        private bool _OnResponseCallback(IExtensible requestStub,IExtensible responseStub)
        {
            // Returns true only to signal that handling stopped because no response arrived.
            if (responseStub == null)
            {
                LSLog.LogError(GetTypeName() + ": responseStub == null");
                return true;
            }

            OnResponse(requestStub, responseStub);
            return false;
        }
        #endregion

        #region Log

        protected virtual string GetTypeName()
        {
            return GetType().Name;
        }

        protected void Log(string log)
        {
            // Plain logs are written only in the Windows editor and are dropped on other
            // platforms.
            if (Application.platform == RuntimePlatform.WindowsEditor)
                LSLog.Log(LSLogTag.All, log);
        }
        protected void LogErro(object errorLog)
        {
            // In the Windows editor, errors go to the Unity console as errors; elsewhere they go
            // through LSLog.
            if (Application.platform == RuntimePlatform.WindowsEditor)
                Debug.LogError(errorLog);
            else
                LSLog.Log(LSLogTag.All, errorLog);
        }

        protected void ShowTip(object errorCode)
        {
            Global.Messenger.Broadcast<string, object>(DgMsgID.UGUI_UI, "UGUI_Prompt_TipsCtrl", errorCode);
        }
        #endregion
    }

    /// <summary>
    /// 标准Rpc发送者  
    /// 只处理单次响应, 通用接口
    /// </summary>
    public abstract class RpcSenderBase<TRequest, TResponse> : RpcSenderSimple
        where TRequest : IExtensible, new()
        where TResponse : class ,IExtensible
    {
        #region 子类要重写

        protected TRequest request;

		/// <summary>
		/// 获得发送的行为代理.
		/// </summary>
		/// <returns>The send action.</returns>
        protected abstract RpcSenderBase<TRequest, TResponse>.SendDelegate GetSendAction();
 
        #endregion

        #region 接口
        /// <summary>
        /// done is the generated service's completion argument. Send passes null for it, so replies
        /// arrive only through the callback registered with RpcNet.
        /// </summary>
        public delegate void SendDelegate(IRpcController controller, TRequest request, Action<TResponse> done);

        public override void Send()
        {
            // A null request is logged and nothing is sent.
            if (request == null)
            {
                string log = GetTypeName() + ".Send() : request is null!";
                LogErro(log);
            }
            else
                Send(request);
        }

        protected override void OnResponse(IExtensible request, IExtensible response)
        {
            // The as cast yields null when the response is not a TResponse, and the typed hook
            // still runs with that null before the custom callback.
            OnResponse(response as TResponse);
            base.OnResponse(request, response);
        }

        /// <summary>
        /// 标准的回调
        /// </summary>
        /// <param name="response">Response.</param>
        protected virtual void OnResponse(TResponse response)
        {
            
        }

        public void Send(TRequest request)
        {
            // GetSendAction is called on every send; a null result is logged and nothing is sent.
            var action = GetSendAction();

            Log("Request :"+GetTypeName() + " send!");            

            if (action != null)
            {
                action(RpcNet.Instance.SetCallBack(OnCallback), request, null);
            }
            else 
            {
                LogErro("Error : " + GetTypeName() + " sendAction is null!");
            }
        }
        #endregion

        #region Log
        
        /// <summary>
        /// These hide the base Log and LogErro, which behave the same.
        /// </summary>
        protected void Log(string log)
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
                LSLog.Log(LSLogTag.All, log);
        }
        protected void LogErro(object errorLog)
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
                Debug.LogError(errorLog);
            else
                LSLog.Log(LSLogTag.All, errorLog);
        }
        #endregion
    }
}
