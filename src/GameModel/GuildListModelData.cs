/*
 * Stores the full guild list, the weekly, copy and PK score rankings, and the guilds the player
 * has applied to. Each update method clears its list and refills it from the server entries,
 * creating GuildDetailData through GuildDetailData.AddData or updating an entry already added
 * earlier in the same batch. Lookups scan the lists linearly by guild id or by position, and the
 * copy and PK rankings treat list position plus one as rank. Initialize must run before any
 * lookup, since most readers index the lists without null checks.
 */
using protocol;
using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// A pending application, the guild id and when it was made, filled by UpdateApplyData.
    /// </summary>
    public class ApplyGuildInfo
    {
        public long nApplyTimeStamp;
        public long nGuilId;
    }

    /// <summary>
    /// Rank排行榜玩家相关服务器数据
    /// </summary>
    public class GuildDetail : ModelData
    {
        public BriefPlayerData playerData = null;  //玩家
        public int rank = 0;         //排名
        public int value = 0;        //对应类型的排行值
        public long userid;
        public string nickName;
        public int nLevel;
        public bool bCanSendGift = false;
        public int nfightScore;
        public int nstatus;
        public int grade;
        public int teamhighscore;
        public bool bIsCurPlayer;
        public int nTplID = 0;
        public int cur_star;
        public bool bHasSendGift = false;// 是否已经领取过了精力礼包

        /// <summary>
        /// Reads the rank field from a JSON object and casts it to int; no other field is touched.
        /// </summary>
        public void UpdateRankData(LitJson.JsonData arg)
        {
            rank = (int)arg["rank"];
        }

    }

    public class GuildListModelData : ModelData   //not work game logic,only store ui data
    {
        /// <summary>
        /// Static, so the total guild count set by UpdateData is shared by every instance.
        /// </summary>
        static private int m_nAllGuildCount;
        /// <summary>
        /// The weekly, copy and PK rank updates all write this, so it holds the self rank from
        /// whichever ran last.
        /// </summary>
        private int m_nSelfRank;
        public int _SelfRank { get { return m_nSelfRank; } }
        /// <summary>
        /// Also static; UpdateGuildPkScoreRankData sets it together with the self rank.
        /// </summary>
        public static int g_MyGuildPk_Rank = 0;

        private List<GuildDetailData> m_allGuildList   = null; //公会列表
        public List<ApplyGuildInfo> m_applyGuildList = null;
        //排行类相关请求数据
        private List<GuildDetailData> m_guildRankList = null;        //公会每周排行榜
        private List<GuildDetailData> m_guildCopyRankList = null;    //公会副本排行 
        private List<GuildDetailData> m_guildPkScoreRankList = null;
        /// <summary>
        /// Cap used by canReqGuildList on how many guilds the full list should hold.
        /// </summary>
        public int m_nMaxReqSum = 500; //所有公会，每列表请求的数量
        public List<GuildDetailData> _GuildRankList
        {
            get { return m_guildRankList; }
        }

        public List<GuildDetailData> _GuildCopyRankList
        {
            get { return m_guildCopyRankList ;}
        }

        public List<GuildDetailData> _GuildPkScoreRankList
        {
            get { return m_guildPkScoreRankList; }
        }

        public override bool Initialize()
        {
            m_allGuildList = new List<GuildDetailData>();
            m_applyGuildList = new List<ApplyGuildInfo>();

            m_guildRankList = new List<GuildDetailData>();
            m_guildCopyRankList = new List<GuildDetailData>();
            m_guildPkScoreRankList = new List<GuildDetailData>();
            return true;
        }

        /// <summary>
        /// Empties only the full list and the PK score ranking; the weekly and copy rankings have
        /// their own clear methods below.
        /// </summary>
        public override void Clear()
        {
            m_allGuildList.Clear();
            m_guildPkScoreRankList.Clear();
        }

        public void ClearGuildPhb()
        {
            m_guildRankList.Clear();
        }

        public void ClearGuildCopyPhb()
        {
            m_guildCopyRankList.Clear();
        }

        /// <summary>
        /// True while more guilds can be requested. With 800 guilds in total and the cap at 500,
        /// the limit is 500, so 300 loaded gives true and 500 gives false. While the total is 0 or
        /// negative, as before any UpdateData, it answers true.
        /// </summary>
        public bool canReqGuildList()
        {
            if (m_nAllGuildCount > 0)
            {
                int nNewMaxReqSum = System.Math.Min(m_nMaxReqSum, m_nAllGuildCount);
                if (m_allGuildList.Count < nNewMaxReqSum)
                    return true;
                else return false;      
            }
            return true;
        }

        /// <summary>
        /// Sorts ascending by level, breaking ties by ascending fight score.
        /// </summary>
        public void GuildListSort()
        {
            if (m_allGuildList == null || m_allGuildList.Count == 0) return;
            m_allGuildList.Sort(
               delegate (GuildDetailData d1, GuildDetailData d2)
               {
                   if (d1.nLevel > d2.nLevel) return 1; //大，移动到数组后面
                   else if (d1.nLevel < d2.nLevel) return -1;//小
                   else //等级相同
                   {
                       if (d1.nFightScore > d2.nFightScore) return 1;
                       else if (d1.nFightScore < d2.nFightScore) return -1;
                       else return 0;
                   }
               }
          );
        }

        /// <summary>
        /// Replaces the application list with one ApplyGuildInfo per entry; a null argument leaves
        /// the current list untouched.
        /// </summary>
        public void UpdateApplyData(List<ApplyInfo> arg)
        {
            if (arg == null)
                return;
            if (m_applyGuildList == null)
                m_applyGuildList = new List<ApplyGuildInfo>();
            else
            {
                m_applyGuildList.Clear();
            }

            for (int i = 0; i < arg.Count; i++)
            {
                ApplyInfo applyInfo = arg[i];
                ApplyGuildInfo temp = new ApplyGuildInfo();
                temp.nApplyTimeStamp = applyInfo.apply_timestamp;
                temp.nGuilId = applyInfo.guild_id;

                m_applyGuildList.Add(temp);
            }
        }

        /// <summary>
        /// The list is cleared first, so GetGuildDetailById finds only guilds added earlier in this
        /// same call, and a repeated guild id updates that entry instead of adding a second one.
        /// The total count is stored for canReqGuildList.
        /// </summary>
        public void UpdateData(List<GuildInfo> arg, int allCount)
        {
            if (arg == null)
                return;
            if (m_allGuildList == null)
                m_allGuildList = new List<GuildDetailData>();
            m_allGuildList.Clear();
            m_nAllGuildCount = allCount;

            for (int i = 0; i < arg.Count; i++)
            {
                long nID = arg[i].guild_id;
                GuildDetailData temp = GetGuildDetailById(nID);
                if (temp == null)
                {
                    GuildDetailData.AddData(arg[i], out temp);
                    m_allGuildList.Add(temp);
                }
                else
                {
                    temp.UpdateMainData(arg[i]); //不要解析，用oldguid
                }
            }
        }

        /// <summary>
        /// The same rebuild as UpdateData for the weekly ranking, in server order; myRank replaces
        /// the shared self rank.
        /// </summary>
        public void UpdateGuildRankData(List<GuildInfo> arg, int myRank)
        {
            if (arg == null)
                return;
            if (m_guildRankList == null)
                m_guildRankList = new List<GuildDetailData>();
            else
                m_guildRankList.Clear();

            m_nSelfRank = myRank;

            for (int i = 0; i < arg.Count; i++)
            {
                long nID = arg[i].guild_id;
                GuildDetailData temp = GetGuildRankDataById(nID);
                if (temp == null)
                {
                    GuildDetailData.AddData(arg[i], out temp);
                    m_guildRankList.Add(temp);
                }
                else
                {
                    temp.UpdateMainData(arg[i]); //不要解析，用oldguid
                }
            }
        }

        /// <summary>
        /// Also records myRank in the static g_MyGuildPk_Rank; position in this list is what
        /// GetGuildPkScoreRank and GetGuildPkScoreDataByRank treat as rank.
        /// </summary>
        public void UpdateGuildPkScoreRankData(List<GuildInfo> arg, int myRank)
        {
            if (arg == null)
                return;
            if (m_guildPkScoreRankList == null)
                m_guildPkScoreRankList = new List<GuildDetailData>();
            else
                m_guildPkScoreRankList.Clear();

            m_nSelfRank = g_MyGuildPk_Rank = myRank;

            for (int i = 0; i < arg.Count; i++)
            {
                long nID = arg[i].guild_id;
                GuildDetailData temp = GetGuildPkScoreDataById(nID);
                if (temp == null)
                {
                    GuildDetailData.AddData(arg[i], out temp);
                    m_guildPkScoreRankList.Add(temp);
                }
                else
                {
                    temp.UpdateMainData(arg[i]); //不要解析，用oldguid
                }
            }
        }

        public void UpdateGuildCopyRankData(List<GuildInfo> arg, int myRank)
        {
            if (arg == null)
                return;
            if (m_guildCopyRankList == null)
                m_guildCopyRankList = new List<GuildDetailData>();
            else
                m_guildCopyRankList.Clear();

            m_nSelfRank = myRank;

            for (int i = 0; i < arg.Count; i++)
            {
                long nID = arg[i].guild_id;
                GuildDetailData temp = GetGuildCopyRankDataById(nID);
                if (temp == null)
                {
                    GuildDetailData.AddData(arg[i], out temp);
                    
                    // Rank is the entry's position in the server list plus one, so the first guild
                    // gets 1.
                    temp.nCopyRank = i + 1;
                    m_guildCopyRankList.Add(temp);
                }
                else
                {
                    temp.UpdateMainData(arg[i]); //不要解析，用oldguid

                    // A repeated guild id takes the rank of its later position while staying at
                    // its first place in the list.
                    temp.nCopyRank = i + 1;
                }
            }
        }

        public GuildDetailData GetGuildRankDataById(long guildId)
        {
            for (int i = 0; i < m_guildRankList.Count; i++)
            {
                if (guildId == m_guildRankList[i].nGuildId)
                {
                    return m_guildRankList[i];
                }
            }
            return null;
        }

        public GuildDetailData GetGuildCopyRankDataById(long guildId)
        {
            for (int i = 0; i < m_guildCopyRankList.Count; i++)
            {
                if (guildId == m_guildCopyRankList[i].nGuildId)
                {
                    return m_guildCopyRankList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the one-based position in the PK ranking, or 0 when the guild is absent.
        /// </summary>
        public int GetGuildPkScoreRank(long guildId)
        {
            for (int i = 0; i < m_guildPkScoreRankList.Count; i++)
            {
                if (guildId == m_guildPkScoreRankList[i].nGuildId)
                {
                    return i + 1;
                }
            }
            return 0;
        }

        public GuildDetailData GetGuildPkScoreDataById(long guildId)
        {
            for (int i = 0; i < m_guildPkScoreRankList.Count; i++)
            {
                if (guildId == m_guildPkScoreRankList[i].nGuildId)
                {
                    return m_guildPkScoreRankList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Rank 1 maps to index 0; ranks outside 1 to Count return null.
        /// </summary>
        public GuildDetailData GetGuildPkScoreDataByRank(long rank)
        {
            for (int i = 0; i < m_guildPkScoreRankList.Count; i++)
            {
                if (rank == i + 1)
                {
                    return m_guildPkScoreRankList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing when topCount is zero or less or the copy ranking is empty; otherwise fills
        /// topList with the first three entries, or all of them when fewer than three exist.
        /// </summary>
        public void GetTopGuildCopyRankList(ref List<GuildDetailData> topList, int topCount)
        {
            if (topCount <= 0 || m_guildCopyRankList.Count == 0) return;
            if (topList == null)
                topList = new List<GuildDetailData>();
            else
            {
                topList.Clear();
            }
            if (m_guildCopyRankList.Count < 3)
            {
                for (int i = 0; i < m_guildCopyRankList.Count; i++)
                {
                    topList.Add(m_guildCopyRankList[i]);
                }
            }
            else
            {
                topList.Add(m_guildCopyRankList[0]);
                topList.Add(m_guildCopyRankList[1]);
                topList.Add(m_guildCopyRankList[2]);
            }
        }
        /// <summary>
        /// Returns the live list; it is null only before Initialize.
        /// </summary>
        public List<GuildDetailData> GetAllGuildListData()
        {
            if (m_allGuildList != null)
            {
                return m_allGuildList;
            }
            return null;
        }
        public GuildDetailData GetGuildDetailById(long guildId)
        {
            for (int i = 0; i < m_allGuildList.Count; i++)
            {
                if (guildId == m_allGuildList[i].nGuildId)
                {
                    return m_allGuildList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Matches with string.Contains, which is ordinal and case-sensitive, so an empty name
        /// matches every guild. A passed-in result list is reused and cleared first.
        /// </summary>
        public void GetSearchResultNameLike(string name, ref List<GuildDetailData> refGuildList)
        {
            if (refGuildList == null)
            {
                refGuildList = new List<GuildDetailData>();
            }
            else
            {
                refGuildList.Clear();
            }
            for (int i = 0; i < m_allGuildList.Count; i++)
            {
                if (m_allGuildList[i].sName.Contains(name))
                {
                    refGuildList.Add(m_allGuildList[i]);
                }
            }
        }

        public bool IsInApplyList(long guildId)
        {
            for (int i = 0; i < m_applyGuildList.Count; i++)
            {
                if (m_applyGuildList[i].nGuilId == guildId)
                    return true;
            }
            return false;
        }
    }

}
