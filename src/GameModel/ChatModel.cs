/*
 * Client-side chat model that keeps per-channel message histories, private conversations, send
 * cooldown clocks, quick-chat presets, emotion data and voice-room state. It talks to the chat
 * servers through RpcNet stubs and to UI and voice modules through Global.Messenger broadcasts.
 * Login runs in a fixed order: OnChatAuthNtf stores the auth notification, onConnectChatSucc sends
 * Auth with it, and the auth response enters the room and records the World channel name that
 * FindChannelByStr later uses to map incoming notifications. Outgoing text must pass CheckCanSend
 * inside SendChatMessage, and our own echoed messages restart the cooldown clocks. Initialize must
 * run first because it creates every collection and parses the tables. The voice-room fields are
 * static, so all instances share them.
 */
using GameData;
using System;
using System.Collections.Generic;
using UnityEngine;
using Tableload;
using ProtoBuf;
using protocol;

namespace GameModel
{
    /// <summary>
    /// Follows the ModelData lifecycle: Initialize builds state and registers listeners, Clear
    /// empties the message stores and pending voice room, and Finalized removes the same listeners
    /// before calling the base.
    /// </summary>
    public class ChatModel : ModelData
    {
        /// <summary>
        /// Maps each channel enum to the server-side channel name string that requests and
        /// notifications carry. The World entry is written after the auth response succeeds.
        /// FindChannelByStr searches it by value, while SendChatMessage and RequestExitRoom look it
        /// up by key, so a channel with no entry can neither be sent to nor matched on arrival.
        /// </summary>
        public Dictionary<eChatChannel, string> AllChannelsName = new Dictionary<eChatChannel, string>();
        /// <summary>
        /// Per-channel message history, created in Initialize. GetDataList and AddChatData add an
        /// empty list for a channel on first use, so readers never hit a missing key, and
        /// AddChatMessageData trims the list it appends to at 50 entries.
        /// </summary>
        public Dictionary<eChatChannel, List<ChatMessageData>> allChatMessage;
        /// <summary>
        /// Quick-chat texts for the DoublePerson preset, one per default slot. Each comes from
        /// PlayerPrefs when an override was saved and from the table default otherwise;
        /// ParseQuickMsgCustom rebuilds it.
        /// </summary>
        private List<string> m_chatCustomList;
        /// <summary>
        /// Same as the list above, but for the Mob3V3 preset, rebuilt by Parse3v3QuickMsgCustom.
        /// </summary>
        private List<string> m_chat3v3CustomList;
        public Dictionary<int, ChatData> chatDatas;        // 存放chat表含客户端加的全部数据
        public Dictionary<int, ChatTblData> m_ChatTblDataDic;       //存放聊天输入信息表
        private Dictionary<string, VoiceMsgCache> m_voiceCacheDict = new Dictionary<string, VoiceMsgCache>();     //存放已经播放过的语音
        /// <summary>
        /// AddSimpleChatTemp keeps this at a single entry, the latest stored message, and
        /// ClearRoomMsgData swaps in a filtered copy.
        /// </summary>
        public List<ChatMessageData> m_listSimpleChatData;         //快速聊天数据
        /// <summary>
        /// Keyed by the other player's user id: the sender for incoming messages and receveID for
        /// our own. Entries are created by AddPrivateChatPlayer and hold that conversation's
        /// messages.
        /// </summary>
        public Dictionary<long, ChatPrivatePlayerInfo> privateChatDatas;    // 私聊信息
        /// <summary>
        /// Keyed by channel id, with values from UnityEngine.Time.time. CheckCanSend measures the
        /// per-channel cooldown against this, and own messages arriving in AddChatData and own
        /// sends (SetSendTime) write it.
        /// </summary>
        public Dictionary<int, float> m_ChatLastTime;        //聊天计时
        /// <summary>
        /// AddPrivateChatMsg points this at the latest private message. Initialize sets an empty
        /// object and Clear sets null, so readers must handle null after Clear.
        /// </summary>
        public ChatMessageData m_curMessege;            //刚收到的当前的聊天记录
        /// <summary>
        /// Unread flags: SetNewMessageState raises them for messages from other players, and
        /// SetChannelRead lowers them.
        /// </summary>
        public bool m_bNewLobbyMsg;
        public bool m_bNewPrivateMsg = false;
        public bool m_bNewGuildMsg = false;
        public bool m_bNewRoomMsg = false;
        /// <summary>
        /// Set by CreateRoom and consumed once by OnJoinVoiceRoomOK, which then forces microphone
        /// and speaker off.
        /// </summary>
        private static bool needResetMic;
        /// <summary>
        /// Voice room id waiting to be joined. It is set when JoinRoom is called with both
        /// microphone and speaker off, sent when either is opened, and emptied by
        /// OnJoinVoiceRoomOK, QuitVoiceRoom and Clear.
        /// </summary>
        private static string m_destRealTimeRoomId;
        /// <summary>
        /// Recorded microphone and speaker state, written only through SetChangeMic,
        /// SetChangeSpeaker and OnJoinVoiceRoomOK. JoinRoom joins at once only when one of them is
        /// true, and ResetMicAndSpeaker pushes both back to the voice module.
        /// </summary>
        private static bool micState;
        private static bool speakerState;

        // 当前输入语音卡片的类型
        public eChatChannel typeForVoice = eChatChannel.World;
        public bool isMainViewShow = false;
        public int chatSimpleHistoryType = 0;
        public int voiceLength = 0;
        // 不全的表情信息
        private Dictionary<string, eChatEmotionData> m_emotionInfoDict = new Dictionary<string, eChatEmotionData>();

        // 公告TD
        private List<string> m_noticeNtfList = new List<string>();

        /// <summary>
        /// Returns the live list, not a copy, so callers that change it change the queue itself.
        /// </summary>
        public List<string> GetNoticeNtf()
        {
            return m_noticeNtfList;
        }

        /// <summary>
        /// Index 0 is the head of the queue. With insetFront set, the notice jumps ahead of queued
        /// ones: ["a","b"] plus "c" in front gives ["c","a","b"], and the next RomoveNoticeNtf
        /// drops "c".
        /// </summary>
        public void AddNoticeNtf(string str, bool insetFront = false)
        {
            if (m_noticeNtfList != null)
            {
                if (insetFront)
                {
                    m_noticeNtfList.Insert(0, str);
                }
                else
                    m_noticeNtfList.Add(str);
            }
        }

        public void RomoveNoticeNtf()
        {
            // Drops the head of the queue and does nothing when the queue is empty.
            if (m_noticeNtfList != null && m_noticeNtfList.Count > 0)
            {
                m_noticeNtfList.RemoveAt(0);
            }
        }

        /// <summary>
        /// 最后发送公告帮助的时间
        /// </summary>
        static public long m_lastHelpMessegeTime = 0;

        /// <summary>
        /// 最后发送公会帮助的时间
        /// </summary>
        static public long m_lastGuildHelpMessegeTime = 0;

        /// <summary>
        /// 发送公会邀请的最后时间
        /// </summary>
        static public long m_lastGuildInviteMessageTime = 0;

        /// <summary>
        /// 最后发送私人玩家聊
        /// </summary>
        static public long m_lastPrivateMessegeTime = 0;

        /// <summary>
        /// 最后发送公会聊天
        /// </summary>
        static public long m_lastGuildMessageTime = 0;

        /// <summary>
        /// 最后发送房间玩家聊天
        /// </summary>
        static public long m_lastRoomMatesMessegeTime = 0;

        /// <summary>
        /// 是否显示私聊面板
        /// </summary>
        static public bool isReturnPrivateView = false;

        static public float recordingMaxTime = 30.0f;
        static public float helpChatMaxTime = 30.0f;

        //从gate-chat连接上接收过来的认证ntf
        static protocol.S2CChatAuthNtf chatAuthNtf = null;

        /// <summary>
        /// Folder under Unity's per-application writable data path.
        /// </summary>
        private string voiceFolder
        {
            get
            {
                return Application.persistentDataPath + "/VoiceFiles";
            }
        }
        public string voicePath
        {
            get
            {
                // Reading this property creates the folder when it is missing. The result is a
                // format pattern, not a path: string.Format(voicePath, "k1") gives
                // ".../VoiceFiles/k1.wav".
                if (!System.IO.Directory.Exists(voiceFolder))
                {
                    System.IO.Directory.CreateDirectory(voiceFolder);
                }
                return voiceFolder + "/{0}.wav";
            }
        }

        /// <summary>
        /// 认证信息，后面请求room会用到
        /// </summary>
        /// <param name="request"></param>
        public void OnChatAuthNtf(protocol.S2CChatAuthNtf request)
        {
            // Kept in a static field because onConnectChatSucc later reads verify_code from it,
            // and onC2ChtAuthResponse reads channel, passport and passport_ex from it.
            chatAuthNtf = request;
            Global.Messenger.Broadcast(DgMsgID.DgMsgID_Chat_Connect_Cht_Succ, 0);
        }

        public eChatChannel FindChannelByStr(string channelStr)
        {
            // Linear search by value. The first matching enum wins if two entries share a name,
            // and a name that is not recorded yields None, which OnChatMessageNtf logs as an
            // error.
            foreach (var ite in AllChannelsName)
            {
                if (ite.Value.Equals(channelStr))
                {
                    return ite.Key;
                }
            }
            return eChatChannel.None;
        }

        public void RequestExitRoom()
        {
            // No leave request is sent when no Lobby channel name has been recorded. The null
            // callback means the response is ignored. Initialize registers this method as the
            // handler for DgMsgID_ChatModelReqExitRoom.
            string roomName = "";
            if (AllChannelsName.TryGetValue(eChatChannel.Lobby, out roomName))
            {

                C2ChtLeaveRoomRequest request1 = new C2ChtLeaveRoomRequest();
                request1.channel = roomName;
                ((protocol.C2ChtService)RpcNet.stubGateCht).LeaveRoom(RpcNet.Instance.SetCallBack(null), request1, null);
            }
        }

        /// <summary>
        /// 消息广播，客户端发出消息，有广播包
        /// </summary>
        /// <param name="request"></param>
        public void OnChatMessageNtf(protocol.Cht2CChatMessageNtf request)
        {
            // A notification with an empty channel name is dropped silently. Storage goes through
            // AddChatData, not AddChatMessageData, so the blacklist check, big-emotion conversion,
            // one-entry quick history, 50-entry trim and unread flags do not apply to these
            // messages.
            if (request.channel.Length > 0)
            {
                eChatChannel eChannel = FindChannelByStr(request.channel);
                if (eChannel == eChatChannel.None)
                {
                    LSLog.LogError("not found channel  = " + request.channel);
                }
                else
                {
                    ChatMessageData newChatMessageData = new ChatMessageData();
                    newChatMessageData.sChatMsg = request.chat_message;
                    newChatMessageData.iChannelId = (int)eChannel;
                    newChatMessageData.userId = request.player_info.user_id;
                    newChatMessageData.sNickName = request.player_info.nickName;
                    newChatMessageData.iHead = request.player_info.master_show_info.head_icon;
                    newChatMessageData.iChatType = request.type;
                    newChatMessageData.lobby_room_info = request.lobby_room_info;
                    // The time label is the client clock at receipt, taken from TimeUtil.TimeStamp
                    // and shown in 24-hour form, for example "21:07".
                    newChatMessageData.sTime = TimeUtil.ConvertIntDateTime(TimeUtil.TimeStamp).ToString("HH:mm");
                    // AddChatData also stamps m_ChatLastTime for this channel when the message is
                    // our own. That restarts the send cooldown checked in CheckCanSend.
                    AddChatData(eChannel, newChatMessageData);
                    // Routing to UI and chat bar depends on chat type and translation state; see
                    // BrodcastGetMessage.
                    BrodcastGetMessage(newChatMessageData);
                }
            }
        }

        /// <summary>
        /// 增加聊天信息
        /// 新的聊天信息，表情的转换也在这里
        /// </summary>
        /// <param name="data"></param>
        public void AddChatMessageData(ChatMessageData data)
        {
            // Steps in order: drop null input and blacklisted senders, convert big emotions, pick
            // the target list, short-circuit voice translation updates, then store the message,
            // stamp the cooldown or raise the unread flag, trim to 50 entries, and broadcast.
            if (data == null)
                return;

            eChatChannel channel = (eChatChannel)data.iChannelId;
            if (friendData.IsInBlackList(data.userId))
            {
                return;
            }
            // For a big emotion, the incoming text is a sprite name. It moves to
            // bigEmotionSprName, and sChatMsg becomes the localized display name so text views
            // show words instead of the sprite key.
            data.isBigEmotion = IsBigEmotion(data.sChatMsg);
            if (data.isBigEmotion)
            {
                data.bigEmotionSprName = data.sChatMsg;
                data.sChatMsg = GetEmotionShowName(data.sChatMsg);
            }
            List<ChatMessageData> list = null;
            list = GetDataList(channel);

            // Conversation key: for an incoming message it is the sender, and for the echo of our
            // own message it is receveID. Both directions therefore land in the same conversation.
            long privateID = data.userId;
            if (data.userId == playerData.m_nPlayerID)
            {
                privateID = data.receveID;
            }
            // 聊天室聊天需要先检查是否数据已经FillIn了，如果已经处理过，这里直接丢弃这个消息 并且更新UI
            if (data.iChatType == ChatMessageType.Voice && !string.IsNullOrEmpty(data.voiceKey))
            {
                // A voice message that arrives again with the same voiceKey carries its translated
                // text. Private messages are matched inside the conversation's datas when the
                // conversation exists, and other messages inside the channel list. On a match, the
                // stored entry takes the new text, is marked translated and is rebroadcast, and
                // nothing new is added. With no match, the message is stored as new below.
                if (channel == eChatChannel.Private)
                {
                    var privateInfo = GetPrivateInfo(privateID);
                    if (privateInfo != null)
                    {
                        list = privateInfo.datas;
                    }
                }
                // The null check covers the private case where GetPrivateInfo returned null and
                // list still holds the channel list, and also a null datas.
                for (int i = 0; list != null && i < list.Count; i++)
                {
                    var tempData = list[i];
                    if (tempData.voiceKey == data.voiceKey)
                    {
                        tempData.sChatMsg = data.sChatMsg;
                        tempData.isTranslateOk = true;
                        BrodcastGetMessage(tempData);
                        return;
                    }
                }
            }

            // Every stored message replaces the single quick-history entry before the
            // channel-specific store.
            AddSimpleChatTemp(data);
            if (channel == eChatChannel.Private)
            {
                // Private messages go into the conversation through AddPrivateChatMsg and are not
                // appended to list.
                AddPrivateChatMsg(privateID, data);
            }
            else
            {
                list.Add(data);
            }

            // Our own message restarts the send cooldown clocks through SetSendTime, while a
            // message from someone else raises that channel's unread flag.
            if (data.userId == playerData.m_nPlayerID)
            {
                SetSendTime((int)channel, data.iChatType);
            }
            else
            {
                SetNewMessageState(channel);
            }

            // list is whichever list was picked above. Each call adds at most one item, so
            // dropping one oldest entry keeps the length at 50: with 50 stored, a new one makes 51
            // and index 0 goes.
            if (list.Count > 50)
                list.RemoveAt(0);

            BrodcastGetMessage(data);
        }

        /// <summary>
        /// 当前聊天界面的临时聊天记录，保存1条
        /// </summary>
        /// <param name="data"></param>
        private void AddSimpleChatTemp(ChatMessageData data)
        {
            if (data == null)
                return;
            // Removing before adding leaves exactly the newest message.
            if (m_listSimpleChatData.Count >= 1)
            {
                m_listSimpleChatData.RemoveAt(0);
            }
            m_listSimpleChatData.Add(data);
        }

        /// <summary>
        /// “说”    是指“世界频道”和“帮助频道”内容
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="data"></param>
        private void AddChatData(eChatChannel channel, ChatMessageData data)
        {
            if (data == null)
                return;
            // For our own messages the receive time goes into the per-channel send cooldown clock.
            if (data.userId == playerData.m_nPlayerID)
                m_ChatLastTime[(int)channel] = UnityEngine.Time.time;
            // 检查频道是否存在
            if (!allChatMessage.ContainsKey(channel))
            {
                allChatMessage.Add(channel, new List<ChatMessageData>());
            }
            // 加入到频道表里
            List<ChatMessageData> list;
            if (allChatMessage.TryGetValue(channel, out list))
            {
                list.Add(data);
            }
        }

        /// <summary>
        /// Asking for a channel that has never been used inserts an empty list for it. HasMessage,
        /// GetLastMessage and ClearChatMessageData all get that side effect.
        /// </summary>
        public List<ChatMessageData> GetDataList(eChatChannel channel)
        {
            // 检查频道是否存在
            if (!allChatMessage.ContainsKey(channel))
            {
                allChatMessage.Add(channel, new List<ChatMessageData>());
            }
            return allChatMessage[channel];
        }

        /// <summary>
        /// 清空某个标签上的信息
        /// </summary>
        /// <param name="channel"></param>
        public void ClearChatMessageData(eChatChannel channel)
        {
            // Empties the existing list instance, so other holders of the same reference also see
            // it empty.
            List<ChatMessageData> list = GetDataList(channel);
            list.Clear();
        }

        public ChatMessageData GetLastMessage(eChatChannel channel)
        {
            // Messages are appended at the end, so the last element is the newest; an empty
            // channel gives null.
            List<ChatMessageData> list = GetDataList(channel);
            if (list.Count > 0)
            {
                return list[list.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// 获取除了邀请信息以外的聊天记录
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public ChatMessageData GetLastMessageSimple(eChatChannel channel)
        {
            // Scans from newest to oldest and returns the first entry whose iChatType is zero or
            // below. This skips messages with a positive chat type, which GetHelpMsg renders as
            // help posts. Null is returned when no such entry exists.
            List<ChatMessageData> list = GetDataList(channel);
            for (int i = list.Count - 1; i >= 0; --i)
            {
                ChatMessageData item = list[i];
                if (item != null && item.iChatType <= 0)
                {
                    return item;
                }
            }
            return null;
        }

        public void BrodcastGetMessage(ChatMessageData data)
        {
            if (data == null)
                return;
            // Routing: a voice message that is not yet translated goes only to the chat UI; a
            // translated one goes to VoiceLoadSucess and the chat bar; any other type goes to both
            // UI and chat bar. The chat bar therefore sees voice messages only after translation.
            if (data.iChatType == ChatMessageType.Voice)
            {
                if (data.isTranslateOk)
                {
                    Global.Messenger.Broadcast<ChatMessageData>(DgMsgID.DgMsgID_Chat_VoiceLoadSucess, data);
                    Global.Messenger.Broadcast<ChatMessageData>(DgMsgID.DgMsgID_Chat_GetMessage_Chatbar, data);
                }
                else
                {
                    Global.Messenger.Broadcast<ChatMessageData>(DgMsgID.DgMsgID_Chat_GetMessage_UI, data);
                }
            }
            else
            {
                Global.Messenger.Broadcast<ChatMessageData>(DgMsgID.DgMsgID_Chat_GetMessage_UI, data);
                Global.Messenger.Broadcast<ChatMessageData>(DgMsgID.DgMsgID_Chat_GetMessage_Chatbar, data);
            }
        }

        /// <summary>
        /// 某个频道里有无聊天记录
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public bool HasMessage(eChatChannel channel)
        {
            // Like every GetDataList caller, this inserts an empty list for a channel that is not
            // yet known.
            List<ChatMessageData> list = GetDataList(channel);
            return list.Count > 0;
        }

        /// <summary>
        /// 获得聊天类型名称
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public string GetChatTypeName(eChatChannel channel)
        {
            // Lobby and Room share the team-mate label; any other channel gets an empty string.
            switch (channel)
            {
                case eChatChannel.World:
                    return GameData.PromptData.GetPrompt("WorldChannel");
                case eChatChannel.Private:
                    return GameData.PromptData.GetPrompt("PrivateChannel");
                case eChatChannel.System:
                    return GameData.PromptData.GetPrompt("SystemChannel");
                case eChatChannel.Guild:
                    return GameData.PromptData.GetPrompt("GuildChannel");
                case eChatChannel.Lobby:
                case eChatChannel.Room:
                    return GameData.PromptData.GetPrompt("TeamMateChannel");
            }
            return "";
        }
        /// <summary>
        /// 转换类型ID
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public eChatChannel ConvertChatType(string channelName)
        {
            // Maps back only three prompt keys. GuildChannel, TeamMateChannel and any other string
            // give None.
            switch (channelName)
            {
                case "WorldChannel":
                    return eChatChannel.World;
                case "PrivateChannel":
                    return eChatChannel.Private;
                case "SystemChannel":
                    return eChatChannel.System;
                default:
                    return eChatChannel.None;
            }
        }

        /// <summary>
        /// 获取语音类型
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public ChatVoiceType GetVoiceType(eChatChannel channel)
        {
            // Private, System and any other channel have no voice type and return none.
            switch (channel)
            {
                case eChatChannel.Guild:
                    return ChatVoiceType.guild;
                case eChatChannel.Lobby:
                    return ChatVoiceType.lobby;
                case eChatChannel.Room:
                    return ChatVoiceType.team;
                case eChatChannel.World:
                    return ChatVoiceType.world;
            }
            return ChatVoiceType.none;
        }

        /// <summary>
        /// 设置频道上有新信息了
        /// </summary>
        /// <param name="channel"></param>
        public void SetNewMessageState(eChatChannel channel)
        {
            // World and System have no unread flag, so new messages there never mark anything
            // unread.
            switch (channel)
            {
                case eChatChannel.Lobby:
                    m_bNewLobbyMsg = true;
                    break;
                case eChatChannel.World:
                    break;
                case eChatChannel.Private:
                    m_bNewPrivateMsg = true;
                    break;
                case eChatChannel.Guild:
                    m_bNewGuildMsg = true;
                    break;
                case eChatChannel.Room:
                    m_bNewRoomMsg = true;
                    break;
                case eChatChannel.System:
                    break;
            }
        }

        /// <summary>
        /// 浏览了某个频道，设置为无新消息
        /// </summary>
        /// <param name="channel"></param>
        public void SetChannelRead(eChatChannel channel)
        {
            switch (channel)
            {
                case eChatChannel.Lobby:
                    m_bNewLobbyMsg = false;
                    break;
                case eChatChannel.World:
                    break;
                case eChatChannel.Private:
                    m_bNewPrivateMsg = false;
                    break;
                case eChatChannel.Guild:
                    m_bNewGuildMsg = false;
                    break;
                case eChatChannel.Room:
                    m_bNewRoomMsg = false;
                    break;
                case eChatChannel.System:
                    break;
            }
        }

        /// <summary>
        /// p2p连接上gate-cht服务器调用
        /// 此时客户端已经存有gate-cht服务器验证信息
        /// </summary>
        public void onConnectChatSucc()
        {
            // Needs OnChatAuthNtf to have run first. With chatAuthNtf still null, reading
            // verify_code throws a NullReferenceException. The player id is sent cast to ulong.
            protocol.C2ChtAuthRequest request = new protocol.C2ChtAuthRequest();
            request.user_id = (ulong)playerData.m_nPlayerID;
            request.verify_code = chatAuthNtf.verify_code;

            ((protocol.C2ChtService)RpcNet.stubGateCht).Auth(RpcNet.Instance.SetCallBack(onC2ChtAuthResponse), request, null);
        }

        /// <summary>
        /// 认证返回处理
        /// 返回表示gate-cht服务器已经认证了当前客户端
        /// </summary>
        /// <param name="requestStub"></param>
        /// <param name="responseStub"></param>
        /// <param name="errorStub"></param>
        private void onC2ChtAuthResponse(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            // RpcNet callbacks receive request, response and error. An error is checked before a
            // null response, and only the success path goes on to enter the room.
            if (errorStub != null)
            {
                protocol.Error err = (protocol.Error)errorStub;
                LSLog.LogError(err.code + " OnLoginGateChatResponse " + err.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("OnLoginGateChatResponse responseStub = null");
            }
            else
            {
                // 解析请求进入聊天室
                ReqEnterRoom(chatAuthNtf.channel, chatAuthNtf.passport, chatAuthNtf.passport_ex);
                // The World name is recorded as soon as EnterRoom is sent, not when it is
                // confirmed. From then on, FindChannelByStr maps notifications on that channel to
                // World, and SendChatMessage can address World.
                AllChannelsName[eChatChannel.World] = chatAuthNtf.channel;
            }
        }

        /// <summary>
        /// 请求登录房间频道
        /// 会先发送auth请求，如果auth处理成功，再调用此方法进入聊天频道
        /// </summary>
        public void ReqEnterRoom(string channel, long password, long passwordEx)
        {
            // Passport values are passed through unchanged. The response handler only logs
            // failures.
            protocol.C2ChtEnterRoomRequest request1 = new protocol.C2ChtEnterRoomRequest();
            request1.channel = channel;
            request1.passport = password;
            request1.passport_ex = passwordEx;

            ((protocol.C2ChtService)RpcNet.stubGateCht).EnterRoom(RpcNet.Instance.SetCallBack(onEnterRoomResponse), request1, null);
        }

        /// <summary>
        /// 登录聊天服务房间返回处理
        /// </summary>
        /// <param name="requestStub"></param>
        /// <param name="responseStub"></param>
        /// <param name="errorStub"></param>
        private void onEnterRoomResponse(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error err = (protocol.Error)errorStub;
                LSLog.LogError(err.code + " OnLoginGateChatResponse " + err.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("OnLoginGateChatResponse responseStub = null");
            }
        }


        /// <summary>
        /// 消息返回回调
        /// </summary>
        /// <param name="requestStub"></param>
        /// <param name="responseStub"></param>
        /// <param name="errorStub"></param>
        private void onChatMessageResponse(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error err = (protocol.Error)errorStub;
                LSLog.LogError(err.code + " OnLoginGateChatResponse " + err.info);
                // Error code 3203 also pops the ChatMsgCountLimit prompt; any other code is only
                // logged.
                if(err.code == 3203)
                {
                    Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIErrorCtrl", PromptData.GetPrompt("ChatMsgCountLimit"));
                }
            }
            else if (responseStub == null)
            {
                LSLog.LogError("OnLoginGateChatResponse responseStub = null");
            }
            else
            {
                LSLog.LogError("onChatMessageResponse responseStub = null");
            }
        }

        /// <summary>
        /// 进入一个语音频道（注意和聊天频道无关）
        /// </summary>
        /// <param name="roomID"></param>
        /// <param name="needResetMic"></param>
        public static void CreateRoom(string roomID, bool needResetMic = false)
        {
            // The flag is stored statically before joining, so the OnJoinVoiceRoomOK call that
            // follows a successful join can read it and clear it.
            ChatModel.needResetMic = needResetMic;
            JoinRoom(roomID);
        }

        /// <summary>
        /// 加入别人创建的频道
        /// </summary>
        /// <param name="roomID"></param>
        public static void JoinRoom(string roomID)
        {
            // The room is joined at once only while the microphone or speaker is recorded as open.
            // Otherwise its id is kept, and a later OpenMic(true) or OpenSpeaker(true) sends the
            // join. A second call while both are off replaces the pending id.
            if (micState || speakerState)
            {
                Global.Messenger.Broadcast<string, object>(GMsgID.VoiceMsg, "Voice_JoinRoom", roomID);
            }
            else
            {
                // 记录需要加入的频道，等打开麦克风或扬声器时再加入
                m_destRealTimeRoomId = roomID;
            }
        }

        /// <summary>
        /// 退出一个语音频道(注意和聊天频道无关)
        /// </summary>
        public static void QuitVoiceRoom()
        {
            // Emptying the pending id stops a later OpenMic or OpenSpeaker from rejoining the room
            // that was just left.
            m_destRealTimeRoomId = "";
            Global.Messenger.Broadcast<string, object>(GMsgID.VoiceMsg, "Voice_QuitRoom", null);
        }

        /// <summary>
        /// 是否一个人，别人的状态可能不实时，那么语音界面可能显示什么都没有的情况，保险起见，先判断是否自己独人。
        /// </summary>
        /// <returns></returns>
        public static bool IsAlone()
        {
            // In the lobby, the answer comes from the lobby room model when a room exists and from
            // the match model otherwise. Outside the lobby, memberCountInBattle of 1 or less,
            // including 0, counts as alone.
            bool isAlone = false;
            if (JalreRia.WorldManager.Instance().IsInLobby())
            {
                if (lobbyRoomModel.GetHasRoom())
                {
                    isAlone = lobbyRoomModel.IsAlone();
                }
                else
                {
                    isAlone = matchModel.IsAlone();
                }
            }
            else
            {
                isAlone = memberCountInBattle <= 1;
            }
            return isAlone;
        }
        public static int memberCountInBattle;

        #region 麦克风
        /// <summary>
        /// 打开麦克风、关闭麦克风
        /// 打开时会把需要加入的语音房间自动加入
        /// </summary>
        /// <param name="open"></param>
        public void OpenMic(bool open)
        {
            // The pending room join is broadcast before the microphone setting. The pending id
            // stays in place until OnJoinVoiceRoomOK empties it.
            if (open && !string.IsNullOrEmpty(m_destRealTimeRoomId))
            {
                Global.Messenger.Broadcast<string, object>(GMsgID.VoiceMsg, "Voice_JoinRoom", m_destRealTimeRoomId);
            }

            // Does not change micState; the recorded state changes only through SetChangeMic.
            SetMic(open);
        }

        private void SetMic(bool open)
        {
            Global.Messenger.Broadcast<string, object>(GMsgID.VoiceMsg, "Voice_SetMic", open);
        }

        /// <summary>
        /// 仅设置麦克风打开关闭的状态
        /// </summary>
        /// <param name="open"></param>
        public void SetChangeMic(bool open)
        {
            // Only records the state, and nothing is broadcast. JoinRoom and ResetMicAndSpeaker
            // read it later.
            micState = open;
        }

        /// <summary>
        /// 打开和关闭扬声器
        /// </summary>
        /// <param name="open"></param>
        public void OpenSpeaker(bool open)
        {
            // Same join-then-set order as OpenMic, using the speaker message.
            if (open && !string.IsNullOrEmpty(m_destRealTimeRoomId))
            {
                Global.Messenger.Broadcast<string, object>(GMsgID.VoiceMsg, "Voice_JoinRoom", m_destRealTimeRoomId);
            }

            SetSpeaker(open);
        }

        private void SetSpeaker(bool open)
        {
            Global.Messenger.Broadcast<string, object>(GMsgID.VoiceMsg, "Voice_SetSpeaker", open);
        }

        /// <summary>
        /// 仅设置扬声器打开关闭的状态
        /// </summary>
        /// <param name="open"></param>
        public void SetChangeSpeaker(bool open)
        {
            // Records the speaker state only, like SetChangeMic.
            speakerState = open;
        }

        /// <summary>
        /// 写入麦克风、扬声器的实际状态
        /// </summary>
        public void ResetMicAndSpeaker()
        {
            // Re-sends the recorded states to the voice module, so what it applies matches
            // micState and speakerState.
            Global.Messenger.Broadcast<string, object>(GMsgID.VoiceMsg, "Voice_SetMic", micState);
            Global.Messenger.Broadcast<string, object>(GMsgID.VoiceMsg, "Voice_SetSpeaker", speakerState);
        }

        /// <summary>
        /// 获取麦克风的状态
        /// </summary>
        /// <returns></returns>
        public bool GetMicState()
        {
            return micState;
        }

        /// <summary>
        /// 获取扬声器的状态
        /// </summary>
        /// <returns></returns>
        public bool GetSpeakerState()
        {
            return speakerState;
        }

        public void OnJoinVoiceRoomOK()
        {
            // One-shot: after CreateRoom(id, true), the first successful join forces both recorded
            // states off, and ResetMicAndSpeaker then broadcasts them off. Later joins push the
            // recorded states unchanged.
            if (needResetMic)
            {
                // 主要为了在房间创建的时候强行设置成静音
                needResetMic = false;
                micState = false;
                speakerState = false;
            }
            m_destRealTimeRoomId = "";
            ResetMicAndSpeaker();
        }
        #endregion


        #region 录音
        public void StartRecord(eChatChannel channelID, long recevID)
        {
            // The channel enum is broadcast boxed as the message argument. recevID is not part of
            // the broadcast.
            Global.Messenger.Broadcast<string, object>(GMsgID.VoiceMsg, "Voice_StartRecord", channelID);
        }
        public void StopRecord()
        {
            // StopRecord and CancelRecord send the same voice message and differ only in its
            // argument: false here, true for cancel.
            Global.Messenger.Broadcast<string, object>(GMsgID.VoiceMsg, "Voice_StopRecord", false);
        }
        public void CancelRecord()
        {
            Global.Messenger.Broadcast<string, object>(GMsgID.VoiceMsg, "Voice_StopRecord", true);
        }
        public void PlayRecord(ChatMessageData data)
        {
            if (data != null)
            {
                // Playback is requested by voiceKey, and null data is ignored.
                Global.Messenger.Broadcast<string, object>(GMsgID.VoiceMsg, "Voice_PlayRecord", data.voiceKey);
            }
        }
        #endregion
        public override bool Initialize()
        {
            // The collections must exist before the Parse calls. ParseChannelData fills
            // m_ChatTblDataDic and m_ChatLastTime, and the two quick-message parsers read
            // chatDatas, which ParseChatData fills, so ParseChatData must come before them.
            allChatMessage = new Dictionary<eChatChannel, List<ChatMessageData>>();
            m_chatCustomList = new List<string>();
            m_chat3v3CustomList = new List<string>();
            chatDatas = new Dictionary<int, ChatData>();
            m_ChatTblDataDic = new Dictionary<int, ChatTblData>();
            m_ChatLastTime = new Dictionary<int, float>();
            m_listSimpleChatData = new List<ChatMessageData>();
            privateChatDatas = new Dictionary<long, ChatPrivatePlayerInfo>();
            m_curMessege = new ChatMessageData();
            ParseChannelData();
            ParseChatData();                // 聊天界面信息
            ParseQuickMsgCustom();
            Parse3v3QuickMsgCustom();
            ParseEmotionData();         // 表情配置解析  会覆盖客户端配置
            // Registers three handlers; Finalized removes the same three with the same generic
            // arguments.
            Global.Messenger.AddListener(GMsgID.Voice_JoinRoomOK, OnJoinVoiceRoomOK);
            Global.Messenger.AddListener<BattleLogic.CopyAndSceneType, bool>(DgMsgID.DgMsgID_Chat_ShowQuickChatUI, ShowQuickChatUI);
            Global.Messenger.AddListener(DgMsgID.DgMsgID_ChatModelReqExitRoom, RequestExitRoom);
            return true;
        }
        public override void Finalized()
        {
            Global.Messenger.RemoveListener(GMsgID.Voice_JoinRoomOK, OnJoinVoiceRoomOK);
            Global.Messenger.RemoveListener<BattleLogic.CopyAndSceneType, bool>(DgMsgID.DgMsgID_Chat_ShowQuickChatUI, ShowQuickChatUI);
            Global.Messenger.RemoveListener(DgMsgID.DgMsgID_ChatModelReqExitRoom, RequestExitRoom);
            base.Finalized();
        }

        public override void Clear()
        {
            // Resets the message stores, quick history, private conversations, current message,
            // voice cache and pending voice room. Table data, quick-chat lists, emotion data and
            // per-channel cooldown clocks are kept. Of the static send stamps, only
            // m_lastHelpMessegeTime returns to 0.
            allChatMessage.Clear();
            m_listSimpleChatData.Clear();
            privateChatDatas.Clear();
            m_curMessege = null;
            m_destRealTimeRoomId = "";
            m_voiceCacheDict.Clear();
            m_lastHelpMessegeTime = 0;
            base.Clear();
        }

        /// <summary>
        /// 是否是大表情
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool IsBigEmotion(string str)
        {
            // Exact key lookup: strings not registered as emotions are never big. A null str makes
            // ContainsKey throw ArgumentNullException.
            if (m_emotionInfoDict.ContainsKey(str))
            {
                return m_emotionInfoDict[str].type == eChatEmotionType.Big;
            }
            return false;
        }

        public string GetEmotionShowName(string sprName)
        {
            // An unknown sprite name gives an empty string.
            if (m_emotionInfoDict.ContainsKey(sprName))
            {
                return languagedata.AppendString(m_emotionInfoDict[sprName].name);
            }
            return "";
        }

        /// <summary>
        /// 获取私聊的数据信息
        /// </summary>
        /// <returns></returns>
        public List<ChatPrivatePlayerInfo> GetPrivateInfoList()
        {
            // Builds a new list on every call, in dictionary enumeration order, so changing it
            // does not touch privateChatDatas.
            List<ChatPrivatePlayerInfo> list = new List<ChatPrivatePlayerInfo>();
            foreach (var ite in privateChatDatas)
            {
                list.Add(ite.Value);
            }
            return list;
        }

        /// <summary>
        /// Returns null when no conversation exists for that user.
        /// </summary>
        public ChatPrivatePlayerInfo GetPrivateInfo(long userID)
        {
            if (privateChatDatas.ContainsKey(userID))
            {
                return privateChatDatas[userID];
            }
            return null;
        }

        /// <summary>
        /// 退出房间的时候清空房间数据
        /// </summary>
        public void ClearRoomMsgData()
        {
            // Leaves the voice room, empties the Room channel history and rebuilds the quick
            // history without entries whose iChannelId is 4 or 5. The field ends up pointing to a
            // new list, not the filtered original.
            QuitVoiceRoom();
            ClearChatMessageData(GameData.eChatChannel.Room);
            List<ChatMessageData> newList = new List<ChatMessageData>();
            for (int i = 0; i < m_listSimpleChatData.Count; i++)
            {
                if (m_listSimpleChatData[i].iChannelId != 4 && m_listSimpleChatData[i].iChannelId != 5)
                {
                    newList.Add(m_listSimpleChatData[i]);
                }
            }
            m_listSimpleChatData = newList;
        }

        public bool CheckCanSendHelp(bool showError = true)
        {
            // Window of 30 in TimeUtil.TimeStamp units. If the last help was sent at 1000, checks
            // fail while the timestamp is below 1030 and pass from 1030 on. The starting value 0
            // lets the first send through.
            if ((m_lastHelpMessegeTime + 30) > TimeUtil.TimeStamp)
            {
                if (showError)
                {
                    Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIErrorCtrl", PromptData.GetPrompt("HelpMessegeDesc"));
                }
                return false;
            }
            return true;
        }

        public bool CheckCanSendGuildHelp(bool showError = true)
        {
            // Same 30-unit window, using the guild-help stamp.
            if ((m_lastGuildHelpMessegeTime + 30) > TimeUtil.TimeStamp)
            {
                if (showError)
                {
                    Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIErrorCtrl", PromptData.GetPrompt("GuildHelpMessegeDesc"));
                }
                return false;
            }
            return true;
        }

        public bool CheckCanSendGuildInvite(bool showError = true)
        {
            // A 60-unit window for guild invites: a stamp of 1000 blocks until the timestamp
            // reaches 1060.
            if((m_lastGuildInviteMessageTime + 60) > TimeUtil.TimeStamp)
            {
                if(showError)
                {
                    Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIErrorCtrl", PromptData.GetPrompt("GuildInviteMessegeDesc"));
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 增加私聊聊天的私聊玩家记录
        /// </summary>
        /// <param name="chatmsg"></param>
        public void AddPrivateChatPlayer(ChatMessageData chatmsg)
        {
            // Creates the record from the message's sender. It skips our own messages and players
            // who already have a record, so the name and head from the first message stay and
            // later messages do not update them. The update broadcast fires only when a record is
            // added.
            if (playerData.m_nPlayerID == chatmsg.userId || privateChatDatas.ContainsKey(chatmsg.userId))
                return;

            ChatPrivatePlayerInfo playerInfo = new ChatPrivatePlayerInfo();
            playerInfo.userId = chatmsg.userId;
            playerInfo.name = chatmsg.sNickName;
            playerInfo.headId = chatmsg.iHead;
            playerInfo.headIconId = chatmsg.headIconId;
            privateChatDatas.Add(chatmsg.userId, playerInfo);
            Global.Messenger.Broadcast(DgMsgID.DgMsgID_Chat_UpdatePrivatePlayer);
        }

        /// <summary>
        /// 添加一条私聊记录
        /// </summary>
        /// <param name="user_id"></param>
        /// <param name="chatmsg"></param>
        public void AddPrivateChatMsg(long user_id, ChatMessageData chatmsg)
        {
            // m_curMessege is set before the record lookup. AddPrivateChatPlayer creates records
            // keyed by the sender, so for incoming messages user_id is the sender and is present.
            // For our own message, a record for the recipient must already exist, or the indexer
            // throws KeyNotFoundException.
            m_curMessege = chatmsg;
            AddPrivateChatPlayer(chatmsg);
            ChatPrivatePlayerInfo playerInfo = privateChatDatas[user_id];
            playerInfo.Add(chatmsg);
            Global.Messenger.Broadcast<ChatPrivatePlayerInfo>(DgMsgID.DgMsgID_Chat_AddPrivateMsg, playerInfo);
        }

        /// <summary>
        /// 加入系统消息
        /// </summary>
        /// <param name="msg"></param>
        public void AddSystemMsg(string msg)
        {
            ChatMessageData data = new ChatMessageData();
            data.isSystem = true;
            data.sNickName = "";
            // Goes through the full AddChatMessageData path with channel id 10 and the default
            // userId, so it gets the same blacklist check, storage, trim and broadcast as any
            // other message.
            data.iChannelId = 10;
            data.sChatMsg = msg;
            AddChatMessageData(data);
        }

        /// <summary>
        /// 解析聊天channel信息
        /// 所谓的Channle信息就是：聊天频道表
        /// </summary>
        public void ParseChannelData()
        {
            // Each row of the chat table becomes a ChatTblData keyed by channel id; a repeated id
            // overwrites the earlier row. Every table channel also gets a cooldown clock of 0, and
            // CheckCanSend needs both entries because it reads them with the indexer.
            Dictionary<int, StrucCTblChat>.Enumerator ite = tablemgr.Instance.g_oTblChat.m_hTblChat.GetEnumerator();
            while (ite.MoveNext())
            {
                ChatTblData data = new ChatTblData();
                data.iChannelId = ite.Current.Value.m_nChannelID;
                data.sDesc = ite.Current.Value.m_strDesc;
                data.iMaxChar = ite.Current.Value.m_nMaxChar;
                data.iCD = ite.Current.Value.m_nCD;
                m_ChatTblDataDic[data.iChannelId] = data;
                m_ChatLastTime[data.iChannelId] = 0;
            }
        }

        /// <summary>
        /// 解析快捷聊天配置
        /// </summary>
        public void ParseChatData()
        {
            // Cleared first so parsing can be repeated. Add throws ArgumentException if two table
            // rows produce the same ChatData.type.
            chatDatas.Clear();
            Dictionary<int, List<StrucCTblChatQuickMsg>>.Enumerator ite = tablemgr.Instance.g_oTblChatQuickMsg.m_hTblChatQuickMsg.GetEnumerator();
            while (ite.MoveNext())
            {
                ChatData data = new ChatData(ite.Current.Value);
                chatDatas.Add(data.type, data);
            }
        }

        public eChatChannel IntConvertToChannel(int i)
        {
            // Only values declared in the enum pass; any other integer maps to None, which has no
            // entry in AllChannelsName.
            if (Enum.IsDefined(typeof(eChatChannel), i))
            {
                return (eChatChannel)Enum.ToObject(typeof(eChatChannel), i);
            }
            else
            {
                return eChatChannel.None;
            }
        }

        /// <summary>
        /// 聊天输入都玩家
        /// user_id客户端不需要传
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="channel_id"></param>
        /// <param name="user_id"></param>
        public bool SendChatMessage(string msg, int channel_id, long user_id = 0, int chat_type = 0, string voiceID = "")
        {
            // Returns true once the request is dispatched; the server's answer arrives later in
            // onChatMessageResponse. The cooldown is not stamped here. It restarts when our own
            // message comes back through AddChatData or AddChatMessageData.
            if (CheckCanSend(channel_id, msg, chat_type))
            {
                // CheckCanSend may already have shown a cooldown or length prompt and returned
                // false before this point. An id that is undefined or has no recorded name is
                // logged, and the call returns false.
                eChatChannel channel = IntConvertToChannel(channel_id);
                string channelStr;
                if (ModelLayer.Instance.chatModel.AllChannelsName.TryGetValue(channel, out channelStr))
                {
                    protocol.C2SChatMessageRequest request1 = new protocol.C2SChatMessageRequest();
                    request1.channel = channelStr;
                    request1.chat_message = msg;
                    request1.user_id = user_id;
                    request1.type = chat_type;
                    // When the player is in a lobby room, that room's id travels with the message
                    // so receivers can act on it.
                    if (ModelLayer.Instance.lobbyRoomModel.GetMySelfRoom() != null)
                    {
                        protocol.LobbyRoomUnitInfo roomInfo = new protocol.LobbyRoomUnitInfo();
                        roomInfo.room_id = ModelLayer.Instance.lobbyRoomModel.GetMySelfRoom().lRoomId;
                        request1.lobby_room_info = roomInfo;
                    }

                    ((protocol.C2SChatService)RpcNet.stubChat).ChatMessage(RpcNet.Instance.SetCallBack(onChatMessageResponse), request1, null);
                    return true;
                }
                else
                {
                    LSLog.LogError("not found channelStr  channel_id = " + channel_id);
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取3v3预设快捷聊天数量
        /// </summary>
        /// <returns></returns>
        public int Get3v3DefaultCustomCount()
        {
            // Returns 0 when the chat table has no Mob3V3 preset.
            ChatData data = GetQuickDefaultData(ChatQuickMsgDefaultType.Mob3V3);
            if (data == null)
                return 0;
            return data.msgList.Count;
        }

        /// <summary>
        /// 解析3v3快捷聊天
        /// </summary>
        public void Parse3v3QuickMsgCustom()
        {
            m_chat3v3CustomList.Clear();
            ChatData data = GetQuickDefaultData(ChatQuickMsgDefaultType.Mob3V3);
            if (data == null)
                return;
            // One entry per default slot, with the PlayerPrefs key formed from QuickMsg3v3_PrefsID
            // and the slot index. After parsing, the list length equals the default count.
            for (int i = 0; i < data.msgList.Count; i++)
            {
                ChatData.QuickMsg qm = data.msgList[i];
                string key = string.Format(GlobleDefine.QuickMsg3v3_PrefsID, i);
                if (PlayerPrefs.HasKey(key))
                {
                    // 获取修改过的
                    m_chat3v3CustomList.Add(PlayerPrefs.GetString(key));
                }
                else
                {
                    // 获取默认配置的值
                    m_chat3v3CustomList.Add(qm.msg);
                }
            }
        }

        /// <summary>
        /// 还原3v3快捷聊天
        /// </summary>
        public void Restore3v3QuickMsgCustom()
        {
            // Deletes saved overrides only for indexes below the default count, then reparses, so
            // every slot returns to its table default.
            for (int i = 0; i < Get3v3DefaultCustomCount(); ++i)
            {
                string key = string.Format(GlobleDefine.QuickMsg3v3_PrefsID, i);
                if (PlayerPrefs.HasKey(key))
                {
                    PlayerPrefs.DeleteKey(key);
                }
            }
            Parse3v3QuickMsgCustom();
        }

        /// <summary>
        /// 配置表情数据到客户端使用，解析出来的数据会覆盖客户端自带的表情配置
        /// </summary>
        public void ParseEmotionData()
        {
            foreach (var emotion in tablemgr.Instance.g_oTblChatEmotion.m_hTblChatEmotion.Values)
            {
                // The first row for a sprite name wins. Later rows with the same name are logged
                // with their emotion id and skipped.
                if (!m_emotionInfoDict.ContainsKey(emotion.m_strSpriteName))
                {
                    m_emotionInfoDict.Add(emotion.m_strSpriteName, new eChatEmotionData(emotion));
                }
                else
                {
                    Debug.LogError("配置了相同的表情 id=" + emotion.m_nEmotionID);
                }
            }
        }

        public List<string> Get3v3QuickCustom()
        {
            // Returns the live list, so null or empty slots are included; Get3v3QuickCustomTrim
            // filters them out.
            return m_chat3v3CustomList;
        }

        /// <summary>
        /// 获得3v3聊天的消息列表
        /// </summary>
        /// <returns></returns>
        public List<string> Get3v3QuickCustomTrim()
        {
            List<string> result = new List<string>();

            // Builds a new list without null or empty slots, keeping the order: ["a","","b"] gives
            // ["a","b"].
            for (int i = 0; i < m_chat3v3CustomList.Count; ++i)
            {
                string msg = m_chat3v3CustomList[i];
                if (!string.IsNullOrEmpty(msg))
                {
                    result.Add(msg);
                }
            }
            return result;
        }

        public void Set3v3QuickMsgCustom(int index, string msg)
        {
            // The override is written to PlayerPrefs under the slot's key, and then the in-memory
            // list is updated.
            string key = string.Format(GlobleDefine.QuickMsg3v3_PrefsID, index);
            PlayerPrefs.SetString(key, msg);
            Set3v3QuickMsgCustomLocal(index, msg);
        }

        /// <summary>
        /// 设置自定义的聊天信息
        /// </summary>
        /// <param name="index"></param>
        /// <param name="msg"></param>
        private void Set3v3QuickMsgCustomLocal(int index, string msg)
        {
            if (m_chat3v3CustomList == null || index < 0)
                return;
            // An index inside the list replaces that slot; any larger index appends at the end.
            // With 5 entries, index 7 lands at position 5 in memory while PlayerPrefs stores it
            // under key 7. Parse3v3QuickMsgCustom reads only keys below the default count.
            if (index < m_chat3v3CustomList.Count)
            {
                m_chat3v3CustomList[index] = msg;
            }
            else
            {
                m_chat3v3CustomList.Add(msg);
            }
        }

        public void Set3v3QuickMsgCustom(Dictionary<int, string> setList)
        {
            // Applies each pair in dictionary enumeration order, writing each to PlayerPrefs and
            // to the list.
            var ite = setList.GetEnumerator();
            while (ite.MoveNext())
            {
                var cur = ite.Current;
                Set3v3QuickMsgCustom(cur.Key, cur.Value);
            }
        }


        /// <summary>
        /// 获取大乱斗预设快捷聊天数量
        /// </summary>
        /// <returns></returns>
        private int GetDefaultCustomCount()
        {
            // Number of default DoublePerson messages, or 0 when the table has none.
            ChatData data = GetQuickDefaultData(ChatQuickMsgDefaultType.DoublePerson);
            if (data == null)
                return 0;
            return data.msgList.Count;
        }

        /// <summary>
        /// 获取玩家自定义配置
        /// </summary>
        public void ParseQuickMsgCustom()
        {
            m_chatCustomList.Clear();
            // Same slot-by-slot merge as the 3v3 parser, but using the DoublePerson preset and the
            // QuickMsg_PrefsID key pattern.
            ChatData data = GetQuickDefaultData(ChatQuickMsgDefaultType.DoublePerson);
            if (data == null)
                return;
            for (int i = 0; i < data.msgList.Count; i++)
            {
                ChatData.QuickMsg qm = data.msgList[i];
                string key = string.Format(GlobleDefine.QuickMsg_PrefsID, i);
                if (PlayerPrefs.HasKey(key))
                {
                    // 获取修改过的
                    m_chatCustomList.Add(PlayerPrefs.GetString(key));
                }
                else
                {
                    // 获取默认配置的值
                    m_chatCustomList.Add(qm.msg);
                }
            }
        }

        public void RestoreQuickMsgCustom()
        {
            // Deletes overrides for the DoublePerson default slots, then reparses back to the
            // defaults.
            for (int i = 0; i < GetDefaultCustomCount(); ++i)
            {
                string key = string.Format(GlobleDefine.QuickMsg_PrefsID, i);
                if (PlayerPrefs.HasKey(key))
                {
                    PlayerPrefs.DeleteKey(key);
                }
            }
            ParseQuickMsgCustom();
        }

        public List<string> GetQuickCustom()
        {
            // Returns the live list, including empty slots.
            return m_chatCustomList;
        }

        /// <summary>
        /// 大乱斗的获得自定义快捷聊天
        /// </summary>
        /// <returns></returns>
        public List<string> GetQuickCustomTrim()
        {
            List<string> result = new List<string>();
            // New list with null and empty slots dropped, order kept.
            for (int i = 0; i < m_chatCustomList.Count; ++i)
            {
                string msg = m_chatCustomList[i];
                if (string.IsNullOrEmpty(msg))
                {
                    continue;
                }
                result.Add(msg);
            }
            return result;
        }

        private void SetQuickMsgCustom(int index, string msg)
        {
            string key = string.Format(GlobleDefine.QuickMsg_PrefsID, index);
            PlayerPrefs.SetString(key, msg);
            SetQuickMsgCustomLocal(index, msg);
        }

        private void SetQuickMsgCustomLocal(int index, string msg)
        {
            // Same replace-or-append rule as Set3v3QuickMsgCustomLocal.
            if (m_chatCustomList == null || index < 0)
                return;
            if (index < m_chatCustomList.Count)
            {
                m_chatCustomList[index] = msg;
            }
            else
            {
                m_chatCustomList.Add(msg);
            }
        }

        public void SetQuickMsgCustom(Dictionary<int, string> setList)
        {
            // Each pair is written to PlayerPrefs and to the in-memory list.
            var ite = setList.GetEnumerator();
            while (ite.MoveNext())
            {
                var cur = ite.Current;
                SetQuickMsgCustom(cur.Key, cur.Value);
            }
        }
        /// <summary>
        /// 获取默认的快捷聊天
        /// </summary>
        /// <returns></returns>
        public List<ChatData.QuickMsg> GetQuickMessageDefault(ChatQuickMsgDefaultType type)
        {
            // Missing data gives a fresh empty list. Otherwise the table's own msgList is
            // returned, so changing it changes the parsed data.
            ChatData data = GetQuickDefaultData(type);
            if (data == null)
            {
                return new List<ChatData.QuickMsg>();
            }
            return data.msgList;
        }

        /// <summary>
        /// 获取chat中某个type的信息
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public ChatData GetQuickDefaultData(ChatQuickMsgDefaultType type)
        {
            return GetChatData((int)type);
        }

        /// <summary>
        /// 根据类型获得数据
        /// </summary>
        /// <param name="chatType"></param>
        /// <returns></returns>
        public ChatData GetChatData(int chatType)
        {
            // Returns null when the chat table has no entry for that type.
            if (chatDatas.ContainsKey(chatType))
            {
                return chatDatas[chatType];
            }
            return null;
        }

        public bool HasChatData(int type)
        {
            return chatDatas.ContainsKey(type);
        }

        /// <summary>
        /// ChatSimpleType and ChatQuickMsgDefaultType values share the same chatDatas key space
        /// through their integer casts.
        /// </summary>
        public ChatData GetChatData(ChatSimpleType type)
        {
            return GetChatData((int)type);
        }

        /// <summary>
        /// 是否可以在输入框发送
        /// </summary>
        /// <param name="channel_id"></param>
        /// <returns></returns>
        public bool CheckCanSend(int channel_id, string msg, int chatType)
        {
            // A positive chatType on World or Guild returns the help-window check directly,
            // skipping cooldown and length checks; on other channels it falls through to them. The
            // switch runs only for chatType of zero or below, and RecruitTeammate and GuildInvite
            // return their own window checks there.
            if(chatType > 0)
            {
                // 队伍发送者
                if (channel_id == (int)eChatChannel.World)
                    return CheckCanSendHelp(true);
                else if (channel_id == (int)eChatChannel.Guild)
                    return CheckCanSendGuildHelp(true);
            }
            else
            {
                switch (chatType)
                {
                    case ChatMessageType.RecruitTeammate:
                        return CheckCanSendHelp(true);
                    case ChatMessageType.GuildInvite:
                        return CheckCanSendGuildInvite(true);
                    case ChatMessageType.Voice:
                        break;
                }
            }
            // Voice messages skip both the cooldown and the length check.
            if (chatType == ChatMessageType.Voice)      //语音发送后不能直接检测发送时间
                return true;
            // channel_id must be in the chat table, or the indexer throws KeyNotFoundException.
            // Unity's Time.time counts seconds since startup. Example: iCD 5 and a last stamp of
            // 10.0 at time 13.2 give 3.2 < 5, so the send is blocked; at 15.0 it passes. With the
            // starting stamp 0, sends stay blocked until Time.time reaches iCD.
            ChatTblData tblData = m_ChatTblDataDic[channel_id];
            // 发言CD时间检查
            if (UnityEngine.Time.time - m_ChatLastTime[channel_id] < tblData.iCD)
            {
                Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIErrorCtrl", PromptData.GetPrompt("ChatMsgTimeError"));
                return false;
            }

            // 判断字符长度
            int nLength = GetStringLength(msg);
            // Length is counted by GetStringLength. The prompt is formatted with the limit, half
            // the limit (integer division, so 61 gives 30) and the actual length.
            if (nLength > tblData.iMaxChar)
            {
                Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIErrorCtrl", string.Format(PromptData.GetPrompt("ChatMsgLengthError"), tblData.iMaxChar, tblData.iMaxChar / 2, nLength));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 更新发言时间
        /// </summary>
        /// <param name="channel_id"></param>
        public void SetSendTime(int channel_id, int chatType)
        {
            // Matches CheckCanSend's branches: a positive type on World or Guild stamps the
            // matching help clock, and GuildInvite stamps the invite clock. Every call then stamps
            // the per-channel clock.
            if (chatType > 0)
            {
                if (channel_id == (int)eChatChannel.World)
                    m_lastHelpMessegeTime = TimeUtil.TimeStamp;
                else if (channel_id == (int)eChatChannel.Guild)
                    m_lastGuildHelpMessegeTime = TimeUtil.TimeStamp;
            }
            else
            {
                switch (chatType)
                {
                    case ChatMessageType.GuildInvite:
                        m_lastGuildInviteMessageTime = TimeUtil.TimeStamp;
                        break;
                }
            }
            // Setting through the indexer adds the key when it is missing, so this works even for
            // channels that are not in the table.
            m_ChatLastTime[channel_id] = UnityEngine.Time.time;
        }

        /// <summary>
        /// 获取字符长度
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public int GetStringLength(string str)
        {
            // Counts UTF-16 code units, so a character outside the basic plane counts as 2. A null
            // string throws.
            return str.Length;
        }

        /// <summary>
        /// 聊天求助点击
        /// </summary>
        /// <param name="uiData"></param>
        public bool OnHelpMsgClick(UIChatMessageData uiData)
        {
            // The entry must belong to another player and carry message data. matchmaking_id and
            // addGuildId must already have been filled by GetHelpMsg for this uiData.
            if (uiData == null || uiData.itsMe || uiData.data == null)
            {
                return false;
            }
            ChatMessageData data = uiData.data;
            // 不是组队状态下都可以点击

            if (!ModelLayer.Instance.matchModuleModel.IsAlone())
            {
                // A player who is not alone in the match module gets the HaveATeam prompt, and
                // nothing is sent.
                Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIErrorCtrl", PromptData.GetPrompt("HaveATeam"));
                return false;
            }

            if (data.iChatType > 0)
            {
                // The match type comes from matchData using the id that GetHelpMsg parsed. Type 4
                // joins the message's lobby room directly and expects lobby_room_info to be set.
                // Types 9 and 10 query the room first. Type 3 replies to the invite without a room
                // id. Any other type replies with the room id when the message carries one.
                int type = matchData.GetTypeByMatchId(uiData.matchmaking_id);
                // 招募队员
                if (type == 4)
                {
                    protocol.C2SLobbyJoinLobbyRoomRequest request = new protocol.C2SLobbyJoinLobbyRoomRequest();
                    request.room_id = data.lobby_room_info.room_id;
                    request.matchmaking_id = uiData.matchmaking_id;
                    ((protocol.C2SLobbyService)RpcNet.stubLobby).JoinLobbyRoom(RpcNet.Instance.SetCallBack(ResJoinLobbyRoom), request, null);
                }
                else if (type == 9 || type == 10)
                {
                    // Queries the room's lock state before joining; see
                    // ResCheckFreeFightRoomState.
                    CheckFreeFightRoomState(data.lobby_room_info.room_id);
                }
                // 邀请预约
                else if (type == 3)
                {
                    // 邀请
                    protocol.C2SLobbyReplyInviteRequest request = new protocol.C2SLobbyReplyInviteRequest();
                    // Accepting the invite names the message sender as inviter, together with the
                    // parsed matchmaking id.
                    request.agree = true;
                    request.inviter_user_id = data.userId;
                    request.matchmaking_id = uiData.matchmaking_id;
                    ((protocol.C2SLobbyService)RpcNet.stubLobby).ReplyInvite(RpcNet.Instance.SetCallBack(ResAgreeInvite), request, null);
                }
                else
                {
                    protocol.C2SLobbyReplyInviteRequest request = new protocol.C2SLobbyReplyInviteRequest();
                    request.agree = true;
                    request.inviter_user_id = data.userId;
                    request.matchmaking_id = uiData.matchmaking_id;
                    if (data.lobby_room_info != null)
                        request.room_id = data.lobby_room_info.room_id;
                    ((protocol.C2SLobbyService)RpcNet.stubLobby).ReplyInvite(RpcNet.Instance.SetCallBack(ResAgreeInvite), request, null);
                }
            }
            else if (data.iChatType == ChatMessageType.GuildInvite)
            {
                //申请公会处理
                protocol.C2SGuildApplyGuildRequest request = new protocol.C2SGuildApplyGuildRequest();
                // Uses the guild id that GetHelpMsg parsed from the message text, with op_type 1
                // sent as given.
                request.guild_id = uiData.addGuildId;
                request.op_type = 1;
                ((protocol.C2SGuildService)RpcNet.stubGuild).ApplyGuild(RpcNet.Instance.SetCallBack(OnResApplyGuild), request, null);
            }
            // Returns true even when no branch sent anything, for example a chat type of zero or
            // below that is not GuildInvite. Request results arrive later in the callbacks.
            return true;
        }

        private void CheckFreeFightRoomState(long roomID)
        {
            // Shows the waiting indicator, which the response handler hides before any other check
            // on every path.
            Global.Messenger.Broadcast(DgMsgID.DgMsgID_ReqDelayProxy, "UICircleCtrl");
            protocol.C2SLobbyGetRoomInfoRequest request = new protocol.C2SLobbyGetRoomInfoRequest();
            request.room_id = roomID;
            request.room_type = 2;
            ((protocol.C2SLobbyService)RpcNet.stubLobby).GetRoomInfo(RpcNet.Instance.SetCallBack(ResCheckFreeFightRoomState), request, null);
        }

        private void ResCheckFreeFightRoomState(ProtoBuf.IExtensible request, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            // Hidden first, so error, null and success paths all leave the indicator closed.
            Global.Messenger.Broadcast(DgMsgID.DgMsgID_ResDelayProxy, "UICircleCtrl");
            if (errorStub != null)
            {
                protocol.Error err = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIErrorCtrl", err.code);
                LSLog.LogError("ResCheckFreeFightRoomState Error Code : " + err.code);
                return;
            }
            if(responseStub == null)
            {
                LSLog.LogError("ResCheckFreeFightRoomState responseStub == null");
                return;
            }

            C2SLobbyGetRoomInfoResponse response = (C2SLobbyGetRoomInfoResponse)responseStub;
            // Only the first room returned is used. A locked room opens the password UI with its
            // converted info; an unlocked one is joined with the room's own match id and password.
            if (response.info.info.Count > 0)
            {
                protocol.LobbyRoomUnitInfo info = response.info.info[0];
                if (info.is_locked != 0)
                {
                    // 房间被锁密码
                    Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIJoinLockedRoomCtrl", lobbyRoomModel.GetRoomInfoByServerInfo(info));
                }
                else
                {
                    protocol.C2SLobbyJoinLobbyRoomRequest joinRequest = new protocol.C2SLobbyJoinLobbyRoomRequest();
                    joinRequest.room_id = info.room_id;
                    joinRequest.matchmaking_id = info.match_id;
                    joinRequest.password = info.password;
                    ((protocol.C2SLobbyService)RpcNet.stubLobby).JoinLobbyRoom(RpcNet.Instance.SetCallBack(ResJoinLobbyRoom), joinRequest, null);
                }
            }
            else
            {
                // An empty room list shows error code 3502 through UIErrorCtrl.
                Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIErrorCtrl", 3502);
            }
        }

        private void ResJoinLobbyRoom(ProtoBuf.IExtensible request, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            // Only errors are shown; a successful join produces no action here.
            if (errorStub != null)
            {
                protocol.Error err = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIErrorCtrl", err.code);
                return;
            }
            if (responseStub == null)
            {
                LSLog.LogError("ResJoinLobbyRoom responseStub == null");
            }
        }

        public string GetHelpMsg(UIChatMessageData data, bool isChatBar=false, bool isUGUI = false)
        {
            // Builds the display string for help, guild-invite and recruit messages. As side
            // effects it fills the uiData fields that OnHelpMsgClick reads later: isHelpMsg,
            // matchmaking_id, addGuildId and msgPure. Other chat types and malformed text return
            // an empty string.
            string str = "";
            ChatMessageData msgData = data.data;
            if (msgData.iChatType > 0)
            {
                data.isHelpMsg = true;
                // Positive types use "matchId|desc[|extra]". Example: "1203|need healer" gives
                // matchmaking_id 1203 and desc "need healer". Fewer than two parts, or a
                // non-numeric id, returns "", but isHelpMsg has already been set to true.
                string[] sArr = msgData.sChatMsg.Split('|');
                if (sArr.Length < 2)
                {
                    return "";
                }

                // 解析匹配Id
                if (!int.TryParse(sArr[0], out data.matchmaking_id))
                {
                    return "";
                }
                // The chat type doubles as the copy id. It selects the copy group, that group's
                // type, the copy info and the battle title.
                int copyGroup = dirInfo.GetCopyGroupId(msgData.iChatType);
                int groupType = dirInfo.GetGrounpType(copyGroup);

                sCopyInfo temp;
                dirInfo.GetAllCopyInfo(copyGroup, msgData.iChatType, out temp);

                var curInfo = dirInfo.GetBattleTitleInfo(msgData.iChatType);
                string copyTitle = "";
                string copyTypeName = "";
                bool isNormalChatData = true;
                // The group type picks the title and type-name prompt. Anything not listed uses
                // the copy name with the team-battle type name.
                switch (groupType)
                {
                    case 8:
                        copyTitle = curInfo.strCopyName;
                        copyTypeName = PromptData.GetPrompt("EliteMsgCopyType");
                        break;
                    case 13:
                        copyTitle = curInfo.strCopyName;
                        copyTypeName = PromptData.GetPrompt("NightmareMsgCopyType");
                        break;
                    case 14:
                        copyTitle = curInfo.strCopyName;
                        copyTypeName = PromptData.GetPrompt("GuildMsgCopyType");
                        break;
                    case 15:
                    case 16:
                        // For groups 15 and 16, the title is left empty when the copy id equals
                        // MatchModuleModel.emptyRoomID; the type name comes from a language key.
                        if (curInfo.nCopyID != MatchModuleModel.emptyRoomID)
                        {
                            copyTitle = curInfo.strCopyName;
                        }
                        copyTypeName = GameData.DataExtension.GetLanguageStr("key_itemsource_16_name");
                        break;
                    case 4:
                        {
                            // Group 4 depends on the copy info from GetAllCopyInfo. When it is
                            // null, the title and type name stay empty and the normal format below
                            // is still used.
                            if(temp != null)
                            {
                                if(temp.copyAndSceneType == (int)BattleLogic.CopyAndSceneType.MoBaBattle3v3)
                                {
                                    copyTitle = curInfo.strCopyName;
                                    // 3v3 takes the third segment as its type name only when the
                                    // text has exactly three parts, so "7|hi|X" gives type name
                                    // "X".
                                    string[] s = msgData.sChatMsg.Split('|');
                                    if(s.Length == 3)
                                    {
                                        copyTypeName = s[2];
                                    }
                                }
                                else if(temp.copyAndSceneType == (int)BattleLogic.CopyAndSceneType.FreeFight)
                                {
                                    // The FreeFight variants use sArr[2] as a format argument, so
                                    // their text needs at least three parts, or the index throws
                                    // IndexOutOfRangeException. They switch off the normal format
                                    // below.
                                    isNormalChatData = false;
                                    str = string.Format(GameData.DataExtension.GetLanguageStr("key_FreeFight_WorldHelpMsg"), sArr[2]);
                                }
                                else if(temp.copyAndSceneType == (int)BattleLogic.CopyAndSceneType.FreeFight22)
                                {
                                    isNormalChatData = false;
                                    str = string.Format(GameData.DataExtension.GetLanguageStr("key_FreeFight_WorldHelpMs2v2"), sArr[2]);
                                }

                                if (!isNormalChatData)
                                {
                                    // The prompt key is built from a base, "_main" for the chat
                                    // bar and "_UGUI" for UGUI views. Both flags together give
                                    // "ChatHelpMsgFormat_FF_main_UGUI".
                                    string key = "";
                                    if (isChatBar)
                                        key = "ChatHelpMsgFormat_FF_main";
                                    else
                                        key = "ChatHelpMsgFormat_FF";
                                    if(isUGUI)
                                    {
                                        key += "_UGUI";
                                    }
                                    str = languagedata.FormatLabel(GameData.PromptData.GetPrompt(key), str);
                                }
                            }

                        }
                        break;
                    default:
                        copyTitle = curInfo.strCopyName;
                        copyTypeName = PromptData.GetPrompt("TeamBattleMsgCopyType");
                        break;
                }

                if(isNormalChatData)
                {
                    copyTitle = languagedata.GetLanguageText(copyTitle);
                    string copyTypeInfo = languagedata.FormatLabel(GameData.PromptData.GetPrompt("ChatHelpMsgCopyType"), copyTitle, copyTypeName);
                    string name = PromptData.GetPrompt("ClickEnterTeam");
                    // An empty description falls back to the GuildInviteDefautDes prompt; either
                    // way it is prefixed with the ChatMessegeText prompt.
                    string desc = sArr[1];
                    if (!string.IsNullOrEmpty(desc))
                    {
                        desc = languagedata.AppendString(PromptData.GetPrompt("ChatMessegeText"), desc);
                    }
                    else
                    {
                        desc = languagedata.AppendString(PromptData.GetPrompt("ChatMessegeText"), PromptData.GetPrompt("GuildInviteDefautDes"));
                    }

                    // msgPure is the three parts joined without the format prompt, while str wraps
                    // the same parts in the selected format.
                    data.msgPure = languagedata.AppendString(name, copyTypeInfo, desc);

                    string key1 = "";
                    if (isChatBar)
                        key1 = "ChatHelpMsgFormat_main";
                    else
                        key1 = "ChatHelpMsgFormat";
                    if(isUGUI)
                    {
                        key1 += "_UGUI";
                    }
                    // Same key suffix rules as the FreeFight branch, for example
                    // "ChatHelpMsgFormat_main_UGUI".
                    str = languagedata.FormatLabel(GameData.PromptData.GetPrompt(key1), name, copyTypeInfo, desc);
                }
            }
            else if (msgData.iChatType == ChatMessageType.GuildInvite)
            {
                data.isHelpMsg = true;
                // The split is capped at three parts, so the description may itself contain '|':
                // "88|Wolves|join|now" gives ["88","Wolves","join|now"]. Any other part count
                // returns "" with isHelpMsg already true.
                string[] sArr = msgData.sChatMsg.Split(new char[] { '|' }, 3);
                if (sArr.Length == 3)
                {
                    string descStr = sArr[2];
                    if (string.IsNullOrEmpty(descStr))
                    {
                        descStr = languagedata.AppendString(PromptData.GetPrompt("ChatMessegeText"), PromptData.GetPrompt("GuildInviteDefautDes"));
                    }
                    else
                    {
                        descStr = languagedata.AppendString(PromptData.GetPrompt("ChatMessegeText"), descStr);
                    }

                    // The description is built before the guild id is checked; a non-numeric id
                    // still returns "".
                    if (!long.TryParse(sArr[0], out data.addGuildId))
                    {
                        return "";
                    }

                    string strGuild = "";
                    // Guild invites pick only the chat-bar "_main" variant; isUGUI does not change
                    // the key here.
                    if(isChatBar)
                    {
                        strGuild = "GuildInviteMsgFormat_main";
                    }else
                    {
                        strGuild = "GuildInviteMsgFormat";
                    }
                    string name1 = languagedata.FormatLabel(GameData.PromptData.GetPrompt("GuildInviteMsg"), sArr[1]);
                    string name2 = PromptData.GetPrompt("ClickEnterGuild");

                    data.msgPure = languagedata.AppendString(name1, name2, descStr);
                    str = languagedata.FormatLabel(GameData.PromptData.GetPrompt(strGuild), name1, name2, descStr);
                }
            }
            else if (msgData.iChatType == ChatMessageType.RecruitTeammate)
            {
                data.isHelpMsg = true;
                string nameStr = PromptData.GetPrompt("ClickEnterTeam");
                // Recruit messages are the ClickEnterTeam prompt joined directly to the raw text.
                // No id is parsed, and msgPure is not set.
                str = nameStr + msgData.sChatMsg;
            }
            return str;
        }

        private void ResAgreeInvite(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error err = (protocol.Error)errorStub;
                string strMsg = string.Empty;
                // The error text comes from the error table by code. A code with no row shows
                // NotConfigErrorCode formatted with the code. Success produces no action.
                StrucCTblError errorShow = tablemgr.Instance.g_oTblError.Get(err.code);
                if (errorShow == null)
                {
                    strMsg = string.Format(PromptData.GetPrompt("NotConfigErrorCode"), err.code);
                }
                else
                {
                    strMsg = (GameData.DataLayer.Instance.languageData).GetLanguageText(errorShow.m_strDescribe);
                }
                Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UGUI_Prompt_TipsCtrl", strMsg);
                return;
            }
            
        }

        private void OnResApplyGuild(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error err = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIErrorCtrl", err.code);
                LSLog.LogError("OnResApplyGuild:" + err.code.ToString() + ":" + err.info);
                return;
            }
            if (responseStub == null)
            {
                LSLog.LogError("C2SGuildApplyGuildResponse responseStub==null");
                return;
            }
            protocol.C2SGuildApplyGuildResponse response = null;

            try
            {
                // A response of another type logs the cast exception's message and stops before
                // any broadcast.
                response = (protocol.C2SGuildApplyGuildResponse)responseStub;
            }
            catch (System.Exception e)
            {
                LSLog.LogError(e.Message);
                return;
            }
            // On success, the returned apply list is broadcast first, then the WaitForHandle
            // prompt.
            Global.Messenger.Broadcast(DgMsgID.DgMsgID_Guild_ApplyList_Up, response.apply_list);
            Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIErrorCtrl", PromptData.GetPrompt("WaitForHandle"));
        }
        protected void ShowQuickChatUI(BattleLogic.CopyAndSceneType gameType, bool show)
        {
            // Showing maps the game type to a channel and a quick-chat simple type. Types listed
            // without a mapping, and any type not listed, show nothing. FreeFight22 also sets
            // showChat to false. Hiding closes UIChatBattleCtrl through ResDelayProxy, whatever
            // the game type.
            if (show)
            {
                UIChatQuickBattleParam data = null;
                // 语音的  组队帮助
                switch (gameType)
                {
                    case BattleLogic.CopyAndSceneType.WorldBoss:
                    case BattleLogic.CopyAndSceneType.WorldBossEx:
                    case BattleLogic.CopyAndSceneType.GuildMarriage:
                        data = new UIChatQuickBattleParam();
                        data.channelType = eChatChannel.Guild;
                        data.chatSimpleType = ChatSimpleType.GuildTeam;
                        break;
                    case BattleLogic.CopyAndSceneType.EliteSecret:
                    case BattleLogic.CopyAndSceneType.NightmareSecret:
                        data = new UIChatQuickBattleParam();
                        data.channelType = eChatChannel.Lobby;
                        data.chatSimpleType = ChatSimpleType.SecretArea;
                        break;
                    case BattleLogic.CopyAndSceneType.SceneBattle:
                    case BattleLogic.CopyAndSceneType.EliteBattle:
                    case BattleLogic.CopyAndSceneType.NightmareBattle:
                        data = new UIChatQuickBattleParam();
                        // The three copy battles share the Room channel and differ only in their
                        // simple type.
                        if (gameType == BattleLogic.CopyAndSceneType.SceneBattle)
                        {
                            data.chatSimpleType = ChatSimpleType.WarCopy;
                        }
                        else if (gameType == BattleLogic.CopyAndSceneType.EliteBattle)
                        {
                            data.chatSimpleType = ChatSimpleType.Elimit;
                        }
                        else
                        {
                            data.chatSimpleType = ChatSimpleType.BadDream;
                        }
                        data.channelType = eChatChannel.Room;
                        break;
                    case BattleLogic.CopyAndSceneType.MoBaBattle3v3:
                        data = new UIChatQuickBattleParam();
                        data.chatSimpleType = ChatSimpleType.Moba3v3;
                        data.channelType = eChatChannel.Room;
                        break;
                    case BattleLogic.CopyAndSceneType.FreeFight22:
                        data = new UIChatQuickBattleParam();
                        data.chatSimpleType = ChatSimpleType.FreeFight;
                        data.channelType = eChatChannel.Room;
                        data.showChat = false;
                        break;
                    case BattleLogic.CopyAndSceneType.Battle1v1:
                    case BattleLogic.CopyAndSceneType.Battle2v2:
                    case BattleLogic.CopyAndSceneType.Battle3v3:
                    case BattleLogic.CopyAndSceneType.Battle5v5:
                    case BattleLogic.CopyAndSceneType.BattleTeam:
                    case BattleLogic.CopyAndSceneType.Trial:
                    case BattleLogic.CopyAndSceneType.PigBOSSQuest:
                        break;
                }

                if (data != null)
                {
                    Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_AddUI, "UIChatBattleCtrl", data);
                }
            }
            else
            {
                Global.Messenger.Broadcast(DgMsgID.DgMsgID_ResDelayProxy, "UIChatBattleCtrl");
            }
        }

        #region 常用变量取得
        /// <summary>
        /// Resolved from ModelLayer on first read and reused afterwards. A null result is looked up
        /// again on the next read.
        /// </summary>
        PlayerModel m_player = null;
        public PlayerModel playerData
        {
            get
            {
                if (m_player == null)
                    m_player = ModelLayer.Instance.playerModel;
                return m_player;
            }
        }

        /// <summary>
        /// Same lazy caching as playerData, but from DataLayer; dirInfo feeds the copy lookups in
        /// GetHelpMsg.
        /// </summary>
        private SceneDirInfoData _dirInfo = null;
        private SceneDirInfoData dirInfo
        {
            get
            {
                if (_dirInfo == null)
                {
                    _dirInfo = DataLayer.Instance.sceneDirInfo;
                }
                return _dirInfo;
            }
        }

        /// <summary>
        /// Cached on first read; OnHelpMsgClick uses it to turn a matchmaking id into a match type.
        /// </summary>
        MatchModuleData _matchData = null;
        public GameData.MatchModuleData matchData
        {
            get
            {
                if (_matchData == null)
                {
                    _matchData = DataLayer.Instance.matchModuleData;
                }
                return _matchData;
            }
        }

        /// <summary>
        /// Cached on first read; AddChatMessageData uses it for the blacklist check.
        /// </summary>
        private FriendModuleData m_friendData = null;
        private FriendModuleData friendData
        {
            get
            {
                if (m_friendData == null)
                    m_friendData = ModelLayer.Instance.friendModuleData;
                return m_friendData;
            }
        }

        /// <summary>
        /// Cached on first read; used to format and join prompt strings in GetHelpMsg and emotion
        /// names.
        /// </summary>
        private GameData.LanguageData _languagedata = null;
        private GameData.LanguageData languagedata
        {
            get
            {
                if (_languagedata == null)
                {
                    _languagedata = DataLayer.Instance.languageData;
                }
                return _languagedata;
            }
        }

        /// <summary>
        /// A static cache shared by all instances and by the static IsAlone, resolved once and
        /// kept.
        /// </summary>
        private static MatchModuleModel _matchModel = null;
        private static MatchModuleModel matchModel
        {
            get
            {
                if (_matchModel == null)
                {
                    _matchModel = ModelLayer.Instance.matchModuleModel;
                }
                return _matchModel;
            }
        }

        /// <summary>
        /// Not cached: each access fetches the model from ModelLayer again.
        /// </summary>
        private static LobbyRoomModel lobbyRoomModel
        {
            get
            {
                return ModelLayer.Instance.lobbyRoomModel;
            }
        }
        #endregion
    }
}
