/*
 * Holds one guild member's display row, filled from a protocol MemberInfo by UpdateData or the
 * AddData factory. Besides copying fields, it derives a team status from the server status code,
 * the battle check result and the invite state. It also turns the member's last logout time into
 * an activity bucket. GetCurLiveType feeds both GetLiveTypeDesc, which builds the shown text, and
 * the offline ordering in the guild member sort. GetPositionDesc looks up the title text in the
 * guild template data and falls back to prompt texts.
 */
namespace GameModel
{
    using GameData;
    using UnityEngine;
    using JalreRia;
    using protocol;

    public class GuildMemberData
    {
        public long nDamage;//伤害值
        public int nCurEntity;//当前形象
        public int nDamageRank = 0;//当前公会伤害排名

        public long nPlayId;
        public string sNickName;
        public int nHeadIcon;
        public int nStar;
        public int nRouse;
        public int nBreakthough;
        public long nLastLogoutTime;
        public int nIsOnLine;
        public int nFightScore;//pve
        public int nFightScore_pvp;
        public int nDayContribute;
        public int nDayDonateExp;
        public int nWeekDonateExp;
        public int nTotalContributeExp;
        public string _PositonDesc
        {
            get
            {
                return GetPositionDesc(nPositionType);
            }
        }
        public EnPositionType nPositionType;
        public int nLevel;
        public int nCheckCanBattle = 0;//返回1：正常出战 返回31：参与竞技场次数上限
        public int nInvited;//已邀请，已应邀，正常
        public LevelTeamStatus nStatus;
        /// <summary>
        /// 鼓舞次数
        /// </summary>
        public int nGuild_battle_inspire_times=0;
        /// <summary>
        /// 挑战次数
        /// </summary>
        public int nGuild_battle_pk_times = 0;
        /// <summary>
        /// 贡献度
        /// </summary>
        public int nGuild_battle_score = 0;
        /// <summary>
        /// Checks in order: status 0 means offline and 1 means fighting. Any other code gives
        /// TimesNoEnough when nCheckCanBattle is 31; otherwise the invite state decides. An
        /// nInvited outside 0 to 2 leaves nStatus unchanged.
        /// </summary>
        public void SetStatus(int nstatus)
        {
            if(nstatus == 0)
            {
                this.nStatus = LevelTeamStatus.OffLine;
            }else if(nstatus == 1)
            {
                this.nStatus = LevelTeamStatus.Fighting;
            }else if(this.nCheckCanBattle == 31)
            {
                this.nStatus = LevelTeamStatus.TimesNoEnough;
            }
            else
            {
                switch (nInvited)
                {
                    case 0:
                        this.nStatus = LevelTeamStatus.Invite;
                        break;
                    case 1:
                        this.nStatus = LevelTeamStatus.HasInvite;
                        break;
                    case 2:
                        this.nStatus = LevelTeamStatus.AsseptInvite;
                        break;
                    default:
                        break;
                }
            }
        }
        public void UpdateData(MemberInfo data)
        {
            if (data == null)
                return;
            nPlayId = data.player_id;
            sNickName = data.nick_name;
            nHeadIcon = data.head_icon;
            nDamage = data.damage;
            nStar = data.star;
            nRouse = data.cur_entity_rouse;
            nBreakthough = data.breakthrough;
            nLastLogoutTime = data.last_logout_time;
            nIsOnLine = data.online;
            nFightScore = data.fight_score;
            nFightScore_pvp = data.fight_pvp;
            nCurEntity = data.cur_entity;
            nLevel = data.level;
            nDayContribute = data.day_contribute;
            nDayDonateExp = data.day_contribute_exp;
            nWeekDonateExp = data.week_contribute_exp;
            nTotalContributeExp = data.total_contribute_exp;
            // The protocol title is cast straight to EnPositionType.
            nPositionType = (EnPositionType)data.title;
            // Must be set before SetStatus below, which reads it for the code 31 case.
            nCheckCanBattle = data.check_can_battle;
            // Reset on every update, so a status code other than 0 or 1 with a battle check other
            // than 31 always ends as Invite.
            nInvited = 0;//已邀请，已应邀，正常
            SetInspireTimes(data.guild_battle_inspire_times);
            nGuild_battle_pk_times = data.guild_battle_pk_times;
            nGuild_battle_score = data.guild_battle_score;
            SetStatus(data.status);
            _masterShowinfo = data.show_info;
        }
        /// <summary>
        /// 鼓舞次数的 set 方法，为了鼓舞计数对应而封装
        /// </summary>
        /// <param name="inspire_times"></param>
        public void SetInspireTimes(int inspire_times)
        {
            this.nGuild_battle_inspire_times = inspire_times;
        }

        public MasterShowInfo _masterShowinfo;

        public static void AddData(MemberInfo arg, out GuildMemberData outData)
        {
            // A null arg still yields a row, with every field at its default, because UpdateData
            // returns early.
            GuildMemberData data = new GuildMemberData();
            data.UpdateData(arg);
            outData = data;
        }
        public static string GetPositionDesc(EnPositionType pt)
        {
            string desc = "";
            // Template text takes priority; prompt texts are used only when the template returns
            // empty, and a null guildTplData gives an empty string.
            GuildTemplateData gt = DataLayer.Instance.guildTplData;
            if (gt != null)
            {
                desc = gt.GetPositionDescByType(pt);
                if (string.IsNullOrEmpty(desc))
                {
                    // Positions other than member, vice master and master keep the empty string.
                    switch (pt)
                    {
                        case EnPositionType.EGPT_MEMBER:
                            PromptData.MakePormpt("GuildMember", out desc);
                            break;
                        case EnPositionType.EGPT_VICE_MASTER:
                            PromptData.MakePormpt("GuildDeputyLeader", out desc);
                            break;
                        case EnPositionType.EGPT_MASTER:
                            PromptData.MakePormpt("GuildLeader", out desc);
                            break;
                        default:
                            break;
                    }
                }
            }
            return desc;
        }

        public string GetLiveTypeDesc()
        {
            long day;
            long month = 0;
            // The outputs arrive already reduced: 45 days offline gives month 1 and day 15, shown
            // as 1 followed by the MonthAgo prompt.
            EnLiveType clt = GetCurLiveType(out day, out month);
            string desc = "";
            switch (clt)
            {
                case EnLiveType.ELT_Online:
                    PromptData.MakePormpt("OnLineState", out desc);
                    break;
                case EnLiveType.ELT_Live:
                    PromptData.MakePormpt("ActiveState", out desc);
                    break;
                case EnLiveType.ELT_OneDayAgo:
                case EnLiveType.ELT_Between2And29DaysAgo:
                    // Both the one-day and the multi-day case print the day count followed by the
                    // DayAgo prompt.
                    desc = day.ToString() + PromptData.GetPrompt("DayAgo");
                    break;
                case EnLiveType.ELT_OneMonthAgo:
                case EnLiveType.ELT_TwoMonthAgo:
                    desc = month.ToString() + PromptData.GetPrompt("MonthAgo");
                    break;
                case EnLiveType.ELT_BeyondTwoMonth:
                    PromptData.MakePormpt("BeyondTwoMonth", out desc);
                    break;
                default:
                    break;
            }
            return desc;
        }

        public EnLiveType GetCurLiveType(out long day,out long month)
        {
            // Any positive nIsOnLine counts as online and zeroes both outputs.
            if(nIsOnLine>0)
            {
                day = month = 0;
                return EnLiveType.ELT_Online;
            }
            else
            {
                long hour = 0;
                long minute = 0;
                long second = 0;
                day = 0;
                month = 0;
                // Elapsed time since logout, treated as seconds, is broken into larger units with
                // strict greater-than tests: exactly 60 seconds stays as seconds, and exactly 24
                // hours leaves day at 0.
                second = TimeUtil.TimeStamp - nLastLogoutTime;
                if(second>60)
                {
                    minute = second / 60;
                    second = second % 60;
                }
                if(minute>60)
                {
                    hour = minute / 60;
                    minute = minute % 60;
                }
                if(hour > 24)
                {
                    // Worked example: 277200 seconds gives 4620 minutes, then 77 hours, then day 3
                    // and hour 5, which falls in ELT_Between2And29DaysAgo.
                    day = hour / 24;
                    hour = hour % 24;
                }
                if(day>30)
                {
                    // Months count as 30 days, and after this step day lies between 0 and 30. 61
                    // days becomes month 2 and day 1 (ELT_TwoMonthAgo), and 90 days becomes month
                    // 3 (ELT_BeyondTwoMonth).
                    month = day / 30;
                    day = day % 30;
                }

                if(month>=3)
                {
                    return EnLiveType.ELT_BeyondTwoMonth;
                }
                else if(month>=2&&month<3)
                {
                    return EnLiveType.ELT_TwoMonthAgo;
                }
                else if(month>=1&&month<2)
                {
                    return EnLiveType.ELT_OneMonthAgo;
                }
                else if(day>=30&&day<31)
                {
                    // day is 30 only when the total was at least 30 but under 31 whole days, since
                    // rolling into months needs day above 30; that span also counts as one month.
                    return EnLiveType.ELT_OneMonthAgo;
                }
                else if(day>=2&&day<30)
                {
                    return EnLiveType.ELT_Between2And29DaysAgo;
                }
                else if(day>=1&&day<2)
                {
                    return EnLiveType.ELT_OneDayAgo;
                }
                else if(day<1)
                {
                    // Under one day offline counts as recently active, and so does a negative
                    // difference when the logout time is ahead of TimeStamp.
                    return EnLiveType.ELT_Live;
                }
                else
                {
                    return EnLiveType.ELT_None;
                }
            }

        }

    }
}
