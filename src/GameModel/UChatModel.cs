/*
 * Holds client chat state and relays voice commands. Each incoming chat notification is stamped
 * with local time and may be captured as the quick message. It is then either kept as the pinned
 * system message or appended to a per-type CommonMessage channel with an unread count, and each
 * step is announced through the messenger. Guild, team-battle and help invitations arrive as
 * '|'-separated text and are turned into localized display strings. Voice control relies on static
 * flags (mic, speaker, pending room id, reset request) shared by all instances. Commands go out as
 * Voice_Command broadcasts, and the Voice_JoinRoomOK listener reapplies the stored mic and speaker
 * states.
 */
using System;
using System.Collections.Generic;
using GameData;
using UnityEngine;
using Tableload;
using JalreRia;

namespace GameModel
{
    public class UChatModel : ModelData
    {
        private protocol.S2CChatAuthNtf m_chatAuthNtf = null;

        /// <summary>
        /// Maps server channel kinds to the key given to SetServerChannel; IsInChatChannel tests
        /// membership here.
        /// </summary>
        Dictionary<eServerChannel, string> m_ServerChannel = new Dictionary<eServerChannel, string>();

        /// <summary>
        /// Per-type channels, created on demand by GetMessageChannel or on the first notification
        /// of a type, and emptied by Clear and Finalized.
        /// </summary>
        public Dictionary<MessageType, IMessageChannel> keyValuePairs = new Dictionary<MessageType, IMessageChannel>();
        /// <summary>
        /// Holds the configured cooldown per message type as set by EnterCoolDownTime.
        /// GetMsgCoolDown returns this same dictionary, so callers see and can change these values.
        /// </summary>
        public Dictionary<MessageType, float> m_coolDownDic = new Dictionary<MessageType, float>();

        public static bool isReturnPrivateView = false;

        /// <summary>
        /// Overwritten by GetGuildMsg and GetGuildPurMsg with the guild id parsed from the last
        /// invitation they formatted; a failed parse leaves it 0.
        /// </summary>
        public long _Guildguid = 0;

        public protocol.S2CChatAuthNtf ChatAuthNtf
        {
            get
            {
                return m_chatAuthNtf;
            }
            set
            {
                m_chatAuthNtf = value;
            }
        }
        public protocol.Cht2CChatMessageNtf TopContent { get; set; }
        public protocol.Cht2CChatMessageNtf QuickMessage { get; set; }
        /// <summary>
        /// Once set by OnCht2CChatMessageNtf, later messages are not captured as QuickMessage until
        /// SetCahtAuthNtf or another caller clears it.
        /// </summary>
        public bool IsQuickMessageInCD { get; set; }

        public float RecordingLength { get; set; }
        public static float recordingMaxTime = 30f;

        public static float helpChatMaxTime = 30f;

        public int voiceLength = 0;//录制的语音时长

        public override bool Initialize()
        {
            Global.Messenger.AddListener(GMsgID.Voice_JoinRoomOK, OnJoinVoiceRoomOK);
            return base.Initialize();
        }

        public override void Finalized()
        {
            Global.Messenger.RemoveListener(GMsgID.Voice_JoinRoomOK, OnJoinVoiceRoomOK);
            if (keyValuePairs != null)
                keyValuePairs.Clear();
            base.Finalized();
        }

        /// <summary>
        /// Drops all message channels with their stored messages and unread counts. Server
        /// channels, cooldowns and voice flags are kept.
        /// </summary>
        public override void Clear()
        {
            if (keyValuePairs != null)
                keyValuePairs.Clear();
            base.Clear();
        }

        //设置频道信息
        public void SetCahtAuthNtf(protocol.S2CChatAuthNtf s2CChatAuthNtf)
        {
            // New channel info also clears the quick message and its flag, so the next incoming
            // message is captured again.
            ChatAuthNtf = s2CChatAuthNtf;
            QuickMessage = null;
            IsQuickMessageInCD = false;
            Global.Messenger.Broadcast(DgMsgID.UGUI_Chat_SetCahtAuthNtf_Mgs, 0);
        }

        //包含特定服务器频道
        public bool IsInChatChannel(eServerChannel channel)
        {
            return m_ServerChannel.ContainsKey(channel);
        }

        //服务器频道
        public void RemoveServerChannel(eServerChannel channel)
        {
            // The voice room is left even when the channel was not present.
            if (m_ServerChannel.ContainsKey(channel))
                m_ServerChannel.Remove(channel);

            //语音
            QuitVoiceRoom();
        }

        //服务器频道
        public void SetServerChannel(eServerChannel eChannel, string channelKey)
        {
            // Adds or overwrites the key for that channel kind.
            m_ServerChannel[eChannel] = channelKey;
        }

        public string GetServerChannel(eServerChannel eChannel)
        {
            if (m_ServerChannel.ContainsKey(eChannel))
                return m_ServerChannel[eChannel];
            return null;
        }

        public IMessageChannel GetMessageChannel(MessageType _mType)
        {
            IMessageChannel messageChannel = null;
            // Never returns null: a missing type gets a new CommonMessage tagged with that type
            // and stored for reuse.
            if (keyValuePairs.TryGetValue(_mType, out messageChannel) == false) {
                CommonMessage commonMessage = new CommonMessage();
                commonMessage.MessageType = _mType;

                keyValuePairs.Add(_mType, commonMessage);
                messageChannel = commonMessage;
            }
            else {
                messageChannel = keyValuePairs[_mType];
            }
            return messageChannel;
        }

        public string GetGuildMsg(protocol.Cht2CChatMessageNtf _ntf)
        {
            string stmp = "";
            // Expects 'guildId|name|text'. The limit of 3 keeps any further '|' inside the text.
            // For example, '42|Lions|' sets guild 42, formats the invite prompt with 'Lions' and,
            // since the text is empty, appends the default description. Fewer than three parts
            // returns an empty string and leaves _Guildguid unchanged.
            string[] _buildmsg = _ntf.chat_message.Split(new char[] { '|' }, 3);
            if (_buildmsg.Length == 3)
            {
                if(!long.TryParse(_buildmsg[0], out _Guildguid))
                {
                    return "";
                }
                stmp = string.Format(PromptData.GetPrompt("GuildInviteMsg"), _buildmsg[1]);
                // The invite line and the message line are wrapped in separate rich-text color
                // tags.
                stmp = string.Format("<color=#0019ff>{0}</color>", stmp);
                if (_buildmsg[2] != "")
                    stmp += string.Format("<color=#000000>{0}{1}</color>", PromptData.GetPrompt("ChatMessegeText"), _buildmsg[2]);
                else
                    stmp += string.Format("<color=#000000>{0}{1}</color>", PromptData.GetPrompt("ChatMessegeText"), PromptData.GetPrompt("GuildInviteDefautDes"));
            }
            return stmp;
        }

        public string GetGuildPurMsg(protocol.Cht2CChatMessageNtf _ntf)
        {
            string stmp = "";
            // Same parsing and fallbacks as GetGuildMsg, but the result has no color tags.
            string[] _buildmsg = _ntf.chat_message.Split(new char[] { '|' }, 3);
            if (_buildmsg.Length == 3)
            {
                if (!long.TryParse(_buildmsg[0], out _Guildguid))
                {
                    return "";
                }

                stmp = string.Format(PromptData.GetPrompt("GuildInviteMsg"), _buildmsg[1]);
                stmp = string.Format("{0}", stmp);
                if (_buildmsg[2] != "")
                    stmp += string.Format("{0}{1}", PromptData.GetPrompt("ChatMessegeText"), _buildmsg[2]);
                else
                    stmp += string.Format("{0}{1}", PromptData.GetPrompt("ChatMessegeText"), PromptData.GetPrompt("GuildInviteDefautDes"));
            }
            return stmp;
        }

        // 打包副本轮回战的邀请消息
        public string GetPurMsg(protocol.Cht2CChatMessageNtf _ntf)
        {
            if (null == _ntf)
                return "";
            // The first two fields must be integers. Int32.Parse throws otherwise, and nothing
            // here catches it. Only copyId drives the lookups below.
            string[] _buildmsg = _ntf.chat_message.Split(new char[] { '|' });
            if (_buildmsg.Length != 0)
            {            
                int roomId = Int32.Parse(_buildmsg[0]);
                int copyId = Int32.Parse(_buildmsg[1]);

                int groupId = DataLayer.Instance.sceneDirInfo.GetCopyGroupId(copyId);
                sCopyInfo copyInfo;
                DataLayer.Instance.sceneDirInfo.GetAllCopyInfo(groupId, copyId, out copyInfo);
                // The title info for copyId supplies the copy-name language key, which is
                // localized below.
                stUICopyDesInfo info = DataLayer.Instance.sceneDirInfo.GetBattleTitleInfo(copyId);

                string copy_name = info.strCopyName;   
                string copyType = DataLayer.Instance.languageData.GetLanguageText("key_PromptData_PromptData_SystemInfoDescription_PromptDesc_TeamBattleMsgCopyType_Desc");
                // Every localized piece has its carriage returns removed before the pieces are
                // combined.
                copyType = copyType.Replace("\r", "");
                copy_name = DataLayer.Instance.languageData.GetLanguageText(copy_name);
                copy_name = copy_name.Replace("\r", "");
                string copyTypeText = DataLayer.Instance.languageData.FormatLabel(PromptData.GetPrompt("ChatHelpMsgCopyType"), copy_name, copyType);
                copyTypeText = copyTypeText.Replace("\r", "");
                string enterColor = PromptData.GetPrompt("ClickEnterTeam");
                enterColor = enterColor.Replace("\r", "");
                string inviteMsg = DataLayer.Instance.languageData.AppendString(PromptData.GetPrompt("ChatMessegeText"), PromptData.GetPrompt("GuildInviteDefautDes"));
                inviteMsg = inviteMsg.Replace("\r", "");
                // The result joins the click-to-enter prompt, the copy-type line and the default
                // invitation text through AppendString.
                string msg = DataLayer.Instance.languageData.AppendString(enterColor, copyTypeText, inviteMsg);
                return msg;
            }
            return _ntf.chat_message;
        }

        // 求助消息格式化
        public string GetHelpMsg(protocol.Cht2CChatMessageNtf _ntf)
        {
            if (null == _ntf)
                return "";
            string value;
            // Parses and localizes the same three pieces as GetPurMsg, but the returned text
            // inserts them into the ChatHelpMsgFormat_UGUI prompt.
            string[] _buildmsg = _ntf.chat_message.Split(new char[] { '|' });
            if (_buildmsg.Length != 0)
            {
                var index = 0;
                int roomId = Int32.Parse(_buildmsg[index]); index += 1;
                int copyId = Int32.Parse(_buildmsg[index]);

                int groupId = DataLayer.Instance.sceneDirInfo.GetCopyGroupId(copyId);
                sCopyInfo copyInfo;
                DataLayer.Instance.sceneDirInfo.GetAllCopyInfo(groupId, copyId, out copyInfo);
                stUICopyDesInfo info = DataLayer.Instance.sceneDirInfo.GetBattleTitleInfo(copyId);
                string copy_name = info.strCopyName;                   
                string copyType = DataLayer.Instance.languageData.GetLanguageText("key_PromptData_PromptData_SystemInfoDescription_PromptDesc_TeamBattleMsgCopyType_Desc");
                copyType = copyType.Replace("\r", "");
                copy_name = DataLayer.Instance.languageData.GetLanguageText(copy_name);
                copy_name = copy_name.Replace("\r", "");
                string copyTypeText = DataLayer.Instance.languageData.FormatLabel(PromptData.GetPrompt("ChatHelpMsgCopyType"), copy_name, copyType);
                copyTypeText = copyTypeText.Replace("\r", "");
                string enterColor = PromptData.GetPrompt("ClickEnterTeam");
                enterColor = enterColor.Replace("\r", "");
                string inviteMsg = DataLayer.Instance.languageData.AppendString(PromptData.GetPrompt("ChatMessegeText"), PromptData.GetPrompt("GuildInviteDefautDes"));
                inviteMsg = inviteMsg.Replace("\r", "");
                string msg = DataLayer.Instance.languageData.AppendString(enterColor, copyTypeText, inviteMsg);
                string promptName = "ChatHelpMsgFormat";
                // The prompt key is the base name with the _UGUI suffix appended.
                promptName += "_UGUI";

                value = DataLayer.Instance.languageData.FormatLabel(PromptData.GetPrompt(promptName), enterColor, copyTypeText, inviteMsg);
                value = value.Replace("\r", "");
                return value;
            }
            return _ntf.chat_message;

        }


        //----------------------消息收发----------------------------------
        //聊天
        public void OnCht2CChatMessageNtf(protocol.Cht2CChatMessageNtf request)
        {
            if (null == request)
                return;
            // Overwrites the message's timestamp with local receipt time before anything stores
            // it.
            request.timestamp = TimeUtil.TimeStamp;
            // Only the first message after the flag is cleared becomes QuickMessage; the
            // first-info broadcast fires only then.
            if (!IsQuickMessageInCD)
            {
                QuickMessage = request;
                IsQuickMessageInCD = true;
                Global.Messenger.Broadcast(DgMsgID.UGUI_Message_Update_FirstInfo);
            }

            MessageType _mType = (MessageType)request.type;

            // A pinned system message replaces TopContent and is neither added to the system
            // channel nor counted as unread.
            if (_mType == MessageType.System_Type && request.top == true)
            {
                TopContent = request;
                Global.Messenger.Broadcast(DgMsgID.UGUI_Chat_TopChatContent);
            }
            else
            {
                // Either branch marks the channel as having new messages, adds one to its unread
                // count and appends the message.
                if (keyValuePairs.ContainsKey(_mType))
                {
                    //词条中未读消息数
                    var channel = keyValuePairs[_mType] as CommonMessage;
                    channel.IsNewMsgIn = true;
                    channel.NewMsgNum++;
                    channel.AddMessage(request);
                }
                else
                {
                    CommonMessage _commmsg = new CommonMessage();
                    _commmsg.IsNewMsgIn = true;
                    _commmsg.NewMsgNum++;
                    _commmsg.AddMessage(request);
                    keyValuePairs.Add(_mType, _commmsg);
                }

                UnityEngine.Debug.LogError(string.Format("OnCht2CChatMessageNtf Server={0},{1}", request.voice_key, request.type));
                Global.Messenger.Broadcast(DgMsgID.UGUI_Chat_Info_Message_Update);


                // Nearby and room messages that carry a sender are also broadcast with the
                // sender's user id and text.
                if ((_mType == GameModel.MessageType.Near_Type || _mType == GameModel.MessageType.Room_Type)
                           && request.player_info != null)
                {
                    Global.Messenger.Broadcast(DgMsgID.UGUI_Chat_near_message, request.player_info.user_id, request.chat_message);
                }
            }
        }
        //自己发送的聊天消息，发送后被调用
        public void EnterCoolDownTime(MessageType _msgType)
        {
            // Looks up the chat table row by the numeric message type. A missing row leaves any
            // earlier cooldown value in place.
            var _msgCD = tablemgr.Instance.g_oTblChat.Get((int)_msgType);
            if (_msgCD == null)
                return;
            m_coolDownDic[_msgType] = (float)_msgCD.m_nCD;
        }

        public float GetCoolDownTime(MessageType _msgType)
        {
            // Returns 0 for a type that never entered cooldown.
            if (m_coolDownDic.ContainsKey(_msgType))
                return m_coolDownDic[_msgType];
            return 0;
        }

        public Dictionary<MessageType, float> GetMsgCoolDown()
        {
            return m_coolDownDic;
        }

        //------------------------------------------------------------

        public string GetMessageTypeName(MessageType mType)
        {
            // Returns a language key, not display text; any type outside these eight cases gives
            // an empty string.
            string strTypeName = string.Empty;
            switch (mType)
            {
                case MessageType.System_Type:
                    strTypeName = "key_uChat_System";
                    break;
                case MessageType.World_Type:
                    strTypeName = "key_uChat_World";
                    break;
                case MessageType.Zone_Type:
                    strTypeName = "key_uChat_District";
                    break;
                case MessageType.Team_Type:
                    strTypeName = "key_uChat_Team";
                    break;
                case MessageType.Guild_Type:
                    strTypeName = "key_uChat_Guild";
                    break;
                case MessageType.Near_Type:
                    strTypeName = "key_uChat_Presently";
                    break;
                case MessageType.Room_Type:
                    strTypeName = "key_uChat_Room";
                    break;
                case MessageType.Private_Type:
                    strTypeName = "key_uChat_Private";
                    break;
            }

            return strTypeName;
        }

        /// <summary>
        /// Set by CreateRoom and consumed by the next OnJoinVoiceRoomOK, which then turns mic and
        /// speaker off before reapplying them.
        /// </summary>
        static bool needResetMic = false;

        public static void CreateRoom(string roomID, bool needResetMic = false)
        {
            UChatModel.needResetMic = needResetMic;
            JoinRoom(roomID);
        }
        /// <summary>
        /// Room waiting to be joined. JoinRoom records it while both mic and speaker are off.
        /// OpenMic or OpenSpeaker joins it when turning one on. Quitting or a successful join
        /// clears it.
        /// </summary>
        static string m_destRealTimeRoomId;
        public static void JoinRoom(string roomID)
        {
            // Joins at once only when the mic or speaker is on; otherwise the join waits until one
            // of them is opened.
            if (micState || speakerState) {
                Global.Messenger.Broadcast<string, object>(GMsgID.Voice_Command, "Voice_JoinRoom", roomID);
            }
            else {
                m_destRealTimeRoomId = roomID;
            }
        }

        //切场景调用这个函数
        public static void QuitVoiceRoom()
        {
            // Clearing the pending id keeps a later OpenMic or OpenSpeaker from joining the old
            // room.
            m_destRealTimeRoomId = "";
            Global.Messenger.Broadcast<string, object>(GMsgID.Voice_Command, "Voice_QuitRoom", null);
        }
        public static bool IsAlone()
        {
            // False outside the lobby. In the lobby, the lobby room model answers when a room
            // exists; otherwise the match model answers.
            bool _isAlone = false;
            if (WorldManager.Instance().IsInLobby())
            {
                if (ModelLayer.Instance.lobbyRoomModel.GetHasRoom())
                    _isAlone = ModelLayer.Instance.lobbyRoomModel.IsAlone();
                else
                    _isAlone = ModelLayer.Instance.matchModuleModel.IsAlone();
            }
            return _isAlone;
        }

        static bool micState = false;
        public void OpenMic(bool open)
        {
            // Turning the mic on with a pending room joins that room first. The mic command is
            // then sent and its state stored, whether opening or closing.
            if (open && !string.IsNullOrEmpty(m_destRealTimeRoomId)) {
                Global.Messenger.Broadcast<string, object>(GMsgID.Voice_Command, "Voice_JoinRoom", m_destRealTimeRoomId);
            }
            SetMic(open);
        }
        private void SetMic(bool open)
        {
            Global.Messenger.Broadcast<string, object>(GMsgID.Voice_Command, "Voice_SetMic", open);
            micState = open;
        }
        /// <summary>
        /// Records the flag without sending a command, so it takes effect only at the next
        /// ResetMicAndSpeaker.
        /// </summary>
        public void SetChangeMic(bool open)
        {
            micState = open;
        }
        static bool speakerState = false;
        public void OpenSpeaker(bool open)
        {
            // Mirrors OpenMic for the speaker: a pending room is joined first when turning on.
            if (open && !string.IsNullOrEmpty(m_destRealTimeRoomId)) {
                Global.Messenger.Broadcast<string, object>(GMsgID.Voice_Command, "Voice_JoinRoom", m_destRealTimeRoomId);
            }
            SetSpeaker(open);
        }
        private void SetSpeaker(bool open)
        {
            Global.Messenger.Broadcast<string, object>(GMsgID.Voice_Command, "Voice_SetSpeaker", open);
            speakerState = open;
        }
        /// <summary>
        /// Like SetChangeMic, this only records the flag.
        /// </summary>
        public void SetChangeSpeaker(bool open)
        {
            speakerState = open;
        }
        /// <summary>
        /// Resends the stored mic and speaker states, so the voice side matches these flags.
        /// </summary>
        public void ResetMicAndSpeaker()
        {
            Global.Messenger.Broadcast<string, object>(GMsgID.Voice_Command, "Voice_SetMic", micState);
            Global.Messenger.Broadcast<string, object>(GMsgID.Voice_Command, "Voice_SetSpeaker", speakerState);

        }
        public bool GetMicState()
        {
            return micState;
        }

        public bool GetSpeakerState()
        {
            return speakerState;
        }

        public void OnJoinVoiceRoomOK()
        {
            // Example: CreateRoom(id, true) while the mic is on joins at once. On success both
            // flags are zeroed here, so mic and speaker are sent as off.
            if (needResetMic) {
                needResetMic = false;
                micState = false;
                speakerState = false;
            }
            m_destRealTimeRoomId = "";
            ResetMicAndSpeaker();
        }

        public void StartRecord(MessageType channelID, long recevID)
        {
            // Only the channel type goes with the command; recevID is not sent.
            Global.Messenger.Broadcast<string, object>(GMsgID.Voice_Command, "Voice_StartRecord", channelID);
        }

        public void StopRecord()
        {
            // CancelRecord sends the same command with true instead of false.
            Global.Messenger.Broadcast<string, object>(GMsgID.Voice_Command, "Voice_StopRecord", false);
        }

        public void CancelRecord()
        {
            Global.Messenger.Broadcast<string, object>(GMsgID.Voice_Command, "Voice_StopRecord", true);
        }

        public void PlayRecord(string voicekey)
        {
            // Null or empty keys are ignored, so no command is sent.
            if (!string.IsNullOrEmpty(voicekey)) {
                Global.Messenger.Broadcast<string, object>(GMsgID.Voice_Command, "Voice_PlayRecord", voicekey);
            }
        }
    }
}
