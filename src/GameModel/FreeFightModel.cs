/*
 * Holds free-fight match state: player profiles keyed by player id, and the latest buddy and map
 * selection notifications. SetMatchData rebuilds the profile dictionary from a match's player
 * list, reading each id through GetProfileAttrString. GetRoomListByServerRoomList turns server
 * room groups into LobbySingleRoomInfo objects. Clear sets BuddySelectInfo and MapSelectInfo to
 * null.
 */
using System.Collections.Generic;
using UnityEngine;
using Protocol;
using protocol;
using GameUI;
using GameData;
using LitJson;

namespace GameModel
{
    public class FreeFightModel : ModelData
    {
        public override bool Initialize()
        {
            return base.Initialize();
        }
        public override void Finalized()
        {
            base.Finalized();
        }

        public override void Clear()
        {
            BuddySelectInfo = null;
            MapSelectInfo = null;
            base.Clear();
        }

        public void SetMatchData(List<PlayerData> player_list)
        {
            dictPlayerProfile.Clear();
            foreach (PlayerData data in player_list)
            {
                // The id comes from the PLAYER_ATTR_ID string. If that attribute is absent, the
                // empty string makes long.Parse throw FormatException, and a repeated id makes Add
                // throw ArgumentException.
                long id = long.Parse(GetProfileAttrString(data.profile, PlayerAttrID.PLAYER_ATTR_ID));
                dictPlayerProfile.Add(id, data.profile);
            }
        }


        public string GetProfileAttrString(PlayerProfile profile, PlayerAttrID attrID)
        {
            int tempID = (int)attrID;
            // Linear scan that returns the str_value of the first item with a matching ID, or the
            // empty string if none matches.
            for (int i = 0;i< profile.profile_items.Count;i++)
            {
                if (profile.profile_items[i].ID == tempID)
                {
                    return profile.profile_items[i].str_value;
                }
            }
            return "";
        }

        public List<LobbySingleRoomInfo> GetRoomListByServerRoomList(List<LobbyRoomInfo> list)
        {
            List<LobbySingleRoomInfo> roomList = new List<LobbySingleRoomInfo>();

            foreach (LobbyRoomInfo item in list)
            {
                // Only free-fight room groups with a non-null info list are used; each unit inside
                // becomes one room with an empty voice id.
                if (item.room_type != (int)LobbyRoomType.Lobby_FreeFight || item.info == null)
                    continue;

                for (int i = 0; i < item.info.Count; ++i)
                {
                    LobbySingleRoomInfo newInfo = new LobbySingleRoomInfo();
                    newInfo.UpdateByServerInfo(item.info[i], "");
                    roomList.Add(newInfo);
                }
            }

            return roomList;
        }


        public Dictionary<long, PlayerProfile> dictPlayerProfile = new Dictionary<long, PlayerProfile>();

        public G2CBuddySelectingNtf BuddySelectInfo = null;
        public G2CBuddySelectWaitFinalyNtf BuddySelectFinaly = null;
        public G2CMapSelectingNtf MapSelectInfo = null;
        public G2CMapSelectWaitFinalyNtf MapSelectFinaly = null;
    }
}
