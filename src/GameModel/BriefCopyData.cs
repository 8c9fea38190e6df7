/*
 * Holds a roster of brief player profiles rebuilt from a JSON array and keyed by user ID.
 * UpdateData clears the roster, gives each array element to a new BriefPlayerData, and stores it
 * under that element's user_id. GetPlayer and AllBriefPlayerData read the result.
 */
using System.Collections.Generic;
using GameData;
using LitJson;

namespace GameModel
{
    public class BriefCopyData : ModelData
    {
        private Dictionary<long, BriefPlayerData> m_dictPlayer = null;
        public BriefCopyData() 
        {
            this.m_dictPlayer = new Dictionary<long, BriefPlayerData>();
        }
        public override void UpdateData(JsonData data)
        {
            // The roster is cleared before the null check, so a null or empty array leaves it
            // empty rather than keeping the previous players.
            m_dictPlayer.Clear();
            if (data == null)
                return;
            int nCount = data.Count;
            if (nCount == 0) return;
            for (int i = 0; i < nCount; ++i)
            {
                JsonData itemData = data[i]["profile_items"];
                JsonData userData = data[i]["user_id"];
                // This stays 0 when user_id is neither an int nor a long JSON value.
                long nUserID = 0;
                
                if (userData == null)
                    return;
                if (userData.IsInt)
                {
                    int nUserID32 = (int)userData;
                    nUserID = nUserID32;
                }
                else if (userData.IsLong)
                {
                    nUserID = (long)userData;
                }
                BriefPlayerData playerByID = new BriefPlayerData();
                playerByID.UpdateData(data[i]);
                // When a user_id repeats, the later element replaces the earlier one.
                if (m_dictPlayer.ContainsKey(nUserID))
                {
                    m_dictPlayer[nUserID] = playerByID;
                }
                else
                {
                    m_dictPlayer.Add(nUserID, playerByID);
                }
            }
        }
        public BriefPlayerData GetPlayer(int nPlayerID)
        {
            BriefPlayerData play = null;
            if (m_dictPlayer.ContainsKey(nPlayerID))
            {
                play = m_dictPlayer[nPlayerID];
                return play;
            }
            return null;
            
        }
        /// <summary>
        /// Exposes the live dictionary. The setter swaps it out, and the next UpdateData clears
        /// whatever was set here.
        /// </summary>
        public Dictionary<long, BriefPlayerData> AllBriefPlayerData
        {
            get
            {
                return this.m_dictPlayer;
            }
            set
            {
                this.m_dictPlayer = value;
            }
        }
        
    }

}
