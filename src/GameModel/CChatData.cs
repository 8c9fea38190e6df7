/*
 * Plain data types used by chat: emotion layout entries, quick-message groups built from
 * StrucCTblChatQuickMsg table rows, channel settings, and message records for the network layer
 * and the UI. ChatMessageData formats its timestamp as hours and minutes and tells team and lobby
 * messages apart by channel id. UIChatMessageData wraps one ChatMessageData with display strings.
 */
using System.Collections.Generic;
using protocol;
using Protocol;
using Tableload;
using GameData;
using LitJson;

namespace GameModel
{
    /// <summary>
    /// 表情信息
    /// </summary>
    public class EmotionInfo
    {
        public EmotionInfo(string name, int posIndex)
        {
            emotionName = name;
            this.posIndex = posIndex;
        }
        public bool valid = false;//配置表是否有这个表情
        public string emotionName;
        public int posIndex;//显示位置,为了排序
        public int row;
        public UnityEngine.Vector2 pos;
        /// <summary>
        /// Keeps x, flips y and scales it by row, then adds offset. For example, pos (10, 20), row
        /// 2 and offset (5, 5) give (10, -40) + (5, 5) = (15, -35).
        /// </summary>
        public UnityEngine.Vector2 GetPos(UnityEngine.Vector2 offset)
        {
            UnityEngine.Vector2 pos = new UnityEngine.Vector2(this.pos.x, -this.pos.y * row) + offset;
            return pos;
        }
    }
    // 聊天数据
    public class ChatData
    {
        public ChatData(List<StrucCTblChatQuickMsg> tblList)
        {
            // The type is taken from the first row only, so tblList must hold at least one row; an
            // empty list makes tblList[0] throw ArgumentOutOfRangeException.
            StrucCTblChatQuickMsg tbl = tblList[0];
            type = tbl.m_nChatTypeID;

            if (!string.IsNullOrEmpty(tbl.m_strEmotionOffset))
            {
                string[] offsets = tbl.m_strEmotionOffset.Split(';');
                if (offsets.Length >= 2)
                {
                }
            }

            msgList = new List<QuickMsg>();
            // Each table row becomes one QuickMsg, kept in the rows' order.
            for (int i = 0; i < tblList.Count; ++i)
            {
                msgList.Add(new QuickMsg(tblList[i]));
            }
        }

        public int type;
        public List<QuickMsg> msgList;
            
        public class QuickMsg
        {
            public QuickMsg(StrucCTblChatQuickMsg tbl)
            {
                index = tbl.m_nIndex;
                LanguageData config = DataLayer.Instance.languageData;
                // The shown text is whatever languageData.AppendString returns for the row's
                // message, not the raw table string.
                msg = config.AppendString(tbl.m_strMessage);
            }
                
            public int index;
            public string msg;
        }
    }

    public class ChatTblData
    {
        public ChatTblData() { }

        public int iChannelId;//频道id
        public string sDesc;//描述
        public int iMaxChar;//上限
        public int iCD;//CD
    }

    public class UIChatMessageData
    {
        public bool itsMe;
        public string msgPure = "";
        public string msg = "";
        public string msgFormat = "";
        public string time;
        public string name;
        public ChatMessageData data;
        public BuddyJHData buddyJHData;
        public bool isHelpMsg = false;
        /// <summary>
        /// 超梦请求
        /// </summary>
        public int matchmaking_id;
        public long addGuildId;
        public UIChatMessageData() {}
    }

    public class ChatMessageData
    {
        public bool isSystem = false;//false玩家信息 // true系统信息        
        public int iChannelId;//频道ID
        public string sChatMsg;//聊天内容
        public string sNickName;//发言人名
        public long userId;//发言人id
        public string sTime;//时间
        public int iHead = 0; //player icon//发言人头像id
        public int iChatType = 0; //0公开1个人 2队伍 3世界 4大厅5战队讨论
        public long timeStamp; 
        public string voiceKey;
        public int headIconId = 0;
        public bool isTranslateOk = false; //是否翻译上传了
        public long receveID;//对方ID
        public string voicePath;
        public bool isFormOtherSever = false;
        public int vipLv = 0;
        public LobbyRoomUnitInfo lobby_room_info = null;
        public bool isBigEmotion = false;
        public string bigEmotionSprName = null;

        public string GetTimeStr(long timeStamp)
        {
            // Uses the timeStamp argument, not the field of the same name. A positive value is
            // converted by TimeUtil, while zero or a negative value falls back to the current
            // local time; both are formatted as 24-hour HH:mm, such as 14:05.
            if (timeStamp > 0)
            {
                System.DateTime stamp = TimeUtil.ConvertIntDateTime(timeStamp);
                return stamp.ToString("HH:mm");
            }
            else
            {
                return System.DateTime.Now.ToString("HH:mm");
            }
        }
        public ChatMessageData() { }
        public bool IsTeamMsg()
        {
            return iChannelId == (int)ChatChannelType.Team;
        }

        public bool IsLobbyMsg()
        {
            return iChannelId == (int)ChatChannelType.Lobby;
        }
    }
    
    public class VideoCategories
    {
        public LobbyRoomType mainType = LobbyRoomType.Lobby_SecretArea;
        /// <summary>
        /// Holds -1 cast to MatchType, the same value GetReplayVideo takes as its default match
        /// type.
        /// </summary>
        public MatchType subCate = (MatchType)(-1);
    }
}
