/*
 * Builds string-keyed parameter dictionaries for anti-addiction and guest-binding requests and
 * hands them to generic sender base classes, whose type argument names the expected response. Each
 * HTTP-style class fills a fresh dictionary per call and passes it with a route string to
 * SendPost. The offline notice goes through an RPC stub instead of a post. Only
 * GetPlateformSettingInfo registers a callback in the shown code.
 */
using System.Collections.Generic;
using Framework.DateTimeEx;
using JalreRia;
using UnityEngine;

namespace AntiAddictionServices
{
    public class GetPlateformSettingInfo : AntiAddictionPostSender<JsonPlateformSettingInfo>
    {
        public void Send(string gameid, string channel_string, System.Action<JsonPlateformSettingInfo> callback)
        {
            var dic = new Dictionary<string, string>();
            dic.Add("game_id", gameid);
            dic.Add("channel_string", channel_string);
            // The callback is registered before SendPost is called, so it is already attached when
            // the request is issued.
            AddCallback(callback);
            SendPost("platform_map.client.map.getList", dic);
        }
    }

    /// <summary>
    /// 心跳请求
    /// </summary>
    public class AntiAddictionHeartBeatAPI : AntiAddictionPostSender<JsonDefaultInfo>
    {
        /// <summary>
        /// 发送心跳请求
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="is3rdLogin"></param>
        /// <param name="tdid"></param>
        /// <param name="channel"></param>
        public void Send(string uid, bool is3rdLogin, string tdid, string channel)
        {
            var dic = new Dictionary<string, string>();
            dic.Add("uid", uid);
            // The boolean is sent as "1" for a third-party login and "0" otherwise.
            dic.Add("thirdtype", is3rdLogin ? "1" : "0");
            // Null or empty values get defaults, so tdid and channel_id always carry text: tdid
            // becomes "0" and channel becomes "000000".
            if (string.IsNullOrEmpty(tdid))
            {
                tdid = "0";
            }

            if (string.IsNullOrEmpty(channel))
            {
                channel = "000000";
            }

            dic.Add("tdid", tdid);
            dic.Add("channel_id", channel);
            SendPost("anti_addiction.v2.client.aas.heartbeat", dic);
        }
    }

    /// <summary>
    /// 第三方渠道，将账号基础信息发送给服务器
    /// </summary>
    public class AntiAddictionThirdAccount : AntiAddictionPostSender<JsonThirdAccountSDKInfo>
    {
        /// <summary>
        /// 发送第三方账号的防沉迷信息
        /// </summary>
        /// <param name="sdkData">SDK返回的防沉迷信息</param>
        /// <param name="uid"></param>
        /// <param name="tdid"></param>
        /// <param name="channel"></param>
        /// <param name="is3rdPlat">是否第三方平台</param>
        public void Send( SDKAntiData sdkData, string uid, string tdid, string channel, bool is3rdPlat = true )
        {
            // Unlike the heartbeat, tdid and channel are passed through as given, with no defaults
            // for null or empty values.
            var dic = new Dictionary<string, string>();
            dic.Add("uid", uid);
            dic.Add("result", sdkData.result);
            dic.Add("adult", sdkData.adult);
            dic.Add("age", sdkData.age);
            dic.Add("guest", sdkData.guest);
            // is3rdPlat defaults to true, so callers that omit it send thirdtype "1".
            dic.Add("thirdtype", is3rdPlat ? "1" : "0");
            dic.Add("tdid", tdid);
            dic.Add("channel_id", channel);
            // The SDK's getState value is sent under the key "getStatus".
            dic.Add("getStatus", sdkData.getState);
            dic.Add("birthday", sdkData.birthday);
            SendPost("anti_addiction.v2.client.aas.thirdAccount", dic);
        }

    }

    /// <summary>
    /// 请求防沉迷系统的参数配置信息，可根据特定倍率，调整玩家提示信息的频率等
    /// </summary>
    public class AntiAddictionGetConfig : AntiAddictionPostSender<JsonAntiAddictionConfigInfo>
    {
        public void Send(string channel)
        {
            var dic = new Dictionary<string, string>();
            dic.Add("channel_id", channel);
            SendPost("anti_addiction.v2.client.aas.getConfig", dic);
        }
    };

    /// <summary>
    /// 第三方渠道。玩家离线通知
    /// </summary>
    public class _C2SAntiAddictionOfflineRequest : RpcSenderSimple
    {
        public override void Send()
        {
            // The base Send runs first, and the result of SetCallback is then handed to the stub
            // with an empty request.
            base.Send();
            var request = new protocol.C2SAntiAddictionOfflineRequest();
            RpcNet.stubCommonS.AntiAddictionOffline(SetCallback(), request, null);
        }
    }

    /// <summary>
    /// 绑定游客
    /// </summary>
    public class AntiAddictionBindGuest : IxvovelPassportPostSender<PostData>
    {
        /// <summary>
        /// 发送游客绑定
        /// </summary>
        /// <param name="account">账号</param>
        /// <param name="psw">密码</param>
        /// <param name="phone">电话</param>
        /// <param name="verCode">验证码</param>
        /// <param name="name">姓名</param>
        /// <param name="idNum">身份证</param>
        public void Send(string account, string psw, string phone, string verCode, string name, string idNum)
        {
            // Unlike the other posts, which use dotted service routes, this one targets a script
            // path through the passport sender.
            var dic = new Dictionary<string, string>();
            dic.Add("account", account);
            dic.Add("password", psw);
            dic.Add("mobile_phone", phone);
            dic.Add("message_code", verCode);
            dic.Add("name", name);
            dic.Add("id_num", idNum);
            SendPost("sgzj2_convert_guest.php", dic);
        }
    }
}
