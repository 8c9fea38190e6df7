/*
 * Holds the client-side state of the player's own guild: detail data, pending join applications,
 * the event log, challenge progress, guild and exercise skill levels, tech levels, donation
 * counters, the quit-cooldown table and guild red points. Server responses arrive through the
 * Update* methods, which rebuild or patch these collections. The Can* methods combine that state
 * with template data from GuildTpModel, the player model and misc data to decide whether a notice
 * or action is available. The skill lists stay null until Initialize (while the application is
 * playing) or Clear seeds them. Initialize also subscribes to the guild red-point message that
 * Finalized unsubscribes. The static flags bHasGuild and bHasNewApplyNotice are shared by every
 * instance and set by the update methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Tableload;
using GameData;
using protocol;

namespace GameModel
{
    /// <summary>
    /// One pending join application, copied field by field from an AuditInfo in UpdateHandleData;
    /// nPlayerId is the key RemoveHandlData matches on.
    /// </summary>
    public class GuildHandleData
    {
        public int nCurEntity;

        public int nFightScore;

        public int nHeadIcon;

        public int nLevel;

        public String sNickName;

        public long nPlayerId;

        public MasterShowInfo _showInfo;
    }

    /// <summary>
    /// One guild log entry built by UpdateLogData; nParams holds the event's parameter values as
    /// strings in server order, while nType and nTimestamp are copied unchanged.
    /// </summary>
    public class GuildLogData
    {
        public List<String> nParams;

        public long nTimestamp;

        public int nType;
    }

    public class GuildMyModelData : ModelData
    {
        /// <summary>
        /// Created in the constructor so _DetailInfo starts non-null; UpdateData with a null
        /// GuildInfo swaps in a fresh empty instance, so references taken earlier from _DetailInfo
        /// then point at the old object.
        /// </summary>
        private GuildDetailData m_myGuildDetailInfo;

        /// <summary>
        /// Null until the first UpdateHandleData; Clear empties it but keeps the instance.
        /// </summary>
        private List<GuildHandleData> m_myHandleList;

        /// <summary>
        /// Null until the first UpdateLogData, so readers of _LogInfo must handle null.
        /// </summary>
        private List<GuildLogData> m_myLogList;

        /// <summary>
        /// Created lazily only by the response overload of UpdateGuildChallengeInfo; the
        /// single-entry overload dereferences it directly, so it needs a prior list response.
        /// </summary>
        private Dictionary<int, CGuildChallengeInfo> m_ChallengeDict = null;

        /// <summary>
        /// Passed to GuildTpModel.HaveAuthority by every permission check here; Clear sets it to
        /// Invalid and the UpdateData overloads overwrite it.
        /// </summary>
        private EnPositionType m_nSelfTitle = EnPositionType.enPosType_SoliderNormal;

        public bool isYuanzhengRedPoint;

        public GuildDetailData _DetailInfo
        {
            get { return m_myGuildDetailInfo; }
        }

        public List<GuildHandleData> _HandleInfo
        {
            get { return m_myHandleList; }
        }

        public List<GuildLogData> _LogInfo
        {
            get { return m_myLogList; }
        }

        public Dictionary<int, CGuildChallengeInfo> _ChallengeDict
        {
            get { return m_ChallengeDict; }
        }

        /// <summary>
        /// The public setter lets other code change the title directly, bypassing the UpdateData
        /// overloads that normally set it.
        /// </summary>
        public EnPositionType _SelfTitle
        {
            get { return m_nSelfTitle; }
            set { m_nSelfTitle = value; }
        }

        public int _GuildDonateCounts
        {
            get { return m_nGuildDonateCounts; }
            set { m_nGuildDonateCounts = value;}
        }

        /// <summary>
        /// Ids of challenges seen in server data, kept free of duplicates and sorted ascending
        /// after each update so callers can walk them in order while m_ChallengeDict supplies the
        /// details.
        /// </summary>
        public List<int> challengeIds = new List<int>();

        public int _MyDiscussedTimes
        {
            get { return m_nMyDiscussedTimes; }
        }

        public int _GuildDiscussedTimes
        {
            get { return m_nGuildDiscussedTimes; }
        }

        public List<GuildSkillNode> _GuildSkillList
        {
            get { return m_guildSkillList; }
        }

        public List<GuildExerciseSkillNode> _GuildExerciseSkillList
        {
            get { return m_guildExerciseSkillList; }
        }

        /// <summary>
        /// Replaced wholesale by the DG_GuildRedPoint broadcast through OnGuildAssignment and
        /// patched by AddGuildRedPoint and RemoveRedPoint.
        /// </summary>
        public List<RedPoint> _GuildRedPoints { get; set; }

        public int guildQuitCount = 0;

        public int guildLastQuitTimes = 0;

        /// <summary>
        /// Maps a quit count to a number of hours, filled from the quit-times table by
        /// ParseGuildQuitTime and read by GetGuildQuitTime.
        /// </summary>
        private Dictionary<int, int> m_GuildQuitTimesDic = new Dictionary<int, int> ();

        /// <summary>
        /// Null until UpdateTechInfoData; GetTechLevel answers 0 while it is null.
        /// </summary>
        private List<GuildTechInfo> m_guildTechInfo = null;

        private int m_nGuildDonateCounts = 0;

        private int m_nMyDiscussedTimes = 0;

        private int m_nGuildDiscussedTimes = 0;
        /// <summary>
        /// Replaced by reference with the server's claimed-reward list in
        /// UpdateC2SGuildDonateInfoResponse.
        /// </summary>
        public List<int> _donateClaims = new List<int>();

        private List<GuildSkillNode> m_guildSkillList = null;

        private List<GuildExerciseSkillNode> m_guildExerciseSkillList = null;

        public int ChangeNameNeedGold = 100;

        public GuildMyModelData()
        {
            m_myGuildDetailInfo = new GuildDetailData();
        }

        /// <summary>
        /// Skill seeding runs only when Application.isPlaying, so outside play mode the skill lists
        /// stay null; the quit table and the red-point listener are set up either way, and the
        /// method returns true on every path.
        /// </summary>
        public override bool Initialize()
        {
            if(Application.isPlaying)
            {
                InitGuildSkill ();
                InitGuildExerciseSkill ();
            }
            ParseGuildQuitTime();
            Global.Messenger.AddListener<List<RedPoint>>( DgMsgID.DG_GuildRedPoint, OnGuildAssignment );
            return true;
        }

        public override void Finalized()
        {
            Global.Messenger.RemoveListener<List<RedPoint>>(DgMsgID.DG_GuildRedPoint, OnGuildAssignment);
            base.Finalized();
        }

        /// <summary>
        /// Resets per-guild state: challenge data, applications, the static bHasGuild flag and the
        /// title (to Invalid), then reseeds both skill lists with template defaults; detail info,
        /// log, tech info, donation counters and red points are left as they are.
        /// </summary>
        public override void Clear()
        {
            challengeIds.Clear ();
            if (m_ChallengeDict != null)
            {
                m_ChallengeDict.Clear ();
            }
            if (null != m_myHandleList)
                m_myHandleList.Clear();
            bHasGuild = false;
            m_nSelfTitle = EnPositionType.Invalid;
            InitGuildSkill ();
            InitGuildExerciseSkill ();
        }

        /// <summary>
        /// Upserts one challenge and re-sorts challengeIds; requires m_ChallengeDict to exist
        /// already.
        /// </summary>
        public void UpdateGuildChallengeInfo(GuildChallengeInfo challenge_info)
        {
            UpdateSingleGuildChallengeInfo(challenge_info);
            challengeIds.Sort();
        }

        /// <summary>
        /// challengeIds is cleared before merging, so ids missing from this response drop out of
        /// the list, but their entries remain in m_ChallengeDict and are still visited by
        /// CanGuildChallengeNotice. An empty list only logs an error and leaves challengeIds empty.
        /// </summary>
        public void UpdateGuildChallengeInfo(C2SGuildChallengeInfoResponse res)
        {
            if(m_ChallengeDict == null)
            {
                m_ChallengeDict = new Dictionary<int, CGuildChallengeInfo>();
            }
            if(res.challenge_list.Count <= 0)
            {
                Debug.LogError ("Error : Server Data Count  0 !");
            }
            challengeIds.Clear ();
            for (int i = 0; i < res.challenge_list.Count; i++) {
                UpdateSingleGuildChallengeInfo (res.challenge_list [i]);
            }
            challengeIds.Sort ();
        }

        /// <summary>
        /// An existing entry is updated in place, so references to it held elsewhere see the new
        /// values; a new entry is keyed by its challenge_id. The Contains check is a linear scan
        /// that keeps challengeIds free of duplicates.
        /// </summary>
        private void UpdateSingleGuildChallengeInfo(GuildChallengeInfo serverInfo)
        {
            CGuildChallengeInfo info = null;
            if(m_ChallengeDict.TryGetValue(serverInfo.challenge_id, out info))
            {
                SetServerInfo (info, serverInfo);
            }
            else
            {
                info = new CGuildChallengeInfo ();
                SetServerInfo (info, serverInfo);
                m_ChallengeDict.Add (info.id, info);
            }
            if (!challengeIds.Contains (serverInfo.challenge_id)) 
            {
                challengeIds.Add (serverInfo.challenge_id);
            }
        }

        /// <summary>
        /// Copies the server fields; CanGuildChallengeNotice later combines battleTimes, buyTimes
        /// and overTime to work out remaining attempts.
        /// </summary>
        private void SetServerInfo(CGuildChallengeInfo info, GuildChallengeInfo serverInfo)
        {
            info.id = serverInfo.challenge_id;
            info.battleTimes = serverInfo.use_times;
            info.buyTimes = serverInfo.buy_times;
            info.copyID = serverInfo.copy_id;
            info.maxHurtHp = serverInfo.high_hp;
            info.maxKillBossLevel = serverInfo.high_lv;
            info.overTime = serverInfo.end_sec;
        }
       
        /// <summary>
        /// Reuses the list instance and seeds every template guild skill id at level 1; skillIdList
        /// is passed as null by ref, so GetGuildSkillIdList has to assign it.
        /// </summary>
        public void InitGuildSkill()
        {
            if(null==m_guildSkillList)
                m_guildSkillList = new List<GuildSkillNode>();
            else
                m_guildSkillList.Clear();
            List<int> skillIdList = null;
            GuildTpModel.GetGuildSkillIdList(ref skillIdList);
            for (int i = 0; i < skillIdList.Count; i++)
            {
                GuildSkillNode item = new GuildSkillNode();
                item.nId = skillIdList[i];
                item.nLevel = 1;
                m_guildSkillList.Add(item);
            }
        }

        /// <summary>
        /// Seeds every template exercise skill id at level 0, unlike guild skills which start at
        /// level 1.
        /// </summary>
        public void InitGuildExerciseSkill()
        {
            if(null==m_guildExerciseSkillList)
                m_guildExerciseSkillList = new List<GuildExerciseSkillNode>();
            else
                m_guildExerciseSkillList.Clear();

            List<int> skillIdList = new List<int>();
            GuildTpModel.GetGuildPlayerSkillIdList( ref skillIdList);
            for (int i = 0; i < skillIdList.Count; i++)
            {
                GuildExerciseSkillNode item = new GuildExerciseSkillNode();
                item.nId = skillIdList[i];
                item.nLevel = 0;
                m_guildExerciseSkillList.Add(item);
            }
        }
        /// <summary>
        /// When two table rows share m_nTimes, the row the enumerator yields first is kept and
        /// later ones are ignored.
        /// </summary>
        public void ParseGuildQuitTime()
        {
            m_GuildQuitTimesDic.Clear();
            var etor = tablemgr.Instance.g_oTblGuildQuitTimes.m_hTblGuildQuitTimes.GetEnumerator();
            while (etor.MoveNext ())
            {
                if (!m_GuildQuitTimesDic.ContainsKey (etor.Current.Value.m_nTimes))
                {
                    m_GuildQuitTimesDic.Add (etor.Current.Value.m_nTimes, etor.Current.Value.m_nHours);
                }
            }
        }
        /// <summary>
        /// Returns 0 for a count not in the table; if the table mapped 2 to 24, GetGuildQuitTime(2)
        /// gives 24 and GetGuildQuitTime(99) gives 0.
        /// </summary>
        public int GetGuildQuitTime(int times)
        {
            int hours = 0;
            if (m_GuildQuitTimesDic.ContainsKey (times))
            {
                hours = m_GuildQuitTimesDic [times];
            }
            return hours;
        }
        /// <summary>
        /// A null list leaves the skills untouched. Otherwise the list is first reset to template
        /// defaults, so a skill absent from arg falls back to level 1 instead of keeping its old
        /// level; ids not in the template are appended with the server level.
        /// </summary>
        public void UpdateGuildSkill(List<GuildSkillInfo> arg)
        {
            if (null == arg)
                return;

            InitGuildSkill();

            for (int j = 0; j < arg.Count; j++)
            {
                GuildSkillInfo skillTemp = arg[j];
                if (HaveGuildSkillId(skillTemp.id))
                {
                    GuildSkillNode skillNodeTemp = GetGuildSkillNodeById(skillTemp.id);
                    if (skillNodeTemp != null)
                    {
                        skillNodeTemp.nLevel = skillTemp.level;
                    }
                }
                else
                {
                    GuildSkillNode newSkillNode = new GuildSkillNode();
                    newSkillNode.nId = skillTemp.id;
                    newSkillNode.nLevel = skillTemp.level;
                    m_guildSkillList.Add(newSkillNode);
                }
            }
        }

        private bool HaveGuildSkillId(int skillId)
        {
            for (int i = 0; i < m_guildSkillList.Count; i++)
            {
                if (m_guildSkillList[i].nId == skillId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns 0 for an unknown id, which differs from the level 1 that seeded template skills
        /// start at.
        /// </summary>
        public int GetGuildSkillLevelById(int skillId) 
        {
            for (int i = 0; i < m_guildSkillList.Count; i++)
            {
                if (m_guildSkillList[i].nId == skillId)
                    return m_guildSkillList[i].nLevel;
            }
            return 0;
        }

        public GuildSkillNode GetGuildSkillNodeById(int skillId)
        {
            for (int i = 0; i < m_guildSkillList.Count; i++)
            {
                if (m_guildSkillList[i].nId == skillId)
                    return m_guildSkillList[i];
            }
            return null;
        }

        /// <summary>
        /// Reports the requirements for the next level: with current level 3 it reads the level 4
        /// row. If that row is missing, only the name comes from the level 3 row and both
        /// requirements stay 0. skillCanUpLevel is the cap set by the guild's level and does not
        /// depend on skillId.
        /// </summary>
        public void GetGuildSkillDetailAllById(int skillId,out string skillName, out int skillCanUpLevel, out int needGuildLevel, out int needGuildGold)
        {
            skillName = "";
            skillCanUpLevel = 0;
            needGuildLevel = needGuildGold = 0;
            if (null == GuildTpModel)
                return;
            int curLevel = GetGuildSkillLevelById(skillId);
            GuildSkillLevel canLevelUp = GuildTpModel.GetGuildSkill(skillId, curLevel + 1);
            if (null != canLevelUp)
            {
                needGuildLevel = canLevelUp.nGuildLevel;
                needGuildGold = canLevelUp.nNeedGold;
                skillName = canLevelUp.strName;
            }
            else
            {
                GuildSkillLevel curSkillLevel = GuildTpModel.GetGuildSkill(skillId, curLevel );
                if (curSkillLevel != null)
                {
                    skillName = curSkillLevel.strName;	
                }
            }
            skillCanUpLevel = GuildTpModel.GetGuildSkillMaxLevel(m_myGuildDetailInfo.nLevel);
        }

        /// <summary>
        /// Same reset-then-apply pattern as UpdateGuildSkill; existing nodes receive level and
        /// training level, while appended nodes receive id and level.
        /// </summary>
        public void UpdateGuildPlayerSkill(List<ExerciseSkillInfo> arg)
        {
            if (null == arg)
                return;

            InitGuildExerciseSkill();

            for (int j = 0; j < arg.Count; j++)
            {
                ExerciseSkillInfo skillTemp = arg[j];
                if (HaveGuildExerciseSkillId(skillTemp.id))
                {
                    GuildExerciseSkillNode skillNodeTemp = GetGuildExerciseSkillNodeById(skillTemp.id);
                    if (skillNodeTemp != null)
                    {
                        skillNodeTemp.nLevel = skillTemp.level;
                        skillNodeTemp.nTrainLevel = skillTemp.training_level;
                    }
                }
                else
                {
                    GuildExerciseSkillNode newSkillNode = new GuildExerciseSkillNode();
                    newSkillNode.nId = skillTemp.id;
                    newSkillNode.nLevel = skillTemp.level;
                    m_guildExerciseSkillList.Add(newSkillNode);
                }
            }
        }

        private bool HaveGuildExerciseSkillId(int skillId)
        {
            for (int i = 0; i < m_guildExerciseSkillList.Count; i++)
            {
                if (m_guildExerciseSkillList[i].nId == skillId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns 0 for an unknown id, the same value seeded skills start at.
        /// </summary>
        public int GetGuildExerciseSkillLevelById(int skillId)
        {
            for (int i = 0; i < m_guildExerciseSkillList.Count; i++)
            {
                if (m_guildExerciseSkillList[i].nId == skillId)
                    return m_guildExerciseSkillList[i].nLevel;
            }
            return 0;
        }

        public GuildExerciseSkillNode GetGuildExerciseSkillNodeById(int skillId)
        {
            for (int i = 0; i < m_guildExerciseSkillList.Count; i++)
            {
                if (m_guildExerciseSkillList[i].nId == skillId)
                    return m_guildExerciseSkillList[i];
            }
            return null;
        }

        /// <summary>
        /// Returns true at once while the player's own donation count is below the daily limit from
        /// misc data (limit 5 with 3 donations gives true). At or above the limit, or without misc
        /// data, the result is whatever playerData.TryUsePlayerAttr reports for the gold donation's
        /// consume item id and count.
        /// </summary>
        public bool CanDonate()
        {
            if(null != miscData)
            {
                int dayLimit = miscData._nGuildDayDiscussLimit;
                if (m_nMyDiscussedTimes < dayLimit)
                    return true;
            }

            GuildDonate donate = guildTpModel.GetGuildDonateByType(EnDiscussType.Type_Gold);
            if(null != donate)
            {
                return playerData.TryUsePlayerAttr((PlayerAttrID)donate.nConsumeItemId, donate.nConsumeItemCount);
            }
            return false;
        }

        /// <summary>
        /// A null list keeps the previous tech data; otherwise the list is rebuilt, with the
        /// integer type cast to EnGuildTechType.
        /// </summary>
        public void UpdateTechInfoData(List<TechInfo> arg)
        {
            if(null == arg)
                return;

            if(null == m_guildTechInfo)
                m_guildTechInfo = new List<GuildTechInfo>();
            else
                m_guildTechInfo.Clear();
            
            for (int i = 0; i < arg.Count; i++)
            {
                TechInfo info = arg[i];
                GuildTechInfo item = new GuildTechInfo();
                item.nType = (EnGuildTechType)info.type;
                item.nLevel = info.level;
                m_guildTechInfo.Add(item);
            }
        }

        /// <summary>
        /// Updates nothing unless both arguments are non-null.
        /// </summary>
        public void UpdateUpgradeTechData(GuildInfo argGuild,List<TechInfo> argTech)
        {
            if(null==argGuild || null==argTech)return;
            m_myGuildDetailInfo.UpdateMainData(argGuild);
            UpdateTechInfoData(argTech);
        }

        /// <summary>
        /// Requires the morale-and-skill authority for the current title. A skill already at the
        /// cap for the guild level is skipped; otherwise its next-level row must be met by both
        /// guild level and resource value. For example, guild level 5 with 800 resource and a
        /// level-2 skill passes if the level-3 row needs guild level 5 and 600 gold. Returns true
        /// on the first skill that passes.
        /// </summary>
        public bool CanSkillUpgradeNotice()
        {
            if(null != GuildTpModel)
            {
                bool bHaveAuthority = GuildTpModel.HaveAuthority(m_nSelfTitle, EnGuildAuthority.GuildAuthority_EnterMoraleAndSkill);
                if (!bHaveAuthority)
                    return false;
                int curLevel = m_myGuildDetailInfo.nLevel;
                int curResource = m_myGuildDetailInfo.nResourceValue;
                if (null != m_guildSkillList && m_guildSkillList.Count > 0)
                {
                    for (int i = 0; i < m_guildSkillList.Count; i++)
                    {
                        int skillId = m_guildSkillList[i].nId;
                        int skillMaxLevel = m_guildSkillList[i].nLevel;
                        int skillCanUpLevel = GuildTpModel.GetGuildSkillMaxLevel(m_myGuildDetailInfo.nLevel);
                        if(skillMaxLevel >= skillCanUpLevel)
                        {
                            continue;
                        }
                        GuildSkillLevel skillTemplate = GuildTpModel.GetGuildSkill(skillId, skillMaxLevel + 1);
                        if (null != skillTemplate)
                        {
                            if (curLevel >= skillTemplate.nGuildLevel && curResource >= skillTemplate.nNeedGold)
                                return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Single-skill form of CanSkillUpgradeNotice; an unknown id reads as level 0, so the
        /// level-1 row is checked.
        /// </summary>
        public bool CanSingleSkillUpgrade(int skillId)
        {
            if (null == GuildTpModel)
                return false;
            bool bHaveAuthority = GuildTpModel.HaveAuthority(m_nSelfTitle, EnGuildAuthority.GuildAuthority_EnterMoraleAndSkill);
            if (!bHaveAuthority)
                return false;
            int curLevel = m_myGuildDetailInfo.nLevel;
            int curResource = m_myGuildDetailInfo.nResourceValue;
            int skillMaxLevel = GetGuildSkillLevelById(skillId);
            int skillCanUpLevel = GuildTpModel.GetGuildSkillMaxLevel(m_myGuildDetailInfo.nLevel);
            if(skillMaxLevel >= skillCanUpLevel)
            {
                return false;
            }
            GuildSkillLevel skillTemplate = GuildTpModel.GetGuildSkill(skillId, skillMaxLevel + 1);
            if (null != skillTemplate)
            {
                if (curLevel >= skillTemplate.nGuildLevel && curResource >= skillTemplate.nNeedGold)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Each exercise skill must be below two caps, first the one from the guild's level and
        /// then the one from the player's level, before its next-level cost is checked. The guild
        /// level is read through ModelLayer.Instance.guildMyModel rather than this instance's own
        /// field.
        /// </summary>
        public bool CanExerciseSkillUpgradeNotice()
        {
            if (null != GuildTpModel&& null != playerData)
            {
                if (null != m_guildExerciseSkillList && m_guildExerciseSkillList.Count > 0)
                {
                    for (int i = 0; i < m_guildExerciseSkillList.Count; i++)
                    {
                        int skillId = m_guildExerciseSkillList[i].nId;
                        int skillLevel = m_guildExerciseSkillList[i].nLevel;
                        int guildLv = guildMyModel._DetailInfo.nLevel;
                        int skillMaxLevel = GuildTpModel.GetGuildZjByLevel(guildLv);
                        if (skillLevel >= skillMaxLevel)
                            continue;
                        skillMaxLevel = GuildTpModel.GetPlayerSkillMaxLevelByPlayerLevel(skillId, playerData.GetPlayerAttrInt(PlayerAttrID.attr_level));
                        if (skillLevel >= skillMaxLevel)
                            continue;
                        GuildPlayerSkillLevel skillLevelTemplate = GuildTpModel.GetGuildPlayerSkill(skillId, skillLevel + 1);
                        if (null != skillLevelTemplate)
                        {
                            bool bHave = CheckExerciseSkillConsume(skillLevelTemplate);
                            if (bHave) return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false unless system 1530 is open and challenge data exists. Remaining attempts
        /// are challengeTimes + buyTimes - battleTimes, so 3 + 1 - 2 gives 2. Entries are visited
        /// in dictionary order, and the first one whose table needs a higher guild level ends the
        /// scan with false, even if a later entry would qualify.
        /// </summary>
        public bool CanGuildChallengeNotice()
        {
            SystemOpenModel systemOpenModel = ModelLayer.Instance.systemOpenModel;
            if(!systemOpenModel.IsSystemOpen(1530))
            {
                return false;
            }
            if (m_ChallengeDict == null) {
                return false;
            }
            foreach (var item in m_ChallengeDict)
            {
                GuildChallengeTableInfo tableInfo = guildTpModel.GetGuildChallengeTable(item.Value.id);
                if(tableInfo.needGuildLevel > _DetailInfo.nLevel)
                {
                    return false;
                }
                int restTimes = tableInfo.challengeTimes + item.Value.buyTimes - item.Value.battleTimes;
                if (!tableInfo.isNeedUnlock && restTimes > 0)
                {
                    return true;
                }
                // An unlockable challenge with attempts left counts while its end time is still
                // ahead; an end time exactly equal to now matches neither this branch nor the
                // next.
                if(tableInfo.isNeedUnlock && restTimes > 0 && (item.Value.overTime > TimeUtil.TimeStamp))
                {
                    return true;
                }
                if(tableInfo.isNeedUnlock && item.Value.overTime<TimeUtil.TimeStamp && _DetailInfo.guildActivation > tableInfo.unlockConsume
                   && guildTpModel.HaveAuthority(_SelfTitle, EnGuildAuthority.GuildAuthority_Challenge))
                {//根据公会活跃消耗价值来确定挑战权限
                    return true;
                }
			}
            return false;
        }

        /// <summary>
        /// Returns the instance registered in ModelLayer, which is not necessarily this object.
        /// </summary>
        GuildMyModelData guildMyModel
        {
            get
            {
                return ModelLayer.Instance.guildMyModel;
            }
        }

        /// <summary>
        /// Reads DataLayer on every access, whereas GuildTpModel caches the same source after its
        /// first non-null read.
        /// </summary>
        GuildTemplateData guildTpModel
        {
            get
            {
                return DataLayer.Instance.guildTplData;
            }
        }

        // < 特殊属性:公会技能升级红点判定

        public bool CanSingleExerciseSkillUpgradeNotice(int skillId)
        {
            // Only the player-level cap applies here, not the guild-level cap that
            // CanExerciseSkillUpgradeNotice also checks; an unknown id reads as level 0, so the
            // level-1 row is checked.
            if (null != GuildTpModel && null != playerData)
            {
                int skillLevel = GetGuildExerciseSkillLevelById(skillId);
                int skillMaxLevel = GetGuildSkillLevelById(skillId);
                skillMaxLevel = GuildTpModel.GetPlayerSkillMaxLevelByPlayerLevel(skillId, playerData.GetPlayerAttrInt(PlayerAttrID.attr_level));
                if (skillLevel >= skillMaxLevel)
                    return false;
                GuildPlayerSkillLevel skillLevelTemplate = GuildTpModel.GetGuildPlayerSkill(skillId, skillLevel + 1);
                if (null != skillLevelTemplate)
                {
                    bool bHave = CheckExerciseSkillConsume(skillLevelTemplate);
                    if (bHave) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each consume entry's id is read as a player attribute and must be at least its count;
        /// needing 50 with 40 held gives false. The loop stops at the first shortfall, and a null
        /// consume list counts as affordable.
        /// </summary>
        public bool CheckExerciseSkillConsume(GuildPlayerSkillLevel targetSkill)
        {
            if (null == targetSkill || null == playerData)
                return false;
            bool curCanCreate = true;
            if (null != targetSkill.consumeList)
            {
                //检测所需资源
                for (int i = 0; i < targetSkill.consumeList.Count; i++)
                {
                    int curCount = playerData.GetPlayerAttrInt(((PlayerAttrID)targetSkill.consumeList[i].id));
                    if (curCount < targetSkill.consumeList[i].count)
                    {
                        curCanCreate = false;
                        break;
                    }
                }
            }
            if (curCanCreate)
                return true;
            return false;
        }

        /// <summary>
        /// The DG_Second broadcast goes out after both counters are stored, so listeners read the
        /// new values.
        /// </summary>
        public void UpdateDiscussInfo(int myDiscussTimes, int guildDiscussTimes)
        {
            m_nMyDiscussedTimes = myDiscussTimes;
            m_nGuildDiscussedTimes = guildDiscussTimes;
            Global.Messenger.Broadcast(DgMsgID.DG_Second);
        }

        /// <summary>
        /// Also stores the donor count and the claimed-reward list, but broadcasts nothing, unlike
        /// UpdateDiscussInfo.
        /// </summary>
        public void UpdateC2SGuildDonateInfoResponse(C2SGuildDonateInfoResponse info)
        {
            if(info == null)
                return;
            m_nMyDiscussedTimes = info.donate_times;
            m_nGuildDiscussedTimes = info.guild_donate_times;
            m_nGuildDonateCounts = info.guild_donate_player_count;
            _donateClaims = info.claimed_count_rewards;
        }

        /// <summary>
        /// Besides the counters, refreshes the guild's main data from arg.info and broadcasts
        /// arg.profile on DG_UpdateGuildDonateLessFlow.
        /// </summary>
        public void UpdateDiscussData(C2SGuildDonateResponse arg)
        {
            if (null == arg) return;
            m_nMyDiscussedTimes = arg.donate_times;
            m_nGuildDiscussedTimes = arg.guild_donate_times;

            m_myGuildDetailInfo.UpdateMainData(arg.info);

            Global.Messenger.Broadcast<PlayerProfile>(DgMsgID.DG_UpdateGuildDonateLessFlow, arg.profile);
        }

        /// <summary>
        /// Returns the level of the first entry of the given type, or 0 when there is no tech data
        /// or no match.
        /// </summary>
        public int GetTechLevel(EnGuildTechType type)
        {
            if(null == m_guildTechInfo)
                return 0;

            for (int i = 0; i < m_guildTechInfo.Count; i++)
            {
                if(type == m_guildTechInfo[i].nType)
                {
                    return m_guildTechInfo[i].nLevel;
                }
            }
            return 0;
        }

        /// <summary>
        /// Uses the review authority from the template; only when the template is unavailable does
        /// it fall back to allowing the leader and secondary titles.
        /// </summary>
        public bool CanGetHandleInfo()
        {
            if (null != GuildTpModel)
            {
                bool bHaveAuthority = GuildTpModel.HaveAuthority(m_nSelfTitle, EnGuildAuthority.GuildAuthority_ExamineAndVerify);
                if (bHaveAuthority)
                {
                    return true;
                }
            }else{
				if(_SelfTitle==EnPositionType.enPosType_ArmyLeader||_SelfTitle==EnPositionType.enPosType_ArmySecondary){
					return true;
				}
			}
            return false;
        }
        /// <summary>
        /// Returns false whenever the template is unavailable, whatever the title is.
        /// </summary>
        public bool IsArmyDeputyChief(){
			if (null != GuildTpModel)
			{
				if(_SelfTitle==EnPositionType.enPosType_ArmySecondary)
					return true;
				else
					return false;
			}else
				return false;
		}

		/// <summary>
		/// Same pattern as IsArmyDeputyChief, checking for the leader title.
		/// </summary>
		public bool IsArmyChief(){
			if (null != GuildTpModel)
			{
				if(_SelfTitle==EnPositionType.enPosType_ArmyLeader)
					return true;
				else
					return false;
			}else
				return false;
		}
        public string _MyPositonDesc
        {
            get
            {
                return GuildMemberData.GetPositionDesc(m_nSelfTitle);
            }
        }

        /// <summary>
        /// Looks up this player's member entry by the player-id attribute; returns null when the
        /// player model is missing or the id is not in the member list.
        /// </summary>
        public GuildMemberData GetMyMemberData()
        {
            PlayerModel playerModel = ModelLayer.Instance.playerModel;
            if (playerModel != null)
            {
                if (_DetailInfo != null)
                {
                    return _DetailInfo.GetMemberDataById(playerModel.GetPlayerAttrInt64(PlayerAttrID.attr_playerId));
                }
            }
            return null;
        }

        /// <summary>
        /// The leader title can never impeach. For others, the leader's data, the template and an
        /// authority row for the handler's title must all exist. The result is true when
        /// nDelateTime is at most loginTime, or as soon as logoutTime is positive, regardless of
        /// nDelateTime.
        /// </summary>
        public bool CanDelateLeader(EnPositionType handler)
        {
            if (handler == EnPositionType.enPosType_ArmyLeader)
                return false;
            if (_DetailInfo == null)
                return false;
            GuildMemberData leader = _DetailInfo.GetGuildLeaderData();
            if(null != leader)
            {
                long loginTime, logoutTime;
                leader.GetCurLiveType(out loginTime, out logoutTime);
                if (null != GuildTpModel)
                {
                    GuildAuthority authData = GuildTpModel.GetGuildAuthorityByType(handler);
                    if(null != authData)
                    {
                        if(authData.nDelateTime <= loginTime || logoutTime > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 最全数据
        /// </summary>
        /// <param name="arg"></param>
        public void UpdateData(GuildDetailInfo arg)
        {
            // A null argument changes nothing, including bHasGuild.
            if (null == arg)
            {
                return;
            }
            if (m_myGuildDetailInfo == null) m_myGuildDetailInfo = new GuildDetailData();

            bHasGuild = true;
            // This overload always sets the leader title, while the other overloads take the title
            // from an argument or reset it to normal soldier.
            m_nSelfTitle = EnPositionType.enPosType_ArmyLeader;
            m_myGuildDetailInfo.UpdateData(arg);
        }

        /// <summary>
        /// Touches neither bHasGuild nor the title, and passes a null argument straight to
        /// UpdateMainData.
        /// </summary>
        public void UpdateGuildSimpleData(GuildInfo arg)
        {
            if (m_myGuildDetailInfo == null) m_myGuildDetailInfo = new GuildDetailData();
            m_myGuildDetailInfo.UpdateMainData(arg);
        }

        /// <summary>
        /// A null list is ignored, leaving the member data as it was.
        /// </summary>
        public void UpdateMemberData(List<MemberInfo> arg)
        {
            if (null == arg)
            {
                return;
            }
            if (m_myGuildDetailInfo == null) m_myGuildDetailInfo = new GuildDetailData();
            m_myGuildDetailInfo.UpdateMemberList(arg);
        }

        /// <summary>
        /// A null list is ignored, leaving the damage data as it was.
        /// </summary>
        public void UpdateDamageData(List<MemberInfo> arg)
        {
            if (null == arg)
            {
                return;
            }
            if (m_myGuildDetailInfo == null) m_myGuildDetailInfo = new GuildDetailData();
            m_myGuildDetailInfo.UpdateDamageList(arg);
        }

        /// <summary>
        /// 没有权限查看公会详细信息时数据
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="title"></param>
        public void UpdateData(GuildInfo arg, int title)
        {
            // A null GuildInfo marks the player as guildless and replaces the detail data with an
            // empty object, leaving the title unchanged; otherwise the integer title is cast to
            // EnPositionType.
            if (null == arg)
            {
                bHasGuild = false;

                m_myGuildDetailInfo = new GuildDetailData();
            }
            else
            {
                bHasGuild = true;
                if (m_myGuildDetailInfo == null) m_myGuildDetailInfo = new GuildDetailData();
                m_myGuildDetailInfo.UpdateMainData(arg);
                m_nSelfTitle = (EnPositionType)title;
            }
        }

        /// <summary>
        /// With isMember true the title resets to normal soldier; with false the existing title is
        /// kept.
        /// </summary>
        public void UpdateData(GuildInfo info, bool isMember = false)
        {
            if (info == null)
                return;
            bHasGuild = true;
            if (m_myGuildDetailInfo == null) 
            {
                m_myGuildDetailInfo = new GuildDetailData();
            }
            m_myGuildDetailInfo.UpdateMainData(info);

            if(isMember)
                m_nSelfTitle  = EnPositionType.enPosType_SoliderNormal;
        }

        public void UpdateQuitData(int quitCount, int quitLastTimes)
        {
            guildQuitCount = quitCount;
            guildLastQuitTimes = quitLastTimes;
        }

        /// <summary>
        /// Removes only the first matching application. The GuildApply red point is dropped
        /// whenever the list ends up empty, even when no entry matched.
        /// </summary>
        public void RemoveHandlData(long playerid)
        {
            if (null == m_myHandleList)
                return;
            for (int i = 0; i < m_myHandleList.Count; i++)
            {
                if (m_myHandleList[i].nPlayerId == playerid)
                {
                    m_myHandleList.RemoveAt(i);
                    break;
                }
            }
            if(m_myHandleList.Count == 0)
                RemoveRedPoint(MainRedPoint.GuildApply);
        }

        /// <summary>
        /// Replaces the whole application list, then recomputes bHasNewApplyNotice from the new
        /// list.
        /// </summary>
        public void UpdateHandleData(List<AuditInfo> arg)
        {
            if (null == arg)
            {
                return;
            }
            if (null == m_myHandleList)
                m_myHandleList = new List<GuildHandleData>();
            else
                m_myHandleList.Clear();
            for (int i = 0; i < arg.Count; i++)
            {
                AuditInfo info = arg[i];
                GuildHandleData data = new GuildHandleData();
                data.nFightScore = info.fight_score;
                data.nLevel = info.level;
                data.nPlayerId = info.player_id;
                data.sNickName = info.nick_name;
                data.nCurEntity = info.cur_entity;
                data.nHeadIcon = info.head_icon;
                data._showInfo = info.show_info;
                m_myHandleList.Add(data);
            }
            UpdateNewApplyInfo();
        }

        /// <summary>
        /// Changes the flag only when the player has a guild and may view applications; otherwise
        /// the flag keeps its old value, whereas UpdateNewApplyInfo clears it in that case.
        /// </summary>
        public void OnApplyGuildNotify(int opType)
        {
            if (bHasGuild && CanGetHandleInfo())
            {
                if (opType == (int)OpType.OP_TYPE_APPLY)
                {
                    bHasNewApplyNotice = true;
                }
                else
                {
                    bHasNewApplyNotice = false;
                }
            }
        }

        /// <summary>
        /// The flag ends up true only when the player is in a guild, may view applications and the
        /// list is non-empty.
        /// </summary>
        public void UpdateNewApplyInfo()
        {
            if (bHasGuild && CanGetHandleInfo())
            {
                if (null != m_myHandleList)
                    bHasNewApplyNotice = m_myHandleList.Count > 0;
                else
                    bHasNewApplyNotice = false;
            }
            else
            {
                bHasNewApplyNotice = false;
            }
        }

        /// <summary>
        /// Builds the log in reverse server order, so a server list A, B, C becomes C, B, A;
        /// entries with a null parameter list are dropped entirely.
        /// </summary>
        public void UpdateLogData(List<EventInfo> arg)
        {
            if (null == arg)
            {
                return;
            }
            if (null == m_myLogList)
                m_myLogList = new List<GuildLogData>();
			else
				m_myLogList.Clear();
            for (int i = arg.Count - 1; i >= 0; i--)
            {
                GuildLogData data = new GuildLogData();
                EventInfo info = arg[i];
                List<EventParam> list = info.@params;
                if (null == list)
                    continue;
                data.nParams = new List<string>();
                for (int j = 0; j < list.Count; j++)
                {
                    EventParam param = list[j];
                    data.nParams.Add(param.value);
                }
                data.nTimestamp = info.timestamp;
                data.nType = info.type;
                m_myLogList.Add(data);
            }
        }

        /// <summary>
        /// Filled on the first access that finds non-null template data; while DataLayer returns
        /// null, each access retries.
        /// </summary>
        private GuildTemplateData m_guildTpModel;
        public GuildTemplateData GuildTpModel
        {
            get
            {
                if (null == m_guildTpModel)
                {
                    m_guildTpModel = DataLayer.Instance.guildTplData;
                }
                return m_guildTpModel;
            }
        }

        /// <summary>
        /// Fetched from ModelLayer on every access rather than cached.
        /// </summary>
        private PlayerModel playerData
        {
            get
            {
                return ModelLayer.Instance.playerModel;
            }
        }

        /// <summary>
        /// Fetched from DataLayer on every access rather than cached.
        /// </summary>
        private MiscData miscData
        {
            get
            {
                return DataLayer.Instance.miscData;
            }
        }

        /// <summary>
        /// Static, so these flags are shared across instances and outlive any one of them; Clear
        /// resets only bHasGuild.
        /// </summary>
        public static bool bHasGuild = false;
        public static bool bHasNewApplyNotice = false;
        public static bool bGongGaoOpen = true;  

        /// <summary>
        /// Keeps the broadcast list itself, so later AddGuildRedPoint and RemoveRedPoint calls
        /// modify the sender's list.
        /// </summary>
        private void OnGuildAssignment(List<RedPoint> redPoints)
        {
            _GuildRedPoints = redPoints;
        }

        /// <summary>
        /// Adds nothing when an entry with this id already exists, so repeated calls leave a single
        /// entry.
        /// </summary>
        public void AddGuildRedPoint(MainRedPoint mRd)
        {
            if (_GuildRedPoints == null)
                _GuildRedPoints = new List<RedPoint>();
            RedPoint redPoint = GetRedPoint(mRd);
            if (redPoint == null)
            {    
                redPoint = new RedPoint();
                redPoint.id = (long)mRd;
                _GuildRedPoints.Add(redPoint);
            }
        }

        /// <summary>
        /// Removes only the first entry whose id matches.
        /// </summary>
        public void RemoveRedPoint(MainRedPoint mRd)
        {
            if (_GuildRedPoints == null)
                return;
            for (int i = 0; i < _GuildRedPoints.Count; i++)
            {
                if (_GuildRedPoints[i].id == (int)mRd)
                {
                    _GuildRedPoints.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the first entry whose id matches, or null when none does or no list exists.
        /// </summary>
        public RedPoint GetRedPoint(MainRedPoint mRd)
        {
            if (_GuildRedPoints == null)
                return null;
            for (int i = 0; i < _GuildRedPoints.Count; i++)
            {
                if (_GuildRedPoints[i].id == (int)mRd)
                {
                    return _GuildRedPoints[i];
                }
            }
            return null;
        }

        public C2SGuildTreasureResponse _GuildTreasure{get;set;}
        /// <summary>
        /// Treats times as seconds and formats one unit from the language table. Under 3600 it uses
        /// minutes, under 86400 it uses hours, and otherwise days, all by integer division: 59
        /// gives 0 minutes, 7200 gives 2 hours. Negative values fall into the minutes branch.
        /// </summary>
        public string GetLeftTimeOpen(int times)
        {
            string strTime = "";
            if (times< 3600)
            {
                strTime = string.Format (DataLayer.Instance.languageData.GetLanguageText (""), times/60);
            }else if(times >= 3600 && times <86400)
            {
                strTime = string.Format(DataLayer.Instance.languageData.GetLanguageText (""), times/3600);
            }
            else if (times >= 86400) 
            {
                strTime = string.Format (DataLayer.Instance.languageData.GetLanguageText (""), times/86400);
            }
            return strTime;
        }
    }
}
