/*
 * Holds the client copy of one guild: its summary fields, member list, damage ranking list and
 * leaders, all filled from protocol messages. UpdateMainData copies a GuildInfo into the scalar
 * fields. UpdateData also rebuilds the member list through UpdateMemberList, which sorts it for
 * display. The static AddData factories build a fresh instance the same way, and the
 * GuildDetailInfo one fills members without sorting. Single-member changes arrive through
 * UpdateMember, RemoveMember and UpdateMemberTitle, which edit the list in place and do not
 * re-sort it, while SortMemberListFast reorders by position and level only.
 */
namespace GameModel
{
    using GameData;
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using protocol;
    using JalreRia;

    public class GuildDetailData
    {
        public long nGuildId;
        public int nShowGuildId;
        public int nIconIndex;
        public string sName;
        /// <summary>
        /// 公会排名
        /// </summary>
        public int nRank = 0;
        /// <summary>
        /// 副本排名
        /// </summary>
        public int nCopyRank = 0;
        /// <summary>
        /// 公会上限
        /// </summary>
        public int nMaxCopy = 0;
        /// <summary>
        /// 公会战力
        /// </summary>
        public int nFightScore;
        /// <summary>
        /// 公会pk积分
        /// </summary>
        public int nPkScore;
        /// <summary>
        /// 公会等级
        /// </summary>
        public int nLevel = 0;
        /// <summary>
        /// Raw announcement text from the server; the display text comes from AnnouceMent, which
        /// substitutes a prompt text when this is null or empty.
        /// </summary>
        public string sAnnounceMent;
        /// <summary>
        /// 公会公告
        /// </summary>
        public string AnnouceMent
        {
            get
            {
                // Null and empty both fall back to the localized prompt keyed NOGuildAnnounce, so
                // the getter does not hand out an empty string.
                if (string.IsNullOrEmpty(sAnnounceMent))
                {
                    return PromptData.GetPrompt("NOGuildAnnounce");
                }
                return sAnnounceMent;
            }
        }
        public string sQqGroupNum;
        /// <summary>
        /// Q群号
        /// </summary>
        public string QqGroupNums
        {
            get
            {
                // Maps an empty string to null, so callers need only a null check to know whether
                // a group number was set.
                if (string.IsNullOrEmpty(sQqGroupNum))
                {
                    return null;
                }
                return sQqGroupNum;
            }
        }
        /// <summary>
        /// 会长名字
        /// </summary>
        public string sLeaderName = "";
        public int nCurMemberCount;
        public int bRefuseApply;
        /// <summary>
        /// 需要进入的战斗力
        /// </summary>
        public int nNeedPower = 0;
        /// <summary>
        /// 公会当前经验
        /// </summary>
        public int nExp;
        /// <summary>
        /// 公会资源值
        /// </summary>
        public int nResourceValue;
        /// <summary>
        ///申请类型
        /// 1,有空位自动通过//2，战斗力未达到//3，审批
        /// </summary>
        public int nApplyType = 0;

        /// <summary>
        /// 所属服务器，0-》第1服.....6-》第7服...12->第13服
        /// </summary>
        public int GuildServerNum
        {
            get
            {
                // Derived from nGuildId on every read, so it follows whatever id UpdateMainData
                // last stored.
                return GetGuildServerNum(this.nGuildId);
            }
        }
        /// <summary>
        /// 得到该公会ID为guild_Id所属服务器，0-》第1服.....6-》第7服...12->第13服
        /// </summary>
        /// <param name="guild_Id"></param>
        /// <returns></returns>
        public static int GetGuildServerNum(long guild_Id)
        {
            return GuildTemplateData.GetGuildServerNum(guild_Id);
        }

        /// <summary>
        /// Filled only by UpdateDamageList, in message order, with each row's nDamageRank set from
        /// its position.
        /// </summary>
        private List<GuildMemberData> m_damageListData = new List<GuildMemberData>();
        public int guildActivation;
        public List<GuildMemberData> _DamageListData
        {
            get
            {
                return m_damageListData;
            }
        }
        /// <summary>
        /// Display list of members; replaced wholesale by UpdateMemberList and edited in place by
        /// the single-member methods.
        /// </summary>
        private List<GuildMemberData> m_memberListData = new List<GuildMemberData>();
        public List<GuildMemberData> _MemberListData
        {
            get
            {
                return m_memberListData;
            }
        }
        public List<protocol.MemberInfo> _leaders = new List<protocol.MemberInfo>();

        public int _donateCounts;
        public void UpdateMainData(GuildInfo data)
        {
            if (data == null)
                return;
            GuildInfo guildInfo = data as GuildInfo;
            if (guildInfo != null)
            {
                nRank = guildInfo.rank_num;
                nMaxCopy = guildInfo.max_copy;
                nGuildId = guildInfo.guild_id;
                nShowGuildId = guildInfo.guild_sort_id;
                nIconIndex = guildInfo.icon_index;
                nLevel = guildInfo.level;
                sName = guildInfo.nick_name;
                sLeaderName = guildInfo.leader_name;
                nFightScore = guildInfo.fight_score;
                // Goes through UpdateGuildPkScore so a negative score is stored as 0.
                UpdateGuildPkScore(guildInfo.pk_score);
                sAnnounceMent = guildInfo.announcement;
                sQqGroupNum = guildInfo.qq;
                bRefuseApply = guildInfo.reject_apply;
                nCurMemberCount = guildInfo.member_count;
                nExp = guildInfo.exp;
                nResourceValue = guildInfo.gold;
                nNeedPower = guildInfo.check_param;
                nApplyType = guildInfo.check_type;
                guildActivation = guildInfo.activation;
                // The field is pointed at the message's own leaders list, so it shares that list
                // object rather than holding a copy.
                _leaders = data.leaders;
                _donateCounts = (int)data.donate_player_count;
            }
        }

        public void SetActivation(int act)
        {
            guildActivation = act;
        }

        public void UpdateGuildPkScore(int pkScore)
        {
            // Clamps at zero: -5 becomes 0, while 120 stays 120.
            this.nPkScore = pkScore < 0 ? 0 : pkScore;
        }

        public void UpdateData(GuildDetailInfo data)
        {
            if (data == null)
                return;

            // Summary fields change only when main_info is present; the member list is rebuilt
            // either way, except that a null member_list leaves the old list untouched.
            GuildInfo guildInfo = data.main_info as GuildInfo;
            if (guildInfo != null)
            {
                UpdateMainData(guildInfo);
            }
            UpdateMemberList(data.member_list);
        }

        private void SetMemberTitle(MemberInfo data)
        {
            // Only the local player's own entry changes the cached self title in guildMyModel;
            // other members' entries do nothing here.
            if (data.player_id == ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.EPA_PlayerID))
                ModelLayer.Instance.guildMyModel._SelfTitle = (EnPositionType)data.title;
        }

        public void UpdateMember(MemberInfo info)
        {
            if (this.m_memberListData == null)
                return;
            // The self title is set before the search, so it changes even when the player has no
            // row in the current list.
            SetMemberTitle(info);
            //遍历现有的成员数据
            for(int i=0;i< m_memberListData.Count; i++)
            {
                //如果找到就更新
                if(this.m_memberListData[i].nPlayId == info.player_id)
                {
                    // Updates the existing row object in place. A player not in the list is not
                    // added, and the list is not re-sorted, so the order stays as it was until the
                    // next full rebuild or SortMemberListFast.
                    this.m_memberListData[i].UpdateData(info);
                    return;
                }
            }
        }

        public void RemoveMember(long playerid)
        {
            if (this.m_memberListData == null)
                return;

            for (int i = 0; i < m_memberListData.Count; i++)
            {
                if (this.m_memberListData[i].nPlayId == playerid)
                {
                    // Removes only the first row with that id and stops.
                    this.m_memberListData.RemoveAt(i);
                    return;
                }
            }

        }

        public void UpdateMemberTitle(long playerid, int position)
        {
            if (this.m_memberListData == null)
                return;

            for (int i = 0; i < m_memberListData.Count; i++)
            {
                // Unlike RemoveMember, this keeps looping and retitles every row with the id; the
                // order is unchanged, so SortMemberListFast is needed afterwards if position order
                // matters.
                if (this.m_memberListData[i].nPlayId == playerid)
                    this.m_memberListData[i].nPositionType = (EnPositionType)position;
            }
        }

        public void UpdateMemberList(List<protocol.MemberInfo> memberData)
        {
            // Null input keeps the current list, while an empty input list clears it.
            if (memberData == null)
                return;
            if (m_memberListData == null)
            {
                m_memberListData = new List<GuildMemberData>();
            }
            else
                m_memberListData.Clear();
            // Rows keep the message order until SortMemberList below reorders them.
            for (int i = 0; i < memberData.Count; ++i)
            {
                protocol.MemberInfo data = memberData[i];
                GuildMemberData outData;
                GuildMemberData.AddData(data, out outData);
                m_memberListData.Add(outData);
            }
            SortMemberList();
        }
        //排序公会成员列表
        private void SortMemberList()
        {
            if (m_memberListData == null || m_memberListData.Count == 0)
                return;
            // Resulting order: online before offline. Online members go master first, then vice
            // master, then ordinary member, then higher nLevel first. Offline members go by
            // ascending EnLiveType value from GetCurLiveType. List.Sort is not stable, so rows the
            // comparer treats as equal may come out in any order.
            m_memberListData.Sort(delegate (GuildMemberData d1, GuildMemberData d2)
            {
                // A higher nIsOnLine sorts first, so an online member (1) precedes an offline one
                // (0).
                if (d1.nIsOnLine > d2.nIsOnLine)// d1在线，d2不在线
                {
                    return (int)(-1);//小的在前			
                }
                else if (d1.nIsOnLine < d2.nIsOnLine)// d1不在线,d2在线
                {
                    return (int)(1);//小的在后
                }
                else if (d1.nIsOnLine == 1 && d1.nIsOnLine == 1)// 都在线，比较战阶
                {
                    //获取会长排在首位
                    if (d1.nPositionType == EnPositionType.EGPT_MASTER && d2.nPositionType != EnPositionType.EGPT_MASTER)
                        return -1;
                    else if (d1.nPositionType == EnPositionType.EGPT_VICE_MASTER && d2.nPositionType == EnPositionType.EGPT_MEMBER)
                        return -1;
                    else if (d2.nPositionType == EnPositionType.EGPT_MASTER && d1.nPositionType != EnPositionType.EGPT_MASTER)
                        return 1;
                    else if (d2.nPositionType == EnPositionType.EGPT_VICE_MASTER && d1.nPositionType == EnPositionType.EGPT_MEMBER)
                        return 1;
                    //比较等级
                    return (int)(-d1.nLevel.CompareTo(d2.nLevel));//战阶大的在前
                }
                else//都不在线，比较状态
                {
                    // Reached when both online values are equal but not 1. Only the pair 0 and 0
                    // is ranked; any other equal value, such as 2 and 2, counts as a tie.
                    if (d1.nIsOnLine == 0 && d2.nIsOnLine == 0)
                    {
                        // day and month are required out arguments but unused here; only the
                        // returned enum values are compared.
                        long day;
                        long month = 0;
                        int d1s = (int)d1.GetCurLiveType(out day, out month);
                        int d2s = (int)d2.GetCurLiveType(out day, out month);
                        return (int)(d1s.CompareTo(d2s));
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            );
        }
        /// <summary>
        /// 只有会长切换需要排序
        /// </summary>
        public void SortMemberListFast()
        {
            // Applies only the position and level rules of SortMemberList, so online and offline
            // members end up mixed by position.
            if (m_memberListData == null || m_memberListData.Count == 0)
                return;
            m_memberListData.Sort(delegate (GuildMemberData d1, GuildMemberData d2)
            {
                //获取会长排在首位
                if (d1.nPositionType == EnPositionType.EGPT_MASTER && d2.nPositionType != EnPositionType.EGPT_MASTER)
                    return -1;
                else if (d1.nPositionType == EnPositionType.EGPT_VICE_MASTER && d2.nPositionType == EnPositionType.EGPT_MEMBER)
                    return -1;
                else if (d2.nPositionType == EnPositionType.EGPT_MASTER && d1.nPositionType != EnPositionType.EGPT_MASTER)
                    return 1;
                else if (d2.nPositionType == EnPositionType.EGPT_VICE_MASTER && d1.nPositionType == EnPositionType.EGPT_MEMBER)
                    return 1;
                //比较等级
                return (int)(-d1.nLevel.CompareTo(d2.nLevel));//战阶大的在前
            }
           );
        }
        //创建GuildDetail成员数据
        public static void AddData(protocol.GuildInfo arg, out GuildDetailData outData)
        {
            // Only the summary fields are filled; the member and damage lists start empty.
            GuildDetailData data = new GuildDetailData();
            protocol.GuildInfo guildInfo = arg as protocol.GuildInfo;
            if (guildInfo != null)
            {
                data.UpdateMainData(guildInfo);
            }
            outData = data;
        }
        public static void AddData(GuildDetailInfo arg, out GuildDetailData outData)
        {
            // Members are appended in message order; unlike UpdateData, SortMemberList is not
            // called here.
            GuildDetailData data = new GuildDetailData();

            protocol.GuildInfo guildInfo = arg.main_info as protocol.GuildInfo;
            if (guildInfo != null)
            {
                data.UpdateMainData(guildInfo);
            }

            if (arg.member_list != null)
            {
                for (int i = 0; i < arg.member_list.Count; ++i)
                {
                    protocol.MemberInfo memberInfo = arg.member_list[i];
                    GuildMemberData outMemberData;
                    GuildMemberData.AddData(memberInfo, out outMemberData);
                    data.m_memberListData.Add(outMemberData);
                }
            }
            outData = data;


        }

        public GuildMemberData GetMemberDataById(Int64 playerId)
        {
            // Linear search that returns the first row with the id, or null when none matches.
            for (int i = 0; i < m_memberListData.Count; i++)
            {
                if (playerId == m_memberListData[i].nPlayId)
                {
                    return m_memberListData[i];
                }
            }
            return null;
        }

        public GuildMemberData GetGuildLeaderData()
        {
            for(int i=0;i< m_memberListData.Count; i++)
            {
                // Matches by nickname against sLeaderName, not by id or position, so it returns
                // null when the leader's row is absent or the names differ.
                if (this.sLeaderName == m_memberListData[i].sNickName) return m_memberListData[i];
            }
            return null;
        }

        public void ClearDamageList()
        {
            // Keeps the list object and only empties it.
            if(this.m_damageListData != null)
            {
                this.m_damageListData.Clear();
            }
        }

        public void UpdateDamageList(List<protocol.MemberInfo> memberData)
        {
            // Null input keeps the previous damage list; otherwise the list is cleared and
            // rebuilt.
            if (memberData == null)
                return;
            if (m_damageListData == null)
            {
                m_damageListData = new List<GuildMemberData>();
            }
            else
                m_damageListData.Clear();
            for (int i = 0; i < memberData.Count; ++i)
            {
                protocol.MemberInfo data = memberData[i];
                GuildMemberData outData;
                GuildMemberData.AddData(data, out outData);
                // Rank is the 1-based position in the message: the third entry gets nDamageRank 3,
                // so the message order is taken as the ranking.
                outData.nDamageRank = i + 1;
                m_damageListData.Add(outData);
            }
        }
    }
}
