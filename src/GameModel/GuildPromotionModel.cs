using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// Guild promotion (guild battle) state: member positions on the board, the opposing guilds and
    /// the win counts, fed by NetMsgRoute, plus which panel the UI opens on.
    /// </summary>
    public class GuildPromotionModel : ModelData
    {
        public EnGuildPromotion_UiType m_eUiType;

        private Dictionary<long, protocol.GuildMemberPosInfo> m_dictMemberPos = new Dictionary<long, protocol.GuildMemberPosInfo>();
        private List<protocol.GuildPkAginstUnit> m_listVsGuild = new List<protocol.GuildPkAginstUnit>();
        private List<protocol.GuildPkWinUnit> m_listWinTimes = new List<protocol.GuildPkWinUnit>();

        /// <summary>
        /// True when the local player holds a position on the board.
        /// </summary>
        public bool IsJoined
        {
            get
            {
                PlayerModel player = ModelLayer.Instance.playerModel;
                return player != null && m_dictMemberPos.ContainsKey(player.m_nPlayerID);
            }
        }

        public void UpdateMemberPosInfo(List<protocol.GuildMemberPosInfo> data)
        {
            m_dictMemberPos.Clear();
            UpdateMemberPosInfo_Changed(data);
        }

        public void UpdateMemberPosInfo_Changed(List<protocol.GuildMemberPosInfo> data)
        {
            if (data == null)
                return;
            for (int i = 0; i < data.Count; i++)
            {
                m_dictMemberPos[data[i].user_id] = data[i];
            }
        }

        public void UpdateVsGuildInfo(List<protocol.GuildPkAginstUnit> data)
        {
            m_listVsGuild.Clear();
            if (data != null)
                m_listVsGuild.AddRange(data);
        }

        public void UpdateGuildWinTimes(List<protocol.GuildPkWinUnit> data)
        {
            m_listWinTimes.Clear();
            if (data != null)
                m_listWinTimes.AddRange(data);
        }

        public override void Clear()
        {
            m_dictMemberPos.Clear();
            m_listVsGuild.Clear();
            m_listWinTimes.Clear();
        }
    }
}
