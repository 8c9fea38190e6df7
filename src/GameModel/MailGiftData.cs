/*
 * Holds the friend gift mailbox: the list of claimable gift mails and how many stamina gifts were
 * already received. CanGainGift is the gate before claiming. It broadcasts a prompt message and
 * returns false when there is nothing to claim or when the received count is above the configured
 * limit. DelGiftMailByID drops one mail by gift id. The player and friend models are fetched
 * lazily on first access and cached.
 */
using System;
using System.Collections.Generic;
using protocol;
using GameData;

namespace GameModel
{
    /// <summary>
    /// 友情邮箱数据
    /// </summary>
    public class MailGiftData : ModelData
    {
        private PlayerModel m_playerData;
        private FriendModuleData m_friendModuleData;

        public int recv_times = 0;//已收取体力次数
        public List<MailGift_Info> m_MailGift;//可领取
        public MailGiftData()
        {
            m_MailGift = new List<MailGift_Info>();
        }

        public override bool Initialize()
        {
            return base.Initialize();
        }

        public override void Finalized()
        {
            base.Finalized();
        }
        public void DelGiftMailByID(int id)
        {
            // Only the first mail with the matching gift id is removed; an unknown id leaves the
            // list unchanged.
            for(int i =0;i< m_MailGift.Count;i++)
            {
                if (m_MailGift[i].giftID == id)
                {
                    m_MailGift.Remove(m_MailGift[i]);
                    return;
                }
            }
        }
        /// <summary>
        /// 是否可以领取体力
        /// </summary>
        public bool CanGainGift()
        {
            string msg = "";
            // Checks run in order: an empty list shows the NoFriendGift prompt before the received
            // count is looked at.
            if (m_MailGift.Count == 0)
            {
                Global.Messenger.Broadcast<string, object>((DgMsgID)MessageID.SHOWMSG, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("NoFriendGift"));
                return false;
            }
            else if (recv_times > DataLayer.Instance.gameConfigData.m_friendThewLimit)
            {

                // Blocks only when recv_times is strictly above m_friendThewLimit; e.g. with a
                // limit of 10, a count of 10 still passes and 11 is stopped with the DayLimit
                // prompt.
                PromptData.MakePormpt("DayLimit", out msg);
                Global.Messenger.Broadcast<string, object>((DgMsgID)MessageID.SHOWMSG, "UGUI_Prompt_TipsCtrl", msg);
                return false;
            }
            return true;
        }


        #region 友情邮箱
        private PlayerModel playerData
        {
            get
            {
                if(m_playerData==null)
                {
                    m_playerData = ModelLayer.Instance.playerModel;
                }
                return m_playerData;
            }
        }

        public FriendModuleData friendModuleData
        {
            get
            {
                if (m_friendModuleData == null)
                {
                    m_friendModuleData = ModelLayer.Instance.friendModuleData;
                }
                return m_friendModuleData;
            }
        }
        #endregion

    }


    public class MailGift_Info : DataBase, IComparable
    {
        public int giftID;
        public long player_id;
        public string player_name;
        public int level;             // 等级
        public int fight_score;       // 战力指数
        public int cur_entity;        // 当前武将
        public int gift_type;         // 赠礼类型
        public int gift_value;        // 赠礼值
        public long gift_time;        // 赠礼时间
        public ItemData prize;        // 奖励
        public int section;//段位
        public bool isCanSend;

        /// <summary>
        /// Orders by descending level: other.level minus this.level is negative when this mail's
        /// level is higher, so List.Sort puts it first. Any object that is not a MailGift_Info,
        /// including null, compares as -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            var x = obj as MailGift_Info;
            if (x != null)
            {
                return x.level - this.level;
            }
            return -1;
        }
    }
}
