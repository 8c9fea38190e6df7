/*
 * Caches PlayerData objects keyed by the profile's user id. Initialize must run first because it
 * creates the dictionary; every other method uses it without a null check. Adding keeps the first
 * entry for an id and only logs a warning on a repeat.
 */
namespace GameModel
{
    using LitJson;
    using protocol;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class PlayerListData : ModelData
    {
        private Dictionary<long, PlayerData> m_dictPlayerList = null;

        /// <summary>
        /// On a duplicate id, the existing entry is kept and the new data is discarded, with a
        /// warning logged.
        /// </summary>
        private void AddToPlayer(long guid, PlayerData data)
        {
            if (this.m_dictPlayerList.ContainsKey(guid))
            {
                LSLog.LogWarning("玩家已经在列表中了！", new object[0]);
            }
            else
            {
                this.m_dictPlayerList.Add(guid, data);
            }
        }

        public void ClearPlayer()
        {
            this.m_dictPlayerList.Clear();
        }

        public override void Finalized()
        {
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public PlayerData GetPlayer(long nGUID)
        {
            PlayerData data = null;
            if (this.m_dictPlayerList.TryGetValue(nGUID, out data))
            {
                return data;
            }
            return null;
        }

        /// <summary>
        /// Returns the live dictionary, so changes made through it affect this cache directly.
        /// </summary>
        public Dictionary<long, PlayerData> GetPlayerList()
        {
            return this.m_dictPlayerList;
        }

        public override bool Initialize()
        {
            this.m_dictPlayerList = new Dictionary<long, PlayerData>();
            return true;
        }

        /// <summary>
        /// Data with no profile, or null data, is ignored; otherwise profile.user_id becomes the
        /// key.
        /// </summary>
        public void ParsePlayerData(PlayerData data)
        {
            if ((data != null) && (data.profile != null))
            {
                this.AddToPlayer(data.profile.user_id, data);
            }
        }

        /// <summary>
        /// Removing an id that is not present does nothing.
        /// </summary>
        public void RemovePlayer(long guid)
        {
            if (this.m_dictPlayerList.ContainsKey(guid))
            {
                this.m_dictPlayerList.Remove(guid);
            }
        }
    }
}
