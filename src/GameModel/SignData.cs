/*
 * Holds the player's sign-in state from the server and derives whether the sign-in notice should
 * show. UpdateData copies the counters, setTime stores a Unix timestamp whose local month selects
 * the VIP sign table, and HasNotice combines the system-open switch with today's sign flag and
 * with any cumulative reward that has been reached but not yet taken.
 */
using GameData;
using System;
using System.Collections.Generic;

namespace GameModel
{
    public class SignData : ModelData
    {
        public int nSignTimes = 0; //本月签到次数
        public int nResignTimes = 0; //补签次数
        public int nSignRwardIndex = 0; //总签到领取次数
        public bool nTodaySign; //当前日是否签到

        public int ntime;
        public bool bHasTotalSign = false;

        public VIPData VipData
        {
            get { return ModelLayer.Instance.vipData; }
        }

        public override bool Initialize()
        {
            return true;
        }

        public override void Finalized()
        {

        }

        public void UpdateData(protocol.SignInfo arg)
        {
            nSignTimes = arg.sign_times;
            nResignTimes = arg.resign_times;
            nSignRwardIndex = arg.sign_reward_index;
            nTodaySign = arg.today_signed;
        }

        public void setTime(int time)
        {
            // Seconds since the Unix epoch; only its local month is used, to pick the sign table.
            ntime = time;
        }


        public bool HasNotice()
        {
			return (ModelLayer.Instance.systemOpenModel.IsSystemOpen((int) OpenIndex.eOI_Sign) && (!nTodaySign || this.BHasTotalSign()));
        }

        /// <summary>
        /// Walks days 1, 2, … of the month's table, stopping at the first missing day or the first
        /// day past nSignRwardIndex, and counts days carrying a cumulative reward. With rewards on
        /// days 5 and 10 and an index of 7, the result is 1.
        /// </summary>
        public int GetTotalSignRewardTimes()
        {
            int times = 0;
            int month = GetMonth(ntime);
            Dictionary<int, SignInDataInfo> signTemp = VipData.GetSignDict(month);
            if (signTemp == null) return times;
            for (int i = 1; i <= signTemp.Count; i++)
            {
                if (!signTemp.ContainsKey(i))
                {
                    break;
                }
                else
                {
                    if(signTemp[i].m_nDayId > nSignRwardIndex)
                    {
                        break;
                    }
                    if (signTemp[i].m_totalReward.Count != 0)
                    {
                        times++;
                    }
                }
            }
            return times;
        }

        /// <summary>
        /// Treats the value as seconds since the epoch, converting the epoch to local time before
        /// adding them.
        /// </summary>
        public DateTime ConvertIntDateTime(long m_timeStamp)
        {
            DateTime dateTime = DateTime.MinValue;
            dateTime = System.TimeZone.CurrentTimeZone.ToLocalTime(
            new System.DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(m_timeStamp);
            return dateTime;
        }

        public int GetMonth(int m_timeStamp)
        {
            return ConvertIntDateTime(m_timeStamp).Month;
        }

        /// <summary>
        /// Collects, in day order, days 1 to 31 that carry a cumulative reward, then looks for one
        /// at a position at or past the claimed count whose day is within nSignTimes. With rewards
        /// on days 5, 10 and 15, an index of 5 and 12 sign-ins, one reward is claimed and day 10 at
        /// position 1 qualifies.
        /// </summary>
        private bool BHasTotalSign()
        {
            int month = GetMonth(ntime);
            List<SignInDataInfo> signInInfo = new List<SignInDataInfo>();
            for (int i = 0; i < 31 ; i++)
            {
                SignInDataInfo info = VipData.GetSignInfo(month, (i+1));
                if (info != null)
                {
                    if (info.m_totalReward != null && info.m_totalReward.Count != 0)
                    {
                        signInInfo.Add(info);
                    }
                }
            }
            for (int i = 0; i < signInInfo.Count; i++)
            {
                if (i >= GetTotalSignRewardTimes()
                    && signInInfo[i].m_nDayId <= nSignTimes)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
